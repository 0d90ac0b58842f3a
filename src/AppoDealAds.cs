/*
 * Wraps rewarded video ads. InitializeAds starts the network with this object as listener, and
 * ShowRewardedAdvert stores the callback and shows a video. The close and load-failure events only
 * record a result; DoUpdate hands that result to the callback once and resets it to None.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AppoDealAds : IRewardedVideoAdListener
{
    const string appKey = "YOUR_APPODEAL_APP_KEY"; 
    AdvertManager.RewardedAdCompleted completedCB;

    enum AdResult
    {
        None,
        RewardSucceeded,
        RewardFailed
    }

    AdResult result = AdResult.None;

    bool videoFinished = false;

    public void DoUpdate()
    {
        if (result != AdResult.None)
        {
            if (completedCB != null)
                completedCB(result == AdResult.RewardSucceeded);
            result = AdResult.None;
        }

    }

    public void InitializeAds()
    {
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public void ShowRewardedAdvert(AdvertManager.RewardedAdCompleted callback)
    {
        Debug.Log("Requesting Advert");
        completedCB = callback;
        // Reset so that a finish from an earlier video cannot mark this one as watched.
        videoFinished = false;
        Appodeal.show(Appodeal.REWARDED_VIDEO);
        Debug.Log("Loaded = " + Appodeal.isLoaded(Appodeal.REWARDED_VIDEO));
    }

    public void onRewardedVideoClosed()
    {
        Debug.Log("Video Closed");        
        // A close after onRewardedVideoFinished counts as success, while closing early leaves
        // videoFinished false and reports failure.
        result = videoFinished ? AdResult.RewardSucceeded : AdResult.RewardFailed;        
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("Video Failed");
        result = AdResult.RewardFailed;
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        Debug.Log("Video Finished");
        videoFinished = true;
    }

    public void onRewardedVideoLoaded()
    {
        
    }

    public void onRewardedVideoShown()
    {
       
    }  
}
