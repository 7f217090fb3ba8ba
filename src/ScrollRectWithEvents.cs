using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ScrollRect that tells the lists when a drag starts and ends.
/// </summary>
public class ScrollRectWithEvents : ScrollRect {
	public event Action onBeginDrag;
	public event Action onEndDrag;

	public void OnBeginDrag(PointerEventData eventData) {
		if(onBeginDrag != null)
			onBeginDrag();
	}

	public void OnEndDrag(PointerEventData eventData) {
		if(onEndDrag != null)
			onEndDrag();
	}
}
