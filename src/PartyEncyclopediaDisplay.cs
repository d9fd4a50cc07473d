/*
 * Shows every princess from master data as an encyclopedia list filtered by one attribute, and
 * marks each cell by what the user's album records for it. Call SetAttirbute before the display is
 * enabled, because it sets both the filter used by OnEnableStart and the title key for the header.
 * OnEnableStart either re-enables the existing shared list, when CheckCurrentHimeInfo() is true,
 * or builds a fresh HimeWork list and hands it to the scene's HomeHimeListObject. Each attribute
 * keeps its own scroll position, saved in OnDisableStart and restored on the next enable.
 * OnDisableComplete mirrors the same branch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UH;

public class PartyEncyclopediaDisplay : PartyDisplayBase
{
    private HomeHimeListObject _himeObject;
    private List<HimeWork> _himeList;
    private GameDefine.AttributeType _attribute;
    private string title;

    /// <summary>
    /// Scroll-bar rate per attribute, so each attribute reopens where it was left. It stays null
    /// until ResetLastScrollBarRate runs, and the private accessors create it on demand.
    /// </summary>
    public Dictionary<GameDefine.AttributeType, float> LastScrollBarRateDict;

    public PartyEncyclopediaDisplay()
    {

    }

    protected override void OnPartyStart()
    {

    }
		
    /// <summary>
    /// The attribute is stored even when it falls to the default case. A value outside the six
    /// listed ones gives the title key "party_home_library", and OnEnableStart still filters by
    /// that attribute.
    /// </summary>
    public void SetAttirbute(GameDefine.AttributeType attr)
    {
        _attribute = attr;
        switch (attr)
        {
				case GameDefine.AttributeType.FIRE:   // 炎属性
						title = "attribute_fire";
						break;
				case GameDefine.AttributeType.WATER:   // 水属性
						title = "attribute_water";
						break;
				case GameDefine.AttributeType.WIND:    // 風属性
						title = "attribute_wind";
						break;
				case GameDefine.AttributeType.LIGHT:   // 光属性
						title = "attribute_light";
						break;
				case GameDefine.AttributeType.SPECIAL:  // 特殊属性
						title = "attribute_special";
						break;
				case GameDefine.AttributeType.DARK:     // 闇属性
						title = "attribute_dark";
						break;
				default:
						title = "party_home_library";
						break;
        }
    }
		
    /// <summary>
    /// Both branches leave exactly the six attribute keys at 0. The indexer assignments in the else
    /// branch would also add a key that is missing.
    /// </summary>
    public void ResetLastScrollBarRate()
    {
        if (LastScrollBarRateDict == null)
        {
            LastScrollBarRateDict = new Dictionary<GameDefine.AttributeType, float>();
            LastScrollBarRateDict.Add(GameDefine.AttributeType.FIRE, 0.0f);
            LastScrollBarRateDict.Add(GameDefine.AttributeType.WATER, 0.0f);
            LastScrollBarRateDict.Add(GameDefine.AttributeType.WIND, 0.0f);
            LastScrollBarRateDict.Add(GameDefine.AttributeType.LIGHT, 0.0f);
            LastScrollBarRateDict.Add(GameDefine.AttributeType.DARK, 0.0f);
            LastScrollBarRateDict.Add(GameDefine.AttributeType.SPECIAL, 0.0f);
        }
        else
        {
            LastScrollBarRateDict[GameDefine.AttributeType.FIRE] = 0.0f;
            LastScrollBarRateDict[GameDefine.AttributeType.WATER] = 0.0f;
            LastScrollBarRateDict[GameDefine.AttributeType.WIND] = 0.0f;
            LastScrollBarRateDict[GameDefine.AttributeType.LIGHT] = 0.0f;
            LastScrollBarRateDict[GameDefine.AttributeType.DARK] = 0.0f;
            LastScrollBarRateDict[GameDefine.AttributeType.SPECIAL] = 0.0f;
        }
    }

    /// <summary>
    /// Reads and writes go to the entry for the current _attribute, so the rate depends on the last
    /// SetAttirbute call.
    /// </summary>
    private float LastScrollBarRate
    {
        get { return GetLastScrollBarRateByAttribute(); }
        set { SetLastScrollBarRateByAttribute(value); }
    }

    private float GetLastScrollBarRateByAttribute()
    {
        if (LastScrollBarRateDict == null)
        {
            ResetLastScrollBarRate();
        }

        // An attribute that is not among the six keys reads as 0, which puts its list at the top.
        if (LastScrollBarRateDict.ContainsKey(_attribute))
        {
            return LastScrollBarRateDict[_attribute];
        }

        return 0.0f;
    }

    private void SetLastScrollBarRateByAttribute(float value)
    {
        if (LastScrollBarRateDict == null)
        {
            ResetLastScrollBarRate();
        }

        // A write for an attribute without a key is dropped, so that attribute always restarts at
        // 0.
        if (LastScrollBarRateDict.ContainsKey(_attribute))
        {
            LastScrollBarRateDict[_attribute] = value;
        }
    }

    public override void OnEnableStart()
    {
        HomeSceneManager hsm = partyManager.GetHomeSceneManager();

        if (LastScrollBarRateDict == null)
        {
            ResetLastScrollBarRate();
        }
        // If CheckCurrentHimeInfo() is true, the list built earlier is kept, so only dragging and
        // the scroll position are restored.
        if (CheckCurrentHimeInfo())
        {
            if (_himeObject != null)
            {
                _himeObject.DragEnable(true);
                _himeObject.SetDragAreaPos(LastScrollBarRate);
            }
        }
        else
        {
            SetActive(true);
            _himeList = new List<HimeWork>();
            Debug.LogWarning(DataManager.GetGameData().himeAlbum.Count.ToString());

            List<UH.HimeInfo> tempList = DataManager.GetMasterData().hime;
            for (int i = 0; i < tempList.Count; i++)
            {
                HimeWork hime = null;
								// Every master-data entry is wrapped by id with IdType.HIME and no
								// user status, owned or not, so the album lookup below decides how
								// each cell is shown.
								hime = new HimeWork(tempList[i].id, HimeWork.IdType.HIME, null);
                _himeList.Add(hime);
            }
            _himeObject = hsm.GetHimeListObject(true);

            // Id 45000 splits the sets. For FIRE, an id of 45010 is removed even if its attribute
            // is fire, while SPECIAL keeps every id of 45000 or above whatever its attribute.
            if (_attribute != GameDefine.AttributeType.SPECIAL)
            {
                _himeList.RemoveAll((x) => x.Attribute != _attribute || x.HimeId >= 45000);
            }
            else
            {
                _himeList.RemoveAll((x) => x.HimeId < 45000);
            }
            _himeObject.MoveListAndStart(this.gameObject, _himeList, this.OnIconClick, this.OnIconClick,
                (PartyPrincessVirtualCell cell) =>
                {
                    // Cell type per virtual cell. A HimeId of 0 or less stays NONE. An id with no
                    // album entry, or an entry of type NONE, becomes BLANK. GUEST_ONLY becomes
                    // GRAY, and any other album type stays NONE, so the cell is shown normally.
                    PartyPrincessCell.CellType type = PartyPrincessCell.CellType.NONE;

                    if (cell.Work.HimeId > 0)
                    {
                        AlbumHimeOneData hm = DataManager.GetUserStatus().achievement.hime.Find(
                            (AlbumHimeOneData obj) => { return obj.id == cell.Work.HimeId; });
                        if (hm != null)
                        {
                            if (hm.type == GameDefine.HimeAlbumType.GUEST_ONLY)
                            {
                                type = PartyPrincessCell.CellType.GRAY;
                            }
                            else if (hm.type == GameDefine.HimeAlbumType.NONE)
                            {
                                type = PartyPrincessCell.CellType.BLANK;
                            }
                        }
                        else
                        {
                            type = PartyPrincessCell.CellType.BLANK;
                        }
                    }

                    return type;
                }, 
                150f, 250f, LastScrollBarRate);
            // SPECIAL is ordered by id, and every other attribute uses encyclopedia order.
            if (_attribute == GameDefine.AttributeType.SPECIAL)
            {
                _himeObject.SetSort(HomeHimeListObject.SortType.ID);
            }
            else
            {
                _himeObject.SetSort(HomeHimeListObject.SortType.ENCYCLOPEDIA);
            }
        }

        // The header is set on both branches, so the title follows the current attribute. Back
        // returns to PARTY_PRE_ENCYCLOPEDIA.
        hsm.GetHeaderComponent().SetTitleBar(Localize.Get(title), HomeHeaderButton.LeftType.BACK, delegate
        {
            hsm.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_PRE_ENCYCLOPEDIA, 1f);
        });
    }
		
    public override void OnEnableComplete()
    {
        // This relies on OnEnableStart having assigned _himeObject.
        _himeObject.ShowScrollBar();
    }

    public override void OnDisableStart()
    {
        // The scroll position is saved under the current attribute before the bar is hidden.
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

    /// <summary>
    /// A HimeId of 0 or less and BLANK cells are ignored without a sound. GRAY cells open the
    /// FRIEND view. Every other cell opens a NOT_USER view that returns to PARTY_ENCYCLOPEDIA.
    /// </summary>
    public void OnIconClick(PartyPrincessRealCell cell)
    {
        if (cell.GetHimeWork().HimeId > 0)
        {
            if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.BLANK))
                return;

            SoundManager.PlaySE("Common", "tap", false);
            if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.GRAY))
            {// 表示用未所持
                partyManager.GetHomeSceneManager().SwitchHimeInformation(
											cell.GetHimeWork(), HomeHimeInformationDisplay.ViewType.FRIEND, true);
            }
            else
            {
                HimeInformationData data = new HimeInformationData(
                    cell.GetHimeWork(), HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA, true);
                data.infoViewType = HomeHimeInformationDisplay.ViewType.NOT_USER;
                data.shareDisplay = GameDefine.ShareDisplay.PARTY_ENCYCLOPEDIA;
                partyManager.GetHomeSceneManager().SwitchHimeInformation(data);
            }
        }
    }
}
