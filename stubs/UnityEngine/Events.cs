// Stand-in for the Unity engine: UnityEngine.Events.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	/// <summary>
	/// Only listeners added in code exist here; Unity also calls persistent listeners set in the
	/// inspector.
	/// </summary>
	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}
