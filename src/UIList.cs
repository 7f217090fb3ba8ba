/*
 * A recycling scroll list. It keeps only enough cell objects to fill the mask, plus a buffer on
 * each side, and rebinds those cells to other data items as the container scrolls. Initialize
 * hooks the drag events and starts a coroutine that waits for a laid-out scroll rect, sets the
 * pivot and scroll axes for the layout type, sizes the pool, binds every cell and sets
 * Initialized. From then on, Update runs each frame: it resizes, tracks visibility, cycles cells
 * at the edges and rebinds dirty cells. ScrollToIndex either sets the container position directly
 * or tweens it with iTween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Vertical and Horizontal advance one cell per step, while Grid scrolls vertically over rows of
/// `columns` cells.
/// </summary>
public enum UIListLayoutType {
	Vertical = 0,
	Horizontal = 1,
	Grid = 2
}

public abstract partial class UIList<TCell, TData> : MonoBehaviour where TCell : UICell<TCell, TData> {
	[SerializeField]
	[Header("Scene References")]
	private TCell cellPrefab;
	/// <summary>
	/// Index 0 is treated as the front cell and the last index as the back cell; the cycling
	/// methods rely on this order.
	/// </summary>
	protected List<TCell> _cells = new List<TCell>();
	public List<TCell> Cells { get { return _cells; } }
	public List<TData> Datas { get; protected set; }
	/// <summary>
	/// Pool size set by _CalculateListSize, capped at Datas.Count once data exists.
	/// </summary>
	public int CellCount { get; protected set; }

	/// <summary>
	/// Rows needed to hold all data in the grid, rounded up. For example, 7 items over 3 columns
	/// gives 2.33, which becomes 3, while 6 items give exactly 2.
	/// </summary>
	public int RowCount {
		get {
			float rows = (float)Datas.Count / (float)columns;
			if((rows % 1) != 0) {
				rows = (int)rows + 1;
			} else {
				rows = (int)rows;
			}
			return (int)rows;
		}
	}

	public bool Initialized { get; protected set; }

	/// <summary>
	/// True while the user drags or a ScrollToIndex tween is running.
	/// </summary>
	public bool Working {
		get {
			if(_animating || _dragging)
				return true;
			else
				return false;
		}
	}
	public ScrollRectWithEvents scrollRect;
	public LayoutElement layoutElement;
	public RectTransform mask;
	public RectTransform container;
	[Header("Settings")]
	public UIListLayoutType layoutType = UIListLayoutType.Vertical;
	public Vector2 cellSize = new Vector2(0, 0);
	public Vector2 cellSpacing = new Vector2(0, 0);
	public Vector2 padding = new Vector2(0, 0);

	/// <summary>
	/// Read only by Grid layout code and RowCount.
	/// </summary>
	public int columns = 3;

	/// <summary>
	/// Extra cells added beyond the visible count on each side; it is also the number of cells at
	/// each end of the pool that Update checks for cycling.
	/// </summary>
	public int cellBuffer = 3;

	bool _dragging;
	bool _animating;

	/// <summary>
	/// When set, Vertical and Horizontal stretch the cell across the non-scrolling axis, minus
	/// padding on both sides.
	/// </summary>
	public bool fitSecondaryAxis = true;

	/// <summary>
	/// Holds a data index, because GetCell matches on DataIndex.
	/// </summary>
	public int SelectedIndex { get; protected set; }

	public System.Action onShowIndexComplete;

	/// <summary>
	/// The handlers are removed in OnDestroy.
	/// </summary>
	public void Initialize(List<TData> data) {
		scrollRect.onBeginDrag += _ScrollList_OnDragStart;
		scrollRect.onEndDrag += _ScrollList_OnDragComplete;
		StartCoroutine(_Initialize(data));
	}

	private IEnumerator _Initialize(List<TData> data) {
		// The fit and pool-size calculations need the scroll rect's real size, so this waits frame
		// by frame until neither dimension is negative.
		while(scrollRect.GetComponent<RectTransform>().GetWidth() < 0 || scrollRect.GetComponent<RectTransform>().GetHeight() < 0) {
			yield return new WaitForEndOfFrame();
		}
		// Clears any earlier pool so that re-initializing builds a fresh one.
		_RemoveAllCells();
		if(layoutType == UIListLayoutType.Vertical) {
			if(fitSecondaryAxis) {
				cellSize.x = scrollRect.GetComponent<RectTransform>().GetWidth() - padding.x * 2;
			}
			container.SetPivot(new Vector2(0.5f, 1.0f));
			container.anchoredPosition = Vector3.zero;
			scrollRect.horizontal = false;
			scrollRect.vertical = true;
		} else if(layoutType == UIListLayoutType.Horizontal) {
			if(fitSecondaryAxis) {
				cellSize.y = scrollRect.GetComponent<RectTransform>().GetHeight() - padding.y * 2;
			}
			container.SetPivot(new Vector2(0.0f, 0.5f));
			container.anchoredPosition = Vector3.zero;
			scrollRect.horizontal = true;
			scrollRect.vertical = false;
		} else if(layoutType == UIListLayoutType.Grid) {
			container.SetPivot(new Vector2(0f, 1f));
			container.anchoredPosition = Vector3.zero;
			scrollRect.horizontal = false;
			scrollRect.vertical = true;
		}
		// Datas must be set before _UpdateList and _UpdateAll, because the pool size is capped by
		// Datas.Count and each cell i is bound to Datas[i].
		Datas = data;
		_Initialize();
		_UpdateList();
		_UpdateAll();
		Initialized = true;
	}

	/// <summary>
	/// Stores the callback. The immediate path calls it at once; the animated path calls it from
	/// _ContainerTween_OnTweenComplete.
	/// </summary>
	public void ScrollToIndex(int index, bool animate = false, float time = 0.5f, System.Action onShowIndexComplete = null) {
		this.onShowIndexComplete = onShowIndexComplete;
		if(animate) {
			// Stops any tween already running on this object so that two tweens do not drive the
			// container at once.
			iTween.Stop(gameObject);
			Vector2 position = new Vector2();
			if(layoutType == UIListLayoutType.Vertical) {
				// For example, with cellSize.y 100 and cellSpacing.y 10, index 4 gives y = 440.
				// Horizontal uses a negative x instead, because the content moves left.
				position = new Vector2(0, index * (cellSize.y + cellSpacing.y));				
			} else if(layoutType == UIListLayoutType.Horizontal) {
				position = new Vector2(-index * (cellSize.x + cellSpacing.x), 0);	
			} else if(layoutType == UIListLayoutType.Grid) {
				// Only the row counts here. With 3 columns, index 7 is in row 2, so y = 2 *
				// (cellSize.y + cellSpacing.y).
				position = new Vector2(0, _GetGridPosition(index).y * (cellSize.y + cellSpacing.y));
			}
			Hashtable args = new Hashtable();
			args.Add("time", time);
			args.Add("from", container.anchoredPosition);
			args.Add("to", position);
			args.Add("easetype", iTween.EaseType.easeOutExpo);
			// iTween calls these handlers on this object by method name. The start handler
			// disables the scroll rect so user input cannot fight the tween.
			args.Add("onstarttarget", gameObject);
			args.Add("onstart", "_ContainerTween_OnTweenStart");
			args.Add("onupdatetarget", gameObject);
			args.Add("onupdate", "_ContainerTween_OnTweenUpdate");
			args.Add("oncompletetarget", gameObject);
			args.Add("oncomplete", "_ContainerTween_OnTweenComplete");
			iTween.ValueTo(gameObject, args);
		} else {
			if(layoutType == UIListLayoutType.Vertical) {
				container.anchoredPosition = new Vector3(0, index * (cellSize.y + cellSpacing.y), 0);
			} else if(layoutType == UIListLayoutType.Horizontal) {
				container.anchoredPosition = new Vector3(-index * (cellSize.x + cellSpacing.x), 0, 0);
			} else if(layoutType == UIListLayoutType.Grid) {
				container.anchoredPosition = new Vector3(0, _GetGridPosition(index).y * (cellSize.y + cellSpacing.y), 0);
			}
			// Zeroing the velocity stops leftover inertia from carrying the container away from
			// the position just set.
			scrollRect.velocity = Vector2.zero;
			if(this.onShowIndexComplete != null) {
				this.onShowIndexComplete();
			}
			this.onShowIndexComplete = null;
		}
	}

	/// <summary>
	/// Returns (column, row). With 3 columns, index 7 gives (1, 2).
	/// </summary>
	protected Vector2 _GetGridPosition(int index) {
		int xValue = index % (int)columns;
		int yValue = index / (int)columns;
		Vector2 position = new Vector2(xValue, yValue);
		return position;
	}

	protected virtual void _Initialize() { }
	protected virtual void _Update() { }
	protected virtual void _OnDestroy() { }

	/// <summary>
	/// Orders cells by their sibling index under the same parent.
	/// </summary>
	private static int Compare(TCell x, TCell y) {
		return x.transform.GetSiblingIndex().CompareTo(y.transform.GetSiblingIndex());
	}
	/// <summary>
	/// Grows or shrinks the pool to match CellCount. Cells are removed from the front of the pool.
	/// </summary>
	protected virtual void _UpdateList() {
		_CalculateListSize();
		int oldCellCount = _cells.Count;
		int newCellCount = CellCount;
		if(oldCellCount < newCellCount) {
			int amount = newCellCount - oldCellCount;
			for(int i = 0; i < amount; i++) {
				_AddCell();
			}
		} else if(newCellCount < oldCellCount) {
			int amount = oldCellCount - newCellCount;
			_Remove(amount);
		}
		_CalculateContainerSize();
	}

	/// <summary>
	/// Sets CellIndex first, then binds the data and redraws the cell.
	/// </summary>
	protected void _UpdateCell(int cellIndex, TCell cell, TData data) {
		cell.CellIndex = cellIndex;
		cell.Initialize(this, data);
		cell.Refresh();
	}

	/// <summary>
	/// Binds pool slot i to Datas[i]. The CellCount cap keeps Datas[i] in range.
	/// </summary>
	protected void _UpdateAll() {
		for(int i = 0; i < _cells.Count; i++) {
			_UpdateCell(i, _cells[i], Datas[i]);
		}
	}

	/// <summary>
	/// Deselects the previous cell by its data index. If the requested item has no live cell,
	/// SelectedIndex falls back to 0.
	/// </summary>
	public void SetSelected(int index) {
		TCell previousCell = GetCell(SelectedIndex);
		if(previousCell != null) {
			previousCell.Selected = false;
			previousCell.Refresh();
		}
		TCell selectedCell = GetCell(index);
		if(selectedCell != null) {
			selectedCell.Selected = true;
			selectedCell.Refresh();
			SelectedIndex = index;
		} else {
			SelectedIndex = 0;
		}
	}

	public void UpdateAll() {
		_UpdateAll();
	}

	public TCell GetCell(int index) {
		// Matches on data index, not pool position, and returns null when no cell is currently
		// bound to that item.
		return _cells.Find(x => x.DataIndex == index);
	}

	/// <summary>
	/// Sizes are recalculated every frame so that mask or data changes are followed. The pool
	/// itself is only resized in _UpdateList.
	/// </summary>
	protected void Update() {
		if(!Initialized)
			return;
		_CalculateListSize();
		_CalculateContainerSize();

		Vector3[] maskCorners = new Vector3[4];
		mask.GetWorldCorners(maskCorners);

		for(int i = 0; i < _cells.Count; i++) {
			TCell cell = _cells[i];
			Vector3[] cellCorners = new Vector3[4];
			cell.RectTransform.GetWorldCorners(cellCorners);
			// Corner 0 is the bottom-left and corner 2 the top-right, in world space. A cell
			// counts as invisible only when it lies wholly past one of the mask's edges.
			if(cellCorners[0].x > maskCorners[2].x || cellCorners[2].x < maskCorners[0].x || cellCorners[0].y > maskCorners[2].y || cellCorners[2].y < maskCorners[0].y) {
				if(cell.Visible) {
					cell.BecameInvisible();
				}
			} else {
				if(!cell.Visible) {
					cell.BecameVisible();
					// The cell is redrawn as soon as it becomes visible again.
					cell.Refresh();
				}
			}

			if(layoutType == UIListLayoutType.Vertical) {
				// If one of the first cellBuffer cells has its top below the mask's top, the back
				// cell is moved to the front for the previous item. If one of the last cellBuffer
				// cells has its bottom above the mask's bottom, the front cell is moved to the
				// back for the next item.
				if(i <= cellBuffer - 1) {
					if(cellCorners[2].y < maskCorners[2].y) {
						_CycleFromBack();
					}
				} else if(i >= _cells.Count - cellBuffer) {
					if(cellCorners[0].y > maskCorners[0].y) {
						_CycleFromFront();
					}
				}
			} else if(layoutType == UIListLayoutType.Horizontal) {

				// Horizontal layout compares right edges. A leading cell whose right edge passes
				// the mask's right edge pulls the back cell forward. A trailing cell whose right
				// edge sits inside the mask's right edge sends the front cell to the back.
				if(i <= cellBuffer - 1) {
					if(cellCorners[2].x > maskCorners[2].x) {
						_CycleFromBack();
					}
				} else if(i >= _cells.Count - cellBuffer) {
					if(cellCorners[2].x < maskCorners[2].x) {
						_CycleFromFront();
					}
				}

			} else if(layoutType == UIListLayoutType.Grid) {

				if(i <= cellBuffer - 1) {
					if(cellCorners[2].y < maskCorners[2].y) {
						_CycleFromBack();
					}
				} else if(i >= _cells.Count - cellBuffer) {
					if(cellCorners[0].y > maskCorners[0].y) {
						_CycleFromFront();
					}
				}
			}

			// Dirty cells are rebound to their current data item, and their pool position is
			// passed as CellIndex.
			if(cell.Dirty) {
				_UpdateCell(i, cell, Datas[cell.DataIndex]);
			}
		}
		_Update();
	}

	/// <summary>
	/// Places the cell from its DataIndex, not its pool slot. For example, in Vertical layout with
	/// DataIndex 3, cellSize.y 100, spacing 10 and padding.y 20, y = -(3 * 110) - 20 = -350.
	/// </summary>
	protected void _PositionCell(TCell cell) {
		if(layoutType == UIListLayoutType.Vertical) {
			cell.RectTransform.SetPivotAndAnchors(new Vector2(0.5f, 1f));
			cell.RectTransform.anchoredPosition3D = new Vector3(0, -(cell.DataIndex * (cellSize.y + cellSpacing.y)) - padding.y, 0f);
		} else if(layoutType == UIListLayoutType.Horizontal) {
			cell.RectTransform.SetPivotAndAnchors(new Vector2(0f, 0.5f));
			cell.RectTransform.anchoredPosition3D = new Vector3((cell.DataIndex * (cellSize.x + cellSpacing.x)) + padding.x, 0f, 0f);
		} else if(layoutType == UIListLayoutType.Grid) {
			Vector2 position = _GetGridPosition(cell.DataIndex);
			cell.RectTransform.SetPivotAndAnchors(new Vector2(0f, 1f));
			// In a grid with 3 columns, 100x100 cells, spacing 10 and padding 20, index 7 is at
			// column 1, row 2. That gives x = 20 + 100 + 10 = 130 and y = -20 - 200 - 20 = -240.
			cell.RectTransform.anchoredPosition3D = new Vector3(padding.x + position.x * cellSize.x + position.x * cellSpacing.x, -padding.y - position.y * cellSize.y - position.y * cellSpacing.y, 0);
		}
	}

	/// <summary>
	/// Removes from the front and stops early if the pool empties.
	/// </summary>
	protected void _Remove(int count) {
		for(int i = 0; i < count; i++) {
			if(_cells.Count <= 0)
				break;
			TCell cell = _cells[0];
			_cells.RemoveAt(0);
			GameObject.Destroy(cell.gameObject);
		}
		_Sort();
	}

	protected void _RemoveAllCells() {
		_Remove(_cells.Count);
	}

	/// <summary>
	/// Moves the back cell to the front and binds it to the item just before the current front
	/// cell. It does nothing when the front cell already holds item 0.
	/// </summary>
	protected void _CycleFromBack() {
		TCell oldFront = _cells[0];
		int dataIndex = oldFront.DataIndex - 1;
		if(dataIndex < 0 || dataIndex >= Datas.Count) {
			return;
		}
		TCell newFront = _cells[_cells.Count - 1];
		newFront.DataIndex = dataIndex;
		newFront.transform.SetSiblingIndex(0);
		TData data = Datas[newFront.DataIndex];
		newFront.Initialize(this, data);
		_PositionCell(newFront);
		_Sort();
	}

	/// <summary>
	/// The mirror of _CycleFromBack. It moves the front cell after the last sibling and binds it to
	/// the item after the back cell, stopping at the last item.
	/// </summary>
	protected void _CycleFromFront() {
		TCell oldFront = _cells[_cells.Count - 1];
		int dataIndex = oldFront.DataIndex + 1;
		if(dataIndex < 0 || dataIndex >= Datas.Count) {
			return;
		}
		TCell newFront = _cells[0];
		newFront.transform.SetSiblingIndex(_cells[_cells.Count - 1].transform.GetSiblingIndex() + 1);
		newFront.DataIndex = dataIndex;
		TData data = Datas[newFront.DataIndex];
		newFront.Initialize(this, data);
		_PositionCell(newFront);
		_Sort();
	}

	/// <summary>
	/// The length along the scroll axis is n * cell + (n - 1) * spacing + 2 * padding, but never
	/// less than the mask. For example, 5 items of 100 with spacing 10 and padding 20 give 580.
	/// Grid has no minimum.
	/// </summary>
	protected void _CalculateContainerSize() {
		if(layoutType == UIListLayoutType.Vertical) {
			layoutElement.preferredHeight = Mathf.Clamp((Datas.Count * cellSize.y) + (((Datas.Count - 1) * cellSpacing.y)) + (padding.y * 2), mask.GetHeight(), Mathf.Infinity);
			layoutElement.preferredWidth = cellSize.x + (padding.x * 2);
		} else if(layoutType == UIListLayoutType.Horizontal) {
			layoutElement.preferredHeight = cellSize.y + (padding.y * 2);
			layoutElement.preferredWidth = Mathf.Clamp((Datas.Count * cellSize.x) + (((Datas.Count - 1) * cellSpacing.x)) + (padding.x * 2), mask.GetWidth(), Mathf.Infinity);
		} else if(layoutType == UIListLayoutType.Grid) {
			layoutElement.preferredWidth = (cellSize.x * columns) + (cellSpacing.x) * (columns - 1) + padding.x * 2;
			layoutElement.preferredHeight = (cellSize.y * RowCount) + (cellSpacing.y) * (RowCount - 1) + padding.y * 2;
		}
	}

	/// <summary>
	/// Counts whole cells that fit inside the mask minus padding, then adds cellBuffer on each
	/// side. For example, a mask of 500 with padding 20, cell 100 and spacing 10 gives 460 / 110 =
	/// 4, plus 6, which is 10.
	/// </summary>
	protected void _CalculateListSize() {
		if(layoutType == UIListLayoutType.Vertical) {
			CellCount = (int)((mask.GetHeight() - padding.y * 2) / (cellSize.y + cellSpacing.y)) + cellBuffer * 2;
		} else if(layoutType == UIListLayoutType.Horizontal) {
			CellCount = (int)((mask.GetWidth() - padding.x * 2) / (cellSize.x + cellSpacing.x)) + cellBuffer * 2;
		} else if(layoutType == UIListLayoutType.Grid) {
			// For example, with 4 whole rows fitting, 3 columns and cellBuffer 3: 4 / 3 = 1.33
			// rounds up to 2, then 3 * 6 = 18 is added, giving 20.
			float rows = (int)((mask.GetHeight() - padding.y * 2) / (cellSize.y + cellSpacing.y));
			rows /= (int)columns;
			if((rows % 1) != 0) {
				rows = (int)rows + 1;
			} else {
				rows = (int)rows;
			}
			rows += (int)columns * (cellBuffer * 2);
			CellCount = (int)rows;
		}
		// No more cells than data: each cell is bound to Datas[DataIndex].
		if(Datas != null && CellCount > Datas.Count) CellCount = Datas.Count;
	}

	/// <summary>
	/// Detaches the drag handlers added in Initialize before the subclass hook runs.
	/// </summary>
	protected void OnDestroy() {
		scrollRect.onBeginDrag -= _ScrollList_OnDragStart;
		scrollRect.onEndDrag -= _ScrollList_OnDragComplete;
		_OnDestroy();
	}

	protected void _ScrollList_OnDragStart() {
		_dragging = true;
	}

	protected void _ScrollList_OnDragComplete() {
		_dragging = false;
	}

	protected void _ContainerTween_OnTweenStart() {
		_animating = true;
		scrollRect.enabled = false;
	}

	protected void _ContainerTween_OnTweenUpdate(Vector2 position) {
		container.anchoredPosition = position;
	}

	/// <summary>
	/// Re-enables user scrolling and zeroes the velocity. The callback is cleared after it runs so
	/// a later scroll cannot fire it again.
	/// </summary>
	protected void _ContainerTween_OnTweenComplete() {
		_animating = false;
		scrollRect.enabled = true;
		scrollRect.velocity = Vector2.zero;		
		if(onShowIndexComplete != null) {
			onShowIndexComplete();
		}
		onShowIndexComplete = null;
	}
}
