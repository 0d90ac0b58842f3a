/*
 * Stands in for Unity Ads when they are disabled. ShowRewardedAdvert logs an error but still
 * reports success, so a watch-to-continue revive goes ahead.
 */
using UnityEngine;

public class UnityAds {
	public void InitializeAds() {
	}

	public void ShowAdvert() {
		Debug.LogError("Attempt to play advert but UnityAds is not enabled.");
	}

	public void ShowRewardedAdvert(AdvertManager.RewardedAdCompleted callback) {
		Debug.LogError("Attempt to play advert but UnityAds is not enabled.");
		if(callback != null) {
			callback(true);
		}
	}
}
