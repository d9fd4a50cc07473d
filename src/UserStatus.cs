/*
 * Gathers the whole user record and offers lookups and edits over it. Set assigns every field from
 * a source record and replaces null lists with empty ones. The item and effect methods depend on
 * that, because they use items and activeItemEffects without null checks. Deck queries resolve
 * activeDeckId against decks, and party methods map each slot's orgId to an entry in himeList.
 * Currency item types are sent to baseStatus or realMoney instead of the item list.
 */
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// ユーザー情報
/// </summary>
public class UserStatus : IUserStatus
{
	public string name { get; set; }

	public ulong openId { get; set; }

	public GameDefine.AvatarType avatarType { get; set; }

	public ulong birthDay { get; set; }

	public int realMoney { get; set; }

	public List<UserHimeStatus> himeList { get; set; }

	public int activeDeckId { get; set; }

	public List<UserDeckStatus> decks { get; set; }

	public List<UserQuestAreaStatus> userQuest { get; set; }

	public AchievementData achievement { get; set; }

	public UserAuthentication authentication { get; set; }

	[JsonName("base")]
	public UserBaseStatus baseStatus { get; set; }

	public List<UserItemData> items { get; set; }

	public List<ActiveItemEffectData> activeItemEffects { get; set; }

	public List<UserMissionHistory> missionHistory { get; set; }

	public List<UserExchangeHistory> itemExchangeHistory { get; set; }

	public List<UserSheetGachaHistory> sheetGachaHistory { get; set; }

	public List<UserSNSPostIncentiveHistory> snsPostIncentiveHistory { get; set; }

	public UserLeagueDto league { get; set; }

	public UserStatus()
	{
	}

	public UserStatus(UserStatus copyClass)
	{
		// The new object shares each non-null list and nested object with copyClass; nothing is
		// deep-copied.
		Set(copyClass);
	}

	/// <summary>
	/// サーバから届いた情報で上書き
	/// </summary>
	public void Set(UserStatus copyClass)
	{
		name = copyClass.name;
		openId = copyClass.openId;
		avatarType = copyClass.avatarType;
		birthDay = copyClass.birthDay;
		realMoney = copyClass.realMoney;
		himeList = copyClass.himeList ?? new List<UserHimeStatus>();
		activeDeckId = copyClass.activeDeckId;
		// decks, achievement, authentication, baseStatus and league have no fallback and may stay
		// null; GetCostData and the currency item calls need baseStatus.
		decks = copyClass.decks;
		userQuest = copyClass.userQuest ?? new List<UserQuestAreaStatus>();
		achievement = copyClass.achievement;
		authentication = copyClass.authentication;
		baseStatus = copyClass.baseStatus;
		items = copyClass.items ?? new List<UserItemData>();
		activeItemEffects = copyClass.activeItemEffects ?? new List<ActiveItemEffectData>();
		missionHistory = copyClass.missionHistory ?? new List<UserMissionHistory>();
		itemExchangeHistory = copyClass.itemExchangeHistory ?? new List<UserExchangeHistory>();
		sheetGachaHistory = copyClass.sheetGachaHistory ?? new List<UserSheetGachaHistory>();
		snsPostIncentiveHistory = copyClass.snsPostIncentiveHistory ?? new List<UserSNSPostIncentiveHistory>();
		league = copyClass.league;
	}

	#region デッキ
	/// <summary>
	/// 空のデッキを作る
	/// </summary>
	public void CreateDecks()
	{
		decks = new List<UserDeckStatus>();
		// Deck ids run from 0 to USER_DECK_LIST_MAX - 1, each with USER_DECK_SIZE empty slots;
		// activeDeckId is left as it was.
		for (int i = 0; i < GameDefine.USER_DECK_LIST_MAX; i++)
		{
			UserDeckStatus deck = new UserDeckStatus();
			deck.Reset(i);
			decks.Add(deck);
		}
	}

	/// <summary>
	/// 使えるデッキか(デッキがあって枠が揃っている)
	/// </summary>
	public bool IsValidityDeck(int deckId)
	{
		IUserDeckStatus deck = GetDeckById(deckId);
		// Rejects a missing deck, a null slot array, or a slot array whose length differs from
		// USER_DECK_SIZE.
		return deck != null && deck.orgIds != null && deck.orgIds.Length == GameDefine.USER_DECK_SIZE;
	}

	public int GetActiveDeckId()
	{
		return activeDeckId;
	}

	public IUserDeckStatus GetDeckById(int id)
	{
		// The first deck with the id wins if ids repeat; a null decks list gives null.
		return decks == null ? null : decks.Find(obj => obj.deckId == id);
	}

	public IUserDeckStatus GetActiveDeck()
	{
		return GetDeckById(activeDeckId);
	}

	public List<UserDeckStatus> GetAllDeck()
	{
		return decks;
	}

