using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vertical list of CCListItem rows, one row per data entry, scrolled by dragging inside its
/// view. Rows are rebuilt on the frame after MakeDirty.
/// </summary>
public class CCScrollList : MonoBehaviour {
	public CCListItem itemPrefab;
	public float itemSpacing = 10f;
	public float viewWidth = 100f;
	public float viewHeight = 100f;
	public Camera viewCamera;

	private List<object> mDatas = new List<object>();
	private List<CCListItem> mItems = new List<CCListItem>();
	private bool mDirty;
	private bool mDragging;
	private float mOffset;
	private Vector3 mLastPos;

	public void SetDataSource<T>(List<T> datas) {
		mDatas.Clear();
		foreach(T data in datas)
			mDatas.Add(data);
		mOffset = 0;
		MakeDirty();
	}

	public void AddData(object data) {
		mDatas.Add(data);
		MakeDirty();
	}

	public void MakeDirty() {
		mDirty = true;
	}

	void Update() {
		Drag();
		if(!mDirty)
			return;
		mDirty = false;
		while(mItems.Count < mDatas.Count) {
			CCListItem item = Instantiate<CCListItem>(itemPrefab);
			item.transform.SetParent(transform, false);
			item.mParentList = this;
			mItems.Add(item);
		}
		for(int i = 0; i < mItems.Count; i++) {
			mItems[i].gameObject.SetActive(i < mDatas.Count);
			if(i < mDatas.Count) {
				mItems[i].SetContent(mDatas[i], i);
				mItems[i].RefeshItemContent();
			}
		}
		PlaceItems();
	}

	private void PlaceItems() {
		for(int i = 0; i < mItems.Count; i++)
			mItems[i].transform.localPosition = new Vector3(0, mOffset - i * itemSpacing, 0);
	}

	// A press inside the view starts a drag; the rows follow the pointer until it is released.
	private void Drag() {
		Camera cam = viewCamera != null ? viewCamera : Camera.main;
		if(cam == null)
			return;
		Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
		if(Input.GetMouseButtonDown(0)) {
			Vector3 local = pos - transform.position;
			mDragging = Mathf.Abs(local.x) <= viewWidth * 0.5f && local.y <= 0 && local.y >= -viewHeight;
			mLastPos = pos;
		} else if(Input.GetMouseButtonUp(0)) {
			mDragging = false;
		}
		if(!mDragging)
			return;
		float maxOffset = Mathf.Max(0, mDatas.Count * itemSpacing - viewHeight);
		mOffset = Mathf.Clamp(mOffset + pos.y - mLastPos.y, 0, maxOffset);
		mLastPos = pos;
		PlaceItems();
	}
}
