using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and its own saved-data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_DATA", dataPath);
		Environment.SetEnvironmentVariable("STANDIN_HTTP_SERVER", null);
		Host.Reset();
		// The SDK stand-ins keep what a test's own calls set: each test starts unpaid and unfilled.
		IAP.TestReset();
		SponsorPayManager.TestSetFill(false);
		GAdsLibManager.TestReset();
		com.adjust.sdk.Adjust.Sent.Clear();
		GameAnalyticsSDK.GameAnalytics.Sent.Clear();
	}

	public virtual void Dispose()
	{
		Host.Reset();
	}
}
