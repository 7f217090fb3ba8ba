/*
 * Extension helpers that read or change a RectTransform's size and pivot; SetHeight works through
 * SetSize.
 */
using UnityEngine;

public static class RectTransformExtensions {
	public static float GetWidth(this RectTransform trans) {
		return trans.rect.width;
	}

	public static float GetHeight(this RectTransform trans) {
		return trans.rect.height;
	}

	// Grows or shrinks around the pivot, as the anchored offsets allow.
	public static void SetSize(this RectTransform trans, Vector2 newSize) {
		Vector2 delta = newSize - trans.rect.size;
		// Example: changing the width from 100 to 140 with pivot x 0.5 gives a delta of 40, so
		// offsetMin.x drops by 20 and offsetMax.x rises by 20.
		trans.offsetMin = trans.offsetMin - new Vector2(delta.x * trans.pivot.x, delta.y * trans.pivot.y);
		trans.offsetMax = trans.offsetMax + new Vector2(delta.x * (1f - trans.pivot.x), delta.y * (1f - trans.pivot.y));
	}

	public static void SetHeight(this RectTransform trans, float newHeight) {
		trans.SetSize(new Vector2(trans.rect.size.x, newHeight));
	}

	// Moves the pivot without moving the rect on screen.
	public static void SetPivot(this RectTransform trans, Vector2 pivot) {
		Vector2 delta = pivot - trans.pivot;
		trans.pivot = pivot;
		// Example: moving pivot x from 0 to 1 on a rect 100 wide shifts anchoredPosition.x by 100,
		// which keeps the rect in place.
		trans.anchoredPosition += new Vector2(delta.x * trans.rect.width, delta.y * trans.rect.height);
	}

	public static void SetPivotAndAnchors(this RectTransform trans, Vector2 aVec) {
		// The pivot and both anchors are set to one point without touching anchoredPosition, so
		// the rect may move.
		trans.pivot = aVec;
		trans.anchorMin = aVec;
		trans.anchorMax = aVec;
	}
}
