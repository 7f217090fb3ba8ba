// Stand-in for the Unity engine (headless): GameObject with components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true, keep, asset;
		Transform tf;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool rect) {
			this.name = name;
			tf = rect ? new RectTransform() : new Transform();
			tf.go = this;
			components.Add(tf);
			Headless.objects.Add(this);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag here; Unity throws when the tag is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy {
			get {
				for (var t = tf; t != null; t = t.parentTf) if (!t.go.selfActive || t.go.asset) return false;
				return !destroyed;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) {
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (was && !activeInHierarchy) Headless.Deactivate(this);
			else if (!was && activeInHierarchy) Headless.Activate(this);
		}
		public void SetActiveRecursively(bool state) {
			foreach (var c in tf.children.ToArray()) c.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		public static GameObject Find(string name) {
			var parts = name.TrimStart('/').Split('/');
			foreach (var go in Headless.SceneObjects()) {
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				var t = go.tf;
				for (int i = parts.Length - 2; i >= 0 && t != null; i--) t = t.parentTf != null && t.parentTf.name == parts[i] ? t.parentTf : null;
				if (t != null && !(name.StartsWith("/") && t.parentTf != null)) return go;
			}
			return null;
		}

		internal Component AttachNew(Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type == typeof(RectTransform) && !(tf is RectTransform)) {
					var r = new RectTransform { go = this };
					tf.CopyTo(r);
					var p = tf.parentTf;
					if (p != null) { r.parentTf = p; p.children[p.children.IndexOf(tf)] = r; }
					foreach (var c in tf.children.ToArray()) c.Attach(r);
					r.localPosition = tf.localPosition;
					components[0] = tf = r;
				}
				return tf;
			}
			var comp = (Component)Activator.CreateInstance(type, true);
			comp.go = this;
			components.Add(comp);
			Headless.Added(comp);
			return comp;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { rc.m_Type0, rc.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var comp = AttachNew(type);
			if (!(comp is Transform)) Headless.Attached(comp);
			return comp;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach (var c in components) if (type.IsInstanceOfType(c) && Alive(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public Component GetComponent(string type) {
			foreach (var c in components) if (c.GetType().Name == type && Alive(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() {
			if (!activeInHierarchy) return default(T);
			foreach (var c in components) if (c is T t && Alive(c)) return t;
			foreach (var ch in tf.children) { var r = ch.go.GetComponentInChildren<T>(); if (r != null) return r; }
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var found = new List<T>();
			if (!includeInactive && !activeInHierarchy) return found.ToArray();
			foreach (var c in components) if (c is T t && Alive(c)) found.Add(t);
			foreach (var ch in tf.children) found.AddRange(ch.go.GetComponentsInChildren<T>(includeInactive));
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (options == SendMessageOptions.RequireReceiver || activeInHierarchy && components.Exists(c => c is MonoBehaviour mb && Alive(mb) && Headless.Method(mb.GetType(), methodName, value) != null)) SendMessage(methodName, value);
		}
		public void SendMessage(string methodName, object value) {
			bool got = false;
			if (activeInHierarchy) foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && Alive(mb)) got |= Headless.Call(mb, methodName, value);
			if (!got)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
