/*
 * Requests rewarded videos from Fyber, shows a loading screen while waiting, and reports a fully
 * watched video to the caller. ShowRewardedAdvert stores the callback, sets loadingAd and shows
 * the loading screen. The handlers attached in InitializeAds start the video once it is available
 * and clear loadingAd when it starts, is unavailable or fails. DoUpdate, called every frame by
 * AdvertManager, hides the loading screen once loadingAd clears or the time limit passes.
 */
using UnityEngine;
using VelnoLia.TunnelRush;
using FyberPlugin;

public class FyberAds
{
    /// <summary>
    /// Kept until the next request replaces it; it is only ever called with true.
    /// </summary>
    private AdvertManager.RewardedAdCompleted callback;
    private bool loadingAd = false;

    bool showingLoadingScreen;
    float loadingScreenShowTime;
    /// <summary>
    /// Cap in seconds: a screen shown at 20.0 is hidden after 25.0 even while loadingAd is still
    /// true.
    /// </summary>
    float maxLoadingScreenTime = 5f;

    public void InitializeAds()
    {
        string appIdTest = "YOUR_FYBER_APP_ID";
        string securityTokenTest = "YOUR_FYBER_SECURITY_TOKEN";

        Fyber
            .With(appIdTest)
            .WithSecurityToken(securityTokenTest)
            .Start();

        FyberCallback.AdAvailable       += OnAdAvailable;
        FyberCallback.AdNotAvailable    += OnAdNotAvailable;
        FyberCallback.RequestFail       += OnRequestFail;
        FyberCallback.AdStarted         += OnAdStarted;
        FyberCallback.AdFinished        += OnAdFinished;
    }

    void OnAdAvailable(Ad ad) {
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO) {
            // Plays the rewarded video as soon as it is available, with no further step from the
            // player.
            ad.Start();
        }
    }

    void OnAdNotAvailable(AdFormat adFormat) {
        if (adFormat == AdFormat.REWARDED_VIDEO) {
            loadingAd = false;
        }
    }

    void OnRequestFail(RequestError error) {
        // Any failed request, whatever its format, ends the loading state.
        loadingAd = false;
    }

    void OnAdStarted(Ad ad) {
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO) {
            loadingAd = false;
        }
    }

    void OnAdFinished(AdResult result) {
        // Rewards only a video closed after finishing; other outcomes never reach the callback.
        if (result.AdFormat == AdFormat.REWARDED_VIDEO && result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED") {
            AdvertManager.RecordRewardAdWatched();
            if (callback != null) callback(true);
        }
    }

    public void DoUpdate() {
        if (showingLoadingScreen) {
            float timeSinceStartedShowingLoadingScreen = Time.realtimeSinceStartup - loadingScreenShowTime;
               
            if (loadingAd == false || timeSinceStartedShowingLoadingScreen > maxLoadingScreenTime) {
                HideLoadingScreen();
            }
        }
    }

    void ShowLoadingScreen() {
        showingLoadingScreen = true;
        loadingScreenShowTime = Time.realtimeSinceStartup;
        MenuControl.ShowAdLoadingScreen(true);
    }

    void HideLoadingScreen() {
        showingLoadingScreen = false;
        MenuControl.ShowAdLoadingScreen(false);
    }

    public void ShowRewardedAdvert(AdvertManager.RewardedAdCompleted cb) {
        // Within the first 10 seconds of a level, nothing is requested and the callback is neither
        // stored nor called.
        if (Time.timeSinceLevelLoad < 10f) return;

        RewardedVideoRequester.Create()
            .NotifyUserOnCompletion(false)
            .Request();
        
        loadingAd = true;
        callback = cb;

        ShowLoadingScreen();
    }


}
