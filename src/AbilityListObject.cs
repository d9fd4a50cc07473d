/*
 * Drives a vertically scrolling, four-column grid of ability cells on the home scene. Each
 * AbilityCellObject gets one AbilityVirtualCell holding its flags, index and icon mode. A pool of
 * up to 48 AbilityCell objects is made from cellPrefab and registered with the list drag area,
 * which places them for the virtual cells as the list scrolls. AwakeReady and StartReady (run from
 * Awake and Start) must come before MoveListAndStart, because it uses the drag area and the
 * HomeSceneManager. MoveListAndStart builds the list, UpdateHimeIconList and
 * UpdateHimeIconListOnlyByCellType refresh it in place, and MoveBackListAndEnd parks it, while the
 * sort choice lives in a ListState shared through a static dictionary keyed by display state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

public class AbilityListObject : MonoBehaviour
{
    private const int CELL_CACHE_SIZE = 200;
    /// <summary>
    /// Upper bound on pooled real cells; 48 cells make 12 rows at four per row, a figure the
    /// ViewRect height below is built from.
    /// </summary>
    private const int REAL_CELL_MAX = 48;
    /// <summary>
    /// At or below this item count only 16 real cells are built on first setup and dragging is
    /// switched off; 16 items make four full rows.
    /// </summary>
    private const int REAL_CELL_MIN = 16;
    /// <summary>
    /// Holds the single current selection; a fresh, empty AbilityCellObject is stored when nothing
    /// is selected.
    /// </summary>
    public AbilityCellObject selected;
    protected HomeSceneManager _manager;
    protected CommonDragArea _drag;
    protected ListDragArea _listDragArea;
    /// <summary>
    /// One entry per item, in the same order as _AbilityCellObjectList, with Index equal to the
    /// position.
    /// </summary>
    private List<AbilityVirtualCell> _virtualCells;
    /// <summary>
    /// Pooled view cells; MoveBackListAndEnd keeps them, so a later MoveListAndStart reuses them
    /// instead of instantiating again.
    /// </summary>
    private List<AbilityCell> _realCells;
    private List<AbilityCellObject> _AbilityCellObjectList;
    /// <summary>
    /// The same object as the _saveSort entry for the current display state, so writing sortType
    /// here also changes the saved value.
    /// </summary>
    protected ListState _listState;
    private Action<ListRealCellBase> _iconClickAction;
    private Action<ListRealCellBase> _longPressAction;
    private Action _headerTitleAction;
    /// <summary>
    /// Computes each virtual cell's flag set; falls back to UpdateCellTypeDefault whenever a caller
    /// passes null.
    /// </summary>
    private UpdateCellType _updateCellType;
    private GameObject _tmpHimeListContainer;
    public GameObject cellPrefab;
    /// <summary>
    /// Static, so one setting decides for every list what GetScrollBarHoldPos keeps.
    /// </summary>
    public static ScrollBarHoldType scrollBarHoldType = ScrollBarHoldType.UI;

    /// <summary>
    /// Shared by all instances and keyed by HomeSceneManager.targetState at the moment
    /// MoveListAndStart runs.
    /// </summary>
    protected static Dictionary<HomeSceneManager.DisplayState, ListState> _saveSort =
        new Dictionary<HomeSceneManager.DisplayState, ListState>();

    public static bool syncLoadIconImageFirst = false;


    /// <summary>
    /// Maps the live scroll position to the value a screen should store. UI keeps it (0.37 stays
    /// 0.37); NONE gives 0, and GROUP also gives 0 because this overload has no group position.
    /// </summary>
    public static float GetScrollBarHoldPos(float currentPos)
    {
        if (scrollBarHoldType == ScrollBarHoldType.NONE)
        {
            return 0.0f;
        }
        else if (scrollBarHoldType == ScrollBarHoldType.UI)
        {
            return currentPos;
        }
        else
        {
            return 0.0f;
        }
    }

    /// <summary>
    /// Same as the one-argument overload except that GROUP returns currentGroupPos instead of 0.
    /// </summary>
    public static float GetScrollBarHoldPos(float currentPos, float currentGroupPos)
    {
        if (scrollBarHoldType == ScrollBarHoldType.NONE)
        {
            return 0.0f;
        }
        else if (scrollBarHoldType == ScrollBarHoldType.UI)
        {
            return currentPos;
        }
        else if (scrollBarHoldType == ScrollBarHoldType.GROUP)
        {
            return currentGroupPos;
        }
        else
        {
            return 0.0f;
        }
    }

    /// <summary>
    /// True only between MoveListAndStart and MoveBackListAndEnd, so a screen can tell whether the
    /// list is already laid out.
    /// </summary>
    public bool IsListActive { get; private set; }

    public List<AbilityCell> GetAbilityCellList()
    {
        return this._realCells;
    }

    public List<AbilityVirtualCell> GetAbilityVirtualCellList()
    {
        return this._virtualCells;
    }

    /// <summary>
    /// Counts virtual cells whose flags include SELECT, tested with a bitwise mask so other flags
    /// such as GRAY do not matter. With UpdateCellTypeDefault every type is NONE and the result is
    /// 0. Throws if _virtualCells has not yet been created by MoveListAndStart.
    /// </summary>
    public int GetSelectedCount()
    {
        int c = 0;
        for (int i = 0; i < this._virtualCells.Count; i++)
        {
            if ((this._virtualCells[i].type & PartyPrincessCell.CellType.SELECT) == PartyPrincessCell.CellType.SELECT)
            {
                c++;
            }
        }

        return c;
    }

    void Awake()
    {
        AwakeReady();
    }

    /// <summary>
    /// Can run more than once: the first call creates the drag area on this GameObject, and later
    /// calls clear its cells and reinitialise it. Cells are 150 wide and 180 high, four per row,
    /// and the scroll bar stays hidden until a list long enough to scroll is shown.
    /// </summary>
    public void AwakeReady()
    {
        IsListActive = false;
        selected = new AbilityCellObject();

        if (_listDragArea == null)
        {
            _listDragArea = CommonListDragArea.Create(this.gameObject);
        }
        else
        {
            _listDragArea.ListClear(false);
            _listDragArea.InitReady();
        }

        _listDragArea.CellHeight = 180;
        _listDragArea.CellWidth = 150;
        _listDragArea.MaxPerLine = 4;
        _listDragArea.ScrollBar.SetHide();
    }

    void Start()
    {
        StartReady();
    }

    public void StartReady()
    {
        // MoveListAndStart and MoveBackListAndEnd dereference _manager, so this lookup must have
        // happened first.
        this._manager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
        this.gameObject.SetActive(true);
    }


    public void SetDragAreaPos(float scrollRate)
    {
        // Zero or negative rates mean the top. Initialize receives the unclamped value while the
        // position is clamped to 0..1, so 1.4 initialises with 1.4 but positions at 1.0.
        this._listDragArea.DragObject.Initialize((scrollRate > 0) ? scrollRate : 0);
        this._listDragArea.DragObject.SetDragObjectPosition(
            Mathf.Clamp01((scrollRate > 0) ? scrollRate : 0));
    }


    /// <summary>
    /// Steps run in this order: wrap the callbacks, pick the cell-type updater, load or create the
    /// saved ListState, build the virtual cells, fill the real cell pool, size the drag and view
    /// rectangles, set the scroll edges and position, then apply the sort. A scrollRate of zero or
    /// less, such as the default -1, starts at the top.
    /// </summary>
    public void MoveListAndStart(
        GameObject parent,
        List<AbilityCellObject> abilityCellObjectList,
        Action<AbilityCell> iconClickAction,
        Action<AbilityCell> longPressAction,
        UpdateCellType updateCellType,
        float footerSize = 150,
        float headerSize = 250,
        float scrollRate = -1)
    {
        IsListActive = true;
        this.gameObject.SetActive(true);
        this.transform.localPosition = Vector3.one;
        GameUtility.InitializeLocalTransform(parent, this.gameObject);
        this.selected = new AbilityCellObject();

        _AbilityCellObjectList = abilityCellObjectList;

        // Null callbacks are allowed; the cast throws InvalidCastException if the drag area passes
        // a cell that is not an AbilityCell.
        this._iconClickAction = delegate(ListRealCellBase cell)
        {
            if (iconClickAction != null)
                iconClickAction((AbilityCell) cell);
        };
        this._longPressAction = delegate(ListRealCellBase cell)
        {
            if (longPressAction != null)
                longPressAction((AbilityCell) cell);
        };

        if (updateCellType == null)
        {
            _updateCellType = UpdateCellTypeDefault;
        }
        else
        {
            _updateCellType = updateCellType;
        }

        var m = this._manager.targetState;
        // The first visit to a display state creates its ListState: PARTY_ENCYCLOPEDIA starts in
        // ENCYCLOPEDIA order, any other state in LV order, with scroll rate 0.
        if (!_saveSort.TryGetValue(m, out _listState))
        {
            _listState = new ListState();
            if (m == HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA)
            {
                _listState.sortType = SortType.ENCYCLOPEDIA;
            }
            else
            {
                _listState.sortType = SortType.LV;
            }

            _listState.scrollRate = 0;
            _saveSort.Add(m, _listState);
        }

        this._virtualCells = new List<AbilityVirtualCell>();
        for (int i = 0; i < abilityCellObjectList.Count; i++)
        {
            // The icon mode comes from the saved sort type, and the cell is built before the
            // updater runs because the updater receives it as its argument.
            AbilityVirtualCell cell = new AbilityVirtualCell(abilityCellObjectList[i], PartyPrincessCell.CellType.NONE,
                ConvertSortTypeToIconMode(_listState.sortType));
            cell.type = _updateCellType(cell);
            cell.Index = i;
            this._virtualCells.Add(cell);
        }

        this._listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;
        List<ListVirtualCellBase> list = new List<ListVirtualCellBase>();
        foreach (AbilityVirtualCell cell in this._virtualCells)
        {
            list.Add(cell);
        }

        this._listDragArea.SetVirtualCellList(list);

        // First setup builds the pool: 16 cells when there are at most 16 items, otherwise 48. For
        // example, 10 items give 16 cells and 30 items give 48. Each collider is sized to the cell
        // so a tap anywhere in the slot hits it.
        if (this._realCells == null)
        {
            this._realCells = new List<AbilityCell>();
            for (int i = 0; i < REAL_CELL_MAX; i++)
            {
                if ((this._AbilityCellObjectList.Count <= REAL_CELL_MIN) && (i >= REAL_CELL_MIN))
                {
                    break;
                }

                GameObject obj = (GameObject) Instantiate(this.cellPrefab);
                obj.name = string.Empty + i.ToString();
                BoxCollider col = obj.GetComponent<BoxCollider>();
                col.size = new Vector3(this._listDragArea.CellWidth, this._listDragArea.CellHeight, 1);
                AbilityCell cell = obj.GetComponent<AbilityCell>();
                cell.ClickAction = _iconClickAction;
                cell.LongPressAction = _longPressAction;
                this._realCells.Add(cell);

                this._listDragArea.CellAdd(cell);
            }
        }
        else
        {
            // Later setups top the pool up to 48 cells whatever the item count, then reactivate
            // every cell, give it the current callbacks and register it again with the drag area.
            for (int i = 0; i < REAL_CELL_MAX; i++)
            {
                AbilityCell cell;
                if (i >= this._realCells.Count)
                {
                    GameObject obj = (GameObject) Instantiate(this.cellPrefab);
                    obj.name = string.Empty + i.ToString();
                    BoxCollider col = obj.GetComponent<BoxCollider>();
                    col.size = new Vector3(this._listDragArea.CellWidth, this._listDragArea.CellHeight, 1);
                    cell = obj.GetComponent<AbilityCell>();
                    this._realCells.Add(cell);
                }
                else
                {
                    cell = this._realCells[i];
                }

                cell.gameObject.SetActive(true);
                cell.ClickAction = _iconClickAction;
                cell.LongPressAction = _longPressAction;
                this._listDragArea.CellAdd(cell);
            }
        }

        // Only lists of more than 16 items scroll. DragRect spans the screen width between footer
        // and header; on a 960-high screen it is 960 - 250 - 150 = 560 tall, starting 150 above
        // the bottom edge. ViewRect starts three rows (540) lower and is 180 * (48 / 4 - 1) = 1980
        // tall.
        if ((this._AbilityCellObjectList.Count > REAL_CELL_MIN))
        {
            float hi = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;
            this._listDragArea.DragRect = new Rect(
                -1.0f*UIRootScreenAdjust.ScreenSize.x/2.0f,
                -1.0f*UIRootScreenAdjust.ScreenSize.y/2.0f + footerSize,
                UIRootScreenAdjust.ScreenSize.x,
                hi);
            this._listDragArea.ViewRect = new Rect(
                -1.0f*UIRootScreenAdjust.ScreenSize.x/2.0f,
                -1.0f*UIRootScreenAdjust.ScreenSize.y/2.0f + footerSize - this._listDragArea.CellHeight*3.0f,
                UIRootScreenAdjust.ScreenSize.x,
                this._listDragArea.CellHeight*(REAL_CELL_MAX/this._listDragArea.MaxPerLine - 1));

            // The scroll track is 40 units shorter than the drag area and is anchored 20 units
            // below the header, given as a fraction of the screen height.
            this._listDragArea.ScrollBar.scrollBaseLength = (int)(hi - 40.0f);
            this._listDragArea.ScrollBar.Anchor.relativeOffset =
                new Vector2(0f, -(headerSize + 20f)/UIRootScreenAdjust.ScreenSize.y);

            this.DragEnable(true);
            this._listDragArea.ScrollBar.SetShow();
        }
        else
        {
            this.DragEnable(false);
        }

        // With 48 registered cells and a half-height of 480, rows = (48 + 3) / 4 = 12, so edgeEnd
        // = 12 * 180 + 150 - 480 = 1830 and edgeStart = 480 - 250 - 65 = 165. The row count comes
        // from the drag area's registered real cells, not from the item count.
        float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65;
        float edgeEnd = this._listDragArea.CellHeight*
                        ((this._listDragArea.GetCellList().Count + this._listDragArea.MaxPerLine - 1)/
                         this._listDragArea.MaxPerLine) + (footerSize - UIRootScreenAdjust.ScreenHalfSize.y);

        this._listDragArea.DragObject.edgeStart = edgeStart;
        this._listDragArea.DragObject.edgeEnd = edgeEnd;
        // The default -1 becomes 0 and values above 1 become 1, for both calls.
        this._listDragArea.DragObject.Initialize(Mathf.Clamp01((scrollRate > 0) ? scrollRate : 0));
        this._listDragArea.DragObject.SetDragObjectPosition(Mathf.Clamp01((scrollRate > 0) ? scrollRate : 0));

        // Sets the icon mode for the current sort and forces the drag area to redraw every real
        // cell.
        _SetSort(true);

        if (syncLoadIconImageFirst)
        {
            StartCoroutine(initLoadPrincessIcon());
        }
    }


    [ContextMenu("Change syncLoadIconImageFirst Flag")]
    private void ChangeSyncLoadFlag()
    {
        syncLoadIconImageFirst = !syncLoadIconImageFirst;
    }


    private IEnumerator initLoadPrincessIcon()
    {
        yield return null;
    }


    /// <summary>
    /// Undoes MoveListAndStart: it empties the drag area, moves this object back under the manager,
    /// parks it at x = -1000 and hides it. The real cell pool and the virtual cells are kept.
    /// </summary>
    public void MoveBackListAndEnd()
    {
        IsListActive = false;
        this._listDragArea.ListClear(false);
        GameUtility.InitializeLocalTransform(this._manager.gameObject, this.gameObject);
        this.transform.localPosition = new Vector3(-1000f, 0f, 0f);
        this.gameObject.SetActive(false);
    }

    public void UpdateHimeIconList(
        List<AbilityCellObject> abilityCellObjectList,
        UpdateCellType updateCellType,
        bool resetDragPos = false,
        float footerSize = 150,
        float headerSize = 250,
        bool isResetSort = true)
    {
        // A null list, or one whose count differs from the current virtual cells, is logged and
        // ignored with nothing changed. _virtualCells must already exist, or reading its Count
        // throws.
        if (abilityCellObjectList == null || abilityCellObjectList.Count != this._virtualCells.Count)
        {
            Debug.LogError("UpdateHimeIconList Error: Parameter -> [himeLit] is invalid.");
            return;
        }

        this._AbilityCellObjectList = abilityCellObjectList;

        if (updateCellType == null)
        {
            _updateCellType = UpdateCellTypeDefault;
        }
        else
        {
            _updateCellType = updateCellType;
        }

        // Existing virtual cells are rebound in place, keeping the sort type while recomputing
        // their objects, flags and indices.
        for (int i = 0; i < this._virtualCells.Count; i++)
        {
            AbilityVirtualCell cell = this._virtualCells[i];

            cell.abilityCellObject = _AbilityCellObjectList[i];
            cell.type = _updateCellType(cell);
            cell.Index = i;
        }

        _SetSortNoForceUpdate();

        // With resetDragPos the rectangles and edges are recomputed as in MoveListAndStart, and
        // the list jumps to the top.
        if (resetDragPos)
        {
            if ((abilityCellObjectList.Count > REAL_CELL_MIN))
            {
                float hi = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;
                this._listDragArea.DragRect = new Rect(
                    -1.0f*UIRootScreenAdjust.ScreenSize.x/2.0f,
                    -1.0f*UIRootScreenAdjust.ScreenSize.y/2.0f + footerSize,
                    UIRootScreenAdjust.ScreenSize.x,
                    hi);
                this._listDragArea.ViewRect = new Rect(
                    -1.0f*UIRootScreenAdjust.ScreenSize.x/2.0f,
                    -1.0f*UIRootScreenAdjust.ScreenSize.y/2.0f + footerSize - this._listDragArea.CellHeight*3.0f,
                    UIRootScreenAdjust.ScreenSize.x,
                    this._listDragArea.CellHeight*(REAL_CELL_MAX/this._listDragArea.MaxPerLine - 1));

                this._listDragArea.ScrollBar.scrollBaseLength = (int)(hi - 40.0f);
                this._listDragArea.ScrollBar.Anchor.relativeOffset =
                    new Vector2(0f, -(headerSize + 20f)/UIRootScreenAdjust.ScreenSize.y);

                this.DragEnable(true);
                this._listDragArea.ScrollBar.SetShow();
            }
            else
            {
                this.DragEnable(false);
            }

            float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65;
            float edgeEnd = this._listDragArea.CellHeight*
                            ((this._listDragArea.GetCellList().Count + this._listDragArea.MaxPerLine - 1)/
                             this._listDragArea.MaxPerLine) + (footerSize - UIRootScreenAdjust.ScreenHalfSize.y);

            this._listDragArea.DragObject.edgeStart = edgeStart;
            this._listDragArea.DragObject.edgeEnd = edgeEnd;
            this._listDragArea.DragObject.Initialize(0);
            this._listDragArea.DragObject.SetDragObjectPosition(Mathf.Clamp01(0));
        }
    }

    /// <summary>
    /// Recomputes the flags for every virtual cell, then redraws only the real cells whose _isInit
    /// is set.
    /// </summary>
    public void UpdateHimeIconListOnlyByCellType(UpdateCellType updateCellType)
    {
        if (updateCellType == null)
        {
            _updateCellType = UpdateCellTypeDefault;
        }
        else
        {
            _updateCellType = updateCellType;
        }

        for (int i = 0; i < this._virtualCells.Count; i++)
        {
            this._virtualCells[i].type = _updateCellType(this._virtualCells[i]);
        }

        for (int i = 0; i < this._realCells.Count; i++)
        {
            if (this._realCells[i]._isInit)
            {
                this._realCells[i].UpdateCellType();
            }
        }
    }

    public float GetListScrollRate()
    {
        return this._listDragArea.ScrollBar.posRate;
    }

    public void ShowScrollBar()
    {
        if (this._listDragArea.ScrollBar != null)
        {
            this._listDragArea.ScrollBar.SetShow();
        }
    }

    public void HideScrollBar()
    {
        if (this._listDragArea.ScrollBar != null)
        {
            this._listDragArea.ScrollBar.SetHide();
        }
    }

    public void DragEnable(bool enable)
    {
        this._listDragArea.DragObject.scrollEnable = enable;
    }


    public delegate PartyPrincessCell.CellType UpdateCellType(AbilityVirtualCell cell);

    /// <summary>
    /// Base updater that gives every cell NONE; custom updaters can start from it and OR in extra
    /// flags.
    /// </summary>
    public PartyPrincessCell.CellType UpdateCellTypeDefault(AbilityVirtualCell cell)
    {
        var _t = PartyPrincessCell.CellType.NONE;

        return _t;
    }

    /// <summary>
    /// Selection holds one value: a new selection replaces the old one. This overload also plays
    /// the select animation once, while the virtual-cell overload only records the object.
    /// </summary>
    public void AddSelect(AbilityCell cell)
    {
        selected = cell.GetAbilityCellObject();
        cell.ShowSelectAnimationOnce();
    }

    public void AddSelect(AbilityVirtualCell cell)
    {
        selected = cell.abilityCellObject;
    }

    /// <summary>
    /// Clears the selection whichever cell is passed, by storing a fresh empty AbilityCellObject
    /// rather than null.
    /// </summary>
    public void RemoveSelect(AbilityCell cell)
    {
        selected = new AbilityCellObject();
    }


    public void RemoveSelect(AbilityVirtualCell cell)
    {
        selected = new AbilityCellObject();
    }

    /// <summary>
    /// Cycles GET, LV, HP, STR, ATTR and back to GET. Any other current type, such as ENCYCLOPEDIA
    /// or NONE, is left unchanged.
    /// </summary>
    public void OnSort()
    {
        switch (this._listState.sortType)
        {
            case SortType.GET:
                SetSort(SortType.LV);
                break;
            case SortType.LV:
                SetSort(SortType.HP);
                break;
            case SortType.HP:
                SetSort(SortType.STR);
                break;
            case SortType.STR:
                SetSort(SortType.ATTR);
                break;
            case SortType.ATTR:
                SetSort(SortType.GET);
                break;
        }
    }

    public enum SortType
    {
        NONE,
        ID,
        GET,
        LV,
        HP,
        STR,
        ATTR,
        FAV,
        COST,
        ENCYCLOPEDIA,
    }

    public enum ScrollBarHoldType
    {
        NONE,
        UI,
        GROUP,
    }

    /// <summary>
    /// Remembers the sort choice and scroll rate for one display state; instances are stored in
    /// _saveSort and shared by reference.
    /// </summary>
    public class ListState
    {
        public SortType sortType;
        public float scrollRate;
    }

    public void SetSort(SortType st)
    {
        // With no items the call returns early, so the stored sort type keeps its old value.
        if (this._virtualCells == null || this._virtualCells.Count == 0)
        {
            return;
        }

        this._listState.sortType = st;
        this._SetSort(true);
    }


    int RankValue(GameDefine.RarelityType type)
    {
        int v = 0;
        switch (type)
        {
            case GameDefine.RarelityType.N1:
            case GameDefine.RarelityType.N2:
            case GameDefine.RarelityType.N3:
                v = 1;
                break;
            case GameDefine.RarelityType.R1:
            case GameDefine.RarelityType.R2:
            case GameDefine.RarelityType.R3:
                v = 2;
                break;
            case GameDefine.RarelityType.HR1:
            case GameDefine.RarelityType.HR2:
            case GameDefine.RarelityType.HR3:
                v = 3;
                break;
            case GameDefine.RarelityType.SR1:
            case GameDefine.RarelityType.SR2:
            case GameDefine.RarelityType.SR3:
                v = 4;
                break;
        }

        return v;
    }


    private void _SetSortNoForceUpdate()
    {
        _SetSort(false);
    }

    /// <summary>
    /// Writes the icon mode for the current sort type into every virtual cell, hands the list to
    /// the drag area again and forces a redraw of every real cell. It needs _listState and
    /// _virtualCells, so it must come after MoveListAndStart.
    /// </summary>
    private void _SetSort(bool forceUpdate = true)
    {
        DebugManager.DrawDebugMessageBox("ChangeSort : " + _listState.sortType, 3f);
        Debug.Log("ChangeSort : " + _listState.sortType);

        List<ListVirtualCellBase> list = new List<ListVirtualCellBase>();
        foreach (AbilityVirtualCell cell in this._virtualCells)
        {   
            cell.mode = ConvertSortTypeToIconMode(_listState.sortType);
            list.Add(cell);
        }

        this._listDragArea.SetVirtualCellList(list);
        this._listDragArea.DragObject.ForceUpdateRealCell();
    }

    public SortType GetSortType()
    {
        // Returns NONE until MoveListAndStart has loaded a ListState.
        if (_listState == null)
        {
            return SortType.NONE;
        }

        return _listState.sortType;
    }

    /// <summary>
    /// ID maps to NONE; GET, LV, ATTR and FAV all show LV; STR, HP and COST show their own stat.
    /// NONE, ENCYCLOPEDIA and any unlisted type fall through to NONE.
    /// </summary>
    public PrincessIconController.IconMode ConvertSortTypeToIconMode(SortType himeListSortType)
    {
        PrincessIconController.IconMode mode = PrincessIconController.IconMode.NONE;
        switch (himeListSortType)
        {
            case SortType.ID:
                mode = PrincessIconController.IconMode.NONE;
                break;
            case SortType.GET:
                mode = PrincessIconController.IconMode.LV;
                break;
            case SortType.LV:
                mode = PrincessIconController.IconMode.LV;
                break;
            case SortType.STR:
                mode = PrincessIconController.IconMode.STR;
                break;
            case SortType.HP:
                mode = PrincessIconController.IconMode.HP;
                break;
            case SortType.ATTR:
                mode = PrincessIconController.IconMode.LV;
                break;
            case SortType.FAV:
                mode = PrincessIconController.IconMode.LV;
                break;
            case SortType.COST:
                mode = PrincessIconController.IconMode.COST;
                break;
        }
        return mode;
    }
}
