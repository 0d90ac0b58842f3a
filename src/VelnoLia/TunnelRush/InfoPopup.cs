/*
 * Shows a short message on screen: ShowMessage sets the text, fades the popup in, holds it for
 * showTime and fades it out again. A new message replaces the one showing.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	public class InfoPopup : MonoBehaviour
	{
		private Text text;
		private CanvasGroup canvasGroup;
		private Tween tween;

		void Awake()
		{
			text = GetComponent<Text>();
			canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0f;
		}

		public void ShowMessage(string msg, float showTime, float fadeTime)
		{
			text.text = msg;
			SimpleTweener.RemoveTween(tween);
			tween = SimpleTweener.AddTween<float>(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1f, fadeTime).OnCompleted(() =>
			{
				tween = SimpleTweener.AddTween<float>(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0f, fadeTime).Delay(showTime);
			});
		}
	}
}
