// This script handles the showing of adverts, it hides that functionality so that it could be easily swapped out for a different AD SDK if necessary

using UnityEngine;
using VelnoLia.TunnelRush;
using UnityEngine.Analytics;

/// <summary>
/// Static front for the ad providers: interstitials go through MoPubAds and rewarded videos through
/// FyberAds, while this class tracks deaths and the time since the last ad.
/// </summary>
public class AdvertManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static method dereferences it, so an AdvertManager must be awake in the
    /// scene before any of them are called.
    /// </summary>
    private static AdvertManager instance;

    private FyberAds fyberAds;
    private MoPubAds mopubAds;

    private int deathsSinceAd = 0;
    /// <summary>
    /// Starts at 0, so the first time check counts from app start; realtimeSinceStartup keeps
    /// running while timeScale is zero.
    /// </summary>
    private float lastAdTime = 0;

    public delegate void RewardedAdCompleted(bool success);
    private static bool adsEnabled = true;

    public static bool AdvertsEnabled
    {
        get { return adsEnabled; }
        set { adsEnabled = value; }
    }

    void Awake() {
        instance = this;

        fyberAds = new FyberAds();
        mopubAds = new MoPubAds();
    }

    void Start() {
        fyberAds.InitializeAds();
        mopubAds.InitializeAds();
    }

    void Update() {
        fyberAds.DoUpdate();
        mopubAds.DoUpdate();
    }

    void ShowAdvert() {
        mopubAds.ShowAdvert();
    }

    void ShowRewardedAdvert(RewardedAdCompleted callback) {
        fyberAds.ShowRewardedAdvert(callback);
    }

    public static void ShowAd() {
        if (!adsEnabled) return;

        instance.ShowAdvert();
        instance.deathsSinceAd = 0;
        instance.lastAdTime = Time.realtimeSinceStartup;
    }

    public static void ShowRewardedAd(RewardedAdCompleted callback) {
        if (!adsEnabled) return;

        instance.ShowRewardedAdvert(callback);
        // A rewarded request also resets the death count and timer, which delays the next
        // interstitial.
        instance.deathsSinceAd = 0;
        instance.lastAdTime = Time.realtimeSinceStartup;
    }

    public static void MaybeShowAd() {
        if (!adsEnabled) return;

        instance.deathsSinceAd++;

        float timeSinceLastAd = Time.realtimeSinceStartup - instance.lastAdTime;
        int freq = ConfigManager.Config.interstAdFreq;
        float timeRequirement = ConfigManager.Config.adTimer;

        // Both must hold: with interstAdFreq 3 and adTimer 60, the third death 75 seconds after
        // the last ad shows one and ShowAd resets the count; at 50 seconds the count keeps growing
        // until the timer passes.
        if (instance.deathsSinceAd >= freq && timeSinceLastAd > timeRequirement) {
            ShowAd();
            int fCounter = PlayerPrefs.GetInt("Info.fCount", 0);
            PlayerPrefs.SetInt("Info.fCount", fCounter+1);
        }
    }

    public static void RecordRewardAdWatched() {
        Analytics.CustomEvent("RewardedAd");
    }
    public static void RecordInterstitialWatched() {
        Analytics.CustomEvent("Interstitial");
    }
}
