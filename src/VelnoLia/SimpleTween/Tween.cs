/*
 * Provides typed tweens. Each class stores a setter delegate and its start and end values, and
 * applies the start value at once in its constructor. Each overrides SetValue, which turns a blend
 * factor into a linear mix of start and end and passes it to the setter. Blend 0 gives start and 1
 * gives end; a blend above 1 goes past end.
 */
using UnityEngine;

using VelnoLia.SimpleTween;

namespace VelnoLia.SimpleTween {
	//Callback delegate that can be added to the tween's OnCompleted delegate list
	public delegate void Callback();

	// Easing types for tweens
	public enum Easing {
		// Linear (no easing)
		EaseLinear,
		// Slow start
		EaseIn,
		// Slow finish
		EaseOut,
		// Ease in and out
		EaseInOut,
		// Slight anticipation
		EaseInBack,
		// Slight overshoot
		EaseOutBack,
		// Animate into overshoot and then settle at the target
		EaseKick
	}

	/// <summary>
	/// Tween for a simple float value over time
	/// </summary>
	public class TweenFloat : Tween {
		
		//Setter delegates
		protected Setter<float> setter;
		
		//Start and end values
		protected float startVal, endVal;
		
		//Constructor
		public TweenFloat() {}
		
		public TweenFloat(Setter<float> set, float start, float end, float duration) : base(duration) {

			setter = set;
			startVal = start;
			endVal = end;

			// Applied at once, so the target shows the start value before the first update.
			setter(start);
		}

		//Sets value based on blend
		protected override void SetValue(float blend) {
			// For start 2, end 4 and blend 0.25, this gives 2 × 0.75 + 4 × 0.25 = 2.5.
			setter( startVal * (1f-blend) + endVal * blend );
		}
		
	}
	
	/// <summary>
	/// Tween for a simple int value, running over time
	/// </summary>
	public class TweenInt :Tween{
		
		//Setter delegates
		protected Setter<int> setter;
		
		//Start and end values
		protected float startVal, endVal;
		
		//Constructor
		public TweenInt() {}
		
		public TweenInt(Setter<int> set, int start, int end, float duration) : base(duration) {
			
			setter = set;
			startVal = start;
			endVal = end;
			
			setter(start);
		}
		
		//Sets value based on blend
		protected override void SetValue(float blend) {
			// The cast truncates toward zero: 0 to 3 at blend 0.5 gives 1.5 and then 1; with a
			// blend between 0 and 1, end is reached only at blend 1.
			setter( (int)(startVal * (1f-blend) + endVal * blend) );
		}
		
	}
	
	/// <summary>
	/// Tween for a simple Vector2 value over time
	/// </summary>
	public class TweenVector2 : Tween {
		
		//Setter delegates
		protected Setter<Vector2> setter;
		
		//Start and end values
		protected Vector2 startVal, endVal;
		
		//Constructor
		public TweenVector2() {}
		
		public TweenVector2(Setter<Vector2> set, Vector2 start, Vector2 end, float duration) : base(duration) {
			
			setter = set;
			startVal = start;
			endVal = end;
			
			setter(start);
		}
		
		//Sets value based on blend
		protected override void SetValue(float blend) {
			// Interpolates each component separately.
			setter( startVal * (1f-blend) + endVal * blend );
		}
		
	}
	
	/// <summary>
	/// Tween for a simple Vector3 value over time
	/// </summary>
	public class TweenVector3 : Tween {
		
		//Setter delegates
		protected Setter<Vector3> setter;
		
		//Start and end values
		protected Vector3 startVal, endVal;
		
		//Constructor
		public TweenVector3() {}
		
		public TweenVector3(Setter<Vector3> set, Vector3 start, Vector3 end, float duration) : base(duration) {
			
			setter = set;
			startVal = start;
			endVal = end;
			
			setter(start);
		}
		
		//Sets value based on blend
		protected override void SetValue(float blend) {
			setter( startVal * (1f-blend) + endVal * blend );
		}
		
	}
	
	/// <summary>
	/// Tween for a simple Color value over time
	/// </summary>
	public class TweenColor : Tween {

		//Setter delegates
		protected Setter<Color> setter;

		//Start and end values
		protected Color startVal, endVal;

		//Constructor
		public TweenColor() {}

		public TweenColor(Setter<Color> set, Color start, Color end, float duration) : base(duration) {

			setter = set;
			startVal = start;
			endVal = end;

			setter(start);
		}

		//Sets value based on blend
		protected override void SetValue(float blend) {
			// Interpolates each channel, including alpha, with no clamping.
			setter( startVal * (1f-blend) + endVal * blend );
		}
		
	}

}
