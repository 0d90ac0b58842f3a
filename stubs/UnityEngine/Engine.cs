/*
 * Stand-in for the game engine's player loop (not the engine itself): the scene's roots, Awake,
 * Start, FixedUpdate, Update, Invoke, coroutines and Destroy on simulated time at 60 frames a
 * second, and a Reset that unloads the scene for tests. Also Time, Input, Application, Screen,
 * SystemInfo, PlayerPrefs and Debug, set or read by the host and the tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public static class Engine {
		public const float FrameTime = 1f / 60f;
		const float FixedTime = 0.02f;

		internal static List<GameObject> roots = new List<GameObject>();

		// While the host builds the scene no Awake runs; Load ends that.
		internal static bool Loading = true;

		static float fixedTimeLeft;
		static List<Object> pendingDestroy = new List<Object>();
		static List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		static List<Action> later = new List<Action>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Load() {
			Loading = false;
			foreach (GameObject root in roots.ToArray()) Awaken(root);
		}

		// Awake, once, on each component of an object active in the hierarchy, in hierarchy order.
		internal static void Awaken(GameObject go) {
			if (Loading || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				if (c.awoken || c.destroyed) continue;
				c.awoken = true;
				Call(c, "Awake");
				if (!go.activeInHierarchy) return;
			}
			foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
		}

		// Components of the objects active in the hierarchy, in hierarchy order.
		internal static List<Component> ActiveComponents() {
			List<Component> found = new List<Component>();
			foreach (GameObject root in roots.ToArray()) Collect(root, found);
			return found;
		}

		static void Collect(GameObject go, List<Component> found) {
			if (!go.activeSelf) return;
			found.AddRange(go.components);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
		}

		// Runs on a later frame, as a network or an ad SDK answers.
		internal static void Later(Action action) { later.Add(action); }

		public static void Frame() {
			List<Action> due = later;
			later = new List<Action>();
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			// Real time advances by the fixed simulated frame here, not by the wall clock as in
			// Unity, so with a timeScale of 1 it stays in step with time.
			Time.realtimeSinceStartup += FrameTime;
			Time.timeSinceLevelLoad += Time.deltaTime;

			bool started = true;
			while (started) {
				started = false;
				foreach (Component c in ActiveComponents()) {
					if (!c.awoken || c.started || c.destroyed || !c.gameObject.activeInHierarchy) continue;
					c.started = started = true;
					Call(c, "Start");
				}
			}

			float deltaTime = Time.deltaTime;
			fixedTimeLeft += deltaTime;
			while (fixedTimeLeft >= FixedTime - 1e-5f) {
				fixedTimeLeft -= FixedTime;
				Time.deltaTime = FixedTime;
				Broadcast("FixedUpdate");
			}
			Time.deltaTime = deltaTime;
			Broadcast("Update");

			foreach (var invoke in invokes.ToArray()) {
				if (invoke.Item3 > Time.time) continue;
				invokes.Remove(invoke);
				if (invoke.Item1 != null) Call(invoke.Item1, invoke.Item2);
			}
			// Only a WWW among yielded values is waited on. Anything else, WaitForSeconds
			// included, resumes the routine on the next frame, while Unity waits the given
			// seconds. A routine also keeps running while its object is inactive, where Unity
			// stops it.
			foreach (var routine in routines.ToArray()) {
				WWW www = routine.Value.Current as WWW;
				if (www != null && !www.isDone) continue;
				if (routine.Key == null || !Step(routine.Value)) routines.Remove(routine);
			}
			foreach (Action action in due) action();

			foreach (Object obj in pendingDestroy.ToArray()) DestroyNow(obj);
			pendingDestroy.Clear();
		}

		static void Broadcast(string method) {
			foreach (Component c in ActiveComponents()) {
				if (c.started && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, method);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters) {
			string key = type.FullName + "." + name + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == parameters) found = m;
				}
			}
			return methods[key] = found;
		}

		// A script's exception is logged and the frame goes on, as in the engine.
		static void Call(Component c, string method) {
			MethodInfo m = FindMethod(c.GetType(), method, 0);
			if (m == null) return;
			try {
				m.Invoke(c, null);
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		static bool Step(IEnumerator routine) {
			try {
				return routine.MoveNext();
			}
			catch (Exception e) {
				Debug.LogError(e);
				return false;
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float time) {
			invokes.Add(Tuple.Create(target, method, Time.time + time));
		}

		/// <summary>
		/// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine handle.
		/// </summary>
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (Step(routine)) routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
		}

		internal static void Destroy(Object obj) {
			if (obj != null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		static void DestroyNow(Object obj) {
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = (Component)obj;
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components) {
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
			}
			go.destroyed = true;
			go.transform.SetParent(null, false);
			roots.Remove(go);
		}

		// Unloads the scene and puts time, input, prefs and the ad stand-ins back as at launch.
		public static void Reset() {
			Loading = true;
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			roots.Clear();
			pendingDestroy.Clear();
			routines.Clear();
			invokes.Clear();
			later.Clear();
			fixedTimeLeft = 0;
			Time.timeScale = 1;
			Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
			Input.axes.Clear();
			Input.keys.Clear();
			Input.touches.Clear();
			Input.acceleration = Vector3.zero;
			Application.isEditor = Application.isMobilePlatform = false;
			PlayerPrefs.DeleteAll();
			FyberPlugin.Fyber.Reset();
			MoPub.Reset();
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Input {
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static List<Touch> touches = new List<Touch>();
		public static Vector3 acceleration;

		/// <summary>
		/// An axis name that the host never set gives 0 here, while Unity throws for an axis that
		/// isn't set up.
		/// </summary>
		public static float GetAxis(string axisName) {
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public struct Touch {
		public Vector2 position;
	}

	public enum KeyCode { LeftShift }

	public static class Screen {
		/// <summary>
		/// A fixed portrait size, where Unity reports the real screen or window.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Application {
		public static bool isEditor;
		public static bool isMobilePlatform;

		// The machine's culture, by its English language name.
		public static SystemLanguage systemLanguage {
			get {
				CultureInfo culture = CultureInfo.CurrentCulture;
				while (!culture.IsNeutralCulture && culture.Parent.Name != "") culture = culture.Parent;
				SystemLanguage language;
				return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
			}
		}
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, ChineseSimplified, ChineseTraditional,
		Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian,
		Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
		Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, Unknown
	}

	public static class SystemInfo {
		// Stable for this machine: a hash of its name.
		public static string deviceUniqueIdentifier {
			get {
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	// Typed values in memory; the host loads and saves them as a file.
	public static class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) {
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0) {
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		public static void Load(string path) {
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts[0] == "int") values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				else values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
			}
		}

		public static void Save(string path) {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values) {
				lines.Add(string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}", pair.Value is int ? "int" : "float", pair.Key, pair.Value));
			}
			File.WriteAllLines(path, lines);
		}
	}

	public class Logger {
		public bool logEnabled = true;
	}

	public static class Debug {
		public static Logger logger = new Logger();

		public static void Log(object message) {
			if (logger.logEnabled) Console.WriteLine(message);
		}
		public static void LogError(object message) {
			if (logger.logEnabled) Console.WriteLine("Error: " + message);
		}
	}

	public static class LayerMask {
		// The project's layer names, by number.
		public static string[] names = new string[32];

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	// The renderer isn't here: shader globals and fog have no reader.
	public static class Shader {
		public static void SetGlobalFloat(string name, float value) {}
		public static void SetGlobalVector(string name, Vector3 value) {}
	}

	public static class RenderSettings {
		public static bool fog;
		public static float fogStartDistance, fogEndDistance;
	}
}
