/*
 * Describes a player's whole saved state, including profile, money, hime list, decks, quest areas,
 * items, active item effects and several history lists, plus the calls that read and change it.
 * Deck calls work on a list of decks and an active deck id, and SetDeck takes both together. Item
 * calls come in two forms, one keyed by item id and one by item type.
 */
using System.Collections.Generic;
using JsonFx.Json;

public interface IUserStatus
{
	string name { get; }
	ulong openId { get; }
	GameDefine.AvatarType avatarType { get; }
	ulong birthDay { get; }
	int realMoney { get; }
	List<UserHimeStatus> himeList { get; }
	int activeDeckId { get; }
	List<UserDeckStatus> decks { get; }
	List<UserQuestAreaStatus> userQuest { get; }
	AchievementData achievement { get; }
	UserAuthentication authentication { get; }
	/// <summary>
	/// JsonFx reads and writes this property under the JSON key "base" instead of its own name.
	/// </summary>
	[JsonName("base")]
	UserBaseStatus baseStatus { get; }
	List<UserItemData> items { get; }
	List<ActiveItemEffectData> activeItemEffects { get; }
	List<UserMissionHistory> missionHistory { get; }
	List<UserExchangeHistory> itemExchangeHistory { get; }
	List<UserSheetGachaHistory> sheetGachaHistory { get; }
	List<UserSNSPostIncentiveHistory> snsPostIncentiveHistory { get; }
	UserLeagueDto league { get; }

	void CreateDecks();
	bool IsValidityDeck(int deckId);
	int GetActiveDeckId();
	IUserDeckStatus GetDeckById(int id);
	IUserDeckStatus GetActiveDeck();
	List<UserDeckStatus> GetAllDeck();
	UserQuestAreaStatus GetUserQuestAreaByID(int areaId);
	List<IUserHimeStatus> GetPartyHime();
	IUserHimeStatus GetPartyHime(int no);
	IUserHimeStatus GetLeaderHime();
	void SetDeck(int activeDeckId, List<UserDeckStatus> decks);
	int GetPartyHimeCheck(int orgId);
	int GetPartyHimeCheckAll(int orgId);
	int GetPartyHimeBelongDeckId(int orgId);
	UserCostData GetCostData();
	IUserHimeStatus GetHimeStatus(int orgId);
	void SetName(string name);
	void SetItem(int itemId, int num);
	/// <summary>
	/// Omitting eventId and eventType passes 0 and GameDefine.EventType.NONE.
	/// </summary>
	void SetItem(GameDefine.ItemType type, int num, int eventId = 0, GameDefine.EventType eventType = GameDefine.EventType.NONE);
	void SetItems(List<UserItemData> userItemData);
	void AddItem(int itemId, int num);
	/// <summary>
	/// Here itemId is optional and defaults to 0 when only a type and count are given.
	/// </summary>
	void AddItem(GameDefine.ItemType type, int num, int itemId = 0);
	UserItemData GetItemData(int itemId);
	UserItemData GetItemData(GameDefine.ItemType type, int eventId = 0, GameDefine.EventType eventType = GameDefine.EventType.NONE);
	List<UserItemData> GetItemList(GameDefine.ItemType type);
	int GetItemNum(int itemId);
	int GetItemNum(GameDefine.ItemType type, int eventId = 0, GameDefine.EventType eventType = GameDefine.EventType.NONE);
	void SetActiveItemEffectTime(int itemId, ulong endTime);
	/// <summary>
	/// Effect end times are ulong values, read either by item id or by item type.
	/// </summary>
	ulong GetActiveItemEffectTime(int itemId);
	ulong GetActiveItemEffectTime(GameDefine.ItemType type);
	void SetMissionHistory(List<UserMissionHistory> missionHistoryList);
	void SetExchangeHistory(List<UserExchangeHistory> itemExchangeHistoryList);
	void SetSheetGachaHistory(List<UserSheetGachaHistory> sheetGachaHistoryList);
	void SetSNSPostIncentiveHistory(List<UserSNSPostIncentiveHistory> snsPostIncentiveHistoryList);
}
