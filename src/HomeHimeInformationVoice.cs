/*
 * Builds the scrolling voice list of a princess's information panel. UpdateParamter clears the old
 * list and gets the work's voices from BaseInfo.GetAllVoice. It keeps only those listed in
 * VoiceViewList, in that order, and wraps each one as a virtual cell. It then creates real cells
 * from the prefab and sets the drag and view rectangles and scroll edges from the clipping panel's
 * height. Hide, ShowScrollBar and HideScrollBar act on the same ListDragArea and do nothing when
 * it or its scroll bar is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// HomeHimeInformationVoice
/// ボイス部分
/// </summary>
public class HomeHimeInformationVoice : MonoBehaviour
{

	/// <summary>
	/// 表示するデータ
	/// </summary>
	public HimeWork Work {
		get;
		set;
	}
	
	// ボイスリスト
	[SerializeField]
    private ListDragArea _listDragArea;
	/// <summary>
	/// _virtualCells hold one data entry per shown voice; _realCells are the prefab instances
	/// handed to the ListDragArea through CellAdd.
	/// </summary>
	private List<PrincessVoiceVirtualCell> _virtualCells;
	private List<PrincessVoiceRealCell> _realCells;
	[SerializeField]
	private PrincessVoiceRealCell cellPrefab;
    private HomeHimeInformationDisplay _himeinfoDisplay;

    /// <summary>
    /// 表示するリストの設定
    /// </summary>
    private static GameDefine.HimeVoiceType[] VoiceViewList
    {
        // A new array is built on every read, and its order sets the display order of the voice
        // list.
        get
        {
            return new GameDefine.HimeVoiceType[] 
            {
                GameDefine.HimeVoiceType.APPEARANCE,
                GameDefine.HimeVoiceType.LOVE_1,
                GameDefine.HimeVoiceType.LOVE_2,
                GameDefine.HimeVoiceType.LOVE_3,
                GameDefine.HimeVoiceType.LOVE_4,
                GameDefine.HimeVoiceType.MAGIC_SKILL,
                GameDefine.HimeVoiceType.LEADER_SKILL,
                GameDefine.HimeVoiceType.BATTLE_1,
                GameDefine.HimeVoiceType.BATTLE_2,
                GameDefine.HimeVoiceType.BATTLE_3,
                GameDefine.HimeVoiceType.BATTLE_COMMON_1,
                GameDefine.HimeVoiceType.BATTLE_COMMON_2,
                GameDefine.HimeVoiceType.BATTLE_COMMON_3,
                GameDefine.HimeVoiceType.BATTLE_LOSE,
                GameDefine.HimeVoiceType.BIRTH_DAY,
                GameDefine.HimeVoiceType.HOME_1,  
                GameDefine.HimeVoiceType.HOME_2,   
                GameDefine.HimeVoiceType.HOME_3,    
                GameDefine.HimeVoiceType.TOUCH,
            };
        }
    }

	void Start ()
	{
		// Grid layout is two cells per row, each 260 by 80, scrolling vertically; UpdateParamter
		// sets the same values again because it may create the area itself.
		_listDragArea.CellHeight = 80;
		_listDragArea.CellWidth = 260;
		_listDragArea.MaxPerLine = 2;
		_listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;
    }

    /// <summary>
    /// スクロールバー非表示
    /// </summary>
    public void HideScrollBar(float duration = 0.3f, float delay = 0f)
    {
        if (_listDragArea != null && _listDragArea.ScrollBar != null)
        {
            _listDragArea.ScrollBar.SetHide(duration, delay);
        }
    }

    /// <summary>
    /// スクロールバー表示
    /// </summary>
    public void ShowScrollBar(float duration = 0.3f, float delay = 0f)
    {
        if (_listDragArea != null && _listDragArea.ScrollBar != null)
        {
            _listDragArea.ScrollBar.SetShow(duration, delay);
        }
    }

    /// <summary>
    /// Empties the list and hides the scroll bar within 0.1 s; UpdateParamter calls it first so old
    /// cells are gone before the rebuild.
    /// </summary>
    public void Hide()
    {
        if (_listDragArea != null)
        {
            _listDragArea.ListClear();
            if (_listDragArea.ScrollBar != null)
                _listDragArea.ScrollBar.SetHide(0.1f, 0f);
        }
    }

    /// <summary>
    /// Height of the drag rectangle only; the view rectangle takes the panel's clip height instead.
    /// </summary>
    public float dragAreaHeight = 280f;

    /// <summary>
    /// データの更新
    /// </summary>
    public void UpdateParamter(HimeWork work, HomeHimeInformationDisplay himeinfoDisplay)
    {
        this.gameObject.SetActive(true);

        this.Hide();

        Work = work;
		_himeinfoDisplay = himeinfoDisplay;


        if (_listDragArea == null)
        {
            _listDragArea = CommonListDragArea.Create(gameObject);
        }
        _listDragArea.MaxPerLine = 2;
        _listDragArea.CellHeight = 80;
        _listDragArea.CellWidth = 260;
        _listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;

        //VirtualCellを作る
        List<Pair<GameDefine.HimeVoiceType, GameDefine.VoiceUnlockStatus>> viewList = new List<Pair<GameDefine.HimeVoiceType, GameDefine.VoiceUnlockStatus>>();

        // A null work is logged and leaves viewList empty, but the rest of the method still runs
        // with no cells.
        if (Work == null)
        {
            Debug.LogError("HimeWork null");
        }
        else
        {
            // Voice types that GetAllVoice does not return are skipped, so the list can be shorter
            // than VoiceViewList.
            List<Pair<GameDefine.HimeVoiceType, GameDefine.VoiceUnlockStatus>> dataAllVoiceStatus = Work.BaseInfo.GetAllVoice(Work.Love, _himeinfoDisplay.Data.isEncyclopedia);
            for (int i = 0; i < VoiceViewList.Length; ++i)
            {
                var find = dataAllVoiceStatus.Find(one => one.First == VoiceViewList[i]);
                if (find != null)
                {
                    viewList.Add(find);
                }
            }
        }

        _virtualCells = new List<PrincessVoiceVirtualCell>();
        // loveIndex counts the LOVE_1 to LOVE_4 entries that come before each cell. The first love
        // voice gets 0 and the second gets 1, and each non-love cell carries the count reached so
        // far.
        int loveIndex = 0;
        for (int i = 0; i < viewList.Count; ++i)
        {
            PrincessVoiceVirtualCell virtualCell = new PrincessVoiceVirtualCell(Work, viewList[i].First, viewList[i].Second, loveIndex);
            if (viewList[i].First == GameDefine.HimeVoiceType.LOVE_1 ||
                viewList[i].First == GameDefine.HimeVoiceType.LOVE_2 ||
                viewList[i].First == GameDefine.HimeVoiceType.LOVE_3 ||
                viewList[i].First == GameDefine.HimeVoiceType.LOVE_4)
            {
                loveIndex++;
            }
            virtualCell.Index = i;
            _virtualCells.Add(virtualCell);
        }

        List<ListVirtualCellBase> dataList = new List<ListVirtualCellBase>();
        foreach (PrincessVoiceVirtualCell cell in _virtualCells)
        {
            dataList.Add(cell);
        }
        _listDragArea.SetVirtualCellList(dataList);

        // MaxPerLine minus the remainder is always added: 19 voices give 19 + (2 − 1) = 20 real
        // cells, and 18 give 18 + (2 − 0) = 20.
        int realCellMinNum = Mathf.Min(VoiceViewList.Length, viewList.Count);
        realCellMinNum += _listDragArea.MaxPerLine - (realCellMinNum % _listDragArea.MaxPerLine);
        _realCells = new List<PrincessVoiceRealCell>();
        for (int i = 0; i < realCellMinNum; ++i)
        {
            PrincessVoiceRealCell realCell = (PrincessVoiceRealCell)Object.Instantiate(cellPrefab);
            _realCells.Add(realCell);
            _listDragArea.CellAdd(realCell);
        }


        
        // The parent must carry a UIPanel; its clipRange.w is the visible height of the list.
        UIPanel _panel = _listDragArea.transform.parent.GetComponent<UIPanel>();
        float mask_height = _panel.clipRange.w; // リストドラッグ領域の高さ
        float cellHeight = 80.0f;   // セル一つの高さ

        float position_y = 100f;

        // Both rects span the screen width from its left edge. Their bottom is half the screen
        // height below centre, minus half a cell, plus position_y; for example, a 1136 screen
        // height gives −568 − 40 + 100 = −508.
        _listDragArea.DragRect = new Rect(-1 * UIRootScreenAdjust.ScreenSize.x / 2.0f,
                                          -1 * UIRootScreenAdjust.ScreenSize.y / 2.0f - cellHeight / 2 + position_y,
                                          UIRootScreenAdjust.ScreenSize.x,
                                          dragAreaHeight);
        
        _listDragArea.ViewRect = new Rect(-1 * UIRootScreenAdjust.ScreenSize.x / 2.0f,
                                          -1 * UIRootScreenAdjust.ScreenSize.y / 2.0f - cellHeight / 2 + position_y,
                                          UIRootScreenAdjust.ScreenSize.x,
                                          mask_height);

        _listDragArea.ScrollBar.SetShow();

        Debug.Log("" + _listDragArea.GetVirtualCellCount() + " ,  " + _listDragArea.GetCellList().Count + "  ,  " + viewList.Count);

        // Adds up edgeStart plus row count times cell height minus the visible height, with
        // integer division rounding rows up. For example, 20 cells at 2 per row make 10 rows, so
        // with edgeStart 50 and mask height 300 the result is 50 + 800 − 300 = 550.
        float edgeEnd = edgeStart + cellHeight * ((_listDragArea.GetCellList().Count + _listDragArea.MaxPerLine - 1) / _listDragArea.MaxPerLine) - mask_height;
        _listDragArea.DragObject.edgeStart = edgeStart;
        _listDragArea.DragObject.edgeEnd = edgeEnd;
        // After the edges are set, the drag position is reset to the top and the real cells are
        // forced to refresh.
        _listDragArea.DragObject.Initialize(0f);
        _listDragArea.DragObject.SetDragObjectPosition(0f);
        _listDragArea.DragObject.ForceUpdateRealCell();
    }

    public float top_height = 30;
    public float btn_height = 90;
    public float position_x = 145;

    /// <summary>
    /// Scroll start edge handed to the DragObject by UpdateParamter, and the base that edgeEnd is
    /// computed from.
    /// </summary>
    public float edgeStart = 50;

    public int dbg_list_num = -1;
}
