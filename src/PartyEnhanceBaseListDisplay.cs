/*
 * Lists the user's own princesses so that one can be tapped as the enhancement base. On enable, an
 * active shared list is reused; otherwise a list is built from the user's princesses, with
 * favorites flagged and the sort saved in local user data applied. A single scroll rate is saved
 * on disable and restored on the next enable. Tapping a cell that is not gray adds its work to the
 * list object's Selected collection and switches to PARTY_ENHANCE. A one-time tutorial talk runs
 * after the display is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UH;

public class PartyEnhanceBaseListDisplay : PartyDisplayBase
{
    private HomeHimeListObject _himeObject;
    private List<HimeWork> _himeList;
    /// <summary>
    /// A single rate shared by the whole list, unlike the per-attribute dictionary in the
    /// encyclopedia display.
    /// </summary>
    public float LastScrollBarRate;

    public PartyEnhanceBaseListDisplay()
    {

    }

    protected override void OnPartyStart()
    {
		
    }

    public override void OnEnableStart()
    {
        HomeSceneManager hsm = partyManager.GetHomeSceneManager();
        Debug.LogWarning(hsm.currentState);
        // Reuse here depends on the list still being active, not on CheckCurrentHimeInfo(). The
        // disable side still uses CheckCurrentHimeInfo().
        if (_himeObject != null && _himeObject.IsListActive)
        {
            _himeObject.DragEnable(true);
            _himeObject.SetDragAreaPos(LastScrollBarRate);
        }
        else
        {
            SetActive(true);
            _himeList = new List<HimeWork>();

            foreach (IUserHimeStatus himeStatus in DataManager.GetUserStatus().himeList)
            {
                HimeWork hime = new HimeWork(himeStatus);
                _himeList.Add(hime);
            }

            // With no princesses, an error window opens, and closing it returns to PARTY_TOP.
            // Execution does not stop, so the empty list is still passed to the list object below.
            if (_himeList.Count == 0)
            {
                ConfirmWindow window = CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_hime_error"));
                window.endAction = delegate
                {
                    hsm.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
                };
            }

            _himeObject = hsm.GetHimeListObject(true);
            _himeObject.MoveListAndStart(this.gameObject, _himeList, this.OnIconClick, this.OnPrincessIconLong,
                (PartyPrincessVirtualCell cell) =>
                {
                    PartyPrincessCell.CellType type;
                    // The default type comes first, and FAV is OR-ed onto it as a flag, so a
                    // favorite can also be, for example, GRAY.
                    type = _himeObject.UpdateCellTypeDefault(cell);
                    if (cell.Work.IsFavorite)
                    {
                        type |= PartyPrincessCell.CellType.FAV;
                    }
                    return type;
                    }, 
										150f, 250f, 
										LastScrollBarRate);
            // NONE means no sort has been saved, and the list keeps its own order.
            if (GetLastSortData() != HomeHimeListObject.SortType.NONE)
            {
                _himeObject.SetSort(GetLastSortData());
            }
        }

        hsm.GetHeaderComponent().SetTitleBar(Localize.Get("party_enhance_base_title"), 
																HomeHeaderButton.LeftType.BACK, delegate
        {
            hsm.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
        }, HomeHeaderButton.RightType.SORT, delegate
        {
            ShowSortWindow();
        });
    }

    public void ShowSortWindow()
    {
        SortWindow window = SortWindow.CreateSortWindow(gameObject, SortWindowObject.WindowType.HIME);
        // The place is set to ENHANCE before Open.
        window.place = SortWindow.Place.ENHANCE;
        window.Open();
    }

    private HomeHimeListObject.SortType GetLastSortData()
    {
        LocalUserData userData = (LocalUserData)DataManager.GetLocalUserData();
        return userData.GetEnhanceSortState();
    }

    public override void OnEnableComplete()
    {
        _himeObject.ShowScrollBar();

        // The tutorial starts only while its flag is unset.
        if (!TutorialManager.IsTutorialFlag(GameDefine.TutorialStateFlag.TUTORIAL_ENHANCE_BASE))
        {
            StartCoroutine(ExecuteTutorial());
        }
    }

    public override void OnDisableStart()
    {
        LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(_himeObject.GetListScrollRate());
        _himeObject.HideScrollBar();
    }

    public override void OnDisableComplete()
    {
        if (CheckCurrentHimeInfo())
        {
            _himeObject.DragEnable(false);
        }
        else
        {
            _himeObject.MoveBackListAndEnd();
            SetActive(false);
        }
    }

    public void OnIconClick(PartyPrincessRealCell cell)
    {
        Debug.Log("OnIconClick");
        if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.GRAY))
            return;

        SoundManager.PlaySE("Common", "tap", false);
        // The tapped work is added to the list object's Selected before the display switches. GRAY
        // cells return earlier with no sound.
        _himeObject.Selected.Add(cell.GetHimeWork());
        partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE, -1f);
    }

    /// <summary>
    /// The coroutine ends at once. The flag is set only in endAction, so the talk shows again on a
    /// later enable until it finishes.
    /// </summary>
    IEnumerator ExecuteTutorial()
    {
        CommonTextSpeak speak = CommonTextSpeak.OpenTalk(this.gameObject, Localize.Get("tutorial_enhance_base"));
        speak.transform.localPosition = new Vector3(0, -200.0f, -150.0f);
        speak.endAction = delegate { 
				TutorialManager.AddTutorialFlag(GameDefine.TutorialStateFlag.TUTORIAL_ENHANCE_BASE); };

        yield break;
    }
}
