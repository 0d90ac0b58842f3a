/*
 * Declares callback interfaces: one receives banner load, load-failure, show and click events; the
 * other receives integer results of storage and coarse-location permission requests.
 */
namespace AppodealAds.Unity.Common {
	/**
	 * Interface that receives events of banner ads.
	 */
	public interface IBannerAdListener {
		void onBannerLoaded();
		void onBannerFailedToLoad();
		void onBannerShown();
		void onBannerClicked();
	}

	/**
	 * This interface handles the responses of permission grant process for 
	 * M and higher Android API level devices
	 */
	public interface IPermissionGrantedListener {
		void writeExternalStorageResponse(int result);
		void accessCoarseLocationResponse(int result);
	}
}
