// Stand-in for the AdMob Android plugin, an ad service: each call is printed, and an interstitial that is
// requested is received at once.
using System;
using UnityEngine;

public enum AdMobAndroidAd { SmartBanner }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid
{
    public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement) { Debug.Log("AdMob: createBanner " + type + " " + placement); }

    public static void destroyBanner() { Debug.Log("AdMob: destroyBanner"); }

    public static void requestInterstital(string adUnitId)
    {
        Debug.Log("AdMob: requestInterstital");
        AdMobAndroidManager.Received();
    }

    public static void displayInterstital() { Debug.Log("AdMob: displayInterstital"); }
}

public class AdMobAndroidManager
{
    public static event Action interstitialReceivedAdEvent;

    internal static void Received()
    {
        if (interstitialReceivedAdEvent != null) interstitialReceivedAdEvent();
    }
}
