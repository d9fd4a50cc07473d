/*
 * Base for cells placed in a CommonDragArea, holding the Index, Ready and IgnoreCell values that
 * the area reads when it orders cells. It sizes a trigger BoxCollider to the area's cell size and
 * forwards NGUI clicks to ClickAction unless the owning panel reports a drag.
 */
using System;
using UnityEngine;

/// <summary>
/// CommonDragAreaに並べるセルの基底
/// </summary>
public class CommonCellBase : MonoBehaviour
{
	// 並べられているドラッグパネル
	protected UISimpleDraggablePanel _dragPanel;

	public Action<CommonCellBase> ClickAction { get; set; }
	/// <summary>並び順</summary>
	public int Index { get; set; }
	/// <summary>表示の準備ができたか (並べ替えを待たせる)</summary>
	public bool Ready { get; set; }
	/// <summary>データではない飾りのセル (並べ替えの対象外)</summary>
	public bool IgnoreCell { get; set; }

	public void SetDragPanel(UISimpleDraggablePanel dragPanel)
	{
		_dragPanel = dragPanel;
	}

	/// <summary>
	/// 当たり判定をセルの大きさにする
	/// </summary>
	protected void SetCellArea()
	{
		// Without an enclosing CommonDragArea the collider is still made a trigger but keeps its
		// current size.
		CommonDragArea area = NGUITools.FindInParents<CommonDragArea>(gameObject);
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null)
		{
			box = gameObject.AddComponent<BoxCollider>();
		}
		box.isTrigger = true;
		if (area != null)
		{
			box.size = new Vector3(area.CellWidth, area.CellHeight, 1f);
		}
	}

	/// <summary>
	/// Called by NGUI event messaging; a cell with no drag panel set always forwards the click.
	/// </summary>
	void OnClick()
	{
		// ドラッグした後の指離しはクリックにしない
		if (_dragPanel != null && _dragPanel.IsScrollMove && !_dragPanel.IsClickEnable)
		{
			return;
		}
		if (ClickAction != null)
		{
			ClickAction(this);
		}
	}
}
