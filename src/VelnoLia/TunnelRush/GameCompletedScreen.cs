/*
 * Before showing, activates only the message matching the difficulty: 0, 1 and 2 select Gentle,
 * Normal and Hard texts; other values hide all three.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class GameCompletedScreen : GUIScreen
	{
		protected override void OnAboutToShow (TransitionDirection transition)
		{
			int diff = GameManager.Difficulty;
			GameObject textGentle = transform.FindChild("Panel/TextGentle").gameObject;
			GameObject textNormal = transform.FindChild("Panel/TextNormal").gameObject;
			GameObject textHard = transform.FindChild("Panel/TextHard").gameObject;

			textGentle.SetActive(diff == 0);
			textNormal.SetActive(diff == 1);
			textHard.SetActive(diff == 2);

            base.OnAboutToShow (transition);
		}
	}
}
