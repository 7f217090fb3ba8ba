using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World-space grid of BanWeaponIcon, scrolled vertically by dragging. A short press is a tap,
/// a press held for f_HoldTime a hold; both report the data index under the pointer. With data
/// set (cell reuse), at most i_MaxCount icons exist and are refilled through
/// myOnReadIconDelegate as rows scroll past.
/// </summary>
public class ScrollList : MonoBehaviour {
	public delegate void IndexDelegate(int index);
	public delegate void ReadIconDelegate(BanWeaponIcon icon, BanWeapon weapon);

	public event IndexDelegate myOnTapDeletate;
	public event IndexDelegate myOnHoldDelegate;
	public event ReadIconDelegate myOnReadIconDelegate;

	public float f_WidthInWorld = 240f;
	public float f_HeightInWorld = 240f;
	public int i_Column = 4;
	public int i_MaxCount = 20;
	public float f_HoldTime = 0.5f;
	public Camera uiCamera;

	public List<BanWeaponIcon> list_ScrollItem = new List<BanWeaponIcon>();

	private List<BanWeapon> list_Data;
	private float f_Offset;
	private float f_MaxOffset;
	private int i_FirstRow;
	private bool b_Down;
	private bool b_Moved;
	private bool b_Held;
	private float f_DownTime;
	private Vector3 v_LastPos;

	private float CellWidth { get { return f_WidthInWorld / i_Column; } }

	public void OnInit() {
		f_Offset = 0;
		i_FirstRow = 0;
		b_Down = false;
	}

	public void AllReset() {
		foreach(BanWeaponIcon icon in list_ScrollItem)
			Destroy(icon.gameObject);
		list_ScrollItem.Clear();
		list_Data = null;
	}

	public void SetData(List<BanWeapon> list) {
		list_Data = list;
	}

	public BanWeaponIcon GetWeaponIcon(int index) {
		return index < list_ScrollItem.Count ? list_ScrollItem[index] : null;
	}

	// Centre of grid slot index at the current scroll offset.
	public Vector3 GetPos(int index) {
		return transform.TransformPoint(new Vector3((index % i_Column + 0.5f) * CellWidth, f_Offset - (index / i_Column + 0.5f) * CellWidth, 0));
	}

	public void AddScrollItem(BanWeaponIcon icon) {
		icon.transform.SetParent(transform, true);
		list_ScrollItem.Add(icon);
	}

	public void CalculateMaxOffset2() {
		int count = list_Data != null ? list_Data.Count : list_ScrollItem.Count;
		int rows = (count + i_Column - 1) / i_Column;
		f_MaxOffset = Mathf.Max(0, rows * CellWidth - f_HeightInWorld);
	}

	void Update() {
		Camera cam = uiCamera != null ? uiCamera : Camera.main;
		if(cam == null)
			return;
		Vector3 pos = transform.InverseTransformPoint(cam.ScreenToWorldPoint(Input.mousePosition));
		if(Input.GetMouseButtonDown(0)) {
			b_Down = pos.x >= 0 && pos.x <= f_WidthInWorld && pos.y <= 0 && pos.y >= -f_HeightInWorld;
			b_Moved = b_Held = false;
			f_DownTime = Time.time;
			v_LastPos = pos;
		}
		if(!b_Down)
			return;
		if(Mathf.Abs(pos.y - v_LastPos.y) > CellWidth * 0.1f) {
			b_Moved = true;
			f_Offset = Mathf.Clamp(f_Offset + pos.y - v_LastPos.y, 0, f_MaxOffset);
			v_LastPos = pos;
			Place();
		}
		if(!b_Moved && !b_Held && Time.time - f_DownTime >= f_HoldTime) {
			b_Held = true;
			Report(myOnHoldDelegate, pos);
		}
		if(Input.GetMouseButtonUp(0)) {
			b_Down = false;
			if(!b_Moved && !b_Held)
				Report(myOnTapDeletate, pos);
		}
	}

	private void Report(IndexDelegate handler, Vector3 pos) {
		int index = ((int)((f_Offset - pos.y) / CellWidth)) * i_Column + (int)(pos.x / CellWidth);
		int count = list_Data != null ? list_Data.Count : list_ScrollItem.Count;
		if(handler != null && index >= 0 && index < count)
			handler(index);
	}

	// Without data every icon keeps its own index; with data the icons are rebound to the rows
	// from the first visible one on.
	private void Place() {
		if(list_Data != null) {
			int firstRow = (int)(f_Offset / CellWidth);
			bool rebind = firstRow != i_FirstRow;
			i_FirstRow = firstRow;
			for(int i = 0; i < list_ScrollItem.Count; i++) {
				int index = firstRow * i_Column + i;
				list_ScrollItem[i].gameObject.SetActive(index < list_Data.Count);
				if(index >= list_Data.Count)
					continue;
				list_ScrollItem[i].transform.position = GetPos(index);
				if(rebind && myOnReadIconDelegate != null)
					myOnReadIconDelegate(list_ScrollItem[i], list_Data[index]);
			}
		} else {
			for(int i = 0; i < list_ScrollItem.Count; i++)
				list_ScrollItem[i].transform.position = GetPos(i);
		}
	}
}
