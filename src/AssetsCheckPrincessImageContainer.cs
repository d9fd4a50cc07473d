/*
 * Builds a four-column scrolling grid of icons for every princess in the master data. There is one
 * virtual cell per princess and no more than 24 reusable real cells. Tapping a cell opens the
 * full-image view for that princess and hides this grid.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;

/// <summary>
/// アセット確認ツールの姫アイコン一覧 (マスターの姫すべて。タップで立ち絵の確認へ)
/// </summary>
public class AssetsCheckPrincessImageContainer : MonoBehaviour
{
	private const int REAL_CELL_MAX = 24;
	private const float CELL_SIZE = 160f;

	[SerializeField]
	private AssetsCheckPrincessImageCell _cellPrefab;

	[SerializeField]
	private AssetsCheckPrincessFullImageController _fullImageController;

	private ListDragArea _listDragArea;

	void Start()
	{
		_listDragArea = CommonListDragArea.Create(gameObject);
		_listDragArea.CellWidth = CELL_SIZE;
		_listDragArea.CellHeight = CELL_SIZE;
		_listDragArea.MaxPerLine = 4;

		List<UH.HimeInfo> himeList = DataManager.GetMasterData().hime;
		List<ListVirtualCellBase> virtualCells = new List<ListVirtualCellBase>();
		for (int i = 0; i < himeList.Count; i++)
		{
			virtualCells.Add(new AssetsCheckPrincessImageVirtualCell(himeList[i], i));
		}
		_listDragArea.SetVirtualCellList(virtualCells);

		// The real-cell count is the princess count rounded up to a multiple of four, capped at
		// 24: 10 princesses give (10 + 3) / 4 * 4 = 12 cells, and 50 give 24.
		for (int i = 0; i < Mathf.Min(REAL_CELL_MAX, (virtualCells.Count + 3) / 4 * 4); i++)
		{
			AssetsCheckPrincessImageCell cell = (AssetsCheckPrincessImageCell)Instantiate(_cellPrefab);
			cell.CellClickAction(OnCellClick);
			_listDragArea.CellAdd(cell);
		}

		// The drag and view rectangles both cover the whole screen, centred on the origin.
		_listDragArea.DragRect = new Rect(-UIRootScreenAdjust.ScreenSize.x / 2f, -UIRootScreenAdjust.ScreenSize.y / 2f, UIRootScreenAdjust.ScreenSize.x, UIRootScreenAdjust.ScreenSize.y);
		_listDragArea.ViewRect = _listDragArea.DragRect;
		// Scrolling starts half a cell below the top edge. The end adds 160 units per row of real
		// cells and subtracts the screen height, so 24 real cells make 6 rows, or 960 units.
		_listDragArea.DragObject.edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - CELL_SIZE / 2f;
		_listDragArea.DragObject.edgeEnd = _listDragArea.DragObject.edgeStart + CELL_SIZE * ((_listDragArea.GetCellList().Count + 3) / 4) - UIRootScreenAdjust.ScreenSize.y;
		_listDragArea.DragObject.Initialize(0f);
		_listDragArea.DragObject.SetDragObjectPosition(0f);
		// The real cells are refreshed only after the drag object has been initialized and placed
		// at 0.
		_listDragArea.DragObject.ForceUpdateRealCell();
	}

	/// <summary>
	/// 立ち絵の確認に切り替える
	/// </summary>
	private void OnCellClick(UH.HimeInfo info)
	{
		_fullImageController.gameObject.SetActive(true);
		_fullImageController.Load(info);
		gameObject.SetActive(false);
	}
}
