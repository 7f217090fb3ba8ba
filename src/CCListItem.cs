using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row of a CCScrollList. The list hands each row its data through SetContent and redraws it
/// through RefeshItemContent.
/// </summary>
public abstract class CCListItem : MonoBehaviour {
	protected object mDataHold;
	protected int mDataIdx;
	public CCScrollList mParentList;
	// Sprites of this row that the list clips to its view.
	protected List<PackedSprite> mUiObjs = new List<PackedSprite>();

	protected virtual void Awake() {
		mUiObjs.AddRange(GetComponentsInChildren<PackedSprite>(true));
	}

	public virtual void SetContent(object content, int dataIdx) {
		mDataHold = content;
		mDataIdx = dataIdx;
	}

	public virtual void RefeshItemContent() { }

	public virtual void StartPopupping(float scaleupTime) {
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", scaleupTime));
	}

	public virtual void StartPopuppingBack(float scalebackTime) {
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", scalebackTime));
	}
}
