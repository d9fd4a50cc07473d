/*
 * Describes what is kept on the device: audio volumes, the user-policy flag, the sort state of
 * each hime and friend list, follow counts, and read markers for novels, missions, posts and power
 * info. Most values are read-only here and change through a paired Set or Add method.
 * DidAgreeUserPolicy is the only property with a public setter.
 */
using System.Collections.Generic;

/// <summary>
/// 端末に保存するユーザーデータのインターフェース
/// </summary>
public interface ILocalUserData
{
	List<ulong> LastReadFollowerIdList { get; }
	float bgmVolume { get; }
	float seVolume { get; }
	bool DidAgreeUserPolicy { get; set; }
	byte count { get; }

	HomeHimeListObject.SortType GetPartySortState();
	HomeHimeListObject.SortType GetAbilitySortState();
	HomeHimeListObject.SortType GetAbilitySelectSortState();
	HomeHimeListObject.SortType GetEnhanceSelectSortState();
	HomeHimeListObject.SortType GetEvolutionSortState();
	HomeHimeListObject.SortType GetSellSortState();
	HomeHimeListObject.SortType GetRoomSortState();
	QuestFriendDisplay.SortType GetFriendSortState();

	int GetFollowCt();
	int GetFollowerCt();
	int GetBestFriendCt();
	/// <summary>
	/// Follow counts are written as short but read back as int.
	/// </summary>
	void SetFollowCt(short count);
	void SetFollowerCt(short count);
	void SetLastReadFollowerIdList(List<GuestHimeStatus> followers);

	bool IsReadNovel(string key);
	bool IsReadMissionId(int id);
	void SetReadMissionId(int id);
	long GetLastReadingPostId();
	void SetLastReadingPostId(long postId);
	ulong GetPowerInfoLastTime(int id);
	int GetPowerInfoViewCount(int id);
	void SetPowerInfoList(int id);
	bool IsErrorActionFlag(GameDefine.ErrorActionStateFlag flag);

	void SetBgmVolume(float volume);
	void SetSeVolume(float volume);
	void AddCount();
}
