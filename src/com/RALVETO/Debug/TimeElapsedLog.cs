using System.Collections.Generic;

namespace com.RALVETO.Debug
{
	/// <summary>
	/// A profiling stopwatch: End logs the real seconds since the Start of the same id.
	/// </summary>
	public static class TimeElapsedLog
	{
		private static readonly Dictionary<string, System.Diagnostics.Stopwatch> watches = new Dictionary<string, System.Diagnostics.Stopwatch>();

		public static void Start(string id)
		{
			watches[id] = System.Diagnostics.Stopwatch.StartNew();
		}

		public static void End(string id)
		{
			System.Diagnostics.Stopwatch watch;
			if (watches.TryGetValue(id, out watch))
			{
				watches.Remove(id);
				UnityEngine.Debug.Log(string.Format("[TimeElapsedLog] {0}: {1:0.000} s", id, watch.Elapsed.TotalSeconds));
			}
		}
	}
}
