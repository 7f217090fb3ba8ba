/*
 * Creates cells under container, each one data index past the last (0 when none), and sorts cells
 * by Compare.
 */
using UnityEngine;

public abstract partial class UIList<TCell, TData> {
	protected void _AddCell() {
		TCell cell = Instantiate(cellPrefab.gameObject).GetComponent<TCell>();
		cell.transform.SetParent(container, false);
		cell.DataIndex = _cells.Count == 0 ? 0 : _cells[_cells.Count - 1].DataIndex + 1;
		_cells.Add(cell);
		_PositionCell(cell);
	}

	protected void _Sort() {
		_cells.Sort(Compare);
	}
}
