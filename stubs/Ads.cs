/*
 * Stand-ins for the two ad SDKs that the game calls (not the SDKs): FyberPlugin for rewarded
 * video and MoPub for interstitials. No network is reached and nothing is shown: like the
 * networks, each answers on a later frame, never inside the call, and logs what it would show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin {
	public enum AdFormat { REWARDED_VIDEO }
	public enum AdStatus { OK }

	public class RequestError {}

	public class AdResult {
		public AdFormat AdFormat;
		public AdStatus Status;
		public string Message;
	}

	public class Ad {
		public AdFormat AdFormat;

		// Starts the video: started on the next frame, then finished with the video watched.
		public void Start() {
			Debug.Log("Fyber: showing rewarded video");
			Engine.Later(() => {
				FyberCallback.Started(this);
				Engine.Later(() => FyberCallback.Finished(new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" }));
			});
		}
	}

	public static class FyberCallback {
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;

		internal static void Available(Ad ad) { if (AdAvailable != null) AdAvailable(ad); }
		internal static void Failed(RequestError error) { if (RequestFail != null) RequestFail(error); }
		internal static void Started(Ad ad) { if (AdStarted != null) AdStarted(ad); }
		internal static void Finished(AdResult result) { if (AdFinished != null) AdFinished(result); }

		internal static void Reset() {
			AdAvailable = null;
			AdNotAvailable = null;
			RequestFail = null;
			AdStarted = null;
			AdFinished = null;
		}
	}

	public class Fyber {
		internal static bool started;

		public static Fyber With(string appId) { return new Fyber(); }
		public Fyber WithSecurityToken(string securityToken) { return this; }
		public void Start() { started = true; }

		internal static void Reset() {
			started = false;
			FyberCallback.Reset();
		}
	}

	public class RewardedVideoRequester {
		public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
		public RewardedVideoRequester NotifyUserOnCompletion(bool notify) { return this; }

		// After Fyber's Start a video is available; before it, the request fails.
		public void Request() {
			if (Fyber.started) Engine.Later(() => FyberCallback.Available(new Ad { AdFormat = AdFormat.REWARDED_VIDEO }));
			else Engine.Later(() => FyberCallback.Failed(new RequestError()));
		}
	}
}

public static class MoPubManager {
	public static event Action<string> onInterstitialLoadedEvent;
	public static event Action<string> onInterstitialFailedEvent;
	public static event Action<string> onInterstitialShownEvent;

	internal static void Loaded(string adUnitId) { if (onInterstitialLoadedEvent != null) onInterstitialLoadedEvent(adUnitId); }
	internal static void Failed(string error) { if (onInterstitialFailedEvent != null) onInterstitialFailedEvent(error); }
	internal static void Shown(string adUnitId) { if (onInterstitialShownEvent != null) onInterstitialShownEvent(adUnitId); }

	internal static void Reset() {
		onInterstitialLoadedEvent = null;
		onInterstitialFailedEvent = null;
		onInterstitialShownEvent = null;
	}
}

public static class MoPub {
	static HashSet<string> loadedUnits = new HashSet<string>();

	public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds) {
		loadedUnits.UnionWith(adUnitIds);
	}

	// A unit whose plugins were loaded gets an interstitial; any other fails.
	public static void requestInterstitialAd(string adUnitId, string keywords) {
		if (loadedUnits.Contains(adUnitId)) Engine.Later(() => MoPubManager.Loaded(adUnitId));
		else Engine.Later(() => MoPubManager.Failed("ad unit not loaded: " + adUnitId));
	}

	public static void showInterstitialAd(string adUnitId) {
		Debug.Log("MoPub: showing interstitial " + adUnitId);
		Engine.Later(() => MoPubManager.Shown(adUnitId));
	}

	internal static void Reset() {
		loadedUnits.Clear();
		MoPubManager.Reset();
	}
}
