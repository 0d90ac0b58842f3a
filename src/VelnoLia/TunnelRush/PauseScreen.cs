/*
 * A GUIScreen that keeps the base show behaviour without adding to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
	public class PauseScreen : GUIScreen 
	{
		protected override void OnAboutToShow(TransitionDirection transition) 
		{
			base.OnAboutToShow(transition);
		}
	}
}
