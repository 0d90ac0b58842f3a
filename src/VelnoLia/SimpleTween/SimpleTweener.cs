/*
 * Runs the tweens. AddTween reads the start value from the getter, picks the typed tween for T
 * and returns it, so Delay, Ease and OnCompleted can be chained on. Every frame each tween moves
 * on by the unscaled frame time, so menus animate while the game is paused at timeScale 0. A
 * tween ends with blend 1, is removed, then calls its callback once; a callback may add or
 * remove tweens.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VelnoLia.SimpleTween {
	//Delegates that read and write the tweened value
	public delegate T Getter<T>();
	public delegate void Setter<T>(T value);

	/// <summary>
	/// Base of the typed tweens: timing, delay, easing and the completion callback
	/// </summary>
	public abstract class Tween {

		private float duration;
		private float delay;
		private float elapsed;
		private Easing easing = Easing.EaseLinear;
		private Callback callback;

		public Tween() {}

		public Tween(float duration) {
			this.duration = duration;
		}

		public Callback Callback {
			get { return callback; }
		}

		public Tween Delay(float delay) {
			this.delay = delay;
			return this;
		}

		public Tween Ease(Easing easing) {
			this.easing = easing;
			return this;
		}

		public Tween OnCompleted(Callback callback) {
			this.callback += callback;
			return this;
		}

		protected abstract void SetValue(float blend);

		// Moves on by time; true once the tween has set its end value.
		internal bool Advance(float time) {
			elapsed += time;
			if (elapsed < delay) {
				return false;
			}
			float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
			SetValue(EaseValue(easing, t));
			return t >= 1f;
		}

		// Every easing gives 0 at t 0 and 1 at t 1.
		private static float EaseValue(Easing easing, float t) {
			const float back = 1.70158f;
			switch (easing) {
				case Easing.EaseIn:
					return t * t;
				case Easing.EaseOut:
					return t * (2f - t);
				case Easing.EaseInOut:
					return t * t * (3f - 2f * t);
				case Easing.EaseInBack:
					return t * t * ((back + 1f) * t - back);
				case Easing.EaseOutBack:
					float u = t - 1f;
					return 1f + u * u * ((back + 1f) * u + back);
				case Easing.EaseKick:
					// Rises to 1.1 by t 0.6, then settles back to 1.
					if (t < 0.6f) {
						return 1.1f * EaseValue(Easing.EaseOut, t / 0.6f);
					}
					return 1.1f - 0.1f * EaseValue(Easing.EaseInOut, (t - 0.6f) / 0.4f);
				default:
					return t;
			}
		}
	}

	/// <summary>
	/// Holds the running tweens on a GameObject of its own, made when the first tween is added
	/// </summary>
	public class SimpleTweener : MonoBehaviour {

		private static SimpleTweener instance;

		private List<Tween> tweens = new List<Tween>();

		public static Tween AddTween<T>(Getter<T> getter, Setter<T> setter, T end, float duration) {
			object set = setter;
			object start = getter();
			object endVal = end;
			Tween tween;

			if (typeof(T) == typeof(float)) {
				tween = new TweenFloat((Setter<float>)set, (float)start, (float)endVal, duration);
			}
			else if (typeof(T) == typeof(int)) {
				tween = new TweenInt((Setter<int>)set, (int)start, (int)endVal, duration);
			}
			else if (typeof(T) == typeof(Vector2)) {
				tween = new TweenVector2((Setter<Vector2>)set, (Vector2)start, (Vector2)endVal, duration);
			}
			else if (typeof(T) == typeof(Vector3)) {
				tween = new TweenVector3((Setter<Vector3>)set, (Vector3)start, (Vector3)endVal, duration);
			}
			else {
				tween = new TweenColor((Setter<Color>)set, (Color)start, (Color)endVal, duration);
			}

			if (instance == null) {
				instance = new GameObject("SimpleTweener").AddComponent<SimpleTweener>();
			}
			instance.tweens.Add(tween);
			return tween;
		}

		public static void RemoveTween(Tween tween) {
			if (tween != null && instance != null) {
				instance.tweens.Remove(tween);
			}
		}

		void Update() {
			foreach (Tween tween in tweens.ToArray()) {
				// Skips a tween that an earlier callback removed this frame.
				if (tweens.Contains(tween) && tween.Advance(Time.unscaledDeltaTime)) {
					tweens.Remove(tween);
					if (tween.Callback != null) {
						tween.Callback();
					}
				}
			}
		}
	}
}
