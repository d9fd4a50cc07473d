/*
 * A sample setup for the ListDragArea on the same object: a vertical grid of 160×120 cells, three
 * per line. It reuses 24 views from the prefab to show 300 data entries with random numbers. Every
 * two seconds it gives the entries new numbers and asks the area to sort again.
 */
using UnityEngine;
using TalsaRa;

public class ListSampleDragArea : MonoBehaviour
{
	public ListSampleRealCell		cellPrefab;

	private ListDragArea			_dragArea;

	//==========================================================
	private System.Collections.Generic.List<ListSampleVirtualCell> _cells;

	void 	Start ()
	{
		_dragArea = GetComponent<ListDragArea>();

		_dragArea.CellHeight = 120f;
		_dragArea.CellWidth = 160f;
		_dragArea.MaxPerLine = 3;

		// 24 views at three per line give eight rows of views, which are reused across all 300
		// entries.
		for (int i=0; i<24; i++)
		{
			var cell = (ListSampleRealCell)Instantiate(cellPrefab);
			_dragArea.CellAdd(cell);
		}
		// データ生成
		_cells = new System.Collections.Generic.List<ListSampleVirtualCell>();

		for (int i=0; i<300; i++)
		{
			var cell = new ListSampleVirtualCell();
			cell.Index = i;
			cell.Number = Random.Range(0, 50);
			_cells.Add(cell);
		}
		_dragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;

		// The entries are copied into a base-typed list because List<T> is not covariant.
		var cells = new System.Collections.Generic.List<ListVirtualCellBase>();
		foreach (var cell in _cells)
		{
			cells.Add(cell);
		}

		_dragArea.SetVirtualCellList(cells);
		// This call comes after the views and the data list are in place.
		_dragArea.SetInitialize();

		Invoke("Shuffle", 2.0f);
	}
	void	Update ()
	{
	}
	void	Shuffle()
	{
		foreach (var cell in _cells)
		{
			cell.Number = Random.Range(0, 50);
		}
		_dragArea.SortUpdate();

		// Shuffle schedules itself again, which makes the two-second cycle repeat.
		Invoke("Shuffle", 2.0f);
	}
}
