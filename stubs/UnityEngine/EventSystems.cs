// Stand-in for the Unity engine: UnityEngine.EventSystems (the UI raycast that src/CSNinja.Update.cs makes). Canvases count as
// screen-space overlay: a graphic's world corners are screen pixels.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; private set; }
		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }

		/// <summary>
		/// Hits come in reverse order of graphic creation, not sorted by depth as in Unity, and
		/// every enabled graphic counts, with no raycastTarget check.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
			List<Graphic> list;
			lock (Graphic.all) { Graphic.all.RemoveAll(g => g == null); list = new List<Graphic>(Graphic.all); }
			var c = new Vector3[4];
			for (int i = list.Count - 1; i >= 0; i--) {
				Graphic g = list[i];
				RectTransform rt = g.rectTransform;
				if (!g.enabled || !g.gameObject.activeInHierarchy || rt == null) continue;
				rt.GetWorldCorners(c);
				Vector2 p = eventData.position;
				if (p.x >= Mathf.Min(c[0].x, c[2].x) && p.x <= Mathf.Max(c[0].x, c[2].x) && p.y >= Mathf.Min(c[0].y, c[2].y) && p.y <= Mathf.Max(c[0].y, c[2].y))
					raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
			}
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
