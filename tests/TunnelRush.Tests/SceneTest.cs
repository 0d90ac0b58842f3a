using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TunnelRush.Tests {
	// Each test starts from an unloaded engine with empty prefs and the log captured; a script's
	// exception fails it.
	public abstract class SceneTest : IDisposable {
		readonly TextWriter console = Console.Out;
		readonly StringWriter output = new StringWriter();

		protected SceneTest() {
			Engine.Reset();
			Console.SetOut(output);
		}

		public void Dispose() {
			Console.SetOut(console);
			Engine.Reset();
			Assert.DoesNotContain("Exception", Log);
		}

		protected string Log { get { return output.ToString(); } }

		// Builds the scene through the host and runs its first two seconds.
		protected static void Start() {
			Scene.Build();
			Wait(2);
		}

		protected static void Wait(float seconds) { Program.Wait(seconds); }

		protected static T Get<T>(string path) { return Program.Find(path).GetComponent<T>(); }

		protected static bool Active(string path) { return Program.Find(path).gameObject.activeSelf; }

		protected static void Press(string path) { Assert.True(Get<Button>(path).Press(), path); }

		protected static string Screen { get { return MenuControl.CurrentScreen != null ? MenuControl.CurrentScreen.name : null; } }

		protected static PlayerControl Player { get { return GameManager.Player; } }

		protected static float Radius {
			get {
				Vector3 p = Player.transform.position;
				return new Vector3(p.x, p.y).magnitude;
			}
		}

		protected static void Play() {
			Press("Canvas/MainMenu/PlayButton");
			Wait(1);
			Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		}

		// Runs frames until the condition holds, at most the given seconds.
		protected static void WaitFor(Func<bool> condition, float seconds) {
			for (float t = 0; t < seconds && !condition(); t += Engine.FrameTime) Engine.Frame();
			Assert.True(condition());
		}

		// Steers each frame towards the nearest collider of that name ahead that the player can
		// still reach, until the condition holds. Outside the tunnel the steering turns the other way.
		protected static void SteerTo(string name, Func<bool> condition, float seconds) {
			Func<BoxCollider, float> turn = c => Mathf.Repeat(Program.Angle(c.transform.position) - Program.Angle(Player.transform.position) + 180, 360) - 180;
			WaitFor(() => {
				BoxCollider target = Program.Find("LevelManager").GetComponentsInChildren<BoxCollider>()
					.Where(c => c.name == name && c.transform.position.z > 0.5f && Math.Abs(turn(c)) - 10 < Player.SteerSpeed * c.transform.position.z / Math.Max(1, Player.Speed))
					.OrderBy(c => c.transform.position.z).FirstOrDefault();
				float delta = target == null ? 0 : turn(target);
				Input.axes["Horizontal"] = Math.Abs(delta) < 3 ? 0 : Math.Sign(delta) * (Player.InsideTunnel ? 1 : -1);
				return condition();
			}, seconds);
			Input.axes["Horizontal"] = 0;
		}

		protected static void Crash() {
			SteerTo("Box", () => GameManager.CurrentState == GameManager.GameState.Dead, 30);
		}
	}
}
