/*
 * Stand-in for the game engine's object model (not the engine itself): Object with the engine's
 * null rule, GameObject, Component, MonoBehaviour, Transform and RectTransform, Instantiate and
 * the inspector attributes. Engine.cs runs their lifecycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static T FindObjectOfType<T>() where T : Object {
			foreach (Component c in Engine.ActiveComponents()) {
				if (c is T) return (T)(object)c;
			}
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

		// Copies the original's whole tree: every component's inspector fields, with references
		// into the tree pointed at the copies. Awake runs where the copy is active.
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			GameObject source = original is Component ? ((Component)(object)original).gameObject : original as GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool loading = Engine.Loading;
			Engine.Loading = true;
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			copy.transform.SetParent(parent, false);
			Engine.Loading = loading;
			Engine.Awaken(copy);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			copy.layer = source.layer;
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || !(engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
			}
		}

		static object MapValue(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if ((object)o != null && map.ContainsKey(o)) return map[o];
			Array array = value as Array;
			if (array != null && value is Object[]) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
				return copy;
			}
			// Any other value, such as a List or an instance of a serializable class, is assigned
			// as the same reference, so the copy shares it with the original. Unity gives the
			// clone its own copy of such serialized data.
			return value;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelf_ = true;

		public int layer;

		// RectTransform among the types takes the Transform's place.
		public GameObject(string name, params Type[] types) {
			this.name = name;
			bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
			Attach(rect ? new RectTransform() : new Transform());
			Engine.roots.Add(this);
			foreach (Type t in types) {
				if (t != typeof(RectTransform)) AddComponent(t);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf {
			get { return activeSelf_; }
			internal set { activeSelf_ = value; }
		}

		public bool activeInHierarchy {
			get {
				Transform parent = transform.parent;
				return activeSelf_ && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		/// <summary>
		/// Activating only runs Awake on parts not yet awoken. No OnEnable or OnDisable is called
		/// on either change, unlike Unity.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf_ = value;
			if (value) Engine.Awaken(this);
		}

		internal Component Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.type) == null) AddComponent(r.type);
			}
			Component c = Attach((Component)Activator.CreateInstance(type));
			Engine.Awaken(this);
			return c;
		}

		Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return (T)(object)c;
			}
			return default(T);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		// The object itself always counts; below it, inactive subtrees count only when asked for.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive) {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) found.Add((T)(object)c);
			}
			foreach (Transform child in transform.children) {
				if (includeInactive || child.gameObject.activeSelf) child.gameObject.CollectInChildren(found, includeInactive);
			}
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			foreach (Component c in components.ToArray()) {
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, 1);
				if (m != null) m.Invoke(c, new object[] { value });
			}
		}

		/// <summary>
		/// The name is matched whole against a single object's name, so a name containing '/' is
		/// not read as a path of parent and child names as in Unity.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (Component c in Engine.ActiveComponents()) {
				if (c is Transform && c.name == name) return c.gameObject;
			}
			return null;
		}
	}

	public class Component : Object {
		internal GameObject gameObject_;
		internal bool awoken, started;

		public GameObject gameObject {
			get { return gameObject_; }
			internal set { gameObject_ = value; }
		}
		public Transform transform { get { return gameObject.transform; } }
		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInChildren<T>() {
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			gameObject.SendMessage(methodName, value, options);
		}
	}

	public class MonoBehaviour : Component {
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	public enum SendMessageOptions { DontRequireReceiver }
	public enum Space { Self }

	public class Transform : Component {
		[NonSerialized] internal Transform parent_;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parent_; }
			set { SetParent(value); }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A path of child names separated by '/'; inactive children are found too.
		public Transform FindChild(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parent_ != null) parent_.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			parent_ = newParent;
			if (newParent != null) newParent.children.Add(this);
			else Engine.roots.Add(gameObject);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 parentScale = newParent != null ? newParent.lossyScale : Vector3.one;
				localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
			}
			Engine.Awaken(gameObject);
		}

		public Vector3 position {
			get { return parent_ != null ? parent_.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parent_ != null ? parent_.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation {
			get { return parent_ != null ? parent_.rotation * localRotation : localRotation; }
			set { localRotation = parent_ != null ? Quaternion.Inverse(parent_.rotation) * value : value; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale {
			get { return parent_ != null ? Vector3.Scale(parent_.lossyScale, localScale) : localScale; }
		}

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent_ != null ? parent_.TransformPoint(local) : local;
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			if (parent_ != null) p = parent_.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void Translate(Vector3 translation) { position = position + rotation * translation; }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;

		/// <summary>
		/// Anchors and pivot aren't modelled. anchoredPosition is just localPosition's x and y, and
		/// rect takes sizeDelta as the whole size. In Unity that holds only when the anchors meet
		/// at one point and the pivot is centred.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		// Centred on the pivot.
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) {} }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) {} }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }
	public class SerializeField : Attribute {}
	public class HideInInspector : Attribute {}
	public class ExecuteInEditMode : Attribute {}
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
