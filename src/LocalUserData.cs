/*
 * Holds per-device settings and records: list sort orders, friend counts, read flags, notice
 * views, volumes and a request counter. The constructor sets both volumes to full and then calls
 * UserReset, which clears the per-user records but leaves volumes, sort orders, policy agreement
 * and the counter alone. Set copies a loaded instance field by field and replaces missing lists
 * with empty ones, so the lookups that call Contains and Find have a list to work on. The
 * remaining methods are simple getters and setters, apart from the read-tracking and notice
 * helpers.
 */
using System.Collections.Generic;

/// <summary>
/// 端末に保存するユーザーデータ(並び順・既読・音量など)
/// </summary>
public class LocalUserData : ILocalUserData
{
	/// <summary>
	/// お知らせの表示記録
	/// </summary>
	public class PowerInfoView
	{
		/// <summary>
		/// The notice id, used as the key when searching the list.
		/// </summary>
		public int id { get; set; }
		/// <summary>
		/// The time set from DataManager.GetNowUnixTime on the most recent view.
		/// </summary>
		public ulong lastTime { get; set; }
		/// <summary>
		/// Number of times the notice has been recorded as viewed.
		/// </summary>
		public int viewCount { get; set; }
	}

	public HomeHimeListObject.SortType partySortState { get; set; }
	public HomeHimeListObject.SortType enhanceSortState { get; set; }
	public HomeHimeListObject.SortType enhanceSelectSortState { get; set; }
	public HomeHimeListObject.SortType evolutionSortState { get; set; }
	public HomeHimeListObject.SortType abilitySortState { get; set; }
	public HomeHimeListObject.SortType abilitySelectSortState { get; set; }
	public HomeHimeListObject.SortType roomSortState { get; set; }
	public HomeHimeListObject.SortType sellSortState { get; set; }
	public QuestFriendDisplay.SortType friendSortState { get; set; }

	/// <summary>
	/// Counts are stored as short, and the getters widen them to int.
	/// </summary>
	public short followCt { get; set; }
	public short followerCt { get; set; }
	public short bestFriendCt { get; set; }
	/// <summary>
	/// The openIds of followers already seen, in the order they were passed in.
	/// </summary>
	public List<ulong> LastReadFollowerIdList { get; set; }

	public List<string> readNovelKeys { get; set; }
	public List<int> readMissionIds { get; set; }
	public long lastReadingPostId { get; set; }
	public List<PowerInfoView> powerInfoViews { get; set; }
	/// <summary>
	/// A flag set, tested bitwise by IsErrorActionFlag.
	/// </summary>
	public GameDefine.ErrorActionStateFlag errorActionFlag { get; set; }
	public bool isTutorialComp { get; set; }

	public float bgmVolume { get; set; }
	public float seVolume { get; set; }
	public bool DidAgreeUserPolicy { get; set; }

	/// <summary>
	/// 通信ごとに増える番号(トークンに使う).
	/// </summary>
	public byte count { get; set; }

	public LocalUserData()
	{
		bgmVolume = 1.0f;
		seVolume = 1.0f;
		// UserReset runs after the volumes are set and does not touch them, so a new instance
		// starts at full volume with empty lists.
		UserReset();
	}

	/// <summary>
	/// Lists are taken by reference, so this instance shares them with copyClass; null lists become
	/// new empty ones.
	/// </summary>
	public void Set(LocalUserData copyClass)
	{
		partySortState = copyClass.partySortState;
		enhanceSortState = copyClass.enhanceSortState;
		enhanceSelectSortState = copyClass.enhanceSelectSortState;
		evolutionSortState = copyClass.evolutionSortState;
		abilitySortState = copyClass.abilitySortState;
		abilitySelectSortState = copyClass.abilitySelectSortState;
		roomSortState = copyClass.roomSortState;
		sellSortState = copyClass.sellSortState;
		friendSortState = copyClass.friendSortState;
		followCt = copyClass.followCt;
		followerCt = copyClass.followerCt;
		bestFriendCt = copyClass.bestFriendCt;
		LastReadFollowerIdList = copyClass.LastReadFollowerIdList ?? new List<ulong>();
		readNovelKeys = copyClass.readNovelKeys ?? new List<string>();
		readMissionIds = copyClass.readMissionIds ?? new List<int>();
		lastReadingPostId = copyClass.lastReadingPostId;
		powerInfoViews = copyClass.powerInfoViews ?? new List<PowerInfoView>();
		errorActionFlag = copyClass.errorActionFlag;
		isTutorialComp = copyClass.isTutorialComp;
		bgmVolume = copyClass.bgmVolume;
		seVolume = copyClass.seVolume;
		DidAgreeUserPolicy = copyClass.DidAgreeUserPolicy;
		count = copyClass.count;
	}

	/// <summary>
	/// ユーザーごとの記録を消す(音量・規約同意・並び順は残す)
	/// </summary>
	public void UserReset()
	{
		// Sort states, volumes, DidAgreeUserPolicy and count are left unchanged here.
		followCt = 0;
		followerCt = 0;
		bestFriendCt = 0;
		LastReadFollowerIdList = new List<ulong>();
		readNovelKeys = new List<string>();
		readMissionIds = new List<int>();
		lastReadingPostId = 0;
		powerInfoViews = new List<PowerInfoView>();
		errorActionFlag = GameDefine.ErrorActionStateFlag.NONE;
		isTutorialComp = false;
	}

