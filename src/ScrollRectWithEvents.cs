using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ScrollRect that tells the lists when a drag starts and ends.
/// </summary>
public class ScrollRectWithEvents : ScrollRect {
	public event Action onBeginDrag;
	public event Action onEndDrag;

	public override void OnBeginDrag(PointerEventData eventData) {
		base.OnBeginDrag(eventData);
		if(onBeginDrag != null)
			onBeginDrag();
	}

	public override void OnEndDrag(PointerEventData eventData) {
		base.OnEndDrag(eventData);
		if(onEndDrag != null)
			onEndDrag();
	}
}
