using AppodealAds.Unity.Common;
using AppodealAds.Unity.Android;
#if UNITY_IOS
using AppodealAds.Unity.iOS;
#endif

namespace AppodealAds.Unity
{
	internal class AppodealAdsClientFactory{

		/**
		 * Returns the platform-specific implementation of AppodealAdsClient.
		 */
		internal static IAppodealAdsClient GetAppodealAdsClient() {
			#if UNITY_ANDROID
			return new AndroidAppodealClient();
			#elif UNITY_IOS
			return new IOSAppodealClient();
			#else
			return new DummyClient();
			#endif
		}
	}
}
