// Plain stand-ins for the ad and analytics services the game calls: the AdMob plug-in
// (AdMobAndroid), Unity Ads (UnityEngine.Advertisements) and the Google Analytics plug-in. No
// service can be reached here: each call prints one line and keeps the state the calls imply.
using UnityEngine;

public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid
{
    static bool banner_up;

    public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
    {
        banner_up = true;
        MonoBehaviour.print("AdMob: banner created (" + type + ", " + placement + ")");
    }

    public static void destroyBanner()
    {
        MonoBehaviour.print(banner_up ? "AdMob: banner destroyed" : "AdMob: destroyBanner, no banner up");
        banner_up = false;
    }

    public static void requestInterstital(string adUnitId)
    {
        MonoBehaviour.print("AdMob: interstitial requested");
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public enum DebugLevel { None, Error, Warning, Info, Debug }

        static bool initialized;

        public static DebugLevel debugLevel { get; set; }

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
            MonoBehaviour.print("UnityAds: initialized (test mode " + testMode + ")");
        }

        public static bool isReady() { return initialized; }

        public static void Show() { MonoBehaviour.print("UnityAds: ad shown"); }
    }
}

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LogScreen(string title) { print("GoogleAnalytics: screen " + title); }
}
