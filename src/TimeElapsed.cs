/*
 * Static named timers in scaled game time: Start records Time.time under an id, Get returns the
 * time since then or -1 for an unknown id, and End returns the same and forgets the timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeElapsed {
	private static Dictionary<string, float> timeDict = new Dictionary<string, float>();

	public static void Start (string timerId, bool replaceTimer = false)
	{
		if (timeDict.ContainsKey (timerId)) {
			// An existing timer keeps its start unless replaceTimer is true.
			if (replaceTimer) {
				timeDict.Remove (timerId);
				timeDict.Add (timerId, Time.time);
			}
		} else {
			timeDict.Add (timerId, Time.time);
		}
	}
	public static float Get (string timerId)
	{
		if (timeDict.ContainsKey (timerId)) {
			return Time.time - timeDict[timerId];
		} else {
			return -1;
		}
	}
	public static float End (string timerId)
	{
		float elapedsTime = Get(timerId);
			
		if (elapedsTime != -1) {
			timeDict.Remove (timerId);
		}
		return elapedsTime;
		
	}
}
