/*
 * Checks the tweener on a loaded engine, without a scene. Each value type moves from its getter's
 * value to its end, and every easing reaches both ends. Delays and completion callbacks fire in
 * order, and removing one tween leaves the others running at time scale zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VelnoLia.SimpleTween;
using Xunit;

namespace TunnelRush.Tests {
	public class TweenTests : SceneTest {
		public TweenTests() {
			// The base constructor leaves the engine reset and unloaded, so it is loaded here.
			Engine.Load();
		}

		[Fact]
		public void Each_type_tweens_from_its_getter_to_its_end_and_stops_there() {
			float f = 2;
			int i = 0;
			Vector2 v2 = Vector2.zero;
			Vector3 v3 = Vector3.one;
			Color c = Color.black;
			SimpleTweener.AddTween(() => f, x => f = x, 4f, 1);
			SimpleTweener.AddTween(() => i, x => i = x, 10, 1);
			SimpleTweener.AddTween(() => v2, x => v2 = x, new Vector2(4, 8), 1);
			SimpleTweener.AddTween(() => v3, x => v3 = x, Vector3.zero, 1);
			SimpleTweener.AddTween(() => c, x => c = x, Color.white, 1);
			Wait(0.5f);
			// Halfway through a 1 s tween from 2 to 4 gives 3, and the int lands on 4 or 5.
			Assert.Equal(3, f, 1);
			Assert.InRange(i, 4, 5);
			Assert.Equal(2, v2.x, 1);
			Assert.Equal(0.5f, v3.y, 1);
			Assert.Equal(0.5f, c.g, 1);
			Wait(0.6f);
			// f stays 0 after this, which shows that a finished tween no longer writes its value.
			f = 0;
			Wait(0.1f);
			Assert.Equal(new object[] { 0f, 10, new Vector2(4, 8), Vector3.zero, Color.white }, new object[] { f, i, v2, v3, c });
		}

		[Fact]
		public void Every_easing_starts_at_the_start_and_ends_at_the_end() {
			foreach (Easing easing in Enum.GetValues(typeof(Easing))) {
				float value = -1;
				List<float> values = new List<float>();
				SimpleTweener.AddTween(() => 0f, x => values.Add(value = x), 1f, 1).Ease(easing);
				// The setter has already run with the start value before any frame.
				Assert.Equal(0, value);
				Wait(0.5f);
				float middle = value;
				Wait(0.6f);
				Assert.Equal(1, value);
				if (easing == Easing.EaseIn) Assert.True(middle < 0.4f);
				if (easing == Easing.EaseOut) Assert.True(middle > 0.6f);
				if (easing == Easing.EaseInBack) Assert.True(values.Exists(x => x < 0));
				if (easing == Easing.EaseOutBack || easing == Easing.EaseKick) Assert.True(values.Exists(x => x > 1));
			}
		}

		[Fact]
		public void A_delay_holds_the_start_and_a_callback_runs_once_and_may_add_a_tween() {
			float first = 0, second = 0;
			int calls = 0;
			SimpleTweener.AddTween(() => first, x => first = x, 1f, 0.5f).Delay(0.5f).OnCompleted(() => {
				calls++;
				SimpleTweener.AddTween(() => second, x => second = x, 1f, 0.5f);
			});
			// At 0.45 s the 0.5 s delay still holds first at 0, and the callback then starts
			// second.
			Wait(0.45f);
			Assert.Equal(0, first);
			Wait(0.6f);
			Assert.Equal(1, first);
			Assert.Equal(1, calls);
			Wait(0.6f);
			Assert.Equal(1, second);
			Assert.Equal(1, calls);
		}

		[Fact]
		public void A_removed_tween_stops_and_tweens_run_while_time_is_stopped() {
			float removed = 0, running = 0;
			Tween tween = SimpleTweener.AddTween(() => removed, x => removed = x, 1f, 1);
			SimpleTweener.AddTween(() => running, x => running = x, 1f, 1);
			Time.timeScale = 0;
			Wait(0.5f);
			SimpleTweener.RemoveTween(tween);
			// Removing null must not throw, since any exception in the log fails the test.
			SimpleTweener.RemoveTween(null);
			float at = removed;
			Wait(0.6f);
			Assert.Equal(at, removed);
			Assert.Equal(1, running);
		}
	}
}
