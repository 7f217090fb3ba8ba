// Stand-in for the Unity engine: UnityEngine.EventSystems (the UI raycast that src/CSNinja.6.cs makes).
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; set; }
		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
		}
	}

	public class PointerEventData {
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult {
		public GameObject gameObject { get; set; }
	}
}
