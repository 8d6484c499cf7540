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
		Host.Reset();
	}

	public virtual void Dispose()
	{
		Host.Reset();
	}
}
