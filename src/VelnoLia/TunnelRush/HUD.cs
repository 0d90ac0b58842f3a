/*
 * In-game HUD that rewrites the distance and speed readouts every frame while playing. On a
 * forward show in touch input mode it also introduces the left and right arrow hints. Initialise
 * finds its panels and arrows by child name and must run before Update or a show uses them.
 */
using UnityEngine;
using VelnoLia.SimpleTween;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
	public class HUD : GUIScreen
	{
		[Tooltip("Time in seconds to show the Arrow images for at the start")]
		public float showArrowsTime = 2f;

        CanvasGroup canvasGroup;
		
		Text distanceText;
		Text speedText;
		RectTransform distancePanel;
		RectTransform speedPanel;
		RectTransform leftArrow, rightArrow;

		public override void Initialise()
		{
			base.Initialise();
            
            canvasGroup = GetComponent<CanvasGroup>();
			distancePanel = transform.FindChild("DistancePanel").GetComponent<RectTransform>();
			speedPanel    = transform.FindChild("SpeedPanel").GetComponent<RectTransform>();

			distanceText = distancePanel.FindChild("Distance").GetComponent<Text>();
			speedText    = speedPanel.FindChild("Speed").GetComponent<Text>();

			leftArrow  = transform.FindChild("LeftArrow").GetComponent<RectTransform>();
			rightArrow = transform.FindChild("RightArrow").GetComponent<RectTransform>();
		}

		void Update()
		{
			if (GameManager.CurrentState == GameManager.GameState.Playing) {
				// Example: a distance of 12.345 shows as "12.3m" and a speed of 8 as "8.0m/s".
				distanceText.text = string.Format("{0:0.0}m", GameManager.LevelManager.TotalDistance);
				speedText.text    = string.Format("{0:0.0}m/s", GameManager.Player.Speed);
			}
		}

		protected override void OnAboutToShow (TransitionDirection transition)
		{
			if (transition == TransitionDirection.ForwardTransition) {
				if (GameManager.Player.inputMode == PlayerControl.MobileInputMode.Touch) {
					leftArrow.gameObject.SetActive(true);
					rightArrow.gameObject.SetActive(true);
					// Arrows slide outward from x 0 to 150 and -150 at y 180 over 0.5 seconds.
					SimpleTweener.AddTween<Vector2>(() => new Vector2(0, 180), x => leftArrow.anchoredPosition = x, new Vector2(150, 180), 0.5f);
					SimpleTweener.AddTween<Vector2>(() => new Vector2(0, 180), x => rightArrow.anchoredPosition = x, new Vector2(-150, 180), 0.5f);

					Image leftArrowImage  = leftArrow.GetComponent<Image>();
					Image rightArrowImage = rightArrow.GetComponent<Image>();

					// Reset to opaque, because a previous show faded the arrows to clear.
					leftArrowImage.color  = Color.white;
					rightArrowImage.color = Color.white;

					// After showArrowsTime seconds each arrow doubles in size while fading to
					// clear over 0.6 seconds.
					SimpleTweener.AddTween<Vector3>(() => Vector3.one, x => leftArrow.localScale = x, 2 * Vector3.one, 0.6f).Delay(showArrowsTime);
					SimpleTweener.AddTween<Vector3>(() => Vector3.one, x => rightArrow.localScale = x, 2 * Vector3.one, 0.6f).Delay(showArrowsTime);

					SimpleTweener.AddTween<Color>(() => leftArrowImage.color, x => leftArrowImage.color = x, Color.clear, 0.6f).Delay(showArrowsTime);
					SimpleTweener.AddTween<Color>(() => rightArrowImage.color, x => rightArrowImage.color = x, Color.clear, 0.6f).Delay(showArrowsTime);
				}
				else {
					// Other input modes hide the arrows entirely.
					leftArrow.gameObject.SetActive(false);
					rightArrow.gameObject.SetActive(false);
				}
			}
		}
	}
}
