using UnityEngine;

/// <summary>
/// One row of a UIList. The list binds it to Datas[DataIndex] and calls Refresh, which redraws
/// through _Refresh.
/// </summary>
public abstract class UICell<TCell, TData> : MonoBehaviour where TCell : UICell<TCell, TData> {
	public TData Data { get; protected set; }
	public int DataIndex { get; set; }
	public int CellIndex { get; set; }
	public bool Dirty { get; set; }
	public bool Selected { get; set; }
	public bool Visible { get; protected set; }
	protected UIList<TCell, TData> _list;

	private RectTransform _rectTransform;
	public RectTransform RectTransform {
		get {
			if(_rectTransform == null)
				_rectTransform = GetComponent<RectTransform>();
			return _rectTransform;
		}
	}

	public void Initialize(UIList<TCell, TData> list, TData data) {
		_list = list;
		Data = data;
		Dirty = true;
	}

	public void Refresh() {
		Dirty = false;
		_Refresh();
	}

	protected virtual void _Refresh() { }

	public void BecameVisible() {
		Visible = true;
	}

	public void BecameInvisible() {
		Visible = false;
	}
}
