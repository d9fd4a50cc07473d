/*
 * Lays out CommonCellBase cells in a grid inside a UISimpleDraggablePanel and sets the panel's
 * scroll limits. CellAdd reparents each cell and registers it with the panel. The panel's own
 * list, returned by GetCellList, is the single ordering that SetInitialize and StartSort sort in
 * place before Reposition assigns positions. Cell size, cells per line and arrangement get
 * defaults in Awake and should be set before SetDefaultDragPanel and SetInitialize, since both
 * derive their geometry from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UISimpleDraggablePanelにセルを格子状に並べるドラッグエリア
/// </summary>
public class CommonDragArea : MonoBehaviour
{
	// ヘッダーとフッターを除いた画面を既定の表示範囲にする
	private const float HEADER_SIZE = 250f;
	private const float FOOTER_SIZE = 150f;

	[SerializeField]
	private UISimpleDraggablePanel _dragPanel;

	public UISimpleDraggablePanel DragPanel { get { return _dragPanel; } }
	public float CellWidth { get; set; }
	public float CellHeight { get; set; }
	public int MaxPerLine { get; set; }
	/// <summary>Horizontalは横に詰めて次の行へ、Verticalは縦に詰めて次の列へ</summary>
	public UIGrid.Arrangement Arrangement { get; set; }
	/// <summary>StartSortで使う並べ替え</summary>
	public Comparison<CommonCellBase> Sort { get; set; }

	void Awake()
	{
		CellWidth = UIRootScreenAdjust.BASE_SCREEN_WIDTH;
		CellHeight = 150f;
		MaxPerLine = 1;
		Arrangement = UIGrid.Arrangement.Horizontal;
	}

	/// <summary>
	/// 共通のドラッグエリアのプレハブをparentの下に作る
	/// </summary>
	public static CommonDragArea Create(GameObject parent)
	{
		// Copies the parent's layer so the same camera draws the area and takes its touches.
		GameObject obj = (GameObject)Instantiate(Resources.Load(HomeSceneDefine.COMMON_PREFAB_DIRECTORY + "CommonDragArea"));
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.layer = parent.layer;
		return obj.GetComponent<CommonDragArea>();
	}

	public List<CommonCellBase> GetCellList()
	{
		// A cast is not a copy, so sorting or clearing the returned list changes the panel's own
		// list.
		return (List<CommonCellBase>)_dragPanel.GetCellContents();
	}

	public void CellAdd(CommonCellBase cell)
	{
		Transform t = cell.transform;
		t.parent = _dragPanel.transform;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
		cell.gameObject.layer = _dragPanel.gameObject.layer;
		cell.SetDragPanel(_dragPanel);
		_dragPanel.AddCell(cell);
	}

	/// <summary>
	/// セルをリストから外してparentの下へ移す
	/// </summary>
	public void CellRemove(CommonCellBase cell, GameObject parent)
	{
		_dragPanel.RemoveCell(cell);
		cell.SetDragPanel(null);
		cell.transform.parent = parent.transform;
	}

	public void ListClear()
	{
		// Destroy is deferred to the end of the frame, so the list is emptied separately right
		// after.
		foreach (CommonCellBase cell in GetCellList())
		{
			if (cell != null)
			{
				Destroy(cell.gameObject);
			}
		}
		GetCellList().Clear();
	}

	/// <summary>
	/// ヘッダーとフッターの間を表示範囲にしてドラッグの端と当たり判定を決める
	/// </summary>
	public void SetDefaultDragPanel()
	{
		// The visible band is the screen height minus header and footer; lines rounds the active
		// cell count up, e.g. 7 cells at 3 per line gives (7+2)/3 = 3.
		float view = UIRootScreenAdjust.ScreenSize.y - HEADER_SIZE - FOOTER_SIZE;
		int lines = (CountActiveCells() + MaxPerLine - 1) / MaxPerLine;

		_dragPanel.edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - HEADER_SIZE - CellHeight * 0.5f;
		// The scroll range is the content height beyond the band, floored at 0; e.g. 10 lines of
		// 150 in a 736-high band leaves 1500 - 736 = 764.
		_dragPanel.edgeEnd = _dragPanel.edgeStart + Mathf.Max(0f, CellHeight * lines - view);
		// The hit area's centre sits at (150 - 250) / 2 = -50, the midpoint between the header's
		// lower edge and the footer's upper edge.
		_dragPanel.scrollHitArea = new Vector4(0f, (FOOTER_SIZE - HEADER_SIZE) * 0.5f, UIRootScreenAdjust.ScreenSize.x, view);
		if (_dragPanel.scrollBar != null)
		{
			_dragPanel.scrollBar.scrollBaseLength = (int)(view - 40f);
		}
	}

	/// <summary>
	/// Index順にセルを並べて先頭(またはscrollRateの位置)から表示する
	/// </summary>
	public void SetInitialize(float scrollRate = 0)
	{
		GetCellList().Sort((x, y) => x.Index.CompareTo(y.Index));
		Reposition();
		_dragPanel.InitByStartEdge();
		if (scrollRate > 0f)
		{
			_dragPanel.UpdateByScrollBarRate(scrollRate);
		}
	}

	/// <summary>
	/// セルの準備を待ってSortで並べ替える (飾りのセルは先頭のまま)
	/// </summary>
	public IEnumerator StartSort()
	{
		List<CommonCellBase> list = GetCellList();
		// The caller starts this as a coroutine; it waits frame by frame until every non-null cell
		// reports Ready.
		while (list.Exists(cell => cell != null && !cell.Ready))
		{
			yield return null;
		}
		if (Sort == null)
		{
			yield break;
		}
		// Decorative cells are pulled out before sorting and put back at the front, keeping their
		// previous relative order.
		List<CommonCellBase> ignore = list.FindAll(cell => cell.IgnoreCell);
		list.RemoveAll(cell => cell.IgnoreCell);
		list.Sort(Sort);
		list.InsertRange(0, ignore);
		Reposition();
		_dragPanel.InitByStartEdge();
	}

	public void SetRenderQueue(int renderQueue)
	{
		// StartAt mode makes the panel use startingRenderQueue rather than choosing its own queue.
		_dragPanel.panel.renderQueue = UIPanel.RenderQueue.StartAt;
		_dragPanel.panel.startingRenderQueue = renderQueue;
	}

	private int CountActiveCells()
	{
		return GetCellList().FindAll(cell => cell.gameObject.activeSelf).Count;
	}

	/// <summary>
	/// 有効なセルを格子状に並べる (1行の中は中央寄せ)
	/// </summary>
	private void Reposition()
	{
		int i = 0;
		foreach (CommonCellBase cell in GetCellList())
		{
			if (!cell.gameObject.activeSelf)
			{
				continue;
			}
			// Positions within a line are centred on 0: with 3 per line, slots 0, 1 and 2 give w =
			// -1, 0, 1. Inactive cells take no slot, and each cell keeps its z.
			int line = i / MaxPerLine;
			float w = (i % MaxPerLine) - (MaxPerLine - 1) * 0.5f;
			float z = cell.transform.localPosition.z;
			cell.transform.localPosition = (Arrangement == UIGrid.Arrangement.Horizontal)
				? new Vector3(CellWidth * w, -CellHeight * line, z)
				: new Vector3(CellWidth * line, -CellHeight * w, z);
			i++;
		}
	}
}
