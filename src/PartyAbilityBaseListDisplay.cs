/*
 * Shows the princess list step of ability editing and hands a tapped princess on to the ability
 * screen. OnEnableStart sets the header, then either resumes a list still active from before or
 * builds a fresh HimeWork list that excludes the AmourAbilityEvo category and starts the shared
 * list with gray and favourite flags. The scroll position is saved in OnDisableStart and passed
 * back on the next enable. OnDisableComplete tears the list down unless CheckCurrentHimeInfo
 * holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyAbilityBaseListDisplay : PartyDisplayBase
{
    private HomeHimeListObject _himeObject;
    private List<HimeWork> _himeList;
    public float LastScrollBarRate;

    protected override void OnPartyStart()
    {
    }


    public override void OnEnableStart()
    {
        HomeSceneManager hm = this.partyManager.GetHomeSceneManager();
        Debug.LogWarning(hm.currentState);

        hm.GetHeaderComponent().SetTitleBar(
            Localize.Get("party_ability_base_title"),
            HomeHeaderButton.LeftType.BACK,
            () => { hm.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f); },
            HomeHeaderButton.RightType.SORT,
            ShowSortWindow);


        // Returning while the list is still active skips the rebuild: dragging is re-enabled and
        // LastScrollBarRate is passed to SetDragAreaPos.
        if ((this._himeObject != null) && (this._himeObject.IsListActive))
        {
            this._himeObject.DragEnable(true);
            this._himeObject.SetDragAreaPos(this.LastScrollBarRate);

            return;
        }

        this.SetActive(true);

        this._himeList = new List<HimeWork>();
        foreach (IUserHimeStatus himeData in DataManager.GetUserStatus().himeList)
        {
            var w = new HimeWork(himeData);

            if (HimeInfo.GetHimeCategoryTypeWithHimeId(w.HimeId)
                == HimeInfo.HimeCategoryType.AmourAbilityEvo)
            {
                continue;
            }

            this._himeList.Add(w);
        }

        // An empty list opens an error window that goes back to PARTY_TOP when closed, but the
        // setup below still runs.
        if (this._himeList.Count == 0)
        {
            var cnf = this.CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_hime_error"));
            cnf.endAction = () =>
            {
                hm.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
            };
        }

        this._himeObject = hm.GetHimeListObject(true);

        this._himeObject.MoveListAndStart(
            this.gameObject,
            this._himeList,
            this.OnIconClick,
            this.OnPrincessIconLong,
            (cell) =>
            {
                var _t = this._himeObject.UpdateCellTypeDefault(cell);

                // Princesses with an AbilitySlotCost of zero or less are grayed, which makes
                // OnIconClick ignore them; favourites also get FAV.
                if (cell.Work.AbilitySlotCost <= 0)
                {
                    _t = _t | PartyPrincessCell.CellType.GRAY;
                }

                if (cell.Work.IsFavorite)
                {
                    _t = _t | PartyPrincessCell.CellType.FAV;
                }

                return _t;
            },
            150,
            250,
            this.LastScrollBarRate);

        // A saved sort other than NONE is applied after the list has started.
        if (GetLastSortData() != HomeHimeListObject.SortType.NONE)
        {
            this._himeObject.SetSort(GetLastSortData());
        }
    }
    
    public void ShowSortWindow()
    {
        SortWindow w = SortWindow.CreateSortWindow(this.gameObject, SortWindowObject.WindowType.HIME);
        w.place = SortWindow.Place.ABILITY;
        w.Open();
    }


    private HomeHimeListObject.SortType GetLastSortData()
    {
        return DataManager.GetLocalUserData().GetAbilitySortState();
    }

    public override void OnEnableComplete()
    {
        this._himeObject.ShowScrollBar();
    }

    public override void OnDisableStart()
    {
        // Saved before the bar is hidden and passed back as the scroll rate on the next enable.
        this.LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(this._himeObject.GetListScrollRate());
        this._himeObject.HideScrollBar();
    }

    public override void OnDisableComplete()
    {
        // When CheckCurrentHimeInfo is true the list stays active with dragging off, so the next
        // enable takes the resume path.
        if (this.CheckCurrentHimeInfo())
        {
            this._himeObject.DragEnable(false);
            return;
        }

        this._himeObject.MoveBackListAndEnd();
        this.SetActive(false);
    }

    /// <summary>
    /// Gray cells do nothing; otherwise a tap sound plays, the princess is added to the list's
    /// Selected collection and the display switches to PARTY_ABILITY.
    /// </summary>
    public void OnIconClick(PartyPrincessRealCell cell)
    {
        if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.GRAY))
        {
            return;
        }

        SoundManager.PlaySE("Common", "tap", false);

        this._himeObject.Selected.Add(cell.GetHimeWork());
        this.partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY, -1f);
    }
}