	public void SetDeck(int activeDeckId, List<UserDeckStatus> decks)
	{
		this.activeDeckId = activeDeckId;
		this.decks = decks;
	}

	/// <summary>
	/// アクティブデッキの姫(空き枠は除く)
	/// </summary>
	public List<IUserHimeStatus> GetPartyHime()
	{
		List<IUserHimeStatus> list = new List<IUserHimeStatus>();
		IUserDeckStatus deck = GetActiveDeck();
		if (deck == null || deck.orgIds == null)
		{
			return list;
		}
		// Slot ids with no entry in himeList are skipped, so positions close up: with no hime 0,
		// orgIds [5, 0, 7] give [hime 5, hime 7].
		foreach (int orgId in deck.orgIds)
		{
			IUserHimeStatus hime = GetHimeStatus(orgId);
			if (hime != null)
			{
				list.Add(hime);
			}
		}
		return list;
	}

	public IUserHimeStatus GetPartyHime(int no)
	{
		List<IUserHimeStatus> list = GetPartyHime();
		// no indexes the compacted list, not the deck slot, and must not be negative; an index
		// past the end returns null.
		return no < list.Count ? list[no] : null;
	}

	public IUserHimeStatus GetLeaderHime()
	{
		// The leader is the first slot that resolves to a hime, which is not necessarily slot 0.
		return GetPartyHime(0);
	}

	/// <summary>
	/// アクティブデッキ内の位置(いなければ-1)
	/// </summary>
	public int GetPartyHimeCheck(int orgId)
	{
		IUserDeckStatus deck = GetActiveDeck();
		return deck == null ? -1 : deck.CheckDeckHasHime(orgId);
	}

	/// <summary>
	/// いずれかのデッキ内の位置(いなければ-1)
	/// </summary>
	public int GetPartyHimeCheckAll(int orgId)
	{
		int deckId = GetPartyHimeBelongDeckId(orgId);
		// The index is within whichever deck GetPartyHimeBelongDeckId picked, with the active deck
		// checked first.
		return deckId < 0 ? -1 : GetDeckById(deckId).CheckDeckHasHime(orgId);
	}

	/// <summary>
	/// 姫がいるデッキのID(アクティブデッキを優先、いなければ-1)
	/// </summary>
	public int GetPartyHimeBelongDeckId(int orgId)
	{
		// The active deck wins; otherwise the first deck in list order that holds the hime is
		// used.
		if (GetPartyHimeCheck(orgId) >= 0)
		{
			return activeDeckId;
		}
		UserDeckStatus deck = decks == null ? null : decks.Find(obj => obj.CheckDeckHasHime(orgId) >= 0);
		return deck == null ? -1 : deck.deckId;
	}
	#endregion

	public UserCostData GetCostData()
	{
		// Requires baseStatus to be set; the cost recovery is computed there.
		return baseStatus.GetCostData();
	}

	public UserQuestAreaStatus GetUserQuestAreaByID(int areaId)
	{
		return userQuest == null ? null : userQuest.Find(obj => obj.id == areaId);
	}

	public IUserHimeStatus GetHimeStatus(int orgId)
	{
		// Returns the first hime with the orgId; null if himeList is null or has no such hime.
		return himeList == null ? null : himeList.Find(obj => obj.orgId == orgId);
	}

	public void SetName(string name)
	{
		this.name = name;
	}

	#region アイテム
	public void SetItem(int itemId, int num)
	{
		// On the plain id path, a new entry gets only id and num, so eventId is 0 and eventType is
		// null.
		UserItemData item = GetItemData(itemId);
		if (item == null)
		{
			item = new UserItemData();
			item.id = itemId;
			items.Add(item);
		}
		item.num = num;
	}

	/// <summary>
	/// 種類で所持数を設定(通貨はユーザー情報、それ以外は所持アイテム)
	/// </summary>
	public void SetItem(GameDefine.ItemType type, int num, int eventId = 0, GameDefine.EventType eventType = GameDefine.EventType.NONE)
	{
		// Currency types write to baseStatus or realMoney and never touch the item list.
		switch (type)
		{
			case GameDefine.ItemType.GAME_MONEY:
				baseStatus.gameMoney = num;
				return;
			case GameDefine.ItemType.REAL_MONEY:
				realMoney = num;
				return;
			case GameDefine.ItemType.POINT:
				baseStatus.point = num;
				return;
		}
		// Matches on master type plus eventId and eventType, so the same type held for two events
		// is two entries.
		UserItemData item = GetItemData(type, eventId, eventType);
		if (item == null)
		{
			MasterItemData master = DataManager.GetMasterItemData(type);
			// If no master item of this type exists, nothing is stored and no error is raised.
			if (master == null)
			{
				return;
			}
			item = new UserItemData();
			item.id = master.id;
			item.eventId = eventId;
			// NONE is stored as null, so GetEventType reads it back as NONE and later lookups find
			// this entry.
			item.eventType = eventType == GameDefine.EventType.NONE ? null : eventType.ToString();
			items.Add(item);
		}
		item.num = num;
	}

