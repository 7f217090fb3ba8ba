// Stand-in for the Unity engine (headless): Component, Behaviour, MonoBehaviour and ScriptableObject.
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb) Headless.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, live, started, dying;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Headless.StartRoutine(this, routine, null); }
		/// <summary>
		/// Unlike Unity, there is no overload passing an argument; a method with parameters logs an
		/// error and gives null.
		/// </summary>
		public Coroutine StartCoroutine(string methodName) {
			var m = Headless.Method(GetType(), methodName, null);
			if (m == null || m.GetParameters().Length > 0) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Headless.StartRoutine(this, (IEnumerator)m.Invoke(this, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null), methodName);
		}
		public void StopCoroutine(string methodName) { Headless.StopRoutines(this, r => r.method == methodName); }

		public void Invoke(string methodName, float time) { Headless.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Headless.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Headless.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { Headless.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
	}

	public class ScriptableObject : Object { }
}
