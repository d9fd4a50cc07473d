/*
 * Shows many virtual cells with the few real cells added through CellAdd, while a ListDragObject
 * handles dragging and a ListScrollBar shows position. Each frame, Update first extends the drag
 * object's end edge to cover every virtual row, then lets the drag object refresh its list, then
 * sets the bar from the new range. The caller supplies the cell size, MaxPerLine, direction and
 * rects; Awake first sets MaxPerLine to 1 and the direction to vertical, then links this area to
 * the drag object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TalsaRa
{
/// <summary>
/// 仮想セルのリストを少数の実セルで表示するドラッグエリア
/// </summary>
public class ListDragArea : MonoBehaviour
{
	[SerializeField]
	private ListDragObject _dragObject;
	[SerializeField]
	private ListScrollBar _scrollBar;

	private List<ListRealCellBase> _cellList = new List<ListRealCellBase>();
	private List<ListVirtualCellBase> _virtualCellList = new List<ListVirtualCellBase>();

	// 呼び出し側が実セル分で決めた終端と、仮想セル分まで伸ばした終端
	private float _edgeEndBase;
	private float _edgeEnd;

	public float CellWidth { get; set; }
	public float CellHeight { get; set; }
	public int MaxPerLine { get; set; }
	public ListDragObject.ScrollDirection ScrollDirection { get; set; }
	/// <summary>実セルを入れ替える判定をする範囲</summary>
	public Rect ViewRect { get; set; }
	/// <summary>ドラッグを受け付ける範囲</summary>
	public Rect DragRect { get; set; }

	public ListDragObject DragObject { get { return _dragObject; } }
	public ListScrollBar ScrollBar { get { return _scrollBar; } }

	/// <summary>1ページに収まる行数</summary>
	public int onePageRowCount
	{
		// Integer division drops a partly visible row: a 500-high rect with 120-high cells gives
		// 4.
		get { return IsVertical ? (int)(DragRect.height / CellHeight) : (int)(DragRect.width / CellWidth); }
	}

	private bool IsVertical
	{
		get { return ScrollDirection == ListDragObject.ScrollDirection.VERTICAL; }
	}

	void Awake()
	{
		MaxPerLine = 1;
		ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;
		_dragObject.SetDragArea(this);
	}

	void Update()
	{
		UpdateEdge();
		_dragObject.UpdateList();
		UpdateScrollBar();
	}

	/// <summary>
	/// 実セルの行数で決められた終端を仮想セルの行数まで伸ばし、位置を同じ割合に保つ
	/// </summary>
	private void UpdateEdge()
	{
		float start = _dragObject.edgeStart;
		// If the drag object's end differs from the one last written here, something else has
		// changed it, so it becomes the new base.
		if (!_dragObject.edgeEnd.Equals(_edgeEnd))
		{
			_edgeEndBase = _dragObject.edgeEnd;
		}
		// Example: base 0, cell height 100, MaxPerLine 2, 10 virtual cells and 4 real cells give 0
		// + 100 * (5 - 2) = 300; Max keeps the end from falling below the start.
		float end = Mathf.Max(start, _edgeEndBase + (IsVertical ? CellHeight : CellWidth) * (LineCount(_virtualCellList.Count) - LineCount(_cellList.Count)));
		if (end.Equals(_dragObject.edgeEnd))
		{
			_edgeEnd = end;
			return;
		}
		// Keeps the same fractional position across the change; when there was no range before,
		// the list goes back to the start.
		float rate = (_dragObject.edgeEnd > start) ? _dragObject.GetDragObjectPosition() : 0f;
		_dragObject.edgeEnd = _edgeEnd = end;
		_dragObject.SetDragObjectPosition(Mathf.Clamp01(rate));
	}

	private int LineCount(int count)
	{
		// Rounds up: 5 cells at 2 per line gives (5 + 1) / 2 = 3 lines. MaxPerLine must not be 0.
		return (count + MaxPerLine - 1) / MaxPerLine;
	}

	private void UpdateScrollBar()
	{
		float length = _dragObject.edgeEnd - _dragObject.edgeStart;
		float view = IsVertical ? DragRect.height : DragRect.width;
		_scrollBar.posRate = (length > 0f) ? Mathf.Clamp01(_dragObject.GetDragObjectPosition()) : 0f;
		// The bar size is the view over range plus view: a view of 400 and a range of 1200 give
		// 0.25, and no range fills the bar.
		_scrollBar.scaleRate = (length > 0f) ? view / (length + view) : 1f;
	}

	public void CellAdd(ListRealCellBase cell)
	{
		_cellList.Add(cell);
		_dragObject.AddCell(cell);
	}

	public void SetVirtualCellList(List<ListVirtualCellBase> list)
	{
		_virtualCellList = list;
	}

	public List<ListRealCellBase> GetCellList()
	{
		return _cellList;
	}

	public ListVirtualCellBase GetVirtualCell(int index)
	{
		// Returns null rather than throwing for an index outside the list.
		return (index >= 0 && index < _virtualCellList.Count) ? _virtualCellList[index] : null;
	}

	public int GetVirtualCellCount()
	{
		return _virtualCellList.Count;
	}

	/// <summary>先頭から表示する</summary>
	public void SetInitialize()
	{
		_dragObject.Initialize(0f);
	}

	/// <summary>セルを入れ直す前にドラッグ位置を戻す</summary>
	public void InitReady()
	{
		_dragObject.scrollEnable = false;
		_dragObject.transform.localPosition = Vector3.zero;
	}

	/// <summary>仮想セルを並べ替えて表示し直す</summary>
	public void SortUpdate()
	{
		// Real cells are refreshed after sorting so they show the new order.
		_virtualCellList.Sort(ListVirtualCellBase.CellCompare);
		_dragObject.ForceUpdateRealCell();
	}

	public void ListClear()
	{
		ListClear(true);
	}

	public void ListClear(bool isDestroy)
	{
		_dragObject.ListClear(isDestroy);
		_cellList.Clear();
	}

	public bool CheckPointInHitArea(Vector2 pos)
	{
		return DragRect.Contains(pos);
	}

	/// <summary>ドラッグ中でなければクリックとみなす</summary>
	public bool IsClick()
	{
		return !_dragObject.IsScrollMove || _dragObject.IsClickCurrentFrame();
	}
}
}
