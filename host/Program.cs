/*
 * The start: does the engine player's part. It loads PlayerPrefs from a file in the working
 * directory, builds the scene, turns the commands read from standard input into frames and input,
 * prints a status line after each command in place of the screen, and saves PlayerPrefs at quit.
 *   wait S          run S seconds of frames
 *   click PATH [K]  press the button at PATH, or PATH's K-th child (from 1)
 *   steer X S       hold the horizontal axis at X (-1 to 1) for S seconds, then let go
 *   quit            save and stop, as the end of input does
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;

namespace Host {
	public static class Program {
		public const string PrefsFile = "PlayerPrefs.txt";

		public static int Main(string[] args) {
			PlayerPrefs.Load(PrefsFile);
			Scene.Build();
			string line;
			while ((line = Console.ReadLine()) != null && Run(line)) {
				Console.WriteLine(Status());
			}
			PlayerPrefs.Save(PrefsFile);
			return 0;
		}

		// Carries out one command; false once it is quit.
		public static bool Run(string command) {
			string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			try {
				switch (words[0]) {
					case "wait":
						Wait(Number(words[1]));
						break;
					case "click":
						Transform target = Find(words[1]);
						if (target != null && words.Length > 2) target = target.GetChild(int.Parse(words[2]) - 1);
						Button button = target != null ? target.GetComponent<Button>() : null;
						Console.WriteLine(button == null ? "No button at " + words[1] : button.Press() ? "Pressed " + button.name : button.name + " can't be pressed now");
						break;
					case "steer":
						Input.axes["Horizontal"] = Number(words[1]);
						Wait(Number(words[2]));
						Input.axes["Horizontal"] = 0;
						break;
					case "quit":
						return false;
					default:
						throw new FormatException();
				}
			}
			catch (SystemException e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException) {
				Console.WriteLine("Commands: wait S, click PATH [K], steer X S, quit");
			}
			return true;
		}

		public static void Wait(float seconds) {
			for (int frames = (int)Math.Round(seconds / Engine.FrameTime); frames > 0; frames--) Engine.Frame();
		}

		static float Number(string word) {
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		// An object by its path from a root, inactive ones too.
		public static Transform Find(string path) {
			string[] parts = path.Split('/', 2);
			GameObject root = GameObject.Find(parts[0]);
			if (root == null || parts.Length == 1) return root != null ? root.transform : null;
			return root.transform.FindChild(parts[1]);
		}

		// Time, state, screen, HUD, info popup, the player's angle round the tunnel and what lies
		// ahead of it (angle, distance).
		public static string Status() {
			List<string> parts = new List<string>();
			parts.Add(string.Format(CultureInfo.InvariantCulture, "[{0:0.00}s]", Time.realtimeSinceStartup));
			parts.Add(GameManager.CurrentState + (Time.timeScale == 0 ? " (time stopped)" : ""));
			GUIScreen screen = MenuControl.CurrentScreen;
			parts.Add("screen " + (screen != null ? screen.name + ScreenTexts(screen) : "-") + (Find("Canvas/LoadingScreen").gameObject.activeSelf ? " + loading" : ""));
			Transform popup = Find("Canvas/InfoPopup");
			if (popup.GetComponent<CanvasGroup>().alpha > 0) parts.Add("popup \"" + popup.GetComponent<Text>().text + "\"");
			Transform player = GameManager.Player.transform;
			Vector3 p = player.position;
			parts.Add(string.Format(CultureInfo.InvariantCulture, "player {0:0}deg r{1:0.0}", Angle(p), new Vector3(p.x, p.y).magnitude));
			IEnumerable<string> ahead = Find("LevelManager").GetComponentsInChildren<BoxCollider>()
				.Where(c => c.transform.position.z > player.position.z - 1)
				.OrderBy(c => c.transform.position.z).Take(4)
				.Select(c => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0}m", c.name, c.name == "Gate" ? "across" : Angle(c.transform.position).ToString("0", CultureInfo.InvariantCulture) + "deg", c.transform.position.z - player.position.z));
			parts.Add("ahead: " + string.Join(", ", ahead));
			return string.Join(" | ", parts);
		}

		// The texts shown on a screen; a locked button's in brackets.
		static string ScreenTexts(GUIScreen screen) {
			return string.Concat(screen.GetComponentsInChildren<Text>().Where(t => t.text != "").Select(t => {
				Button button = t.transform.parent.GetComponent<Button>();
				return button != null && !button.interactable ? " [" + t.text + "]" : " \"" + t.text + "\"";
			}));
		}

		// Round the tunnel's axis: 0 at the bottom, positive towards +x.
		public static float Angle(Vector3 p) {
			return (float)(Math.Atan2(p.x, -p.y) * 180 / Math.PI);
		}
	}
}
