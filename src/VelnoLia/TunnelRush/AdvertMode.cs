namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// What adverts GameManager offers: none, an interstitial every few runs, or a rewarded video
	/// to continue after a crash.
	/// </summary>
	public enum AdvertMode
	{
		Disabled,
		Simple,
		WatchToContinue
	}
}
