using UnityEngine;

public abstract partial class UIList<TCell, TData> {
	// New cells take the next data index; no more cells are made than there are data.
	protected void _AddCell() {
		if(_cells.Count >= Datas.Count)
			return;
		TCell cell = Instantiate<TCell>(cellPrefab);
		cell.transform.SetParent(container, false);
		cell.DataIndex = _cells.Count;
		cell.RectTransform.SetSize(cellSize);
		_cells.Add(cell);
		_PositionCell(cell);
		_Sort();
	}

	protected void _Sort() {
		_cells.Sort(Compare);
	}
}
