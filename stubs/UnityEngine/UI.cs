/*
 * Stand-in for the game engine's UI, event system, audio mixer and analytics (not the engine
 * itself): Canvas, CanvasGroup, CanvasRenderer, Text, Image, Button, EventSystem, AudioMixer with
 * kept values, and Analytics.CustomEvent, which logs the event.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Canvas : Component {}

	public class CanvasGroup : Component {
		public float alpha = 1;
	}

	public class CanvasRenderer : Component {
		float alpha = 1;

		public void SetAlpha(float value) { alpha = value; }
		public float GetAlpha() { return alpha; }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();
}

namespace UnityEngine.UI {
	public class Graphic : Component {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Button : Component {
		public class ButtonClickedEvent {
			List<Events.UnityAction> listeners = new List<Events.UnityAction>();

			public void AddListener(Events.UnityAction call) { listeners.Add(call); }
			public void Invoke() {
				foreach (Events.UnityAction call in listeners.ToArray()) call();
			}
		}

		public bool interactable = true;
		[NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// A press does nothing unless the button is active in the hierarchy and interactable.
		public bool Press() {
			if (!gameObject.activeInHierarchy || !interactable) return false;
			onClick.Invoke();
			return true;
		}
	}
}

namespace UnityEngine.EventSystems {
	public class BaseEventData {}
	public class AxisEventData : BaseEventData {}

	public interface ISubmitHandler {
		void OnSubmit(BaseEventData eventData);
	}

	public interface IMoveHandler {
		void OnMove(AxisEventData eventData);
	}

	public class EventSystem : MonoBehaviour {
		public static EventSystem current;

		public GameObject currentSelectedGameObject { get; private set; }

		void Awake() {
			current = this;
		}

		public void SetSelectedGameObject(GameObject selected) {
			currentSelectedGameObject = selected;
		}
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		Dictionary<string, float> values = new Dictionary<string, float>();

		/// <summary>
		/// This stub stores any name and always returns true, unlike Unity, which returns false for
		/// a parameter the mixer does not expose.
		/// </summary>
		public bool SetFloat(string name, float value) {
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) {
			return values.TryGetValue(name, out value);
		}
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		/// <summary>
		/// Only logs here, while Unity's version sends the event and returns a result.
		/// </summary>
		public static void CustomEvent(string customEventName) {
			Debug.Log("Analytics: " + customEventName);
		}
	}
}
