/// <summary>
/// Three levels, truncated, disabled and normal, with fixed values 0 to 2.
/// </summary>
public enum MoPubLocationAwareness {
	TRUNCATED = 0,
	DISABLED = 1,
	NORMAL = 2
}
