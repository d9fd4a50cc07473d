/*
 * Shows a player's list of HimeWork entries as a scrollable four-column grid of icons, with
 * sorting, selection and per-cell state flags. One virtual cell is created per entry, and a pool
 * of prefab-based real cells is handed to a drag area that draws the virtual cells through those
 * real cells. Awake creates and sizes the drag area, and Start finds the parent HomeSceneManager;
 * MoveListAndStart reads that manager's targetState, so it must run after Start. MoveListAndStart
 * then builds the cells, sets up the scroll layout and applies the remembered sort, while
 * MoveBackListAndEnd clears the list and hides the object. The static _saveSort dictionary keeps
 * each display state's sort type between openings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HomeHimeListObject : MonoBehaviour
{
	/// <summary>
	/// Selects which position GetScrollBarHoldPos hands back. It is read through the static
	/// scrollBarHoldType field, so one setting covers every instance.
	/// </summary>
	public enum ScrollBarHoldType
	{
		NONE,
		UI,
		GROUP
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
		ENCYCLOPEDIA_DETAIL_ASCEND,
		ENHANCE,
		LOVE
	}

	/// <summary>
	/// Sort settings for one display state. The same instance is stored in _saveSort and held in
	/// _listState, so a change made through SetSort is still there the next time that state opens
	/// the list.
	/// </summary>
	public class ListState
	{
		public HomeHimeListObject.SortType sortType;

		public float scrollRate;
	}

	/// <summary>
	/// Works out the flag set for one virtual cell. MoveListAndStart and the update methods assign
	/// its result straight to the cell's Type, which replaces any flags already there.
	/// </summary>
	public delegate PartyPrincessCell.CellType UpdateCellType(PartyPrincessVirtualCell cell);


	/// <summary>
	/// Gives back currentPos only when the hold type is UI. NONE, GROUP and any other value give 0,
	/// because this overload has no group position to return.
	/// </summary>
	public static float GetScrollBarHoldPos(float currentPos)
	{
		if(HomeHimeListObject.scrollBarHoldType == HomeHimeListObject.ScrollBarHoldType.NONE)
		{
			return 0f;
		}

		if(HomeHimeListObject.scrollBarHoldType == HomeHimeListObject.ScrollBarHoldType.UI)
		{
			return currentPos;
		}

		return 0f;
	}


	/// <summary>
	/// Same as the single-argument overload, except that GROUP gives back currentGroupPos. For
	/// example, with GROUP, (0.4, 0.7) gives 0.7.
	/// </summary>
	public static float GetScrollBarHoldPos(float currentPos, float currentGroupPos)
	{
		if(HomeHimeListObject.scrollBarHoldType == HomeHimeListObject.ScrollBarHoldType.NONE)
		{
			return 0f;
		}

		if(HomeHimeListObject.scrollBarHoldType == HomeHimeListObject.ScrollBarHoldType.UI)
		{
			return currentPos;
		}

		if(HomeHimeListObject.scrollBarHoldType == HomeHimeListObject.ScrollBarHoldType.GROUP)
		{
			return currentGroupPos;
		}
			
		return 0f;
	}

	private const int CELL_CACHE_SIZE = 200;

	private const int REAL_CELL_MAX = 48;

	private const int REAL_CELL_MIN = 16;


	/// <summary>
	/// HimeWork entries the user has picked, filled through AddSelect and RemoveSelect. It is
	/// emptied on each MoveListAndStart, and it is kept apart from the SELECT flag on the cells.
	/// </summary>
	private List<HimeWork> _selected;


	protected HomeSceneManager _manager;

	protected CommonDragArea _drag;

	protected TalsaRa.ListDragArea _listDragArea;
		

	/// <summary>
	/// One entry per HimeWork passed to MoveListAndStart. The sort methods reorder this list in
	/// place and then hand it to the drag area again.
	/// </summary>
	private List<PartyPrincessVirtualCell> _virtualCells;

	/// <summary>
	/// Pooled UI cells, created once and reused when the list is opened again. It holds 16 cells
	/// when the first list has 16 or fewer entries, and 48 otherwise.
	/// </summary>
	private List<PartyPrincessRealCell> _realCells;

	protected List<PartyPrincessCell> _cellList;


	/// <summary>
	/// Set by MoveListAndStart from _saveSort. It stays null until then, which is why GetSortType
	/// checks it.
	/// </summary>
	protected HomeHimeListObject.ListState _listState = null;

	private Action<TalsaRa.ListRealCellBase> _iconClickAction;

	private Action<TalsaRa.ListRealCellBase> _longPressAction;

	private Action _headerTitleAction;

	/// <summary>
	/// The last cell-type function supplied, or UpdateCellTypeDefault when null was passed. Each
	/// update method replaces it.
	/// </summary>
	private HomeHimeListObject.UpdateCellType _updateCellType;


	private GameObject _tmpHimeListContainer = null;

	public GameObject cellPrefab;


	/// <summary>
	/// Remembered sort state, keyed by the manager's display state. It is static, so it is shared
	/// across instances and lasts as long as the loaded class.
	/// </summary>
	protected static Dictionary<HomeSceneManager.DisplayState, HomeHimeListObject.ListState> _saveSort = new Dictionary<HomeSceneManager.DisplayState, HomeHimeListObject.ListState>();


	/// <summary>
	/// Defaults to UI, so the single-argument GetScrollBarHoldPos gives back the current position
	/// unless other code changes this.
	/// </summary>
	public static HomeHimeListObject.ScrollBarHoldType scrollBarHoldType = HomeHimeListObject.ScrollBarHoldType.UI;


	public bool IsListActive
	{
		get;
		private set;
	}

	public List<HimeWork> Selected
	{
		get { return this._selected; }
	}


	public List<PartyPrincessRealCell> GetPartyPrincessRealCellList()
	{
		return this._realCells;
	}


	public List<PartyPrincessVirtualCell> GetPartyPrincessVirtualCellList()
	{
		return this._virtualCells;
	}


	/// <summary>
	/// Counts the virtual cells whose Type has the SELECT bit set. This can differ from
	/// Selected.Count, since the flags and the _selected list are updated separately.
	/// </summary>
	public int GetSelectedCount()
	{
		int result = 0;
		for(int i = 0; i < this._virtualCells.Count; i++)
		{
			if((this._virtualCells[i].Type & PartyPrincessCell.CellType.SELECT) == PartyPrincessCell.CellType.SELECT)
			{
				result++;
			}
		}
		return result;
	}


	private void Awake()
	{
		this.AwakeReady();
	}


	/// <summary>
	/// Puts the object back in its starting state, and can be called again on an existing object.
	/// It reuses the lists and the drag area when they already exist, clearing the drag area's list
	/// and re-running its setup instead of creating a new one. The scroll bar starts hidden.
	/// </summary>
	public void AwakeReady()
	{
		this.IsListActive = false;

		if(this._selected == null)
		{
			this._selected = new List<HimeWork>();
		}
		else
		{
			this._selected.Clear();
		}

		if(this._cellList == null)
		{
			this._cellList = new List<PartyPrincessCell>();
		}
		else
		{
			this._cellList.Clear();
		}

		if(this._listDragArea == null)
		{
			this._listDragArea = CommonListDragArea.Create(base.gameObject);
		}
		else
		{
			this._listDragArea.ListClear(false);
			this._listDragArea.InitReady();
		}

		// Cells are 150 by 150 in a grid four per row. The layout sums in MoveListAndStart and
		// UpdateHimeIconList are built on these values.
		this._listDragArea.CellHeight = 150f;
		this._listDragArea.CellWidth = 150f;
		this._listDragArea.MaxPerLine = 4;
		this._listDragArea.ScrollBar.SetHide();
	}


	private void Start()
	{
		this.StartReady();
	}


	/// <summary>
	/// Finds the HomeSceneManager among the parent objects. MoveListAndStart and MoveBackListAndEnd
	/// both use _manager, so this must run before either of them.
	/// </summary>
	public void StartReady()
	{
		this._manager = NGUITools.FindInParents<HomeSceneManager>(base.gameObject);
		base.gameObject.SetActive(true);
	}


	/// <summary>
	/// Moves the list to a saved scroll rate, with a negative rate treated as 0. Only the value
	/// given to SetDragObjectPosition is also clamped to at most 1.
	/// </summary>
	public void SetDragAreaPos(float scrollRate)
	{
		this._listDragArea.DragObject.Initialize((scrollRate > 0f) ? scrollRate : 0f);
		this._listDragArea.DragObject.SetDragObjectPosition(Mathf.Clamp01((scrollRate > 0f) ? scrollRate : 0f));
	}


	/// <summary>
	/// Opens the list under parent and fills it with himeList. The steps run in this order: hook up
	/// the click handlers, load or create the saved sort state, build the virtual cells, fill or
	/// extend the real-cell pool, set the drag and scroll bar geometry, set the scroll edges,
	/// restore the scroll rate, and sort. The default scrollRate of -1 counts as 0.
	/// </summary>
	public void MoveListAndStart(GameObject parent, List<HimeWork> himeList, Action<PartyPrincessRealCell> iconClickAction, Action<PartyPrincessRealCell> longPressAction, HomeHimeListObject.UpdateCellType updateCellType, float footerSize = 150f, float headerSize = 250f, float scrollRate = -1)
	{
		this.IsListActive = true;
		base.gameObject.SetActive(true);
		base.transform.localPosition = Vector3.one;

		GameUtility.InitializeLocalTransform(parent, base.gameObject);

		this._selected.Clear();

		// Wraps the caller's typed handlers in the base-cell signature the real cells expect. A
		// null handler becomes a no-op here, so cells never need to check for it.
		this._iconClickAction = delegate(TalsaRa.ListRealCellBase cell)
		{
			if(iconClickAction != null)
			{
				iconClickAction((PartyPrincessRealCell)cell);
			}
		};

		this._longPressAction = delegate(TalsaRa.ListRealCellBase cell)
		{
			if(longPressAction != null)
			{
				longPressAction((PartyPrincessRealCell)cell);
			}
		};

		if(updateCellType == null)
		{
			this._updateCellType = UpdateCellTypeDefault;
		}
		else
		{
			this._updateCellType = updateCellType;
		}

		// The first opening for a display state creates its ListState: the encyclopedia state
		// starts with ENCYCLOPEDIA sorting, and every other state starts with LV. Later openings
		// get back the same stored instance.
		HomeSceneManager.DisplayState targetState = this._manager.targetState;
		if(!HomeHimeListObject._saveSort.TryGetValue(targetState, out this._listState))
		{
			this._listState = new HomeHimeListObject.ListState();

			if(targetState == HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA)
			{
				this._listState.sortType = HomeHimeListObject.SortType.ENCYCLOPEDIA;
			}
			else
			{
				this._listState.sortType = HomeHimeListObject.SortType.LV;
			}

			this._listState.scrollRate = 0f;

			HomeHimeListObject._saveSort.Add(targetState, this._listState);
		}


		this._virtualCells = new List<PartyPrincessVirtualCell>();

		for(int i = 0; i < himeList.Count; i++)
		{
			// Each cell starts as NONE with the icon mode for the saved sort. It then takes the
			// flags from the cell-type function.
			PartyPrincessVirtualCell partyPrincessVirtualCell = new PartyPrincessVirtualCell(himeList[i], PartyPrincessCell.CellType.NONE, ConvertSortTypeToIconMode(this._listState.sortType));
			partyPrincessVirtualCell.Type = this._updateCellType(partyPrincessVirtualCell);
			// Index records the position in the caller's himeList. Sorting does not change it, so
			// it still points back to the caller's order afterwards.
			partyPrincessVirtualCell.Index = i;
			this._virtualCells.Add(partyPrincessVirtualCell);
		}

		this._listDragArea.ScrollDirection = TalsaRa.ListDragObject.ScrollDirection.VERTICAL;

		List<TalsaRa.ListVirtualCellBase> list = new List<TalsaRa.ListVirtualCellBase>();

		foreach(PartyPrincessVirtualCell partyPrincessVirtualCell2 in this._virtualCells)
		{
			list.Add(partyPrincessVirtualCell2);
		}

		this._listDragArea.SetVirtualCellList(list);


		// The first opening creates the pool. With 16 or fewer entries, the loop stops at 16 real
		// cells; otherwise it creates all 48. Each collider is sized to one grid cell so that taps
		// fall on the right icon.
		if(this._realCells == null)
		{
			this._realCells = new List<PartyPrincessRealCell>();

			for(int j = 0; j < REAL_CELL_MAX; j++)
			{
				if(himeList.Count <= REAL_CELL_MIN && j >= REAL_CELL_MIN)
				{
					break;
				}

				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(cellPrefab);
				gameObject.name = string.Empty + j;

				BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
			    boxCollider.size = new Vector3(this._listDragArea.CellWidth, this._listDragArea.CellHeight, 1f);

				PartyPrincessRealCell partyPrincessRealCell = gameObject.GetComponent<PartyPrincessRealCell>();
				partyPrincessRealCell.ClickAction = this._iconClickAction;
				partyPrincessRealCell.LongPressAction = this._longPressAction;

				this._realCells.Add(partyPrincessRealCell);
				this._listDragArea.CellAdd(partyPrincessRealCell);
			}
		}
		else
		{
			// A later opening tops the pool up to 48 cells, whatever the list size. It reactivates
			// every cell and gives each one this call's handlers, since the old closures still
			// hold the previous callbacks.
			for(int k = 0; k < REAL_CELL_MAX; k++)
			{
				PartyPrincessRealCell partyPrincessRealCell2;

				if(k >= this._realCells.Count)
				{
					GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(cellPrefab);
					gameObject2.name = string.Empty + k;

					BoxCollider boxCollider2 = gameObject2.GetComponent<BoxCollider>();
					boxCollider2.size = new Vector3(this._listDragArea.CellWidth, this._listDragArea.CellHeight, 1f);

					partyPrincessRealCell2 = gameObject2.GetComponent<PartyPrincessRealCell>();
					this._realCells.Add(partyPrincessRealCell2);
				}
				else
				{
					partyPrincessRealCell2 = this._realCells[k];
				}

				partyPrincessRealCell2.gameObject.SetActive(true);

				partyPrincessRealCell2.ClickAction = this._iconClickAction;
				partyPrincessRealCell2.LongPressAction = this._longPressAction;

				this._listDragArea.CellAdd(partyPrincessRealCell2);
			}
		}

		// Scrolling is turned on only when there are more entries than REAL_CELL_MIN (16), which
		// is four full rows. The drag rectangle is the screen height minus the header and footer,
		// measured up from the footer.
		if(himeList.Count > REAL_CELL_MIN)
		{
			float height = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;
			this._listDragArea.DragRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize, UIRootScreenAdjust.ScreenSize.x, height);
			// The view rectangle starts three rows below the footer edge. Its height is CellHeight
			// × (48 / MaxPerLine − 1); with the values set in AwakeReady that is 150 × (12 − 1) =
			// 1650.
			this._listDragArea.ViewRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize - this._listDragArea.CellHeight * 3f, UIRootScreenAdjust.ScreenSize.x, this._listDragArea.CellHeight * (48 / this._listDragArea.MaxPerLine - 1));
			this._listDragArea.ScrollBar.scrollBaseLength = (int)(height - 40f);
			// Places the scroll bar 20 units below the header, expressed as a fraction of screen
			// height. Its track is 40 units shorter than the drag area.
			this._listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0f, -(headerSize + 20f) / UIRootScreenAdjust.ScreenSize.y);

			this.DragEnable(true);
			this._listDragArea.ScrollBar.SetShow();
		}
		else
		{
			this.DragEnable(false);
		}

		// edgeEnd is the height of the cell rows, rounded up, shifted by the footer and half the
		// screen. For example, 48 cells in rows of four give (48 + 3) / 4 = 12 rows, or 1800
		// units, plus footerSize − ScreenHalfSize.y.
		float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65f;
		float edgeEnd = this._listDragArea.CellHeight * ((this._listDragArea.GetCellList().Count + this._listDragArea.MaxPerLine - 1) / this._listDragArea.MaxPerLine) + (footerSize - UIRootScreenAdjust.ScreenHalfSize.y);

		this._listDragArea.DragObject.edgeStart = edgeStart;
		this._listDragArea.DragObject.edgeEnd = edgeEnd;
		// The restored scroll rate is limited to the range 0–1.
		this._listDragArea.DragObject.Initialize(Mathf.Clamp01((scrollRate > 0f) ? scrollRate : 0f));
		this._listDragArea.DragObject.SetDragObjectPosition(Mathf.Clamp01((scrollRate > 0f) ? scrollRate : 0f));

		// Sorting runs after the cells are registered. It reorders _virtualCells, sets each cell's
		// icon mode, and pushes the list to the drag area again.
		this._SetSort(true);

		// A debug switch: when set, icons still waiting to load are fetched one after another by a
		// coroutine.
		if(syncLoadIconImageFirst)
		{
			StartCoroutine(this.initLoadPrincessIcon());
		}
	}


	/// <summary>
	/// Static, so turning it from the context menu affects every list that opens afterwards.
	/// </summary>
	public static bool syncLoadIconImageFirst = false;

	[ContextMenu("Change syncLoadIconImageFirst Flag")]
	private void ChangeSyncLoadFlag()
	{
		syncLoadIconImageFirst = !syncLoadIconImageFirst;
	}

	/// <summary>
	/// Waits one frame so the real cells have set themselves up before loading starts.
	/// </summary>
	private IEnumerator initLoadPrincessIcon()
	{
		yield return null;

		Debug.LogError("PartyPrincessRealCell.unloadedList.Count == " + PartyPrincessRealCell.unloadedList.Count);
		// Count is read again on every pass, so any entries added to unloadedList while earlier
		// icons load are handled too.
		for(int i = 0; i < PartyPrincessRealCell.unloadedList.Count; i++)
		{
			yield return StartCoroutine(PartyPrincessRealCell.unloadedList[i].LoadIconImage());
		}
	}
	
	/// <summary>
	/// Closes the list. It clears the drag area's cell list, moves the object back under the
	/// manager at x = −1000, and deactivates it. The real-cell pool is left in place for the next
	/// MoveListAndStart.
	/// </summary>
	public void MoveBackListAndEnd()
	{
		this.IsListActive = false;

		this._listDragArea.ListClear(false);
		GameUtility.InitializeLocalTransform(this._manager.gameObject, base.gameObject);
		base.transform.localPosition = new Vector3(-1000f, 0f, 0f);
		base.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Replaces the data of the existing cells without rebuilding them. It logs an error and does
	/// nothing when himeList is null or its length differs from the current cell count. Entries are
	/// matched by position in the current, sorted order of _virtualCells, then the list is sorted
	/// again with the saved sort type.
	/// </summary>
	public void UpdateHimeIconList(List<HimeWork> himeList, HomeHimeListObject.UpdateCellType updateCellType, bool resetDragPos = false, float footerSize = 150f, float headerSize = 250f, bool isResetSort = true)
	{
		if(null == himeList || himeList.Count != this._virtualCells.Count)
		{
			Debug.LogError("UpdateHimeIconList Error: Parameter -> [himeLit] is invalid.");
			return;
		}

		if(updateCellType == null)
		{
			this._updateCellType = UpdateCellTypeDefault;
		}
		else
		{
			this._updateCellType = updateCellType;
		}

		// Index is set to the position in this call's list, which replaces the index given in
		// MoveListAndStart.
		for(int i = 0; i < this._virtualCells.Count; i++)
		{
			this._virtualCells[i].Work = himeList[i];
			this._virtualCells[i].Type = this._updateCellType(this._virtualCells[i]);
			this._virtualCells[i].Index = i;
		}

		this._SetSortNoForceUpdate();

		// Only when asked, this repeats MoveListAndStart's layout and sends the scroll position
		// back to the top (0).
		if(resetDragPos)
		{
			if(himeList.Count > HomeHimeListObject.REAL_CELL_MIN)
			{
				float height = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;
				this._listDragArea.DragRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize, UIRootScreenAdjust.ScreenSize.x, height);
				this._listDragArea.ViewRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize - this._listDragArea.CellHeight * 3f, UIRootScreenAdjust.ScreenSize.x, this._listDragArea.CellHeight * (48 / this._listDragArea.MaxPerLine - 1));
				this._listDragArea.ScrollBar.scrollBaseLength = (int)(height - 40f);
				this._listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0f, -(headerSize + 20f) / UIRootScreenAdjust.ScreenSize.y);

				this.DragEnable(true);
				this._listDragArea.ScrollBar.SetShow();
			}
			else
			{
				this.DragEnable(false);
			}

			float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65f;
			float edgeEnd = this._listDragArea.CellHeight * ((this._listDragArea.GetCellList().Count + this._listDragArea.MaxPerLine - 1) / this._listDragArea.MaxPerLine) + (footerSize - UIRootScreenAdjust.ScreenHalfSize.y);

			this._listDragArea.DragObject.edgeStart = edgeStart;
			this._listDragArea.DragObject.edgeEnd = edgeEnd;
			this._listDragArea.DragObject.Initialize(0f);
			this._listDragArea.DragObject.SetDragObjectPosition(Mathf.Clamp01(0f));
		}
	}


	/// <summary>
	/// Keeps the grid in step with a selection limit. When Selected reaches maxCount, every
	/// unselected cell is grayed out and the selected ones are marked. When an unselect leaves
	/// maxCount − 1, the gray is cleared everywhere. For example, with maxCount 3: picking a third
	/// entry grays the rest, and dropping back to 2 after an unselect clears the gray. The lambdas
	/// passed here replace the stored cell-type function.
	/// </summary>
	public void CheckUpdateSelectMax(bool isUnSelect, int maxCount)
	{
		if(this.Selected.Count == maxCount)
		{
			this.UpdateHimeIconListOnlyByCellType(delegate(PartyPrincessVirtualCell obj)
			{
				var type = obj.Type;
				// An entry counts as selected when both HimeId and OriginalId match. This does not
				// depend on the objects being the same instance.
				var selectIndex = this.Selected.Find((HimeWork o) =>  (o.HimeId == obj.Work.HimeId) && (o.OriginalId == obj.Work.OriginalId));
				if(selectIndex == null)
				{
					type |= PartyPrincessCell.CellType.GRAY;
					type &= ~PartyPrincessCell.CellType.SELECT;
				}
				else
				{
					type |= PartyPrincessCell.CellType.SELECT;
					type &= ~(PartyPrincessCell.CellType.GRAY);
				}
				return type;
			});
		}
		else if(isUnSelect && this.Selected.Count == maxCount - 1)
		{
			// Only the GRAY bit is cleared for every cell. The SELECT bit is worked out again from
			// Selected.
			this.UpdateHimeIconListOnlyByCellType(delegate(PartyPrincessVirtualCell obj)
			{
				var type = obj.Type;
				var selectIndex = this.Selected.Find((HimeWork o) =>  (o.HimeId == obj.Work.HimeId) && (o.OriginalId == obj.Work.OriginalId));
				if(selectIndex == null)
				{
					type &= ~PartyPrincessCell.CellType.SELECT;
				}
				else
				{
					type |= PartyPrincessCell.CellType.SELECT;
				}
				type &= ~(PartyPrincessCell.CellType.GRAY);
				return type;
			});
		}
	}


	/// <summary>
	/// Recomputes only the flags; the order and the data stay as they are. Then it asks each set-up
	/// real cell to redraw, because real cells that have not been set up yet take their flags when
	/// they are first bound.
	/// </summary>
	public void UpdateHimeIconListOnlyByCellType(HomeHimeListObject.UpdateCellType updateCellType)
	{
		if(updateCellType == null)
		{
			this._updateCellType = UpdateCellTypeDefault;
		}
		else
		{
			this._updateCellType = updateCellType;
		}

		for(int i = 0; i < this._virtualCells.Count; i++)
		{
			this._virtualCells[i].Type = this._updateCellType(this._virtualCells[i]);
		}

		for(int j = 0; j < this._realCells.Count; j++)
		{
			if(this._realCells[j]._isInit)
			{
				this._realCells[j].UpdateCellType();
			}
		}
	}
	
	public float GetListScrollRate()
	{
		// Reads the scroll bar's position rate. Callers can pass this value back into
		// SetDragAreaPos or MoveListAndStart's scrollRate to return to the same place.
		return this._listDragArea.ScrollBar.posRate;
	}
	
	public void ShowScrollBar()
	{
		if(this._listDragArea.ScrollBar != null)
		{
			this._listDragArea.ScrollBar.SetShow();
		}
	}

	public void HideScrollBar()
	{
		if(this._listDragArea.ScrollBar != null)
		{
			this._listDragArea.ScrollBar.SetHide();
		}
	}

	public void DragEnable(bool enable)
	{
		this._listDragArea.DragObject.scrollEnable = enable;
	}

	/// <summary>
	/// Adds PARTY for entries in a party and FAV for favorites. Any other flag, such as SELECT or
	/// GRAY, is dropped.
	/// </summary>
	public PartyPrincessCell.CellType UpdateCellTypeDefault(PartyPrincessVirtualCell cell)
	{
		PartyPrincessCell.CellType cellType = PartyPrincessCell.CellType.NONE;

		if(cell.Work.IsParty())
		{
			cellType |= PartyPrincessCell.CellType.PARTY;
		}
		if(cell.Work.IsFavorite)
		{
			cellType |= PartyPrincessCell.CellType.FAV;
		}
		return cellType;
	}

	/// <summary>
	/// Does not add the same entry twice. A duplicate only shows a debug message box; a new entry
	/// also plays the cell's select animation.
	/// </summary>
	public void AddSelect(PartyPrincessRealCell cell)
	{
		if(!this._selected.Contains(cell.GetHimeWork()))
		{
			this._selected.Add(cell.GetHimeWork());
			cell.ShowSelectAnimationOnce();
		}
		else
		{
			DebugManager.DrawDebugMessageBox("[ff0000]Already selected PartyPrincessCell.", 5f);
		}
	}

	/// <summary>
	/// Same as the real-cell overload, but with no animation, since a virtual cell may not be
	/// showing on screen.
	/// </summary>
	public void AddSelect(PartyPrincessVirtualCell cell)
	{
		if(!this._selected.Contains(cell.Work))
		{
			this._selected.Add(cell.Work);
		}
		else
		{
			DebugManager.DrawDebugMessageBox("[ff0000]Already selected PartyPrincessCell.", 5f);
		}
	}

	/// <summary>
	/// When the entry is not in the list, the list is unchanged and a debug message box is shown.
	/// </summary>
	public void RemoveSelect(PartyPrincessRealCell cell)
	{
		if(!this._selected.Remove(cell.GetHimeWork()))
		{
			DebugManager.DrawDebugMessageBox("[ff0000]Not found selected PartyPrincessCell.", 5f);
		}
	}

	public void RemoveSelect(PartyPrincessVirtualCell cell)
	{
		if(!this._selected.Remove(cell.Work))
		{
			DebugManager.DrawDebugMessageBox("[ff0000]Not found selected PartyPrincessCell.", 5f);
		}
	}
	
	/// <summary>
	/// Cycles through GET, LV, HP, STR, ATTR and back to GET. Any other current sort type does
	/// nothing.
	/// </summary>
	public void OnSort()
	{
		switch(this._listState.sortType)
		{
			case HomeHimeListObject.SortType.GET:
				this.SetSort(HomeHimeListObject.SortType.LV);
				break;
			case HomeHimeListObject.SortType.LV:
				this.SetSort(HomeHimeListObject.SortType.HP);
				break;
			case HomeHimeListObject.SortType.HP:
				this.SetSort(HomeHimeListObject.SortType.STR);
				break;
			case HomeHimeListObject.SortType.STR:
				this.SetSort(HomeHimeListObject.SortType.ATTR);
				break;
			case HomeHimeListObject.SortType.ATTR:
				this.SetSort(HomeHimeListObject.SortType.GET);
				break;
		}
	}
	
	/// <summary>
	/// Does nothing, and does not store the new type, when the list is missing or empty. Otherwise
	/// it saves the type into the shared ListState and sorts again.
	/// </summary>
	public void SetSort(HomeHimeListObject.SortType st)
	{
		if(null == this._virtualCells || 0 == this._virtualCells.Count)
		{
			return;
		}

		this._listState.sortType = st;
		this._SetSort(true);
	}
	
	/// <summary>
	/// Groups rarity tiers into four ranks: N = 1, R = 2, HR = 3, SR = 4. Any other value gives 0,
	/// which sorts first in ENCYCLOPEDIA order.
	/// </summary>
	private int RankValue(GameDefine.RarelityType type)
	{
		int result = 0;
		switch(type)
		{
			case GameDefine.RarelityType.N1:
			case GameDefine.RarelityType.N2:
			case GameDefine.RarelityType.N3:
				result = 1;
				break;
			case GameDefine.RarelityType.R1:
			case GameDefine.RarelityType.R2:
			case GameDefine.RarelityType.R3:
				result = 2;
				break;
			case GameDefine.RarelityType.HR1:
			case GameDefine.RarelityType.HR2:
			case GameDefine.RarelityType.HR3:
				result = 3;
				break;
			case GameDefine.RarelityType.SR1:
			case GameDefine.RarelityType.SR2:
			case GameDefine.RarelityType.SR3:
				result = 4;
				break;
		}
		return result;
	}

	private void _SetSortNoForceUpdate()
	{
		this._SetSort(false);
	}

	/// <summary>
	/// Larger value first, because flag = valueY − valueX. For example, 5 against 3 gives −2, so X
	/// comes first. On a tie, the larger HimeId comes first, then the smaller OriginalId.
	/// </summary>
	private void SortValueNumber(int valueX, int valueY, HimeWork workX, HimeWork workY, out int flag)
	{
		if(valueX - valueY != 0)
		{
			flag = valueY - valueX;
		}
		else if(workY.HimeId != workX.HimeId)
		{
			flag = workY.HimeId - workX.HimeId;
		}
		else
		{
			flag = workX.OriginalId - workY.OriginalId;
		}
	}

	/// <summary>
	/// true before false. On a tie, the larger HimeId comes first, then the larger OriginalId.
	/// </summary>
	private void SortValueBoolean(bool valueX, bool valueY, HimeWork workX, HimeWork workY, out int flag)
	{
		if(valueY != valueX)
		{
			if(valueY)
			{
				flag = 1;
			}
			else
			{
				flag = -1;
			}
		}
		else if(workY.HimeId != workX.HimeId)
		{
			flag = workY.HimeId - workX.HimeId;
		}
		else
		{
			flag = workY.OriginalId - workX.OriginalId;
		}
	}

	/// <summary>
	/// Applied after the value comparison and can override it. Party members come before
	/// non-members, and between two members the value is ignored: active deck members come first,
	/// then the lower party index, then the lower belong-party index. When neither is in a party,
	/// flag is left as it was.
	/// </summary>
	private void SortParty(HimeWork workX, HimeWork workY, ref int flag)
	{
		if(!workY.IsParty() && !workX.IsParty())
		{
			return;
		}

		if(workY.IsParty() && workX.IsParty())
		{
			if(workX.IsActiveDeckMember() && !workY.IsActiveDeckMember())
			{
				flag = -1;
				return;
			}
			if(!workX.IsActiveDeckMember() && workY.IsActiveDeckMember())
			{
				flag = 1;
				return;
			}
			if(workX.GetPartyIndex() - workY.GetPartyIndex() != 0)
			{
				flag = workX.GetPartyIndex() - workY.GetPartyIndex();
				return;
			}

			flag = workX.GetBelongPartyIndex() - workY.GetBelongPartyIndex();
		}
		else if(workY.IsParty())
		{
			flag = 1;
		}
		else
		{
			flag = -1;
		}
	}

	/// <summary>
	/// Moves special entries to the end, with two specials ordered by ascending HimeId. When
	/// neither is special, flag is unchanged. SortParty runs after this, so party membership still
	/// outranks it.
	/// </summary>
	private void SpecialBottom(HimeWork workX, HimeWork workY, ref int flag)
	{
		if(workX.IsSpecial() && workY.IsSpecial())
		{
			flag = workX.HimeId - workY.HimeId;
		}
		else if(workX.IsSpecial())
		{
			flag = 1;
		}
		else if(workY.IsSpecial())
		{
			flag = -1;
		}
	}

	/// <summary>
	/// Sorts _virtualCells with the comparer for the saved sort type. NONE and ENHANCE have no
	/// case, so they keep the current order. In every case the sorted list is pushed again with
	/// icon modes to match.
	/// </summary>
	private void _SetSort(bool forceUpdate = true)
	{
		DebugManager.DrawDebugMessageBox("ChangeSort : " + this._listState.sortType, 3f);
		Debug.Log("<color=yellow>ChangeSort : " + this._listState.sortType + "</color>");
		switch(this._listState.sortType)
		{
			// Lower rank first (N before SR), then ascending HimeId, then ascending OriginalId.
			// This order does not look at party or special status.
			case HomeHimeListObject.SortType.ENCYCLOPEDIA:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					if(this.RankValue(y.Work.Rarelity) - this.RankValue(x.Work.Rarelity) != 0)
					{
						result = this.RankValue(x.Work.Rarelity) - this.RankValue(y.Work.Rarelity);
					}
					else if(y.Work.HimeId != x.Work.HimeId)
					{
						result = x.Work.HimeId - y.Work.HimeId;
					}
					else
					{
						result = x.Work.OriginalId - y.Work.OriginalId;
					}
					return result;
				});
				break;
			// Compares the raw Rarelity values through SortValueNumber, so the larger enum value
			// comes first. Specials go last, and then the party order is applied.
			case HomeHimeListObject.SortType.ENCYCLOPEDIA_DETAIL_ASCEND:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					int a = (int)x.Work.Rarelity;
					int b = (int)y.Work.Rarelity;

					this.SortValueNumber(a, b, x.Work, y.Work, out result);
					this.SpecialBottom(x.Work, y.Work, ref result);
					this.SortParty(x.Work, y.Work, ref result);
					return result;
				});
				break;
			case HomeHimeListObject.SortType.LOVE:
			{
				// Larger Love first, then specials last, then the party order on top.
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					int a = x.Work.Love;
					int b = y.Work.Love;

					this.SortValueNumber(a, b, x.Work, y.Work, out result);
					this.SpecialBottom(x.Work, y.Work, ref result);
					this.SortParty(x.Work, y.Work, ref result);
					return result;
				});
			}
			break;
			// Ascending HimeId only. Entries with the same HimeId have no fixed order between
			// them.
			case HomeHimeListObject.SortType.ID:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					return x.Work.HimeId - y.Work.HimeId;
				});
				break;
			// A larger GetTime comes first. On equal time, the larger HimeId and then the larger
			// OriginalId come first. Two party members with different times keep the time order;
			// only equal times fall through to the deck rules. There is no special-to-bottom step
			// in this sort.
			case HomeHimeListObject.SortType.GET:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					if(y.Work.GetTime != x.Work.GetTime)
					{
						result = x.Work.GetTime < y.Work.GetTime ? 1 : -1;
					}
					else if(y.Work.HimeId != x.Work.HimeId)
					{
						result = y.Work.HimeId - x.Work.HimeId;
					}
					else
					{
						result = y.Work.OriginalId - x.Work.OriginalId;
					}
					// Neither is in a party, so the plain GetTime order stands.
					if(!y.Work.IsParty() && !x.Work.IsParty())
					{
						return result;
					}
					// A party member always sorts ahead of a non-member, whatever its GetTime.
					if(y.Work.IsParty() && x.Work.IsParty())
					{
						if(y.Work.GetTime != x.Work.GetTime)
						{
							return result;
						}
						if(x.Work.IsActiveDeckMember() && !y.Work.IsActiveDeckMember())
						{
							return -1;
						}
						if(!x.Work.IsActiveDeckMember() && y.Work.IsActiveDeckMember())
						{
							return 1;
						}
						if(x.Work.GetPartyIndex() - y.Work.GetPartyIndex() != 0)
						{
							return x.Work.GetPartyIndex() - y.Work.GetPartyIndex();
						}

						return x.Work.GetBelongPartyIndex() - y.Work.GetBelongPartyIndex();
					}
					else
					{
						if(y.Work.IsParty())
						{
							return 1;
						}
						return -1;
					}
				});
				break;
			// Higher Lv first. On equal Lv, the lower HimeId comes first, unlike the STR, HP and
			// COST sorts, and then the higher OriginalId. Between two party members, Lv decides
			// whenever it differs; otherwise the deck rules apply.
			case HomeHimeListObject.SortType.LV:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					if(y.Work.Lv != x.Work.Lv)
					{
						result = y.Work.Lv - x.Work.Lv;
					}
					else if(y.Work.HimeId != x.Work.HimeId)
					{
						result = x.Work.HimeId - y.Work.HimeId;
					}
					else
					{
						result = y.Work.OriginalId - x.Work.OriginalId;
					}
					// Among non-party entries, specials go last, and two specials are ordered only
					// by ascending HimeId.
					if(!y.Work.IsParty() && !x.Work.IsParty())
					{
						if(x.Work.IsSpecial() && y.Work.IsSpecial())
						{
							return x.Work.HimeId - y.Work.HimeId;
						}
						if(x.Work.IsSpecial())
						{
							return 1;
						}
						if(y.Work.IsSpecial())
						{
							return -1;
						}
						return result;
					}
					else
					{
						if(y.Work.IsParty() && x.Work.IsParty())
						{
							if(y.Work.Lv != x.Work.Lv)
							{
								return result;
							}
							if(x.Work.IsActiveDeckMember() && !y.Work.IsActiveDeckMember())
							{
								return -1;
							}
							if(!x.Work.IsActiveDeckMember() && y.Work.IsActiveDeckMember())
							{
								return 1;
							}
							if(x.Work.GetPartyIndex() - y.Work.GetPartyIndex() != 0)
							{
								return x.Work.GetPartyIndex() - y.Work.GetPartyIndex();
							}
							return x.Work.GetBelongPartyIndex() - y.Work.GetBelongPartyIndex();
						}
						else
						{
							if(y.Work.IsParty())
							{
								return 1;
							}
							return -1;
						}
					}
				});
				break;
			// Same structure as LV, but ordered by Str, and ties go to the larger HimeId.
			case HomeHimeListObject.SortType.STR:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					if(y.Work.Str != x.Work.Str)
					{
						result = y.Work.Str - x.Work.Str;
					}
					else if(y.Work.HimeId != x.Work.HimeId)
					{
						result = y.Work.HimeId - x.Work.HimeId;
					}
					else
					{
						result = y.Work.OriginalId - x.Work.OriginalId;
					}
					if(!y.Work.IsParty() && !x.Work.IsParty())
					{
						if(x.Work.IsSpecial() && y.Work.IsSpecial())
						{
							return x.Work.HimeId - y.Work.HimeId;
						}
						if(x.Work.IsSpecial())
						{
							return 1;
						}
						if(y.Work.IsSpecial())
						{
							return -1;
						}
						return result;
					}
					else
					{
						if(y.Work.IsParty() && x.Work.IsParty())
						{
							if(y.Work.Str != x.Work.Str)
							{
								return result;
							}
							if(x.Work.IsActiveDeckMember() && !y.Work.IsActiveDeckMember())
							{
								return -1;
							}
							if(!x.Work.IsActiveDeckMember() && y.Work.IsActiveDeckMember())
							{
								return 1;
							}
							if(x.Work.GetPartyIndex() - y.Work.GetPartyIndex() != 0)
							{
								return x.Work.GetPartyIndex() - y.Work.GetPartyIndex();
							}
							return x.Work.GetBelongPartyIndex() - y.Work.GetBelongPartyIndex();
						}
						else
						{
							if(y.Work.IsParty())
							{
								return 1;
							}
							return -1;
						}
					}
				});
				break;
			// Same structure as STR, ordered by Hp.
			case HomeHimeListObject.SortType.HP:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					if(y.Work.Hp != x.Work.Hp)
					{
						result = y.Work.Hp - x.Work.Hp;
					}
					else if(y.Work.HimeId != x.Work.HimeId)
					{
						result = y.Work.HimeId - x.Work.HimeId;
					}
					else
					{
						result = y.Work.OriginalId - x.Work.OriginalId;
					}
					if(!y.Work.IsParty() && !x.Work.IsParty())
					{
						if(x.Work.IsSpecial() && y.Work.IsSpecial())
						{
							return x.Work.HimeId - y.Work.HimeId;
						}
						if(x.Work.IsSpecial())
						{
							return 1;
						}
						if(y.Work.IsSpecial())
						{
							return -1;
						}
						return result;
					}
					else
					{
						if(y.Work.IsParty() && x.Work.IsParty())
						{
							if(y.Work.Hp != x.Work.Hp)
							{
								return result;
							}
							if(x.Work.IsActiveDeckMember() && !y.Work.IsActiveDeckMember())
							{
								return -1;
							}
							if(!x.Work.IsActiveDeckMember() && y.Work.IsActiveDeckMember())
							{
								return 1;
							}
							if(x.Work.GetPartyIndex() - y.Work.GetPartyIndex() != 0)
							{
								return x.Work.GetPartyIndex() - y.Work.GetPartyIndex();
							}
							return x.Work.GetBelongPartyIndex() - y.Work.GetBelongPartyIndex();
						}
						else
						{
							if(y.Work.IsParty())
							{
								return 1;
							}
							return -1;
						}
					}
				});
				break;
			// The larger Attribute value comes first, then the higher Lv, then the larger HimeId,
			// then the larger OriginalId. Party members still come first, with the deck rules used
			// only when their attributes are equal.
			case HomeHimeListObject.SortType.ATTR:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					if(y.Work.Attribute != x.Work.Attribute)
					{
						result = (int)(y.Work.Attribute - x.Work.Attribute);
					}
					else if(y.Work.Lv != x.Work.Lv)
					{
						result = y.Work.Lv - x.Work.Lv;
					}
					else if(y.Work.HimeId != x.Work.HimeId)
					{
						result = y.Work.HimeId - x.Work.HimeId;
					}
					else
					{
						result = y.Work.OriginalId - x.Work.OriginalId;
					}
					if(!y.Work.IsParty() && !x.Work.IsParty())
					{
						if(x.Work.IsSpecial() && y.Work.IsSpecial())
						{
							return x.Work.HimeId - y.Work.HimeId;
						}
						if(x.Work.IsSpecial())
						{
							return 1;
						}
						if(y.Work.IsSpecial())
						{
							return -1;
						}
						return result;
					}
					else
					{
						if(y.Work.IsParty() && x.Work.IsParty())
						{
							if(y.Work.Attribute != x.Work.Attribute)
							{
								return result;
							}
							if(x.Work.IsActiveDeckMember() && !y.Work.IsActiveDeckMember())
							{
								return -1;
							}
							if(!x.Work.IsActiveDeckMember() && y.Work.IsActiveDeckMember())
							{
								return 1;
							}
							if(x.Work.GetPartyIndex() - y.Work.GetPartyIndex() != 0)
							{
								return x.Work.GetPartyIndex() - y.Work.GetPartyIndex();
							}
							return x.Work.GetBelongPartyIndex() - y.Work.GetBelongPartyIndex();
						}
						else
						{
							if(y.Work.IsParty())
							{
								return 1;
							}
							return -1;
						}
					}
				});
				break;
			// Same structure as STR, ordered by Cost.
			case HomeHimeListObject.SortType.COST:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					if(y.Work.Cost != x.Work.Cost)
					{
						result = y.Work.Cost - x.Work.Cost;
					}
					else if(y.Work.HimeId != x.Work.HimeId)
					{
						result = y.Work.HimeId - x.Work.HimeId;
					}
					else
					{
						result = y.Work.OriginalId - x.Work.OriginalId;
					}
					if(!y.Work.IsParty() && !x.Work.IsParty())
					{
						if(x.Work.IsSpecial() && y.Work.IsSpecial())
						{
							return x.Work.HimeId - y.Work.HimeId;
						}
						if(x.Work.IsSpecial())
						{
							return 1;
						}
						if(y.Work.IsSpecial())
						{
							return -1;
						}
						return result;
					}
					else
					{
						if(y.Work.IsParty() && x.Work.IsParty())
						{
							if(y.Work.Cost != x.Work.Cost)
							{
								return result;
							}
							if(x.Work.IsActiveDeckMember() && !y.Work.IsActiveDeckMember())
							{
								return -1;
							}
							if(!x.Work.IsActiveDeckMember() && y.Work.IsActiveDeckMember())
							{
								return 1;
							}
							if(x.Work.GetPartyIndex() - y.Work.GetPartyIndex() != 0)
							{
								return x.Work.GetPartyIndex() - y.Work.GetPartyIndex();
							}
							return x.Work.GetBelongPartyIndex() - y.Work.GetBelongPartyIndex();
						}
						else
						{
							if(y.Work.IsParty())
							{
								return 1;
							}
							return -1;
						}
					}
				});
				break;
			// Favorites first, through SortValueBoolean. Then specials go last, and the party
			// order is applied on top.
			case HomeHimeListObject.SortType.FAV:
				this._virtualCells.Sort(delegate(PartyPrincessVirtualCell x, PartyPrincessVirtualCell y)
				{
					int result = 0;
					this.SortValueBoolean(x.Work.IsFavorite, y.Work.IsFavorite, x.Work, y.Work, out result);
					this.SpecialBottom(x.Work, y.Work, ref result);
					this.SortParty(x.Work, y.Work, ref result);
					return result;
				});
				break;
		}
		// The drag area gets a new list built from the sorted order, and the real cells are
		// redrawn. Without this step, the visible icons would keep showing the old order.
		List<TalsaRa.ListVirtualCellBase> list = new List<TalsaRa.ListVirtualCellBase>();

		foreach(PartyPrincessVirtualCell partyPrincessVirtualCell in this._virtualCells)
		{
			// Every cell's icon mode follows the sort type, so the stat shown on each icon matches
			// the sort key. Types with no mapping show NONE.
			partyPrincessVirtualCell.Mode = this.ConvertSortTypeToIconMode(this._listState.sortType);
			list.Add(partyPrincessVirtualCell);
		}
		this._listDragArea.SetVirtualCellList(list);
		this._listDragArea.DragObject.ForceUpdateRealCell();
	}

	/// <summary>
	/// Gives NONE before the first MoveListAndStart has set _listState.
	/// </summary>
	public HomeHimeListObject.SortType GetSortType()
	{
		if(this._listState == null)
		{
			return HomeHimeListObject.SortType.NONE;
		}

		return this._listState.sortType;
	}

	/// <summary>
	/// Maps a sort type to the value shown on each icon. ID shows nothing; GET, LV, ATTR and FAV
	/// show level; STR, HP, COST and LOVE show their own stat. ENCYCLOPEDIA,
	/// ENCYCLOPEDIA_DETAIL_ASCEND, ENHANCE and NONE fall through to NONE.
	/// </summary>
	public PrincessIconController.IconMode ConvertSortTypeToIconMode(HomeHimeListObject.SortType himeListSortType)
	{
		PrincessIconController.IconMode result = PrincessIconController.IconMode.NONE;
		switch(himeListSortType)
		{
			case HomeHimeListObject.SortType.ID:
				result = PrincessIconController.IconMode.NONE;
				break;
			case HomeHimeListObject.SortType.GET:
				result = PrincessIconController.IconMode.LV;
				break;
			case HomeHimeListObject.SortType.LV:
				result = PrincessIconController.IconMode.LV;
				break;
			case HomeHimeListObject.SortType.STR:
				result = PrincessIconController.IconMode.STR;
				break;
			case HomeHimeListObject.SortType.HP:
				result = PrincessIconController.IconMode.HP;
				break;
			case HomeHimeListObject.SortType.ATTR:
				result = PrincessIconController.IconMode.LV;
				break;
			case HomeHimeListObject.SortType.FAV:
				result = PrincessIconController.IconMode.LV;
				break;
			case HomeHimeListObject.SortType.COST:
				result = PrincessIconController.IconMode.COST;
				break;
			case HomeHimeListObject.SortType.LOVE:
				result = PrincessIconController.IconMode.LOVE;
				break;
		}
		return result;
	}
}