	public void CompTutorialFlag()
	{
		isTutorialComp = true;
	}

	#region 並び順
	public HomeHimeListObject.SortType GetPartySortState()
	{
		return partySortState;
	}

	public HomeHimeListObject.SortType GetEnhanceSortState()
	{
		return enhanceSortState;
	}

	public HomeHimeListObject.SortType GetEnhanceSelectSortState()
	{
		return enhanceSelectSortState;
	}

	public HomeHimeListObject.SortType GetEvolutionSortState()
	{
		return evolutionSortState;
	}

	public HomeHimeListObject.SortType GetAbilitySortState()
	{
		return abilitySortState;
	}

	public HomeHimeListObject.SortType GetAbilitySelectSortState()
	{
		return abilitySelectSortState;
	}

	public HomeHimeListObject.SortType GetRoomSortState()
	{
		return roomSortState;
	}

	public HomeHimeListObject.SortType GetSellSortState()
	{
		return sellSortState;
	}

	public QuestFriendDisplay.SortType GetFriendSortState()
	{
		return friendSortState;
	}

	public void SetPartySortState(HomeHimeListObject.SortType type)
	{
		partySortState = type;
	}

	public void SetEnhanceSortState(HomeHimeListObject.SortType type)
	{
		enhanceSortState = type;
	}

	public void SetEnhanceSelectSortState(HomeHimeListObject.SortType type)
	{
		enhanceSelectSortState = type;
	}

	public void SetEvolutionSortState(HomeHimeListObject.SortType type)
	{
		evolutionSortState = type;
	}

	public void SetAbilitySortState(HomeHimeListObject.SortType type)
	{
		abilitySortState = type;
	}

	public void SetAbilitySelectSortState(HomeHimeListObject.SortType type)
	{
		abilitySelectSortState = type;
	}

	public void SetRoomSortState(HomeHimeListObject.SortType type)
	{
		roomSortState = type;
	}

	public void SetSellSortState(HomeHimeListObject.SortType type)
	{
		sellSortState = type;
	}

	public void SetFriendSortState(QuestFriendDisplay.SortType type)
	{
		friendSortState = type;
	}
	#endregion

	#region フレンド
	public int GetFollowCt()
	{
		return followCt;
	}

	public int GetFollowerCt()
	{
		return followerCt;
	}

	public int GetBestFriendCt()
	{
		return bestFriendCt;
	}

	public void SetFollowCt(short count)
	{
		followCt = count;
	}

	public void SetFollowerCt(short count)
	{
		followerCt = count;
	}

	/// <summary>
	/// 既読にしたフォロワーを記録
	/// </summary>
	public void SetLastReadFollowerIdList(List<GuestHimeStatus> followers)
	{
		// A null follower list clears the record; otherwise the list is replaced with the openIds
		// of the given followers.
		LastReadFollowerIdList = followers == null ? new List<ulong>() : followers.ConvertAll(obj => obj.openId);
	}
	#endregion

	#region 既読
	public bool IsReadNovel(string key)
	{
		return readNovelKeys.Contains(key);
	}

	public void SetReadNovel(string key)
	{
		// The check keeps each novel key at most once.
		if (!IsReadNovel(key))
		{
			readNovelKeys.Add(key);
		}
	}

	public bool IsReadMissionId(int id)
	{
		return readMissionIds.Contains(id);
	}

	public void SetReadMissionId(int id)
	{
		// The check keeps each mission id at most once.
		if (!IsReadMissionId(id))
		{
			readMissionIds.Add(id);
		}
	}

	public long GetLastReadingPostId()
	{
		return lastReadingPostId;
	}

	public void SetLastReadingPostId(long postId)
	{
		lastReadingPostId = postId;
	}

	/// <summary>
	/// お知らせを最後に見た時刻(見ていなければ0)
	/// </summary>
	public ulong GetPowerInfoLastTime(int id)
	{
		// The first record with this id is used; a notice never viewed gives 0.
		PowerInfoView view = powerInfoViews.Find(obj => obj.id == id);
		return view == null ? 0 : view.lastTime;
	}

	public int GetPowerInfoViewCount(int id)
	{
		PowerInfoView view = powerInfoViews.Find(obj => obj.id == id);
		return view == null ? 0 : view.viewCount;
	}

	/// <summary>
	/// お知らせを見たことを記録
	/// </summary>
	public void SetPowerInfoList(int id)
	{
		PowerInfoView view = powerInfoViews.Find(obj => obj.id == id);
		// The first view creates a record whose count starts at 0, so after three calls viewCount
		// is 3 and lastTime is the time of the last call.
		if (view == null)
		{
			view = new PowerInfoView();
			view.id = id;
			powerInfoViews.Add(view);
		}
		view.lastTime = DataManager.GetNowUnixTime();
		view.viewCount++;
	}
	#endregion

	public bool IsErrorActionFlag(GameDefine.ErrorActionStateFlag flag)
	{
		// True when any bit of flag is set in errorActionFlag, so a combined flag matches if any
		// one of its bits is set.
		return (errorActionFlag & flag) != 0;
	}

	public void SetBgmVolume(float volume)
	{
		bgmVolume = volume;
	}

	public void SetSeVolume(float volume)
	{
		seVolume = volume;
	}

	public void AddCount()
	{
		// The byte wraps from 255 back to 0 in C#'s default unchecked arithmetic.
		count++;
	}
}
