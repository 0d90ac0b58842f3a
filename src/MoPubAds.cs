/*
 * Drives one MoPub interstitial ad. InitializeAds must run first: it loads the plugin for the ad
 * unit and subscribes to the MoPubManager load, fail and shown events. ShowAdvert requests an ad,
 * raises the loading screen and sets showAd. DoUpdate, polled by its owner, then shows the ad once
 * the loaded event has set adReady. It cancels instead if loading stops or more than
 * maxLoadingScreenTime seconds pass. The event handlers and DoUpdate coordinate only through the
 * shared boolean flags.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class MoPubAds {
		private bool loadingAd;
		private bool showingLoadingScreen;
		private bool adCancelled;
		private float loadingScreenShowTime;
		private float maxLoadingScreenTime = 8;
		private bool adReady;
		private bool showAd;
		private string adUnitId = "YOUR_MOPUB_AD_UNIT_ID";
	
		public void InitializeAds() {
			string[] adUnitIds = new string[1]{adUnitId};
			
			MoPub.loadInterstitialPluginsForAdUnits (adUnitIds);
		
			MoPubManager.onInterstitialLoadedEvent += onInterstitialLoadedEvent;
			MoPubManager.onInterstitialFailedEvent += onInterstitialFailedEvent;
			MoPubManager.onInterstitialShownEvent += onInterstitialShownEvent;
		}

		private void onInterstitialLoadedEvent(string adUnitId) {
			// A load that arrives after DoUpdate cancelled the wait is not marked ready; the next
			// ShowAdvert or PrecacheAdvert clears adCancelled again.
			if (!adCancelled) {
				adReady = true;
			}
		}
		
		/// <summary>
		/// Clearing loadingAd here makes the next DoUpdate hide the loading screen instead of
		/// waiting out the timeout.
		/// </summary>
		private void onInterstitialFailedEvent(string errorMsg) {
			loadingAd = false;
			adReady = false;
			showAd = false;
		}
		
		private void onInterstitialShownEvent(string adUnitId) {
			loadingAd = false;
			adReady = false;
		}

		public void DoUpdate() {
			if (showingLoadingScreen) {
				// Real time is used, so the timeout still runs while Time.timeScale is 0.
				float timeWaiting = Time.realtimeSinceStartup - loadingScreenShowTime;
				if (!loadingAd || timeWaiting > maxLoadingScreenTime) {
					adCancelled = true;
					showAd = false;
					HideLoadingScreen();
				}
			}
			if (showAd && adReady && !adCancelled) {
				MoPub.showInterstitialAd (adUnitId);
				AdvertManager.RecordInterstitialWatched();

				adReady = false;
				showAd = false;
				HideLoadingScreen();
			}
		}
		
		private void ShowLoadingScreen() {
			showingLoadingScreen = true;
			loadingScreenShowTime = Time.realtimeSinceStartup;
			MenuControl.ShowAdLoadingScreen(true);
		}
		
		private void HideLoadingScreen() {
			showingLoadingScreen = false;
			MenuControl.ShowAdLoadingScreen(false);
		}

		public void ShowAdvert() {
			MoPub.requestInterstitialAd(adUnitId, string.Empty);
			loadingAd = true;
			adCancelled = false;
			ShowLoadingScreen();
			showAd = true;
		}

		public void PrecacheAdvert() {
			// Skips a new request when a loaded ad is already waiting, so ShowAdvert can use it
			// right away.
			if (!adReady) {
				MoPub.requestInterstitialAd(adUnitId, string.Empty);
				loadingAd = true;
				adCancelled = false;
			}
		}
}
