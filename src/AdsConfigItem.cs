using System;
using System.Collections.Generic;

/// <summary>
/// The ad schedule for one device and A/B variant, in seconds. A scene without its own entry in
/// scenesTimeBeforeFirstAd(VideoLock) waits the general timeBeforeFirstAd(VideoLock).
/// </summary>
[Serializable]
public class AdsConfigItem
{
	public AdsMode adsMode = AdsMode.ON_EVENTS;
	public bool activateBanners;
	public bool rewardAfterVideoNotAvailable;
	public List<string> scenesWithIntersital = new List<string>();

	public float timeBetweenAds;
	public float timeBetweenAdsVideoLock;

	public float timeBeforeFirstAd;
	public float timeBeforeFirstAdVideoLock;
	public Dictionary<string, float> scenesTimeBeforeFirstAd = new Dictionary<string, float>();
	public Dictionary<string, float> scenesTimeBeforeFirstAdVideoLock = new Dictionary<string, float>();

	public float GetTimeBeforeFirstAd(string scene)
	{
		return GetSceneTime(scenesTimeBeforeFirstAd, scene, timeBeforeFirstAd);
	}

	public float GetTimeBeforeFirstAdOnVideoLock(string scene)
	{
		return GetSceneTime(scenesTimeBeforeFirstAdVideoLock, scene, timeBeforeFirstAdVideoLock);
	}

	private static float GetSceneTime(Dictionary<string, float> sceneTimes, string scene, float defaultTime)
	{
		float time;
		if (sceneTimes != null && scene != null && sceneTimes.TryGetValue(scene, out time))
		{
			return time;
		}
		return defaultTime;
	}
}
