// Stand-in for the GAdsLib banner/interstitial library and the DisableSystemUI immersive-mode snippet: no fill, calls recorded and logged.
using System.Collections.Generic;
using UnityEngine;

public static class GAdsLibManager
{
    public enum AdPosition
    {
        Bottom
    }

    public enum AdSize
    {
        Android
    }

    // TEST-ONLY reading: the calls made, in order (e.g. "StartServingAds:Bottom:Android").
    public static readonly List<string> Calls = new List<string>();

    public static void LoadAndroidAdsConfig(string url)
    {
        Record("LoadAndroidAdsConfig:" + url);
    }

    // No fill: an interstitial is never cached.
    public static bool IsInterstitialCached()
    {
        Record("IsInterstitialCached:false");
        return false;
    }

    public static void CacheInterstitial()
    {
        Record("CacheInterstitial");
    }

    public static void ShowCachedInterstitial()
    {
        Record("ShowCachedInterstitial");
    }

    public static void StartServingAds(AdPosition position, AdSize size)
    {
        Record("StartServingAds:" + position + ":" + size);
    }

    public static void StopServingAds()
    {
        Record("StopServingAds");
    }

    private static void Record(string entry)
    {
        Calls.Add(entry);
        Debug.Log("[GAdsLib stand-in] " + entry);
    }
}

public static class DisableSystemUI
{
    // There is no navigation bar to hide here.
    public static void DisableNavUI()
    {
        Debug.Log("[DisableSystemUI stand-in] DisableNavUI");
    }
}
