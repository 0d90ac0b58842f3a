/*
 * Animates one UI element into and out of view for a menu screen by sliding, scaling, fading or
 * rotating it about X with SimpleTweener tweens. The first AnimateForward or AnimateBackward call
 * runs Init. Init records the element's resting position, scale, colour and alpha, and the
 * off-screen points both slide settings use. Every later animation tweens between those recorded
 * values. AnimateForward plays the in animation and AnimateBackward the out animation, each
 * reversed on a backward transition. The callback goes on exactly one tween per animation, or is
 * called at once for None, so the owning screen can count completions.
 */
using UnityEngine;
using VelnoLia.SimpleTween;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
	public class GUIItem : MonoBehaviour, ISubmitHandler, IMoveHandler
	{
		/// <summary>
		/// SlideScreen values start or end just past the canvas edge, SlideFade values move only
		/// 100 units while fading, and ScaleFade grows from zero while fading.
		/// </summary>
		public enum AnimType
		{
			None,
			Fade,
			Scale,
			ScaleFade,
			SlideScreenLeft,
			SlideScreenRight,
			SlideScreenTop,
			SlideScreenBottom,
			SlideFadeLeft,
			SlideFadeRight,
			SlideFadeTop,
			SlideFadeBottom,
			RotateX,
		}
		
		/// <summary>
		/// Played when the screen is shown going forward, and played in reverse with no delay when
		/// the screen is hidden going back.
		/// </summary>
		[Header("Forward Transition")]
		public AnimType inAnim = AnimType.Fade;
		public Easing easingIn;
		public float delayIn;
		public float animTimeIn = 0.4f;
		
		/// <summary>
		/// Played when the screen is hidden going forward, and played in reverse, still using
		/// delayOut, when the screen is shown going back.
		/// </summary>
		[Header("Out Transition")]
		public AnimType outAnim = AnimType.Fade;
		public Easing easingOut;
		public float delayOut;
		public float animTimeOut = 0.4f;
		
		[Header("Events")]
		public bool passThroughCancelEvent = true;
		/// <summary>
		/// When set, the completion callback is dropped, and GUIScreen leaves this item out of its
		/// pending count, so the screen never waits for it.
		/// </summary>
		public bool dontWaitForItem;
		/// <summary>
		/// Only affects Image or Text output: RGB is blended toward black as alpha drops, so alpha
		/// 0.5 gives half the start colour.
		/// </summary>
		public bool fadeColour;
		
		private RectTransform rect;
		private CanvasRenderer canvasRenderer;
		private Image image;
		private Text text;
		private CanvasGroup canvasGroup;

		/// <summary>
		/// Motion tween and separate alpha tween; both are removed before a new animation starts so
		/// an interrupted one stops driving the element.
		/// </summary>
		private Tween tween;
		private Tween fadeTween;
		private Vector2 startPos;
		private Vector3 startScale;
		/// <summary>
		/// Computed once in Init from the resting layout and reused for every slide.
		/// </summary>
		private Vector2 offScreenPosInAnim;
		private Vector2 offScreenPosOutAnim;
		private float startAlpha;
		private Color startColor;
		private bool doneInit;
		
		/// <summary>
		/// Captures the resting layout before anything moves it, so it has to run while the element
		/// sits at its designed position; it is called lazily on the first animation request.
		/// </summary>
		void Init()
		{
			rect = GetComponent<RectTransform>();
			canvasRenderer = GetComponent<CanvasRenderer>();
			image = GetComponent<Image>();
			text = GetComponent<Text>();
			canvasGroup = GetComponent<CanvasGroup>();
			
			startPos = rect.anchoredPosition;
			startScale = rect.localScale;

            // Without either component there is nothing to fade, so if either direction uses Fade
            // both directions fall back to None after logging the error.
            if (canvasRenderer == null && canvasGroup == null) {
				if (inAnim == AnimType.Fade || outAnim == AnimType.Fade) {
					Debug.LogError("Cannot fade menu item without a CanvasRenderer or CanvasGroup component");
					outAnim = inAnim = AnimType.None;
				}
			}

			// Base colour for SetAlpha, taken from Image first, then Text, else white.
			if (image != null) {
				startColor = image.color;
			}
			else if (text != null) {
				startColor = text.color;
			}
			else {
				startColor = Color.white;
			}
			
			startAlpha = GetAlpha();

			// Off-screen targets are measured against the nearest parent Canvas rect, so a Canvas
			// must exist above this object.
			Rect rectCanvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect;
			offScreenPosInAnim = GetOffScreenPos(inAnim, rectCanvas, rect);
			offScreenPosOutAnim = GetOffScreenPos(outAnim, rectCanvas, rect);

			doneInit = true;
		}

		/// <summary>
		/// Example: a canvas rect from x -400 to 400 and an item 200 wide gives SlideScreenLeft x =
		/// -400 - 100 = -500, while SlideFadeLeft just subtracts 100 from the resting x; y is kept
		/// for horizontal slides and x for vertical ones.
		/// </summary>
		Vector2 GetOffScreenPos(AnimType anim, Rect canvasRect, RectTransform item)
		{
			switch(anim) {
				case GUIItem.AnimType.SlideScreenLeft:
					return new Vector2(canvasRect.min.x - 0.5f * item.rect.width, item.anchoredPosition.y);
					
				case GUIItem.AnimType.SlideFadeLeft:
					return new Vector2(item.anchoredPosition.x - 100, item.anchoredPosition.y);

				case GUIItem.AnimType.SlideScreenRight:
					return new Vector2(canvasRect.max.x + 0.5f * item.rect.width, item.anchoredPosition.y);
					
				case GUIItem.AnimType.SlideFadeRight:
					return new Vector2(item.anchoredPosition.x + 100, item.anchoredPosition.y);

				case GUIItem.AnimType.SlideScreenTop:
					return new Vector2(item.anchoredPosition.x, canvasRect.max.y + 0.5f * item.rect.height);
					
				case GUIItem.AnimType.SlideFadeTop:
					return new Vector2(item.anchoredPosition.x, item.anchoredPosition.y + 100);

				case GUIItem.AnimType.SlideScreenBottom:
					return new Vector2(item.anchoredPosition.x, canvasRect.min.y - 0.5f * item.rect.height);
					
				case GUIItem.AnimType.SlideFadeBottom:
					return new Vector2(item.anchoredPosition.x, item.anchoredPosition.y - 100);

				// Non-slide animations never read this value.
				default:
					return Vector2.zero;
			}
		}

		/// <summary>
		/// On a backward transition the ease-in and ease-out variants are swapped so the reversed
		/// animation mirrors the forward curve; any other easing, or a forward transition, passes
		/// through unchanged.
		/// </summary>
		Easing GetEasing(Easing ease, TransitionDirection transition)
		{
			if (transition == TransitionDirection.BackwardTransition) {
				switch(ease) {
					case Easing.EaseIn: return Easing.EaseOut;
						
					case Easing.EaseInBack: return Easing.EaseOutBack;

					case Easing.EaseOut: return Easing.EaseIn;
						
					case Easing.EaseOutBack: return Easing.EaseInBack;
				}
			}

			return ease;
		}

		/// <summary>
		/// Writes to the first present target in the order CanvasGroup, Image, Text,
		/// CanvasRenderer; GetAlpha reads in the same order, so a fade tween reads back what it
		/// wrote.
		/// </summary>
		void SetAlpha(float alpha)
		{
			startColor.a = alpha;

			if (canvasGroup != null) {
				canvasGroup.alpha = alpha;
			}
			else if (image != null) {
				Color col = fadeColour ? Color.Lerp(Color.black, startColor, alpha) : startColor;
				col.a = alpha;
				image.color = col;
			}
			else if (text != null) {
				Color col = fadeColour ? Color.Lerp(Color.black, startColor, alpha) : startColor;
				col.a = alpha;
				text.color = col;
			}
			else if (canvasRenderer != null) {
				canvasRenderer.SetAlpha(alpha);
			}
		}

		/// <summary>
		/// Returns 1 when none of the four components is present.
		/// </summary>
		float GetAlpha()
		{
			if (canvasGroup != null) {
				return canvasGroup.alpha;
			}
			else if (image != null) {
				return image.color.a;
			}
			else if (text != null) {
				return text.color.a;
			}
			else if (canvasRenderer != null) {
				return canvasRenderer.GetAlpha();
			}

			return 1;
		}
		
		/// <summary>
		/// Puts the element in its hidden pose, then tweens it back to the recorded resting pose.
		/// </summary>
		void AnimateIn(AnimType anim, float animTime, float delay, Easing ease, Vector2 offScreenPos, Callback callback)
		{
			if (name == "SettingsButton") {
				Debug.Log("Animate In");
			}
			SimpleTweener.RemoveTween(tween);
			SimpleTweener.RemoveTween(fadeTween);
			tween = fadeTween = null;

			// Nothing to animate, so completion is reported immediately.
			if (anim == AnimType.None) {
				if (callback != null)
					callback();
				return;
			}
			
			bool fade = anim == AnimType.Fade || 
						anim == AnimType.ScaleFade || 
						anim == AnimType.SlideFadeLeft || 
						anim == AnimType.SlideFadeRight || 
						anim == AnimType.SlideFadeTop || 
						anim == AnimType.SlideFadeBottom;
			
			// Fades start from the resting position and scale at alpha 0; slide-fades then
			// overwrite the position below.
			if (fade) {
				rect.anchoredPosition = startPos;
				rect.localScale = startScale;
				SetAlpha(0f);
				
				fadeTween   = SimpleTweener.AddTween<float>(() => GetAlpha(),    x => SetAlpha(x),     startAlpha,  animTime).Delay(delay).Ease(ease);

				if (anim == AnimType.Fade) {
					fadeTween.OnCompleted(callback);
				}
			}
			else {
				// Non-fading animations restore the resting alpha in case an earlier fade-out left
				// the element invisible.
				SetAlpha(startAlpha);
			}
			
			// For ScaleFade the callback rides on the scale tween while the fade runs alongside
			// with the same time and delay.
			if (anim == AnimType.Scale || anim == AnimType.ScaleFade) {
				rect.anchoredPosition = startPos;
				rect.localScale = Vector3.zero;
				
				tween =  SimpleTweener.AddTween<Vector3>(() => rect.localScale, x => rect.localScale = x, startScale,  animTime).Delay(delay).Ease(ease).OnCompleted(callback);
			}
			else if (anim == AnimType.SlideScreenLeft || 
					 anim == AnimType.SlideScreenRight ||
					 anim == AnimType.SlideScreenTop ||
					 anim == AnimType.SlideScreenBottom ||
					 anim == AnimType.SlideFadeLeft ||
					 anim == AnimType.SlideFadeRight ||
					 anim == AnimType.SlideFadeTop ||
					 anim == AnimType.SlideFadeBottom) {
				// Jumps to the off-screen point and slides back to the resting position.
				rect.anchoredPosition = offScreenPos;
				rect.localScale = startScale;
				
				tween =  SimpleTweener.AddTween<Vector2>(() => rect.anchoredPosition, x => rect.anchoredPosition = x, startPos, animTime).Delay(delay).Ease(ease).OnCompleted(callback);
			}
			else if (anim == AnimType.RotateX) {
				// Starts edge-on at 90 degrees about X and turns to 0.
				rect.localEulerAngles = 90f * Vector3.right;
				tween = SimpleTweener.AddTween<float>(() => 90f, x => rect.localEulerAngles = x*Vector3.right, 0f, animTime).Delay(delay).Ease(ease).OnCompleted(callback);
			}
		}
		
		/// <summary>
		/// Tweens from the element's current state toward its hidden pose without resetting first,
		/// so an interrupted show continues smoothly from where it stopped.
		/// </summary>
		void AnimateOut(AnimType anim, float animTime, float delay, Easing ease, Vector2 offScreenPos, Callback callback)
		{
			SimpleTweener.RemoveTween(tween);
			SimpleTweener.RemoveTween(fadeTween);
			tween = fadeTween = null;
			
			if (anim == AnimType.None) {
				if (callback != null)
					callback();
				return;
			}
			
			bool fade = anim == AnimType.Fade || 
						anim == AnimType.ScaleFade || 
						anim == AnimType.SlideFadeLeft || 
						anim == AnimType.SlideFadeRight || 
						anim == AnimType.SlideFadeTop || 
						anim == AnimType.SlideFadeBottom;
			
			if (fade) {
				// Fades to alpha 0 from the current alpha.
				fadeTween   = SimpleTweener.AddTween<float>(() => GetAlpha(),    x => SetAlpha(x),     0,  animTime).Delay(delay).Ease(ease);
				
				if (anim == AnimType.Fade) {
					fadeTween.OnCompleted(callback);
				}
			}
			
			if (anim == AnimType.Scale || anim == AnimType.ScaleFade) {
				tween = SimpleTweener.AddTween<Vector3>(() => rect.localScale, x => rect.localScale = x, Vector3.zero,  animTime).Delay(delay).Ease(ease).OnCompleted(callback);
			}
			else if (anim == AnimType.SlideScreenLeft || 
					 anim == AnimType.SlideScreenRight ||
					 anim == AnimType.SlideScreenTop ||
					 anim == AnimType.SlideScreenBottom ||
					 anim == AnimType.SlideFadeLeft ||
					 anim == AnimType.SlideFadeRight ||
					 anim == AnimType.SlideFadeTop ||
					 anim == AnimType.SlideFadeBottom) {
				tween = SimpleTweener.AddTween<Vector2>(() => rect.anchoredPosition, x => rect.anchoredPosition = x, offScreenPos,  animTime).Delay(delay).Ease(ease).OnCompleted(callback);
			}
			else if (anim == AnimType.RotateX) {
				// Turns from the current X angle to 90 degrees, leaving the element edge-on.
				tween = SimpleTweener.AddTween<float>(() => rect.localEulerAngles.x, x => rect.localEulerAngles = x*Vector3.right, 90f, animTime).Delay(delay).Ease(ease).OnCompleted(callback);
			}
		}
		
		/// <summary>
		/// Plays the in animation on a forward transition and reverses it on a backward one.
		/// </summary>
		public void AnimateForward(Callback callback, TransitionDirection transition)
		{
			if (!doneInit) {
				Init();
			}

			// The item still animates, but nobody is told when it finishes.
			if (dontWaitForItem) {
				callback = null;
			}

			if (transition == TransitionDirection.ForwardTransition) {
				AnimateIn(inAnim, animTimeIn, delayIn, GetEasing(easingIn, transition), offScreenPosInAnim, callback);
			}
			else {
				// Reversed with no delay, heading back to the same off-screen point the in
				// animation started from.
				AnimateOut(inAnim, animTimeIn, 0f, GetEasing(easingIn, transition), offScreenPosInAnim, callback);
			}
		}
		
		/// <summary>
		/// Plays the out animation on a forward transition and reverses it on a backward one.
		/// </summary>
		public void AnimateBackward(Callback callback, TransitionDirection transition)
		{
			if (!doneInit) {
				Init();
			}
			
			if (dontWaitForItem) {
				callback = null;
			}

			if (transition == TransitionDirection.ForwardTransition) {
				AnimateOut(outAnim, animTimeOut, delayOut, GetEasing(easingOut, transition), offScreenPosOutAnim, callback);
			}
			else {
				// Reversed with delayOut kept, sliding in from the point the out animation left
				// toward.
				AnimateIn(outAnim, animTimeOut, delayOut, GetEasing(easingOut, transition), offScreenPosOutAnim, callback);
			}
		}

        /// <summary>
        /// Empty handlers: submit and move events reach this element and do nothing.
        /// </summary>
        public void OnSubmit (BaseEventData eventData)
		{
		}

		public void OnMove (AxisEventData eventData)
		{
		}
	}
}
