/*
 * Fills one visible list row from the exchange entry held by its virtual cell: the cost icon and
 * count, the remaining exchanges, the reward icon or character icon with its label, an optional
 * end time, and whether the exchange button can be used. UpdateCellView must run before Data,
 * CanExchange or CanExchangeByRankLimit are called, since all of them read the virtual cell it
 * stores. Availability combines two checks: the item stock and per-entry history count, and the
 * user's league rank against the entry's release rank. When either check fails, a mask covers the
 * row and the button's collider is disabled.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

public class LeagueExchangeRealCell : TalsaRa.ListRealCellBase
{
    [SerializeField]
    private UILabel _itemNameLabel;

    [SerializeField]
    private UISprite _itemIconSprite;

    [SerializeField]
    private GameObject _himeIconParent;

    [SerializeField]
    private GameObject _exchangeRemainObject;

    [SerializeField]
    private UILabel _exchangeRemainCount;

    [SerializeField]
    private UISprite _needItemIconSprite;

    [SerializeField]
    private UILabel _needItemCount;

    [SerializeField]
    private GameObject _buttonObject;

    [SerializeField]
    private GameObject _endTimeObject;

    [SerializeField]
    private UILabel _endTimeLabel;

    [SerializeField]
    private UISprite _endTimeBackground;

    [SerializeField]
    private GameObject _maskObject;

    /// <summary>
    /// Created on the first character reward and then reused on later updates, so a recycled row
    /// updates one icon instead of creating another.
    /// </summary>
    private PrincessIconController _himeIcon;

    private LeagueExchangeVirtualCell _virtualCell;

    public ExchangeInfoDto Data
    {
        get
        {
            return _virtualCell.Data;
        }
    }

    protected override void UpdateCellView(ListVirtualCellBase virtualCell)
    {
        _virtualCell = virtualCell as LeagueExchangeVirtualCell;
        // A null entry hides the whole row and returns before any label is touched.
        if (_virtualCell.Data == null)
        {
            base.gameObject.SetActive(false);
            return;
        }
        ExchangeInfoDto exchangeInfo = _virtualCell.Data;
        // Built only to turn the cost item's type string and id into an icon sprite name.
        ItemData needItem = new ItemData(GameDefine.ItemTypeWithString(exchangeInfo.sourceItemType), exchangeInfo.sourceItemId, 0, 0);
        _needItemIconSprite.spriteName = needItem.IconSpriteName;
        _needItemCount.text = exchangeInfo.sourceItemCount.ToString();
        // A limit of zero or less means the exchange is unlimited, so the remaining-count badge is
        // hidden.
        if (exchangeInfo.exchangeLimitCount > 0)
        {
            _exchangeRemainObject.SetActive(value: true);
            int nowCount = 0;
            List<UserExchangeHistory> histories = DataManager.GetUserExchangeHistory();
            UserExchangeHistory history = histories.Find((UserExchangeHistory obj) => obj.exchangeId == exchangeInfo.exchangeId);
            nowCount = ((history != null) ? history.count : 0);
            // Clamped at zero, so a limit of 3 with 5 recorded exchanges shows 0 rather than -2.
            int remainCount = exchangeInfo.exchangeLimitCount - nowCount;
            if (remainCount < 0)
            {
                remainCount = 0;
            }
            _exchangeRemainCount.text = remainCount.ToString();
        }
        else
        {
            _exchangeRemainObject.SetActive(value: false);
        }
        // With no reward items, the reward icon and name keep whatever this recycled row showed
        // before.
        if (exchangeInfo.itemData != null && exchangeInfo.itemData.Count > 0)
        {
            // Only the first reward item is displayed.
            ItemData item = exchangeInfo.itemData[0];
            if (item.type != GameDefine.ItemType.HIME)
            {
                _itemIconSprite.spriteName = item.IconSpriteName;
                _itemIconSprite.enabled = true;
                _itemNameLabel.text = item.rewardName;
                _himeIconParent.SetActive(value: false);
            }
            else
            {
                _itemIconSprite.enabled = false;
                _himeIconParent.SetActive(value: true);
                HimeWork himeWork = new HimeWork(item.id, HimeWork.IdType.HIME, item.abilities);
                // A reused icon has its previous image unloaded before it is pointed at the new
                // character.
                if (_himeIcon != null)
                {
                    _himeIcon.UnLoadIconImage();
                    _himeIcon.UpdateIcon(himeWork, PrincessIconController.IconMode.ABILITY);
                }
                else
                {
                    _himeIcon = PrincessIconController.CreateFull(_himeIconParent, himeWork, PrincessIconController.IconMode.ABILITY);
                }
                _himeIcon.SetDepth(5);
                // This makes the character icon ignore taps.
                _himeIcon.GetComponent<BoxCollider>().enabled = false;
                // Only AmourAbilityEvo characters that have an ability get the label built from
                // the degree word and the first ability's name; every other character uses the
                // full-name label with the count.
                if (HimeInfo.GetHimeCategoryTypeWithHimeId(himeWork.HimeId) != HimeInfo.HimeCategoryType.AmourAbilityEvo)
                {
                    _itemNameLabel.text = string.Format(Localize.Get("exchange_item_hime_count"), himeWork.GetHimeWord(GameDefine.HimeWordType.FULL_NAME), item.num);
                }
                else if (himeWork.hasAbility)
                {
                    _itemNameLabel.text = string.Format(Localize.Get("exchange_item_hime_ability_ev_count"), himeWork.GetHimeWord(GameDefine.HimeWordType.DEGREE), himeWork.AbilityInfoList[0].name, item.num);
                }
                else
                {
                    _itemNameLabel.text = string.Format(Localize.Get("exchange_item_hime_count"), himeWork.GetHimeWord(GameDefine.HimeWordType.FULL_NAME), item.num);
                }
            }
        }
        // An endDate of zero means the entry has no end, so the end-time badge is hidden.
        if (exchangeInfo.endDate != 0)
        {
            _endTimeObject.SetActive(value: true);
            System.DateTime expireDate = CalcComponent.ChangeDateTimeJST(_virtualCell.Data.endDate);
            // Shows the month/day and the hour of the converted end date.
            _endTimeLabel.text = string.Format(Localize.Get("exchange_cell_end_time"), expireDate.ToString("MM/dd"), expireDate.Hour);
        }
        else
        {
            _endTimeObject.SetActive(value: false);
        }
        // Evaluated once up front because the blocked branch needs it again to choose the mask
        // message.
        bool canExchangeByRank = CanExchangeByRankLimit();
        if (CanExchange() && canExchangeByRank)
        {
            _maskObject.SetActive(value: false);
            _endTimeBackground.color = Color.white;
            _buttonObject.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            _maskObject.SetActive(value: true);
            // A rank that is too low shows the required rank's name on the mask; when only stock
            // or the limit blocks the exchange, that label is hidden.
            if (!canExchangeByRank)
            {
                string rankName = DataManager.GetMasterData().league.GetMasterLeagueRank(exchangeInfo.releaseLeagueRankId).leagueRankName;
                _maskObject.transform.Find("LimitLabel/Label").GetComponent<UILabel>().text = string.Format(Localize.Get("league_exchange_limit_label"), rankName);
                _maskObject.transform.Find("LimitLabel").gameObject.SetActive(value: true);
            }
            else
            {
                _maskObject.transform.Find("LimitLabel").gameObject.SetActive(value: false);
            }
            _endTimeBackground.color = Color.gray;
            _buttonObject.GetComponent<BoxCollider>().enabled = false;
        }
        base.gameObject.SetActive(value: true);
        // The row's own collider stays off, so taps only reach the button whose collider was set
        // above.
        GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Returns the user's recorded count for the given exchange id, or 0 when no history entry
    /// matches.
    /// </summary>
    private int GetUserExchangeTimes(int _exchangeId)
    {
        List<UserExchangeHistory> histories = DataManager.GetUserExchangeHistory();
        UserExchangeHistory history = histories.Find((UserExchangeHistory obj) => obj.exchangeId == _exchangeId);
        if (history == null)
        {
            return 0;
        }
        return history.count;
    }

    /// <summary>
    /// Passes this cell to ClickAction when a handler is set; with none set, the tap does nothing.
    /// </summary>
    public void OnExchange()
    {
        if (ClickAction != null)
        {
            ClickAction(this);
        }
    }

    /// <summary>
    /// Checks run in this order: the owned source item must cover the cost; a non-positive limit
    /// then means the exchange is always allowed; a missing history list or entry counts as never
    /// used; otherwise the count must be below the limit, so a limit of 2 with a count of 2 returns
    /// false.
    /// </summary>
    public bool CanExchange()
    {
        ExchangeInfoDto exchangeInfo = _virtualCell.Data;
        int ticketCount = DataManager.GetUserStatus().GetItemNum(exchangeInfo.sourceItemId);
        if (exchangeInfo.sourceItemCount > ticketCount)
        {
            return false;
        }
        if (exchangeInfo.exchangeLimitCount <= 0)
        {
            return true;
        }
        List<UserExchangeHistory> histories = DataManager.GetUserExchangeHistory();
        if (histories == null)
        {
            return true;
        }
        UserExchangeHistory history = histories.Find((UserExchangeHistory obj) => obj.exchangeId == exchangeInfo.exchangeId);
        if (history == null)
        {
            return true;
        }
        if (history.count < exchangeInfo.exchangeLimitCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Allowed when the user's league rank id is equal to or greater than the entry's release rank
    /// id.
    /// </summary>
    public bool CanExchangeByRankLimit()
    {
        if (DataManager.GetUserStatus().league.leagueRankId < _virtualCell.Data.releaseLeagueRankId)
        {
            return false;
        }
        return true;
    }
}
