// Stand-in for the GAdsLib banner/interstitial library and the DisableSystemUI immersive-mode snippet: banners and interstitials are "shown" by recording and logging the calls.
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

    // An interstitial asked for with CacheInterstitial is ready until it is shown.
    private static bool s_Cached;

    // TEST-ONLY: forgets the calls and the cached interstitial.
    public static void TestReset()
    {
        Calls.Clear();
        s_Cached = false;
    }

    // The library answers through the engine's message to the object named AdsManager once its config is loaded.
    public static void LoadAndroidAdsConfig(string url)
    {
        Record("LoadAndroidAdsConfig:" + url);
        GameObject receiver = GameObject.Find("AdsManager");
        if (receiver != null)
            receiver.SendMessage("OnAdManagerLoaded", url, SendMessageOptions.DontRequireReceiver);
    }

    public static bool IsInterstitialCached()
    {
        Record("IsInterstitialCached:" + (s_Cached ? "true" : "false"));
        return s_Cached;
    }

    public static void CacheInterstitial()
    {
        Record("CacheInterstitial");
        s_Cached = true;
    }

    // The interstitial is "shown" by recording it; it is used up.
    public static void ShowCachedInterstitial()
    {
        Record("ShowCachedInterstitial");
        s_Cached = false;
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