	public void SetItems(List<UserItemData> userItemData)
	{
		items = userItemData ?? new List<UserItemData>();
	}

	public void AddItem(int itemId, int num)
	{
		// Read-modify-write on one entry with no bound checked, so a negative num subtracts and
		// the count can go below 0.
		SetItem(itemId, GetItemNum(itemId) + num);
	}

	/// <summary>
	/// 種類で所持数を増やす(itemId の指定があればそのアイテム、姫と所持しない種類は何もしない)
	/// </summary>
	public void AddItem(GameDefine.ItemType type, int num, int itemId = 0)
	{
		switch (type)
		{
			// These types are ignored, and no count changes.
			case GameDefine.ItemType.HIME:
			case GameDefine.ItemType.RECOVER:
			case GameDefine.ItemType.RANK_POINT:
			case GameDefine.ItemType.COST_OVER_RECOVERY:
				return;
			case GameDefine.ItemType.GAME_MONEY:
			case GameDefine.ItemType.REAL_MONEY:
			case GameDefine.ItemType.POINT:
				// For example, gameMoney 500 and num 100 store 600 in baseStatus.
				SetItem(type, GetItemNum(type) + num);
				return;
		}
		// A positive itemId targets that exact entry; otherwise the entry for the type with
		// eventId 0 and no event is used.
		if (itemId > 0)
		{
			AddItem(itemId, num);
		}
		else
		{
			SetItem(type, GetItemNum(type) + num);
		}
	}

	public UserItemData GetItemData(int itemId)
	{
		// items must be non-null, which Set and SetItems ensure; the first match by id is
		// returned.
		return items.Find(obj => obj.id == itemId);
	}

	public UserItemData GetItemData(GameDefine.ItemType type, int eventId = 0, GameDefine.EventType eventType = GameDefine.EventType.NONE)
	{
		// Each candidate's type is resolved through the master item data, so this is a linear scan
		// with one lookup per item; the first match wins.
		return items.Find(obj => obj.GetItemType() == type && obj.eventId == eventId && obj.GetEventType() == eventType);
	}

	public List<UserItemData> GetItemList(GameDefine.ItemType type)
	{
		return items.FindAll(obj => obj.GetItemType() == type);
	}

	public int GetItemNum(int itemId)
	{
		UserItemData item = GetItemData(itemId);
		return item == null ? 0 : item.num;
	}

	public int GetItemNum(GameDefine.ItemType type, int eventId = 0, GameDefine.EventType eventType = GameDefine.EventType.NONE)
	{
		switch (type)
		{
			case GameDefine.ItemType.GAME_MONEY:
				return baseStatus.gameMoney;
			case GameDefine.ItemType.REAL_MONEY:
				return realMoney;
			case GameDefine.ItemType.POINT:
				return baseStatus.point;
		}
		UserItemData item = GetItemData(type, eventId, eventType);
		// A missing entry counts as 0.
		return item == null ? 0 : item.num;
	}

	public void SetActiveItemEffectTime(int itemId, ulong endTime)
	{
		// Updates the first effect for itemId, or appends one if none exists; endTime is
		// overwritten on every call.
		ActiveItemEffectData effect = activeItemEffects.Find(obj => obj.itemId == itemId);
		if (effect == null)
		{
			effect = new ActiveItemEffectData();
			effect.itemId = itemId;
			activeItemEffects.Add(effect);
		}
		effect.endTime = endTime;
	}

	/// <summary>
	/// アイテム効果の終了日時(効果がなければ0)
	/// </summary>
	public ulong GetActiveItemEffectTime(int itemId)
	{
		ActiveItemEffectData effect = activeItemEffects.Find(obj => obj.itemId == itemId);
		return effect == null ? 0 : effect.endTime;
	}

	public ulong GetActiveItemEffectTime(GameDefine.ItemType type)
	{
		MasterItemData master = DataManager.GetMasterItemData(type);
		// Returns 0 both when the master item is missing and when no effect is active.
		return master == null ? 0 : GetActiveItemEffectTime(master.id);
	}
	#endregion

	#region 履歴
	public void SetMissionHistory(List<UserMissionHistory> missionHistoryList)
	{
		// Unlike Set, these setters keep a null list as null.
		missionHistory = missionHistoryList;
	}

	public void SetExchangeHistory(List<UserExchangeHistory> itemExchangeHistoryList)
	{
		itemExchangeHistory = itemExchangeHistoryList;
	}

	public void SetSheetGachaHistory(List<UserSheetGachaHistory> sheetGachaHistoryList)
	{
		sheetGachaHistory = sheetGachaHistoryList;
	}

	public void SetSNSPostIncentiveHistory(List<UserSNSPostIncentiveHistory> snsPostIncentiveHistoryList)
	{
		snsPostIncentiveHistory = snsPostIncentiveHistoryList;
	}
	#endregion
}
