namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Advert settings read by AdvertManager: an interstitial shows once interstAdFreq deaths and
	/// adTimer seconds have passed since the last ad.
	/// </summary>
	public static class ConfigManager
	{
		public static class Config
		{
			public static int interstAdFreq = 3;
			public static float adTimer = 60f;
		}
	}
}
