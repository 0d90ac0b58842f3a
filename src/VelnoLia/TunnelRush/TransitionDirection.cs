namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Whether a menu change goes forward to a new screen or back to the one before.
	/// </summary>
	public enum TransitionDirection
	{
		ForwardTransition,
		BackwardTransition
	}
}
