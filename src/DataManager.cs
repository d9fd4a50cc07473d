/*
 * Keeps one long-lived DataManager that owns the player's saved status, the server master and
 * daily data, the in-progress quest and its continue state, ranking and league data, and a
 * server-synced clock, and exposes most of it through static methods that forward to the single
 * instance. Start loads local files in a fixed order: tips and evolution info, then the user save,
 * then master, hime and daily data. It then chooses between resuming a saved quest and going to
 * the title scene, polls a release-check endpoint, and starts the SDK coroutines that read its
 * flags. A quest runs through SetQuestData, snapshot calls during play that copy the live state
 * into _saveQuestStatus, and _SetQuestResultData, which merges the outcome into the user status;
 * SaveUserData and SaveContinueData persist both through SaveDataManager. Time checks throughout
 * use GetNowUnixTime, which adds local elapsed time to the last server time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using URLClient;
using TalsaRa;
using ASU;

using JsonFx.Json;

using NovelSystem;

/// <summary>
/// マネージャー
/// </summary>
public class DataManager : MonoBehaviour
{
	/// <summary>
	/// フルサイズ姫画像読み込み用のPlayerPrefsKey
	/// </summary>
	private const string LOAD_FULLSIZE_HIME_IMAGE = "LoadFullSizeHimeImage";
	/// <summary>
	/// ボイス読み込み有無用のPlayerPrefsKey
	/// </summary>
	private const string VOICE_ENABLE = "CharacterVoiceEnable";
	/// <summary>時間のミリ秒換算</summary>
	public const ulong SecondToMillisecond = 1000;
	/// <summary>
	/// Each constant builds on the one before: 60 000 ms per minute, 3 600 000 per hour and 86 400
	/// 000 per day. GetNewGachaCount writes the same day length as a literal.
	/// </summary>
	public const ulong MinuteToMillisecond = SecondToMillisecond * 60;
	public const ulong HourToMillisecond = MinuteToMillisecond * 60;
	public const ulong DayToMillisecond = HourToMillisecond * 24;

	/// <summary>バナーの表示先</summary>
	public enum Banner
	{
		/// <summary>なし</summary>
		NONE = 0,
		/// <summary>ホーム</summary>
		HOME = 1,
		/// <summary>ガチャ</summary>
		GACHA = 2,
		/// <summary>キャンペーン</summary>
		CAMPAIGN = 3,
		/// <summary>ランキングクエスト</summary>
		RANKING = 4,
		/// <summary>キャンペーンクエスト</summary>
		TOWER = 5,
		/// <summary>
		/// GetBannerAddressList maps this value to banners whose drawType is FRIEND_INVITE and
		/// nothing else.
		/// </summary>
		FRIEND_INVITE = 6,
		/// <summary>クエスト選択</summary>
		QUEST_STAGE_SELECT = 7,
		/// <summary>リーグ選択</summary>
		LEAGUE = 8,
		/// <summary>リーグイベント</summary>
		LEAGUE_EVENT = 9,
	}

	// ☆プレイデータ
	public string _saveAppVer;
	/// <summary>
	/// Player status from the save file or from the server. It is null before LoadSaveData
	/// succeeds, for a registered account with no save yet, and after _RemoveSaveData. Some static
	/// getters check it for null; others, such as GetUserBaseStatus and the private money setters,
	/// dereference it directly and need it loaded.
	/// </summary>
	UserStatus _userInfo;

	/// <summary>
	/// Cached purchase data. LoadSaveData reads it from disk, RemovePayData clears it, and
	/// _RemovePayOneData nulls it after rewriting the file, so GetPayData returns null until the
	/// next LoadSaveData.
	/// </summary>
	PayDataDto _payData;
	List<ShopTransactionData> _shopTransactions;
	/// <summary>
	/// Area and stage identity of the current quest. SetQuestData builds it and LoadContinueData
	/// restores it. The _IsQuest* checks, the area and stage getters and _SetQuestResultData read
	/// it.
	/// </summary>
	QuestBaseAreaStageInfo _questBaseAreaStage;
	/// <summary>
	/// Live quest state that battle code mutates. ContinueDataMigrationWay copies it into
	/// _saveQuestStatus; the live object itself is never written to disk.
	/// </summary>
	TempQuestStatus _questStatus;
	TempTurnStatus _turnStatus;
	/// <summary>
	/// Snapshot of _questStatus that CreateContinueData writes as the continue file.
	/// SaveContinueData does nothing while it is null, so nothing is persisted until SetQuestData
	/// or LoadContinueData has run.
	/// </summary>
	TempQuestStatus _saveQuestStatus;
	/// <summary>
	/// Result screen data built by _SetQuestResultData. It is written to the continue file only
	/// when the snapshot's questResult is GAME_CLEAR.
	/// </summary>
	QuestResultStatus _questResult;
	/// <summary>
	/// Pause flag last written by CreateContinueData or read by LoadContinueData.
	/// StartContinueCheck discards a stored result unless this flag is set.
	/// </summary>
	bool _questPauseContinue;
	QuestNovelStatus _startNovel;
	QuestNovelStatus _endNovel;
	/// <summary>
	/// Master data as received, then merged by SetMasterData. SetGameMasterData rebuilds the
	/// GameData tables from it, and the item, shop and mission lookups read it directly.
	/// </summary>
	MasterDataDto _masterDto;
	TipsDataDto _tipsDto;
	EvolutionMaterialDataDto _evoDto;
	/// <summary>
	/// Ranking id of the area last chosen by _getActiveRankingQuest. When the chosen area carries a
	/// different id, the cached ranking data is dropped before this field is updated.
	/// </summary>
	int _rankingId;
	RankingSelfDataDto _rankingSelfDto;
	RankingDataDto _rankingDataDto;
	FriendScoreRankingDto _friendScoreRankingDto;
	int _towerId;
	/// <summary>
	/// Becomes true when _GetDaily stores fresh server daily data and false again in
	/// _ResetDailyCheck. _IsDailyCheck treats false as needing a daily fetch.
	/// </summary>
	[SerializeField]
	bool _dailyCheck;
	DailyDataDto _dailyDto;
	/// <summary>
	/// Server Unix time in ms at the last sync. Start seeds it from the local clock, and
	/// _SyncServerTime replaces it with the server's value.
	/// </summary>
	ulong _syncUnixTime;
	/// <summary>
	/// Local Unix time in ms taken at the same moment as _syncUnixTime. It stays 0 until the first
	/// _SyncServerTime, and both GetNowUnixTime and _IsDailyCheck treat 0 as not yet synced.
	/// </summary>
	ulong _syncLocalUnixTime;
	/// <summary>
	/// Local-clock time in ms of the next daily reset, computed by _UpdateNextLoginTime and
	/// compared against the local clock in _IsDailyCheck.
	/// </summary>
	ulong _nextLoginLocalUnixTime;
	int _questEndAreaId;
	/// <summary>
	/// Unread post count. It is only set through SetPostCt, and reset to 0 when the save is removed
	/// or a new user starts.
	/// </summary>
	int _postItemCount;
	int _unreadAndNewPostCount;
	int _unreadAndNewFollowerCount;

	/// <summary>
	/// Major OS version parsed in Awake. It stays 0 when the version string has no dot or the part
	/// before the dot does not parse.
	/// </summary>
	float _osVersion = 0.0f;
	/// <summary>
	/// Guards Awake against running twice. The Instance getter calls Awake itself on the fallback
	/// object, and Unity also calls it.
	/// </summary>
	bool _awake = false;
	private static DataManager _instance;
	/// <summary>
	/// Created up front so GetLocalUserData never returns null while an instance exists.
	/// LoadSaveData fills it through Set rather than replacing the object.
	/// </summary>
	private LocalUserData _localData = new LocalUserData();
	private GameData _gameData = new GameData(1);
	/// <summary>未読にするノベルリスト　キーが入る[ステージスタートとクリア演出]</summary>
	private List<string> _notPlayNovelList = new List<string>();
	/// <summary>
	/// Birthday hime ids already visited during this run. This list is kept in memory only and is
	/// never saved.
	/// </summary>
	private List<int> _playedBirthdayHimeList = new List<int>();

	/// <summary>ゲーム内共通パラメータ　キー指定アクセス用リストの作成など</summary>
	Dictionary<string, object> tmpVariables;
	/// <summary>CacheUserInviteFriendDto（午前３時までは前日のを使って良いのでそのキャッシュ用）</summary>
	private UserInviteFriendDto _cache_UserInviteFriendDto;
	/// <summary>Infoにしめすものあり</summary>
	private bool _dailyPowerInfoStampFlag;


	/// <summary>
	/// Holds its own List copy of the store products made in _SetShopItemList. It stays null until
	/// a store list with a non-null storeList arrives.
	/// </summary>
	StoreItemListDto _storeItemList;

	public static int GachaMaxHimeCountPlus = 50;

	/// <summary>
	/// Reads through Instance, so calling it before any DataManager exists can create the fallback
	/// object.
	/// </summary>
	public static bool IsDailyCheckInit
	{
		get
		{
			return Instance._dailyCheck;
		}
	}

	/// <summary>
	/// Lazy cache of master image entries keyed by imageId. GetDownloadImageInfos builds it on
	/// first use, and SetMasterData rebuilds it whenever master data is merged.
	/// </summary>
	static Dictionary<int, DownloadImageDto> imageMasterData;
	/// <summary>
	/// Null until LoadReleaseCheck parses a response. The SDK coroutines started after it read its
	/// flags and end at once while it is null.
	/// </summary>
	protected ReleaseCheckDto _releaseCheck;

	#region Variables Works

	// 最後にクリアしたエリア・ステージ
	private int _lastClearedAreaID = -1;
	/// <summary>
	/// -1 means no recorded clear. HoldLastClearedInfo sets these fields together and
	/// ResetLastCleredInfo puts all of them back to -1.
	/// </summary>
	private int _lastClearedStageID = -1;

	// 新規開放されたエリア・クエストタウン
	private int _newOpenAreaID = -1;
	/// <summary>
	/// Area and stage opened by the latest clear, or -1. These are set only for normal quests after
	/// the tutorial has ended.
	/// </summary>
	private int _newOpenStageID = -1;

	// 新規に開放されたエリア・ステージブロック
	private	bool	_newAreaOpen = false;
	private bool	_newStageBlockOpen = false;	// Today is used for "NewStageBlock" flag only.


	public static int AreaBlockCount = 2;
	public static int stageBlockCount = 4;
	#endregion

	#region LeagueEvent
	/// <summary>
	/// League event id of the area last returned by GetActiveLeagueEventQuest. A change clears the
	/// league event ranking data.
	/// </summary>
	int _activeLeagueEventId;

	/// <summary>リーグイベント順位データ</summary>
	LeagueEventRankingSelfDataDto _leagueEventRankingSelfDto;

	#endregion

	/// <summary>
	/// アクセサ
	/// </summary>
	public static DataManager Instance
	{
		// A fallback object is created only when neither this manager nor UchihimeGameService
		// exists. If the service exists but this manager does not, the getter returns null, which
		// is why many accessors test Instance for null.
		get
		{
			if (_instance == null && UchihimeGameService.Instance == null)
			{
				// 検証施設での起動や、FirstSceneとかもろもろスルーした場合ここに来る可能性があります
				var obj = new GameObject("DataManager");
				// AddComponent already runs Awake on an active object, which sets _instance; the
				// explicit Awake call that follows then hits the _awake guard and returns.
				_instance = obj.AddComponent<DataManager>();
				_instance.Awake();
			}
			return _instance;
		}
	}

	/// <summary>
	/// OSバージョン
	/// </summary>
	public static float GetOSVersion()
	{
		// Reads through Instance, so this can create the fallback manager. It returns 0 when no
		// instance is available.
		if (Instance == null)
		{
			return 0;
		}
		return Instance._osVersion;
	}

	/// <summary>
	/// 次回ログインデータ取得時刻
	/// </summary>
	/// <returns></returns>
	public static ulong GetNextLoginLocalUnixTime()
	{
		if (Instance == null)
		{
			return 0;
		}
		return Instance._nextLoginLocalUnixTime;
	}

	/// <summary> マスターデータ </summary>
	public static MasterDataDto GetMasterData()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._masterDto;
	}

	/// <summary> デイリーデータ </summary>
	public static DailyDataDto GetDailyData()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._dailyDto;
	}

	/// <summary>
	/// ダウンロード画像セット
	/// </summary>
	public static Dictionary<int, DownloadImageDto> GetDownloadImageInfos()
	{
		// The first call builds the cache from master data. Later calls return the same dictionary
		// until SetMasterData rebuilds it.
		if ( imageMasterData == null )
		{
			SetImageMasterData();
		}
		return imageMasterData;
	}

	/// <summary>
	/// ダウンロード画像セット
	/// </summary>
	static void SetImageMasterData ()
	{
		// Always starts from a new dictionary, so entries from earlier master data do not linger.
		// It dereferences GetMasterData() directly, so master data must be loaded before the first
		// call.
		imageMasterData = new Dictionary<int, DownloadImageDto> ();
		var data = GetMasterData ().image;
		if ( data != null )
		{
			foreach ( var master in data )
			{
				// Indexer assignment means that when two entries share an imageId, the later entry
				// replaces the earlier one instead of throwing.
				imageMasterData [ master.imageId ] = master;
			}
		}

	}

	/// <summary>
	/// ガチャ情報取得
	/// </summary>
	public static IGachaInfo GetGachaInfo(int gachaId)
	{
		return Instance._GetGachaInfo(gachaId);
	}

	/// <summary>
	/// ガチャタイプからガチャ情報リスト取得
	/// </summary>
	public static List<IGachaInfo> GetGachaInfo(GameDefine.DailyGachaType type)
	{
		return Instance._GetGachaInfo(type);
	}

	/// <summary>
	/// アイテム ID からアイテムタイプへの変換
	/// </summary>
	public static GameDefine.ItemType GetItemType(int itemId)
	{
		return Instance._GetItemType(itemId);
	}

	/// <summary>
	/// アイテムタイプからアイテムID取得
	/// </summary>
	public static int GetItemId(GameDefine.ItemType type)
	{
		return Instance._GetItemId(type);
	}

	/// <summary>
	/// アイテムマスターデータ取得
	/// </summary>
	public static MasterItemData GetMasterItemData(int itemId)
	{
		return Instance._GetMasterItemData(itemId);
	}

	/// <summary>
	/// アイテムマスターデータ取得
	/// </summary>
	public static MasterItemData GetMasterItemData(GameDefine.ItemType type)
	{
		return Instance._GetMasterItemData(type);
	}

	/// <summary>
	/// ショップリスト取得
	/// </summary>
	public static List<MasterShopData> GetShopList()
	{
		return Instance._GetShopList();
	}

	/// <summary>
	/// ランキングOPEN判定を行うポイント(期間内最初)
	/// </summary>
	public static int GetRankingUnlockPoint()
	{
		// Only the currently active ranking area counts. Calling GetActiveRankingQuest can also
		// clear cached ranking data when the ranking id has changed.
		QuestAreaInfo info = GetActiveRankingQuest();
		if (info != null && info.ranking != null)
		{
			return info.ranking.rankingUnlockPoint;
		}
		// int.MaxValue means no active ranking, so every point comparison in IsRankingUnlock
		// fails. For example, a point of 5 000 against MaxValue returns false.
		return int.MaxValue;
	}

	/// <summary>
	/// ランキングOPEN判定
	/// </summary>
	/// <param name="point"></param>
	public static bool IsRankingUnlock(int point = -1)
	{
		// A negative point (the default -1) means the player's own entry in the cached ranking
		// list is used. Without that entry the result is false.
		if (point < 0)
		{
			RankingHimeStatus self = GetRankingSelf();
			if (self == null)
			{
				return false;
			}
			return (self.point >= GetRankingUnlockPoint());
		}
		else
		{
			return (point >= GetRankingUnlockPoint());
		}
	}

	/// <summary>
	/// ランキングポイント増加量
	/// </summary>
	public static long GetEffectValueRankigPointUp()
	{
		MasterItemData item = GetMasterItemData(GameDefine.ItemType.RANKING_POINT_UP);
		// With no RANKING_POINT_UP item in master data the effect counts as 0.
		return ((item == null) ? 0 : item.effectValue);
	}

	/// <summary>
	/// ランキングポイントアイテムを取得できるショップの取得
	/// </summary>
	public static MasterShopData GetShopRankigPointUp()
	{
		return Instance._GetShopRankigPointUp();
	}

	/// <summary>
	/// 所持しているランキングアップポイント
	/// </summary>
	public static int GetRankigPointUpNum()
	{
		if (Instance._userInfo != null)
		{
			return Instance._userInfo.GetItemNum(GameDefine.ItemType.RANKING_POINT_UP);
		}
		return 0;
	}



	/// <summary>
	/// ランキングアップポイントの効果時間
	/// </summary>
	public static ulong GetRankigPointUpActiveEffectTime()
	{
		if (Instance._userInfo != null)
		{
			return Instance._userInfo.GetActiveItemEffectTime(GameDefine.ItemType.RANKING_POINT_UP);
		}
		return 0;
	}

	/// <summary>
	/// ブースト終了までの残り時間
	/// なし(0)、ある場合は残り時間
	/// </summary>
	public static ulong GetRankingPointUpLeftTime()
	{
		// The end time is the active effect time from the user's items, measured on the
		// server-based clock.
		ulong nowTime = GetNowUnixTime();
		ulong endTime = GetRankigPointUpActiveEffectTime();

		// An end time of 0 means no boost is active.
		if (endTime == 0)
		{
			return 0;
		}

		// Because both values are unsigned, this check stops the subtraction below from wrapping.
		// For example, now 61 000 and end 60 000 gives 0 instead of a huge number.
		if (nowTime >= endTime)
		{
			return 0;
		}

		// Example: now 1 000 000 and end 1 060 000 gives 60 000 ms, which GetViewTime shows as 1
		// minute.
		return endTime - nowTime;
	}

	/// <summary>
	/// キャンペーン？キャンペーンクエストのタワータイプの所持しているアイテム
	/// </summary>
	public static int GetTowerItemNum(int eventId)
	{
		if (Instance._userInfo != null)
		{
			// Tower items are counted per event id under EventType.TOWER, so each campaign keeps
			// its own count.
			return Instance._userInfo.GetItemNum(GameDefine.ItemType.TOWER_ITEM, eventId, GameDefine.EventType.TOWER);
		}
		return 0;
	}

	/// <summary>
	/// キャンペーン？キャンペーンクエストのタワータイプの所持しているスコア
	/// </summary>
	public static int GetTowerScoreNum(int eventId)
	{
		if (Instance._userInfo != null)
		{
			return Instance._userInfo.GetItemNum(GameDefine.ItemType.TOWER_SCORE, eventId, GameDefine.EventType.TOWER);
		}
		return 0;
	}

	/// <summary>
	/// ランキングアタックかをチェック
	/// </summary>
	public static bool IsQuestRanking()
	{
		// Uses _instance instead of Instance, so no fallback object is created. It returns false
		// before the manager exists.
		if (_instance == null)
		{
			return false;
		}
		return _instance._IsQuestRanking();
	}

	/// <summary>
	/// キャンペーンタワーアタックかをチェック
	/// </summary>
	public static bool IsQuestTower()
	{
		if (_instance == null)
		{
			return false;
		}
		return _instance._IsQuestTower();
	}

	/// <summary>
	/// リーグイベントの戦い中であるか
	/// </summary>
	public static bool IsQuestLeagueEvent()
	{
		if (_instance == null)
		{
			return false;
		}
		return _instance._IsQuestLeagueEvent();
	}

	/// <summary>
	/// ゲーム内月の欠片数
	/// </summary>
	public static int GetMoonPiece()
	{
		if (Instance._userInfo != null)
		{
			return Instance._userInfo.GetItemNum(GameDefine.ItemType.MOON_PIECE);
		}
		return 0;
	}

	/// <summary> ゲーム内月の欠片数を更新 </summary>
	public static void SetMoonPiece(int num)
	{
		if(Instance._userInfo != null)
		{
			Instance._userInfo.SetItem(GameDefine.ItemType.MOON_PIECE, num);
		}
	}

	/// <summary>
	/// 姫からの挨拶リストを取ってくる
	/// タイプによって置き場所が違います。
	/// </summary>
	/// <param name="type"></param>
	public static List<MissionInfoDto> GetMissionInfoList(GameDefine.MissionType type)
	{
		// Normal missions come from master data; daily and special missions come from daily data.
		// Each returns null while its source is missing.
		switch (type)
		{
			case GameDefine.MissionType.NORMAL:
				if (Instance._masterDto == null) { return null; }
				return Instance._masterDto.normalMission;
			case GameDefine.MissionType.DAILY:
				if (Instance._dailyDto == null) { return null; }
				return Instance._dailyDto.dailyMission;
			case GameDefine.MissionType.SPECIAL:
				if (Instance._dailyDto == null) { return null; }
				return Instance._dailyDto.specialMission;
		}
		return null;
	}

	/// <summary>
	/// 挨拶マスターを取得する
	/// </summary>
	/// <param name="missionId"></param>
	public static MissionInfoDto GetMissionInfo(int missionId)
	{
		if (Instance == null) { return null; }
		// Searches NORMAL, then DAILY, then SPECIAL. If the same id appears in more than one list,
		// the first hit wins.
		MissionInfoDto missionDto = Instance.GetMissionInfo(GameDefine.MissionType.NORMAL, missionId);
		if (missionDto != null) { return missionDto; }
		missionDto = Instance.GetMissionInfo(GameDefine.MissionType.DAILY, missionId);
		if (missionDto != null) { return missionDto; }
		missionDto = Instance.GetMissionInfo(GameDefine.MissionType.SPECIAL, missionId);
		return missionDto;
	}
	/// <summary>
	/// Linear Find on the chosen list. It returns null when the list is missing or has no entry
	/// with this id.
	/// </summary>
	public MissionInfoDto GetMissionInfo(GameDefine.MissionType type, int missionId)
	{
		List<MissionInfoDto> missionInfoDtoList = GetMissionInfoList(type);
							
		if (missionInfoDtoList == null) { return null; }
		return missionInfoDtoList.Find((MissionInfoDto obj) => { return obj.id == missionId; });
	}

	/// <summary>
	/// ミッションがどこのマスターに入っているかを取得
	/// </summary>
	/// <param name="missionId"></param>
	public static GameDefine.MissionType GetMissionType(int missionId)
	{
		// Returns NONE unless both master and daily data are present, even when the id sits in the
		// normal master list.
		if (Instance == null || Instance._masterDto == null || Instance._dailyDto == null) { return GameDefine.MissionType.NONE; }
		MissionInfoDto missionDto = Instance.GetMissionInfo(GameDefine.MissionType.NORMAL, missionId);
		if (missionDto != null) { return GameDefine.MissionType.NORMAL;	}
		missionDto = Instance.GetMissionInfo(GameDefine.MissionType.DAILY, missionId);
		if (missionDto != null) { return GameDefine.MissionType.DAILY;	}
		missionDto = Instance.GetMissionInfo(GameDefine.MissionType.SPECIAL, missionId);
		if (missionDto != null) { return GameDefine.MissionType.SPECIAL;	}
		return GameDefine.MissionType.NONE;
	}

	/// <summary>
	/// 挨拶履歴リストを取得する
	/// </summary>
	public static List<UserMissionHistory> GetMissionHistory()
	{
		if (Instance._userInfo == null)
		{
			return null;
		}
		return Instance._userInfo.missionHistory;
	}

	/// <summary>
	/// ステータス参照
	/// </summary>
	public static GameDefine.MissionHistoryStatusType GetMissionStatus(int missionId)
	{
		MissionInfoDto masterMission = GetMissionInfo(missionId);
		if(masterMission == null)
		{
			return GameDefine.MissionHistoryStatusType.NONE;
		}

		ulong start = masterMission.startDate;
		// An endDate of 0 is stored as ulong.MaxValue, so the mission never closes. For example,
		// start 100 and end 0 with now 5 000 counts as unlocked.
		ulong end = (masterMission.endDate == 0) ? ulong.MaxValue : masterMission.endDate;
		ulong now = GetNowUnixTime();
		bool unlock = (now >= start && now <= end) ? true : false;
		
		if (unlock == false)
		{
			return GameDefine.MissionHistoryStatusType.CLOSED;
		}

		// The history list is used without a null check, so user status must be loaded;
		// GetMissionHistory returns null without it.
		List<UserMissionHistory> userMissionList = GetMissionHistory();
		UserMissionHistory history = userMissionList.Find((UserMissionHistory obj) => { return obj.id == missionId; });
		UserMissionHistory preHistory = null;
		// With an existing history entry: no prerequisite returns the stored status. A
		// prerequisite that is CLEARED or RECEIVED also returns the stored status, any other
		// prerequisite status gives CLOSED, and a prerequisite missing from history gives NONE.
		if (history != null)
		{
			if (masterMission.preId == 0)
			{
				return GameDefine.MissionHistoryStatusTypeWithString(history.status);
			}

			preHistory = userMissionList.Find((UserMissionHistory obj) => { return obj.id == masterMission.preId; });
			if (preHistory != null)
			{
				if (preHistory.status == GameDefine.MissionHistoryStatusType.CLEARED.ToString() || preHistory.status == GameDefine.MissionHistoryStatusType.RECEIVED.ToString())
				{
					return GameDefine.MissionHistoryStatusTypeWithString(history.status);
				}
				else
				{
					return GameDefine.MissionHistoryStatusType.CLOSED;
				}
			}
			return GameDefine.MissionHistoryStatusType.NONE;
		}
		else
		{
			// With no history entry: no prerequisite means OPENED. A prerequisite that is CLEARED
			// or RECEIVED also means OPENED, any other prerequisite status gives CLOSED, and a
			// prerequisite absent from history falls through to NONE.
			if (masterMission.preId == 0)
			{
				return GameDefine.MissionHistoryStatusType.OPENED;
			}
			preHistory = userMissionList.Find((UserMissionHistory obj) => { return obj.id == masterMission.preId; });
			if (preHistory != null)
			{
				if (preHistory.status == GameDefine.MissionHistoryStatusType.CLEARED.ToString() || preHistory.status == GameDefine.MissionHistoryStatusType.RECEIVED.ToString())
				{
					return GameDefine.MissionHistoryStatusType.OPENED;
				}
				else
				{
					return GameDefine.MissionHistoryStatusType.CLOSED;
				}
			}
		}
		return GameDefine.MissionHistoryStatusType.NONE;
	}

	/// <summary>
	/// 挨拶履歴リストを追加する
	/// </summary>
	/// <param name="historyList"></param>
	public static void AddMissionHistoryList(List<UserMissionHistory> historyList)
	{
		// Merges server history into the local list: unknown ids are appended as new copies, known
		// ids get their stateValue and status overwritten. A null list throws on Count.
		if (historyList.Count > 0 && Instance._userInfo != null)
		{
			UserMissionHistory history;
			foreach (UserMissionHistory one in historyList)
			{
				// The lambda reads the shared history variable. Find runs immediately, so each
				// search uses the current element.
				history = one;
				UserMissionHistory target = Instance._userInfo.missionHistory.Find((UserMissionHistory obj) => { return obj.id == history.id; });
				if (target == null)
				{
					Instance._userInfo.missionHistory.Add(new UserMissionHistory(history));
				}
				else
				{
					target.stateValue = history.stateValue;
					target.status = history.status;
				}
			}
		}
	}

	/// <summary>
	/// 指定の敵情報を取得する
	/// </summary>
	public static EnemyInfoDto GetEnemyInfoDto(int id, GameDefine.BattleObjType type)
	{
		// Matches on both id and type. SetGameMasterData stamps every master enemy entry with
		// MONSTER, and any other type returns null without searching.
		if (type == GameDefine.BattleObjType.MONSTER || type == GameDefine.BattleObjType.BOSS)
		{
			return GetMasterData().enemy.Find((EnemyInfoDto obj) => { return (obj.id == id && obj.battleObjType == type); });
		}
		return null;
	}

	/// <summary>
	/// 指定の敵スキル情報を取得する
	/// </summary>
	public static EnemySkillMasterDto GetEnemySkillMasterData(EnemySkillInfoDto skillInfo)
	{
		if(skillInfo == null)
		{
			return null;
		}
		// Delegates to the id overload, so a null skill info short-circuits before master data is
		// touched.
		return GetEnemySkillMasterData(skillInfo.skillId);
	}

	/// <summary>
	/// 指定の敵スキル情報を取得する
	/// </summary>
	public static EnemySkillMasterDto GetEnemySkillMasterData(int skillId)
	{
		if (Instance._masterDto == null)
		{
			return null;
		}
		// Returns the first monster skill with this id, or null when master data is not loaded.
		return Instance._masterDto.monsterSkill.Find((EnemySkillMasterDto obj) => { return (obj.skillId == skillId); });
	}

	/// <summary>
	/// アイテム交換情報を取得する
	/// </summary>
	public static List<ExchangeInfoDto> GetExchangeInfo(int eventId, GameDefine.EventType eventType)
	{
		List<ExchangeInfoDto> infos = new List<ExchangeInfoDto>();
		// Dereferences _dailyDto directly, so daily data must be loaded. eventType is compared by
		// its enum name because exchange entries store it as a string.
		if (Instance._dailyDto.itemExchange != null)
		{
			infos = Instance._dailyDto.itemExchange.FindAll((ExchangeInfoDto obj) => { return obj.eventId == eventId && obj.eventType == eventType.ToString(); });
		}
		return infos;
	}

	/// <summary>
	/// アイテム交換履歴を取得する
	/// </summary>
	public static List<UserExchangeHistory> GetUserExchangeHistory()
	{
		if (Instance._userInfo == null)
		{
			return null;
		}
		return Instance._userInfo.itemExchangeHistory;
	}

	/// <summary>
	/// バージョン情報が異なっているかを返す
	/// ログイン後に動作する
	/// </summary>
	/// <returns></returns>
	public static bool IsVersionCheckWhetherDiff()
	{
		// A null saved version counts as no difference, so a fresh save never reports a version
		// change.
		return (Instance._saveAppVer != null && (Instance._saveAppVer.CompareTo(DeviceInfo.BundleVersion) != 0));
	}

	/// <summary>
	/// バージョン情報を保存する
	/// ログイン後に動作する
	/// </summary>
	public static void SetNowVersion()
	{
		Instance._saveAppVer = DeviceInfo.BundleVersion;
	}

	/// <summary>
	/// 引継ぎに成功
	/// </summary>
	public static void ConnectSuccess(UserConnectDto connectDto)
	{
		Instance._ConnectSuccess(connectDto);
	}

	/// <summary>
	/// 引継ぎに失敗
	/// </summary>
	public static void ConnectFail()
	{
		Instance._ConnectFail();
	}

	/// <summary>
	/// ユーザデータ取得
	/// </summary>
	public static IUserStatus GetUserStatus()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._userInfo;
	}

	/// <summary>
	/// openIdを取得
	/// ※　LoadSaveData前は 0 が返る
	/// </summary>
	public static ulong GetOpenId()
	{
		// The ulong cast keeps the 0 fallback and the stored openId in one return type.
		return (ulong)(Instance._userInfo == null ? 0 : Instance._userInfo.openId);
	}

	/// <summary>
	/// プレイアブル端末ローカルのユーザーデータ取得
	/// </summary>
	public static ILocalUserData GetLocalUserData()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._localData;
	}

	/// <summary>
	/// プレイアブル端末ローカルのユーザーデータ保存
	/// </summary>
	public static void SaveLocalData()
	{
		if (Instance != null)
		{
			Instance._SaveLocalData();
		}
	}

	/// <summary>
	/// ユーザーステータス保存
	/// </summary>
	public static void SaveUserStatus()
	{
		if (Instance != null)
		{
			Instance.SaveUserData();
		}
	}

	/// <summary>
	/// 友達情報取得用
	/// </summary>
	/// <param name="onSuccess"></param>
	public static void GetFriends( Action<FriendsStatus> onSuccess, Action<SgApiErrorInfo> onError)
	{
		// A cached list with no friends is treated like a cache miss and refetched. A hit calls
		// onSuccess synchronously; a miss calls it later from the service callback.
		FriendsStatus userInfo = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);
		if (userInfo == null || userInfo.friends.Count == 0)
		{
			DebugManager.DrawDebugMessageBox("connecting server.....", 1.0f);
			UchihimeGameService.Instance.GetFollows( (FriendsStatus dto) =>
			{
				onSuccess(dto);
			}, (SgApiErrorInfo errorInfo) =>
			{
				onError(errorInfo);
			});
			return;
		}
		onSuccess(userInfo);
	}
	
	/// <summary>
	/// 自分の下の情報が正しいかチェックして
	/// おかしい場合は更新
	/// </summary>
	/// <param name="state"></param>
	public static void CheckAndSetFriendCount(GameDefine.FollowHimeState state)
	{
		// The work happens inside the GetFriends callback, so on a cache miss the stored counts
		// change only after the server answers.
		int newCount = 0;
		

		GetFriends((FriendsStatus himeList) =>
		{
			if (himeList != null && himeList.GetList(state) != null)
			{
				var friends = himeList.GetList(state);
				var localData = GetLocalUserData();
				ulong nowTime = GetNowUnixTime();
				ulong limitTime = 0;
				int bestFriendCt = localData.GetBestFriendCt();
				// For mutual follows the new count is just the best-friend count, and no local
				// data is changed or saved on this path.
				if (state == GameDefine.FollowHimeState.FOLLOW_MUTUAL)
				{
					newCount = bestFriendCt;
					
				}
				else
				{

					// Counts only entries whose limitFollowTime is still in the future on the
					// server-based clock.
					for (int i = 0; i < friends.Count; i++)
					{
						limitTime = friends[i].limitFollowTime;
						if (nowTime < limitTime)
						{
							newCount++;
						}
					}

					int currentCount = 0;

					if (state == GameDefine.FollowHimeState.FOLLOW)
					{
						// Stored follow counts include best friends, so they are subtracted before
						// comparing. Example: stored 7 and best 2 give current 5; with 4 active
						// the stored count becomes 6.
						currentCount = localData.GetFollowCt() - bestFriendCt;
						if (currentCount != newCount)
						{
							localData.SetFollowCt((short)(newCount + bestFriendCt));
						}
					}
					else if (state == GameDefine.FollowHimeState.FOLLOWER)
					{
						currentCount = localData.GetFollowerCt() - bestFriendCt;
						if (currentCount != newCount)
						{
							localData.SetFollowerCt((short)(newCount + bestFriendCt));
						}
					}

					// Saves after every FOLLOW or FOLLOWER check, even when no count changed.
					SaveLocalData();
				}

				
			}
		}, (SgApiErrorInfo errorInfo) =>
		{
			DebugManager.DrawDebugMessageBox("error : getGuestHimeLIst", 10.0f);
		});
	}

	/// <summary>
	/// フォロー数を確認して合っているか確認する
	/// </summary>
	public static int GetFollowCountWithCheck()
	{
		// Returns the stored count at once. If GetFriends has to ask the server, the corrected
		// value is stored only later, so this call may return the old number.
		CheckAndSetFriendCount(GameDefine.FollowHimeState.FOLLOW);
		return GetLocalUserData().GetFollowCt();
	}

	/// <summary>
	/// フォロワー数を確認して合っているか確認する
	/// </summary>
	public static int GetFollowerCountWithCheck()
	{
		CheckAndSetFriendCount(GameDefine.FollowHimeState.FOLLOWER);
		return GetLocalUserData().GetFollowerCt();
	}

	/// <summary>
	/// ユーザー基本ステータス取得
	/// </summary>
	public static IUserBaseStatus GetUserBaseStatus()
	{
		if (Instance == null)
		{
			return null;
		}
		// Only Instance is checked; _userInfo is dereferenced directly, so this throws if user
		// status is not loaded.
		return Instance._userInfo.baseStatus;
	}

	/// <summary>
	/// ゲーム内金取得
	/// </summary>
	public static int GetGameMoney()
	{
		// Calls GetUserBaseStatus twice; the 0 fallback applies only when there is no instance.
		return (GetUserBaseStatus() == null) ? 0 : GetUserBaseStatus().gameMoney;
	}

	/// <summary>
	/// 月の小匣数を取得
	/// </summary>
	public static int GetRealMoney()
	{
		// Unlike GetGameMoney, this checks _userInfo itself and returns 0 before user status is
		// loaded.
		return (Instance._userInfo == null) ? 0 : Instance._userInfo.realMoney;
	}

	/// <summary>
	/// ポイント取得
	/// </summary>
	public static int GetPoint()
	{
		return (GetUserBaseStatus() == null) ? 0 : GetUserBaseStatus().point;
	}

	/// <summary>
	/// 未読ポスト数を取得
	/// </summary>
	public static int GetPostCt()
	{
		return Instance._GetPostCt();
	}

	/// <summary>
	/// 新着・未読ポスト数を取得
	/// </summary>
	public static int GetUnreadAndNewPostCt()
	{
		return Instance._GetUnreadAndNewPostCt();
	}

	/// <summary>
	/// 新着・未読フォロワー数を取得
	/// </summary>
	public static int GetUnreadAndNewFollowerCt()
	{
		return Instance._GetUnreadAndNewFollowerCt();
	}

	/// <summary>
	/// 王冠数を取得
	/// </summary>
	public static int GetCrownCount()
	{
		return Instance._GetCrownCount();
	}

	/// <summary>
	/// ゲーム内金設定
	/// </summary>
	public static void SetGameMoney(int gameMoney)
	{
		Instance._SetGameMoney(gameMoney);
	}

	/// <summary>
	/// ゲーム内金加算
	/// </summary>
	public static void AddGameMoney(int gameMoney)
	{
		Instance._AddGameMoney(gameMoney);
	}

	/// <summary>
	/// 月の小匣数加算
	/// </summary>
	public static void AddRealMoney(int realMoney)
	{
		Instance._AddRealMoney(realMoney);
	}

	/// <summary>
	/// 月の小匣数設定
	/// </summary>
	public static void SetRealMoney(int realMoney)
	{
		Instance._SetRealMoney(realMoney);
	}

	/// <summary>
	/// ポイント設定
	/// </summary>
	public static void SetPoint(int point)
	{
		Instance._SetPoint(point);
	}

	/// <summary>
	/// 未読ポスト数を設定
	/// </summary>
	public static void SetPostCt(int count)
	{
		Instance._SetPostCt(count);
	}

	/// <summary>
	/// 最新のポスト一覧から新着・未読ポスト数を算出する
	/// </summary>
	/// <param name="_list"></param>
	public static void SetLatestPost(List<PostItemInfo> _list)
	{
		Instance._SetLatestPost(_list);
	}

	/// <summary>
	/// 新着・未読ポスト数を設定
	/// </summary>
	public static void SetUnreadAndNewPostCt(int count)
	{
		Instance._SetUnreadAndNewPostCt(count);
	}

	/// <summary>
	/// 最新のフォロワー一覧から新着・未読フォロワー数を算出する
	/// </summary>
	/// <param name="latestFriendsStatus"></param>
	public static void SetLatestFollower(FriendsStatus latestFriendsStatus)
	{
		Instance._SetLatestFollower(latestFriendsStatus);
	}

	/// <summary>
	/// 新着・未読フォロワー数を設定
	/// </summary>
	public static void SetUnreadAndNewFollowerCt(int count)
	{
		Instance._SetUnreadAndNewFollowerCt(count);
	}

	/// <summary>
	/// 連続ログイン日数設定
	/// </summary>
	public static void SetContinueLoginDays(int days)
	{
		Instance._SetContinueLoginDays(days);
	}

	/// <summary>
	/// 連続ログイン日数取得
	/// </summary>
	public static int GetContinueLoginDays()
	{
		return (GetUserBaseStatus() == null) ? 0 : GetUserBaseStatus().continueLoginDays;
	}

	/// <summary>
	/// 課金情報取得
	/// </summary>
	public static PayDataDto GetPayData()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._payData;
	}

	/// <summary>
	/// 課金情報を１件削除
	/// </summary>
	public static void RemovePayOneData(ShopTransactionData one)
	{
		Instance._RemovePayOneData(one);
	}

	/// <summary>
	/// 課金情報保存
	/// </summary>
	public static void SavePayData(PayDataDto dto)
	{
		if (Instance != null)
		{
			Instance._SavePayData(dto);
		}
	}

	/// <summary>
	/// セーブデータの削除
	/// </summary>
	public static void RemoveSaveData()
	{
		Instance._RemoveSaveData();
	}

	/// <summary>
	/// マスターデータの削除
	/// </summary>
	public static void RemoveMasterData()
	{
		// Deletes the stored master and evolution files and clears both references. The GameData
		// tables built from them stay until SetGameMasterData runs again.
		SaveDataManager.Instance.MasterRemove();
		SaveDataManager.Instance.EvolutionInfoRemove();
		Instance._masterDto = null;
		Instance._evoDto = null;
	}

	/// <summary>
	/// マスターデータの削除
	/// </summary>
	public static void RemoveMasterHimeInfoData()
	{
		SaveDataManager.Instance.MasterHimeInfoRemove();
	}

	/// <summary>
	/// デイリーデータの削除
	/// </summary>
	public static void RemoveDailyData()
	{
		SaveDataManager.Instance.DailyDataRemove();
		Instance._dailyDto = null;
	}

	/// <summary>
	/// コンティニューデータの削除
	/// </summary>
	public static void RemoveContinueData()
	{
		// Deletes the continue file and clears every in-memory field that CreateContinueData would
		// write, including the league data, so a later SaveContinueData has no snapshot to save.
		SaveDataManager.Instance.ContinueRemove();
		Instance._questBaseAreaStage = null;
		Instance._questStatus = null;
		Instance._turnStatus = null;
		Instance._saveQuestStatus = null;
		Instance._questResult = null;
		Instance._questPauseContinue = false;
		Instance.LeagueStartData = null;
		Instance.LeagueRivals = null;
		Instance.LeagueResult = null;
	}

	/// <summary>
	/// 課金関連一式の削除
	/// </summary>
	public static void RemovePayData()
	{
		// Deletes stored purchase data and the cached copy. The purchase log is handled separately
		// by SaveDataManager.PayLog* and is left as is.
		Instance.DebugMsg("** RemovePayData");
		SaveDataManager.Instance.PayRemove();
		Instance._payData = null;
	}

	/// <summary>
	/// フルサイズ姫画像のキャッシュファイルがあったら消す
	/// </summary>
	public static void RemoveFullSizeHimeImageCacheData()
	{
		// Searches the cache folder recursively for asset-bundle files and deletes those whose
		// path contains the full-size princess name. Directory.GetFiles throws if the folder does
		// not exist.
		string dirPath = AssetBundleUtil.GetCachePath() + "/Assets/";
		string[] files = System.IO.Directory.GetFiles(dirPath, "*" + AssetBundleUtil.EXTENSION, System.IO.SearchOption.AllDirectories);
		for (int idx = 0; idx < files.Length; ++idx)
		{
			if (files[idx].Contains(ResourceManager.FILE_PRINCESS_FULL_SIZE))
			{
				System.IO.File.Delete(files[idx]);
			}
		}
	}

	/// <summary>
	/// 全てのデータの削除
	/// </summary>
	public static void RemoveAllData()
	{
		// Removes user data first; RemoveSaveData also resets the account and local data before
		// the payment, master, hime and daily files are deleted.
		RemoveSaveData();
		RemovePayData();
		RemoveMasterData();
		RemoveMasterHimeInfoData();
		RemoveDailyData();
	}

	/// <summary>
	/// マスターデータアクセサ
	/// </summary>
	public static GameData GetGameData()
	{
		if(Instance == null)
		{
			return null;
		}
		return Instance._gameData;
	}

	/// <summary>
	/// ゲーム内データアクセサ
	/// </summary>
	public static HimeInfo GetHimeInformation(int id)
	{
		// Returns null when no manager exists; otherwise GameData's own lookup decides the result
		// for unknown ids.
		return (GetGameData() == null) ? null : GetGameData().GetHimeInformation(id);
	}

	public static List<UH.HimeInfo> GetHimeInfomationGroup( int groupId )
	{
        // FindAll returns an empty list when no master hime has this group id. Master data must be
        // loaded.
        return GetMasterData().hime.FindAll((UH.HimeInfo obj) => { return obj.groupId == groupId; });
	}

	/// <summary>
	/// 姫をプレイヤーに追加する
	/// </summary>
	public static void AddHime(UserHimeStatus addHime)
	{
		// These forwarders use _instance, so they need the manager to exist already and never
		// create the fallback object.
		_instance._AddHime(addHime);
	}

	/// <summary>
	/// 姫をプレイヤーに追加する
	/// </summary>
	public static void AddHime(List<UserHimeStatus> addHime)
	{
		_instance._AddHime(addHime);
	}

	/// <summary>
	/// 姫をプレイヤーから削除する
	/// </summary>
	public static void RemoveHime(List<int> removeList)
	{
		_instance._RemoveHime(removeList);
	}

	/// <summary>
	/// プレイヤーの姫を変更する
	/// </summary>
	public static void ChangeHime(List<UserHimeStatus> changeHime, bool changeId = false)
	{
		_instance._ChangeHime(changeHime, changeId);
	}

	/// <summary>
	/// ガチャ履歴を追加する
	/// </summary>
	public static void AddSheetGachaHistory(UserSheetGachaHistory addHistory)
	{
		_instance._AddSheetGachaHistory(addHistory);
	}

	/// <summary>
	/// お気に入り姫情報を設定する
	/// </summary>
	public static void SetFavHime(List<int> inOrgIds, List<int> outOrgIds)
	{
		_instance._SetFavHime(inOrgIds, outOrgIds);
	}

	/// <summary>
	/// クエスト一時データアクセサ
	/// </summary>
	public static ITempQuestStatus GetQuestStatus()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._questStatus;
	}

	/// <summary>
	/// クエスト一時データアクセサ
	/// </summary>
	public static TempTurnStatus GetTurnStatus()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._turnStatus;
	}

	/// <summary>
	/// クエストエリアステージアクセサ
	/// </summary>
	public static IQuestBaseAreaStageInfo GetQuestBaseAreaStageInfo()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._questBaseAreaStage;
	}

	/// <summary>
	/// クエストエリアID
	/// </summary>
	public static int GetQuestAreaId()
	{
		return (Instance == null || Instance._questBaseAreaStage == null) ? 0 : Instance._questBaseAreaStage.areaId;
	}

	/// <summary>
	/// クエスト街名
	/// </summary>
	public static string GetQuestAreaName()
	{
		return (Instance == null || Instance._questBaseAreaStage == null) ? null : Instance._questBaseAreaStage.areaName;
	}

	/// <summary>
	/// クエストステージID
	/// </summary>
	public static int GetQuestStageId()
	{
		return (Instance == null || Instance._questBaseAreaStage == null) ? 0 : Instance._questBaseAreaStage.stageId;
	}

	/// <summary>
	/// クエストステージ名
	/// </summary>
	public static string GetQuestStageName()
	{
		return (Instance == null || Instance._questBaseAreaStage == null) ? null : Instance._questBaseAreaStage.stageName;
	}

	/// <summary>
	/// クエストステージ拡張条件
	/// </summary>
	public static List<QuestAreaExtraConditionDto> GetQuestAreaExtraCondtionList()
	{
		return (Instance == null || Instance._questBaseAreaStage == null) ? null : Instance._questBaseAreaStage.extraData;
	}

	/// <summary>
	/// クエスト結果データアクセサ
	/// </summary>
	public static IQuestResultStatus GetQuestResultStatus()
	{
		if (Instance == null)
		{
			return null;
		}
		return Instance._questResult;
	}

	/// <summary>
	/// クエスト継続データアクセサ
	/// </summary>
	public static bool IsQuestPauseContinue()
	{
		if (Instance == null)
		{
			return false;
		}
		return Instance._questPauseContinue;
	}

	/// <summary>
	/// 開始ノベル判定
	/// </summary>
	public bool IsStartNovel()
	{
		// A novel counts only when its key is non-empty. SetQuestData leaves these fields null
		// when the novel was marked not to play.
		return (Instance._startNovel != null && !string.IsNullOrEmpty(Instance._startNovel.key));
	}

	/// <summary>
	/// 終了ノベル判定
	/// </summary>
	public bool IsEndNovel()
	{
		return (Instance._endNovel != null && !string.IsNullOrEmpty(Instance._endNovel.key));
	}

	/// <summary>
	/// ゲームオブジェクトデータアクセサ
	/// </summary>
	public static BattleObjectInfo GetRoomObjectInformation(int id)
	{
		return GetGameData().GetRoomObjectInformation(id);
	}

	/// <summary>
	/// クエスト情報アクセサ
	/// </summary>
	public static QuestAreaInfo GetQuestInformation(int id)
	{
		return GetGameData().GetQuestInformation(id);
	}

	/// <summary>
	/// クエスト情報コレクションアクセサ
	/// </summary>
	public static System.Collections.Generic.ICollection<QuestAreaInfo> GetQuestInformations()
	{
		return GetGameData().GetQuestInformations();
	}

	/// <summary>
	/// クエスト情報アクセサ
	/// </summary>
	public static void GetQuestInformation(int id, out QuestAreaInfo areaInfo, out UserQuestAreaStatus areaStatus)
	{
		areaInfo = GetGameData().GetQuestInformation(id);
		// areaStatus is null when the user has no record for the area yet. GetUserStatus must not
		// be null here.
		areaStatus = GetUserStatus().userQuest.Find((UserQuestAreaStatus obj) => { return obj.id == id; });
	}

	/// <summary>
	/// ランキング地方クエスト情報コレクションアクセサ
	/// </summary>
	public static System.Collections.Generic.ICollection<QuestAreaInfo> GetRankingQuestInformations()
	{
		return GetGameData().GetRankingQuestInformations();
	}

	/// <summary>
	/// 発掘クエスト(パワフ)情報コレクションアクセサ
	/// </summary>
	public static System.Collections.Generic.ICollection<QuestAreaInfo> GetTowerQuestInformations()
	{
		return GetGameData().GetTowerQuestInformations();
	}

	/// <summary>
	/// ランキング地方クエスト情報アクセサ
	/// </summary>
	public static QuestAreaInfo GetActiveRankingQuest()
	{
		return Instance._getActiveRankingQuest();
	}

	/// <summary>
	/// パワフィールド情報アクセサ
	/// </summary>
	public static QuestAreaInfo GetActiveTowerQuest()
	{
		return Instance._getActiveTowerQuest();
	}

	/// <summary>
	/// ランキング地方クエスト情報アクセサ実体
	/// </summary>
	private QuestAreaInfo _getActiveRankingQuest()
	{
		// Picks the ranking area to show among those whose IsViewRanking is true. Calling it has a
		// side effect: the cached ranking data is cleared when the chosen area's ranking id
		// changes.
		System.Collections.Generic.ICollection<QuestAreaInfo> areaInfoList = GetGameData().GetRankingQuestInformations();
		QuestAreaInfo nowOpenInfo = null;
		if (areaInfoList != null)
		{
			foreach (var areaInfo in areaInfoList)
			{
				if (areaInfo.IsViewRanking() == false)
				{
					continue;
				}
				// The earliest start is preferred. A later-starting area replaces the current pick
				// only when the current one is already OPEN_AFTER. Example: A starting at 100 and
				// B at 200 keep A unless A has ended.
				if (nowOpenInfo != null)
				{
					// start日は早い方を取る
					if (areaInfo.startTime > nowOpenInfo.startTime)
					{
						// 今のより未来開催の場合はそっちを採用
						// 期間限定開催終了直後の、開始直前のエリアの場合、
						// 新旧メニュー切り替えのときにチラっと出てくるのが見た目悪いので
						// 対策入れました。
						if (nowOpenInfo.GetRankingState() == GameDefine.QuestOpenState.OPEN_AFTER)
						{
							nowOpenInfo = areaInfo;
						}
					}
					else
					{
						nowOpenInfo = areaInfo;
					}
				}
				else
				{
					// 条件を満たしたものがない場合はそのまま設定
					nowOpenInfo = areaInfo;
				}
			}
		}

		if (nowOpenInfo != null && nowOpenInfo.ranking != null)
		{
			// A different ranking id means the cached own-rank and ranking lists belong to another
			// event, so they are dropped before the new id is recorded.
			if (this._rankingId != nowOpenInfo.ranking.rankingId)
			{
				RemoveRankingData();
			}

			this._rankingId = nowOpenInfo.ranking.rankingId;
		}

		return nowOpenInfo;
	}

	/// <summary>
	/// タワー地方アクセサ
	/// </summary>
	private QuestAreaInfo _getActiveTowerQuest()
	{
		// Same selection rule as the ranking version, using tower visibility and state, but only
		// _towerId is updated and no cached data is cleared.
		System.Collections.Generic.ICollection<QuestAreaInfo> areaInfoList = GetGameData().GetTowerQuestInformations();
		QuestAreaInfo nowOpenInfo = null;
		if (areaInfoList != null)
		{
			foreach (var areaInfo in areaInfoList)
			{
				if (areaInfo.IsViewTower() == false)
				{
					continue;
				}
				if (nowOpenInfo != null)
				{
					// start日は早い方を取る
					if (areaInfo.startTime > nowOpenInfo.startTime)
					{
						// 今のより未来開催の場合はそっちを採用
						// 期間限定開催終了直後の、開始直前のエリアの場合、
						// 新旧メニュー切り替えのときにチラっと出てくるのが見た目悪いので
						// 対策入れました。
						if (nowOpenInfo.GetTowerState() == GameDefine.QuestOpenState.OPEN_AFTER)
						{
							nowOpenInfo = areaInfo;
						}
					}
					else
					{
						nowOpenInfo = areaInfo;
					}
				}
				else
				{
					// 条件を満たしたものがない場合はそのまま設定
					nowOpenInfo = areaInfo;
				}
			}
		}

		if (nowOpenInfo != null && nowOpenInfo.tower != null)
		{
			this._towerId = nowOpenInfo.tower.towerId;
		}

		return nowOpenInfo;
	}

	/// <summary>
	/// ランキングポイントからランキングクラスを取得する
	/// </summary>
	public static ClassInfoDto GetRankingClass(int point)
	{
		return _instance._GetRankingClass(point);
	}
	/// <summary>
	/// Chooses the class list: rankingClassList once the player's ranking is unlocked,
	/// pointClassList otherwise or when the ranking list is missing.
	/// </summary>
	private ClassInfoDto _GetRankingClass(int point)
	{
		QuestAreaInfo info = GetActiveRankingQuest();
		if (info == null ||info.ranking == null)
		{
			return null;
		}
		ClassInfoDto nowClass = null;
		// ランキングとポイントクラスが設定されていない場合、ポイントクラスを設定する
		List<ClassInfoDto> dtoList = (IsRankingUnlock()) ? info.ranking.rankingClassList : info.ranking.pointClassList;
		if (dtoList == null)
		{
			dtoList = info.ranking.pointClassList;
		}
		ClassInfoDto max = null, min = null;
		// The first entry is taken as the lowest class and the last as the highest, so the lists
		// must be in ascending order.
		if (dtoList != null && dtoList.Count > 0)
		{
			max = dtoList[dtoList.Count - 1];
			min = dtoList[0];
			foreach (var dto in dtoList)
			{
				// Ranges are inclusive on both ends, and the first matching class wins.
				if (point >= dto.start && point <= dto.end)
				{
					nowClass = dto;
					break;
				}
			}
		}

		// Points beyond the ends clamp to the edge classes. Example: classes 0–99 and 100–199 give
		// the top class for 250 and the bottom class for -5. A point falling in a gap between two
		// ranges returns null.
		if (nowClass == null)
		{
			if (max != null && max.end < point)
			{
				return max;
			}
			else if(min != null && min.start > point)
			{
				return min;
			}
		}
		return nowClass;
	}

	/// <summary>
	/// 内部データ書き換え ： ゲームのステート内部データ設定
	/// </summary>
	public static void QuestSetSequenceState(GameCommonStatus.GameSequenceState state)
	{
		// The state is only applied when a quest is active. Listed states also snapshot the quest
		// for resuming.
		Instance._QuestSetSequenceState(state);
	}

	/// <summary>
	/// 内部データ書き換え ： ゲームのステート内部データ設定
	/// </summary>
	public static bool QuestSetRewardNextBattle(int rewardsGameMoney, GameCommonStatus.GameBattleResultState state)
	{
		return Instance._QuestSetRewardNextBattle(rewardsGameMoney, state);
	}

	/// <summary>
	/// 内部データ書き換え ： ゲームの内部データを他の何かにトリガーで変化など
	/// </summary>
	public static void QuestGenericSave()
	{
		Instance._QuestGenericSave();
	}

	/// <summary>
	/// 終了 : ゲーム完了処理
	/// </summary>
	public static void EndResult()
	{
		RemoveContinueData();
	}

	/// <summary>
	/// クエスト結果セット
	/// </summary>
	public static void SetQuestResultData(GameDefine.QuestResult result, QuestResultDataDto dto)
	{
		_instance._SetQuestResultData(result, dto);
	}

	/// <summary>
	/// クエスト終了エリアIDセット
	/// </summary>
	public static void SetQuestEndAreaId(int areaId)
	{
		// Uses _instance directly and does not save; the value lives only in memory.
		_instance._questEndAreaId = areaId;
	}

	/// <summary>
	/// クエスト終了エリアID取得
	/// </summary>
	public static int GetQuestEndAreaId()
	{
		return _instance._questEndAreaId;
	}

	/// <summary>
	/// 開始ノベルデータアクセサ
	/// </summary>
	public static QuestNovelStatus GetStartNovel()
	{
		return Instance._startNovel;
	}

	/// <summary>
	/// 開始ノベルデータを削除
	/// </summary>
	public static void RemoveStartNovel()
	{
		// Clearing the novel and re-saving the continue file keeps a resumed session from showing
		// the same opening novel again.
		if (Instance._startNovel != null)
		{
			Instance._startNovel = null;
			Instance.SaveContinueData();
		}
	}

	/// <summary>
	/// 終了ノベルデータアクセサ
	/// </summary>
	public static QuestNovelStatus GetEndNovel()
	{
		return Instance._endNovel;
	}

	/// <summary>
	/// 終了ノベルデータを削除
	/// </summary>
	public static void RemoveEndNovel()
	{
		if (Instance._endNovel != null)
		{
			Instance._endNovel = null;
			Instance.SaveContinueData();
		}
	}

	/// <summary>
	/// Tipsアクセサ
	/// </summary>
	public static TipsOneInfo GetTips(GameDefine.TipsType type)
	{
		return Instance._GetTips(type);
	}

	/// <summary>
	/// TipsDailyからデータ選択
	/// </summary>
	public static int GetTipsHimeID()
	{
		return Instance._GetTipsHimeID();
	}

	/// <summary>
	/// 進化素材アクセサ
	/// </summary>
	public static EvolutionMaterialDataDto GetEvolutionInfo()
	{
		return Instance._evoDto;
	}

	/// <summary>
	/// 指定の進化素材アクセサ
	/// </summary>
	public static string GetEvolutionInfoMesg(int himeId)
	{
		return Instance._GetEvolutionInfoMesg(himeId);
	}

	//==========================================================
	// タスクを書く人はここらへんのグローバルパラメータを使用してください
	//==========================================================
	private enum GlobalVariablesKeys
	{
		BUILD_ID /*= 0 */,		//[ビルドID]
		FLOOR_SERIAL_NUMBER,	//[フロアシリアルNO]
	} // enum GlobalVariablesKeys

	/// <summary>
	/// キーを使って書き込み
	/// </summary>
	public static void AddGlobalVariables<T>(string key, T value)
	{
		// Creates the dictionary on first write. Writing an existing key overwrites its value.
		if (Instance.tmpVariables == null)
		{
			Instance.tmpVariables = new Dictionary<string, object>();
		}
		Instance.tmpVariables[key] = value;
	}

	/// <summary>
	/// キーを使って読み込み
	/// </summary>
	public static bool GetGlobalVariables<T>(string key, out T val)
	{
		object value = null;
		if (Instance.tmpVariables != null && Instance.tmpVariables.TryGetValue(key, out value))
		{
			// The stored object is cast to T, so reading a key with a different type than was
			// stored throws InvalidCastException.
			val = (T)value;
			return true;
		}
		val = default(T);
		return false;
	}

	/// <summary>
	/// グローバル共有変数削除
	/// </summary>
	public static void DeleteGlobalVariables(string key)
	{
		if (Instance.tmpVariables != null)
		{
			Instance.tmpVariables.Remove(key);
		}
	}

	/// <summary>
	/// グローバル共有変数削除
	/// </summary>
	public static void DeleteAllGlobalVariables()
	{
		// Sets the dictionary back to null, so the next AddGlobalVariables call creates a new one.
		if (Instance.tmpVariables != null)
		{
			Instance.tmpVariables.Clear();
			Instance.tmpVariables = null;
		}
	}

	/// <summary>
	/// 課金の購入アカウント連携が成功
	/// (１回課金は登録したデータを消して良さそうです)
	/// </summary>
	public static void PaymentPurchaseComp()
	{
		_instance._PaymentPurchaseComp();
	}

	/// <summary>
	/// ボーナスがないか探す
	/// </summary>
	public static InAppBonusDto GetNowInAppBonus()
	{
		return _instance._GetNowInAppBonus();
	}

	/// <summary>
	/// ガチャ交換状況更新
	/// </summary>
	public static void AddExchangeCount(PaymentPointDto dto)
	{
		_instance._AddExchangeCount(dto);
	}

	/// <summary>
	/// ユーザのコスト設定
	/// </summary>
	public static void ChangeCost(UserCostStatus cost)
	{
		// Applies the new cost values to the stored status without saving to disk.
		_instance._userInfo.baseStatus.cost.ChangeStatus(cost);
	}

	/// <summary>
	/// ユーザの現パーティ設定
	/// </summary>
	public static void SetDeck(int activeDeckId, List<UserDeckStatus> decks)
	{
		// Unlike the other setters here, this one saves the user data right away.
		_instance._userInfo.SetDeck(activeDeckId, decks);
		_instance.SaveUserData();
	}

	/// <summary>
	/// These setters change memory only; the values reach disk with the next SaveUserData or
	/// SaveLocalData.
	/// </summary>
	public static void SetMaxHimeCt(short count)
	{
		_instance._userInfo.baseStatus.maxHimeCt = count;
	}

	public static void SetMaxFollowCt(short count)
	{
		_instance._userInfo.baseStatus.maxFollowCt = count;
	}

	public static void SetFollowCt(short count)
	{
		_instance._localData.followCt = count;
	}

	/// <summary>
	/// アイテム受取り
	/// ※ 挨拶報酬以外で使わないでください（クライアントでダビングして利用されてしまう）
	/// </summary>
	public static void AddItem(ItemData item)
	{
		// Adds the item to user status in memory only; nothing is saved here.
		_instance._AddItem(item);
	}

	/// <summary>
	/// アイテム受取り
	/// ※ 挨拶報酬以外で使わないでください（クライアントでダビングして利用されてしまう）
	/// </summary>
	public static void AddItem(List<ItemData> items)
	{
		// Null entries are skipped by _AddItem, but a null list throws.
		foreach (var item in items)
		{
			_instance._AddItem(item);
		}
	}

	/// <summary>
	/// ログインボーナス処理
	/// </summary>
	public static void GetDailyLoginBonus(DailyLoginBonusDto bonus)
	{
		_instance._GetDailyLoginBonus(bonus);
	}

	/// <summary>
	/// 指定の次回クエスト以降情報を設定する
	/// </summary>
	public static void SetNextGuest(ulong openId, NextGuestDto nextGuest)
	{
		_instance._SetNextGuest(openId, nextGuest);
	}

	/// <summary>
	/// 指定の次回クエスト以降情報をフォローユーザー用として設定する
	/// </summary>
	public static void SetNextGuestFollowing(ulong openId, NextGuestDto nextGuest, double nowRealTime, IGuestHimeStatus targetHime)
	{
		_instance._SetNextGuestFollowing(openId, nextGuest, nowRealTime, targetHime);
	}

	//==================================================
	// プライベートメソッド
	//==================================================

	/// <summary>
	/// ユーザーデータをセットする
	/// </summary>
	private void SetNewDataToUserStatus(UserStatus status)
	{
		// The first load builds a new status from the given data; later loads call Set on the
		// existing object so outside references to it stay valid.
		if (_userInfo == null)
		{
			//初回
			_userInfo = new UserStatus(status);
		}
		else
		{
			//上書き
			_userInfo.Set(status);
		}

		// ゲーム用データベースに、ユーザデータベースを書き込む
		SetUserQuestStatusToMasterData();

		// パーティが設定されていない場合、編成画面を作成する
		bool nopart = false;
		// The deck check below needs the user's himes. It runs after quest status has been merged
		// into GameData.
		if(_userInfo.decks == null)
		{
			nopart = true;
		}
		// A missing deck list, an empty one, or a first deck of the wrong size is replaced through
		// CreateDecks and then refilled.
		if (_userInfo.decks == null || _userInfo.decks.Count == 0 || _userInfo.decks[0].orgIds.Length != GameDefine.USER_DECK_SIZE)
		{
			// 現在は全て0を入れる
			_userInfo.CreateDecks();
			nopart = true;
		}
		else
		{
			// Any empty slot (id 0 or below) in the first deck also triggers the refill below.
			for (int i = 0; i < GameDefine.USER_DECK_SIZE; i++)
			{
				if (_userInfo.decks[0].orgIds[i] <= 0)
				{
					nopart = true;
					break;
				}
			}
		}
		// The refill uses the first USER_DECK_SIZE himes in list order and pads the rest with 0.
		// Example: with a deck size of 3 and two himes, the deck becomes [first, second, 0] and
		// the active deck becomes 0.
		if (nopart)
		{
			// 現在は先頭から入れる
			_userInfo.activeDeckId = 0;
			int count = GameDefine.USER_DECK_SIZE;
			for (int i = 0; i < count; i++)
			{
				_userInfo.decks[0].orgIds[i] = (i < _userInfo.himeList.Count) ? _userInfo.himeList[i].orgId : 0;
			}
		}

		// A missing achievement object is created empty. Otherwise each stored album entry is
		// copied into GameData's album so the album tracks owned himes.
		if (_userInfo.achievement == null)
		{
			_userInfo.achievement = new AchievementData();
		}
		else if(_userInfo.achievement.hime != null && GetGameData() != null && GetGameData().himeAlbum != null)
		{
			foreach (var one in _userInfo.achievement.hime)
			{
				GetGameData().ChangeHimeAlbum(one);
			}
		}
	}

	/// <summary>
	/// チュートリアル状態を調べる
	/// </summary>
	GameDefine.TutorialState GetNowTutorialState()
	{
		//既にチュートリアルを受けている場合は対象外
		if (TutorialManager.GetTutorialState() != GameDefine.TutorialState.TUTORIAL_NONE)
		{
			// A tutorial state that is already set is kept; the steps below only infer a state for
			// a user whose state is still TUTORIAL_NONE.
			return TutorialManager.GetTutorialState();
		}
		// The user must have every stage of area 1 cleared, then at least two himes, then every
		// stage of area 3 cleared. The first step missing decides the state.
		var qst = _userInfo.GetUserQuestAreaByID(1);
		if (qst == null || !qst.IsAllClear())
		{
			return GameDefine.TutorialState.TUTORIAL_NONE;
		}
		if (_userInfo.himeList.Count < 2)
		{
			return GameDefine.TutorialState.TUTORIAL_GACHA;
		}
		qst = _userInfo.GetUserQuestAreaByID(3);
		if (qst == null || !qst.IsAllClear())
		{
			return GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2;
		}
		return GameDefine.TutorialState.TUTORIAL_COMP;
	}

	/// <summary>
	/// クエスト結果セット
	/// </summary>
	public void _SetQuestResultData(GameDefine.QuestResult questResult, QuestResultDataDto questResultData)
	{
		// クエストの一時データ
		this._questStatus.questResult = questResult;

		// エリアIDとステージID
		int areaId = this._questBaseAreaStage.areaId;
		// Both _questStatus and _questBaseAreaStage come from SetQuestData or LoadContinueData and
		// are used without null checks, so a quest must be active.
		int stageId = this._questBaseAreaStage.stageId;

		// 保存用ステージステータス
		GameDefine.QuestBaseState stageState
			= (questResult == GameDefine.QuestResult.GAME_CLEAR) ? GameDefine.QuestBaseState.CLEAR : GameDefine.QuestBaseState.ENTER;

		// ユーザーのクエストエリアステータス
		UserQuestAreaStatus userQuestArea = this._userInfo.GetUserQuestAreaByID(areaId);
		// A first visit to the area creates the area record, with this stage already in the result
		// state.
		if (userQuestArea == null)
		{
			// だれでも追加
			List<UserQuestStageStatus> stages = new List<UserQuestStageStatus>();
			stages.Add(new UserQuestStageStatus(stageId, stageState, 0, 0));
			userQuestArea = new UserQuestAreaStatus(areaId, stages);
			this._userInfo.userQuest.Add(userQuestArea);
		}

		// 今回のステージをユーザデータに保存
		UserQuestStageStatus userQuestStage;
		// A stage missing from an existing area record is added in the result state with rank and
		// score defaults.
		userQuestStage = userQuestArea.StageOne(stageId);
		if (userQuestStage == null)
		{
			userQuestStage = userQuestArea.AddStageOne(stageId, stageState, 0);
		}

		// クリア後に、未クリアに戻らないように
		DebugMsg("buildCount - " + userQuestArea.stage.Count + ", stge - " + stageId);
		// A stage already at CLEAR stays CLEAR. Otherwise it takes the new state, so a failed
		// attempt sets it to ENTER.
		if (userQuestStage.questState != GameDefine.QuestBaseState.CLEAR)
		{
			// クリアに訂正
			userQuestStage.questState = stageState;
		}
		if (questResult == GameDefine.QuestResult.GAME_CLEAR)
		{
			// 最終クリア時刻登録
			userQuestStage.lastClearDate = questResultData.lastClearDate;
		}

		// 王冠獲得とハイランク更新
		bool isCrownFirstGet = false;
		// Ranks are compared through their integer mapping and only a strictly better rank is
		// stored. The crown flag is set only when the stage first reaches S.
		if (GameDefine.IntWithQuestStageHighRankType(userQuestStage.highRank) < GameDefine.IntWithQuestStageHighRankType(questResultData.rank))
		{
			if (GameDefine.QuestStageHighRankTypeWithString(userQuestStage.highRank) != GameDefine.QuestStageHighRankType.S
				&& GameDefine.QuestStageHighRankTypeWithString(questResultData.rank) == GameDefine.QuestStageHighRankType.S)
			{
				isCrownFirstGet = true;
			}
			userQuestStage.highRank = questResultData.rank;
		}


		// ハイスコア更新
		bool isScoreUpdate = false;
		// The score must be strictly higher; an equal score neither updates nor sets
		// isScoreUpdate.
		if (userQuestStage.highScore < questResultData.score)
		{
			isScoreUpdate = true;
			userQuestStage.highScore = questResultData.score;
		}

		// ユーザーのクエストステージを拡張
		bool isNewOpen = false;
		// Three cases follow: the target area is new to the user, the stage exists but is locked,
		// or the stage is new in a known area. Each marks isNewOpen; an already open stage does
		// not.
		if (questResultData.openStage != null)
		{
			UserQuestAreaStatus openUserArea;
			if (questResultData.openStage.areaId == areaId)
			{
				// 同クエストエリア内での次ステージオープンの場合、再検索をしない
				openUserArea = userQuestArea;
			}
			else
			{
				openUserArea = this._userInfo.GetUserQuestAreaByID(questResultData.openStage.areaId);
			}

			if (openUserArea == null)
			{
				// まだ開放されていないクエストエリアだった場合
				List<UserQuestStageStatus> stages = new List<UserQuestStageStatus>();
				stages.Add(new UserQuestStageStatus(questResultData.openStage.stageId, GameDefine.QuestBaseState.OPEN, 0, 0));
				this._userInfo.userQuest.Add(
					new UserQuestAreaStatus(questResultData.openStage.areaId, stages)
				);
				isNewOpen = true;

				// ここにオープン通知要素
				// 通常クエストかつチュートリアル終了後の場合
				QuestAreaInfo openAreaInfo = GetGameData().GetQuestInformation(areaId);
				if (openAreaInfo != null
					&& openAreaInfo.questType == GameDefine.QuestType.NORMAL
					&& TutorialManager.IsTutorialEnd)
				{
					// A new area sets both new-area and new-stage-block flags. The two cases below
					// set only the stage-block flag.
					HoldLastClearedInfo(areaId, stageId, questResultData.openStage.areaId, questResultData.openStage.stageId, true, true);
				}
			}
			else
			{
				UserQuestStageStatus findStage = openUserArea.StageOne(questResultData.openStage.stageId);

				if (findStage != null)
				{
					// ステータスが NONE or LOCK or LV_LOCK の場合
					if (findStage.questState == GameDefine.QuestBaseState.NONE
							|| findStage.questState == GameDefine.QuestBaseState.LOCK
							|| findStage.questState == GameDefine.QuestBaseState.LV_LOCK
							)
					{
						// Only NONE, LOCK and LV_LOCK stages flip to OPEN. An OPEN or CLEAR stage
						// is left alone and sends no notice.
						findStage.questState = GameDefine.QuestBaseState.OPEN;
						isNewOpen = true;

						// ここにオープン通知要素
						// 通常クエストかつチュートリアル終了後の場合
						QuestAreaInfo openAreaInfo = GetGameData().GetQuestInformation(areaId);
						if (openAreaInfo != null
							&& openAreaInfo.questType == GameDefine.QuestType.NORMAL
							&& TutorialManager.IsTutorialEnd)
						{
							HoldLastClearedInfo(areaId, stageId, questResultData.openStage.areaId, questResultData.openStage.stageId, false, true);
						}
					}
				}
				else
				{
					openUserArea.AddStageOne(
						questResultData.openStage.stageId, GameDefine.QuestBaseState.OPEN, 0
					);
					isNewOpen = true;

					// ここにオープン通知要素
					// 通常クエストかつチュートリアル終了後の場合
					QuestAreaInfo openAreaInfo = GetGameData().GetQuestInformation(areaId);
					if (openAreaInfo != null
						&& openAreaInfo.questType == GameDefine.QuestType.NORMAL
						&& TutorialManager.IsTutorialEnd)
					{
						HoldLastClearedInfo(areaId, stageId, questResultData.openStage.areaId, questResultData.openStage.stageId, false, true);
					}
				}
			}
		}

		// 次をサーバから受け取るまでのローカルデータの作成
		if (questResult == GameDefine.QuestResult.GAME_CLEAR || questResultData.league != null)
		{
			// Result data is built only on a clear or when the server returned a league result.
			// Any other outcome deletes the continue file instead.
			QuestResultStatus qrs = new QuestResultStatus();

			qrs = new QuestResultStatus();
			qrs.exp = this._questStatus.GetReward().exp;
			qrs.gameMoney = this._questStatus.GetReward().gameMoney;
			qrs.rank = questResultData.rank;
			qrs.score = questResultData.score;
			qrs.isCrownFirstGet = isCrownFirstGet;
			qrs.isScoreUpdate = isScoreUpdate;
			qrs.updatedUserMissions = questResultData.missionHistory;
			qrs.bossClearBonus = questResultData.bossClearBonus;
			qrs.appReview = questResultData.appReview;
			// 途中報酬アイテムはGetReward().getItemから読むので、
			// このIF以降で追加しないように注意。

			// ボスクリアボーナスの受け取り
			if (questResultData.bossClearBonus != null)
			{
				// A hime bonus is added as a hime. Any other bonus is added as an item count, and
				// only while user status exists.
				if (questResultData.bossClearBonus.itemType == GameDefine.ItemType.HIME && questResultData.bossClearBonus.hime != null)
				{
					_AddHime(questResultData.bossClearBonus.hime);
				}
				else if (this._userInfo != null)
				{
					this._userInfo.AddItem(questResultData.bossClearBonus.itemType, questResultData.bossClearBonus.number);
				}
			}

			qrs.ranking = null;
			qrs.tower = null;

			// Tower results overwrite the event's score and item counts with the totals from the
			// result; they do not add to the old values.
			if (questResultData.towerEventResult != null)
			{
				// リザルト演出
				// キャンペーンの場合タワーのデイリーデータからpointIncentivesを引っ張ってくる
				QuestTowerAreaInfoDto towerDto = null;
				if (_dailyDto != null && _dailyDto.questAreaTower != null)
				{
					towerDto = _dailyDto.questAreaTower.Find((QuestTowerAreaInfoDto obj) =>
					{
						return obj.id == areaId;
					});
				}

				qrs.tower = new TowerQuestResultStatus(questResultData.towerEventResult, _questStatus.log, towerDto != null ? towerDto.pointIncentive : null);

				if (towerDto != null)
				{
					this._userInfo.SetItem(GameDefine.ItemType.TOWER_SCORE, qrs.tower.GetTotalPoint(), towerDto.towerId, GameDefine.EventType.TOWER);
					this._userInfo.SetItem(GameDefine.ItemType.TOWER_ITEM, qrs.tower.GetTotalTowerItemCount(), towerDto.towerId, GameDefine.EventType.TOWER);
				}
				// アイテム報酬レターへ。

				if (qrs.tower.getIncentive != null)
				{
					// Incentives reach the player's mailbox on the server, so the cached post list
					// is dropped to force a refetch.
					CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
				}

			}
			else if (questResultData.rankingEventResult != null)
			{
				// リザルト演出
				// ランキングの場合ランキングのデイリーデータからpointIncentivesを引っ張ってくる
				QuestRankingAreaInfoDto rankingDto = null;
				if (_dailyDto != null && _dailyDto.questAreaRanking != null)
				{
					rankingDto = _dailyDto.questAreaRanking.Find((QuestRankingAreaInfoDto obj) =>
					{
						return obj.id == areaId;
					});
				}

				qrs.ranking = new RankingQuestResultStatus(questResultData.rankingEventResult, _questStatus.log, rankingDto != null ? rankingDto.pointIncentive : null);

				if (qrs.ranking.getIncentive != null)
				{
					CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
				}

				// Stores the returned own ranking, which also records the player's rank in
				// PlayerPrefs. The area's ranking id is then written into the stored data.
				if (questResultData.rankingEventResult.selfRanking != null)
				{
					// サーバより戻ってきた場合はこちら
					SetRankingSelf(questResultData.rankingEventResult.selfRanking);

					if (rankingDto != null)
					{
						_rankingSelfDto.rankingId = rankingDto.rankingId;
					}
				}
			}

			// レアアイテムの追加
			qrs.rewardHime = questResultData.rewardHime;
			RewardHimeStatus reHime;
			// rewardHime is iterated without a null check. isNew is computed before _AddHime
			// because _AddHime marks the hime GET in the album, which would make every reward look
			// old.
			foreach (var rh in qrs.rewardHime)
			{
				reHime = rh;
				reHime.isNew = !(_userInfo.achievement.GetHimeAlbumType(reHime.hime.GetId()) == GameDefine.HimeAlbumType.GET);
				_AddHime(reHime.hime);

				// 進化時視覚情報の付与
				var item = this._questStatus.GetReward().getItem.Find((ItemData obj) => { return obj.itemKey == reHime.key; });
				if (item != null)
				{
					reHime.visual = item.visual;
				}
			}

			// 新規開放ステージ
			qrs.openStage = (isNewOpen) ? questResultData.openStage : null;

			// 現在のデータのコピー作成・・クエスト実行後の現状のデータから後で差分を引くため
			qrs.preUserBase = new UserBaseStatus(_userInfo.baseStatus);
			// Snapshots of base status and party himes are taken before the server values are
			// applied below, so the result screen can show the difference.
			qrs.preLoveUpHime = new List<UserHimeStatus>();
			List<IUserHimeStatus> partyHimes = _userInfo.GetPartyHime();
			if (partyHimes != null)
			{
				foreach (IUserHimeStatus e in partyHimes)
				{
					qrs.preLoveUpHime.Add(new UserHimeStatus(e));
				}
			}

			// Only party himes whose love or loveMax changed are updated. A hime missing from the
			// user's list is logged and skipped.
			if (questResultData.loveUpHime != null)
			{
				foreach (UserHimeStatus e in questResultData.loveUpHime)
				{
					IUserHimeStatus status = _userInfo.GetHimeStatus(e.orgId);
					if (status == null)
					{
						DebugMsgError("loveUp Hime Nothing! - " + e.orgId);
					}
					else if (status.status.love != e.status.love || status.status.loveMax != e.status.loveMax)
					{
						status.ChangeStatus(e);
					}
				}
			}

			// ドロップカウント更新
			int battleMax = _questStatus.stage.battle.Count;
			// The drop counter goes up only when the last battle's boss was defeated and its
			// treasure is a hime.
			TempBattlePlaceStatus tempBoss = (battleMax > 0) ? _questStatus.stage.battle[battleMax - 1].boss : null;
			if (tempBoss != null
				&& tempBoss.IsDefeat()
				&& tempBoss.treasure != null
				&& tempBoss.treasure.type == GameDefine.ItemType.HIME)
			{
				userQuestStage.dropCt++;
			}

			// リザルトデータのセット
			this._questResult = qrs;

			////////////////////////////////// クエスト再開用
			this._saveQuestStatus = new TempQuestStatus(this._questStatus);
		}
		else
		{
			// クリアしなかった場合のコンティニューファイル削除
			RemoveContinueData();
		}

		// ユーザーデータの更新
		if (questResultData.userBase != null)
		{
			//レベルアップした時にレベル制限エリアを開放する
			if (questResultData.userBase.level != this._userInfo.baseStatus.level && GetGameData() != null && GetGameData().GetQuestInformations() != null)
			{
				// Runs before baseStatus.ChangeStatus, while the old level is still there to
				// compare. Example: going from level 9 to 10 opens each LV_LOCK area with
				// conditions 10 or less that the user lacks, with its first stage OPEN.
				Debug.Log("Level up!!");
				foreach (var area in GetGameData().GetQuestInformations())
				{
					//主にチュートリアルに制限されているエリア探索
					if (area.stage != null && area.questBaseState == GameDefine.QuestBaseState.LV_LOCK && questResultData.userBase.level >= area.conditions)
					{
						//見つかった制限エリアのIDを参照して既に出現しているのか調べる
						UserQuestAreaStatus target = _userInfo.userQuest.Find((UserQuestAreaStatus obj) => { return obj.id == area.id; });
						if (target != null)
						{
							continue;
						}
						//ユーザーデータに含まれていないのでその場で作成して追加
						List<UserQuestStageStatus> stages = new List<UserQuestStageStatus>();
						stages.Add(new UserQuestStageStatus(area.stage[0].id, GameDefine.QuestBaseState.OPEN, 0, 0));
						_userInfo.userQuest.Add(new UserQuestAreaStatus(area.id, stages));
					}
				}
			}

			// Applied after the level-lock loop, because that loop compares the server level
			// against the old stored level.
			this._userInfo.baseStatus.ChangeStatus(questResultData.userBase);
		}

		// 挨拶履歴の更新
		if (questResultData.missionHistory != null && questResultData.missionHistory.Count > 0 && _userInfo != null)
		{
			// Same merge as AddMissionHistoryList: new ids are appended, existing ids take the new
			// status and stateValue.
			UserMissionHistory history;
			foreach (UserMissionHistory one in questResultData.missionHistory)
			{
				history = one;
				UserMissionHistory target = _userInfo.missionHistory.Find((UserMissionHistory obj) => { return obj.id == history.id; });
				if (target == null)
				{
					_userInfo.missionHistory.Add(new UserMissionHistory(history));
				}
				else
				{
					target.stateValue = history.stateValue;
					target.status = history.status;
				}
			}
		}

		// リーグ
		if (questResultData.league != null)
		{
			LeagueResult = questResultData.league;

			// The previous rank and required points are kept before overwriting, and
			// totalLeaguePoint grows by this result's points.
			UserLeagueDto league = GetUserStatus().league;
			league.lastLeagueRankId = league.leagueRankId;
			league.lastNecessaryLeaguePoint = league.necessaryLeaguePoint;
			league.totalLeaguePoint += LeagueResult.leaguePoint;
			league.necessaryLeaguePoint = LeagueResult.necessaryLeaguePoint;
			league.leagueCost = LeagueResult.leagueCost;
			foreach(var item in LeagueResult.leagueItems)
			{
				// League items are granted through the static AddItem, which needs _instance.
				AddItem(item);
			}
			if (LeagueResult.userLeagueRankUpStatus != null)
			{
				league.leagueRankId = LeagueResult.userLeagueRankUpStatus.leagueRankId;
			}

			if (LeagueResult.eventResult != null)
			{
				// The event item is set to the event's total points, replacing the old amount
				// instead of adding to it.
				GetUserStatus().SetItem(GameDefine.ItemType.LEAGUE_EVENT_ITEM, LeagueResult.eventResult.totalLeagueEventPoint);

				if(LeagueResult.eventResult.neighborhood != null)
				{
					LeagueEventRankingSelfData = LeagueResult.eventResult.neighborhood;
				}

	            if (LeagueResult.eventResult.incentives != null && LeagueResult.eventResult.incentives.Count > 0)
	            {
		            CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
	            }
			}
		}

		// Both files are written whatever the outcome. SaveContinueData writes nothing when the
		// continue data was removed above.
		SaveUserData();
		SaveContinueData();
	}

	/// <summary>
	/// ゲーム内金設定
	/// </summary>
	private void _SetGameMoney(int gameMoney)
	{
		// Money setters change memory only. Callers save the change through SaveUserStatus or a
		// later quest save.
		this._userInfo.baseStatus.gameMoney = gameMoney;
	}

	/// <summary>
	/// ゲーム内金加算
	/// </summary>
	private void _AddGameMoney(int gameMoney)
	{
		this._userInfo.baseStatus.gameMoney += gameMoney;
	}

	/// <summary>
	/// 月の小匣数加算
	/// </summary>
	private void _AddRealMoney(int realMoney)
	{
		this._userInfo.realMoney += realMoney;
	}

	/// <summary>
	/// 月の小匣数設定
	/// </summary>
	private void _SetRealMoney(int realMoney)
	{
		// 小匣は0未満になってはならない
		if (realMoney < 0)
		{
			// A negative value is ignored and the old amount stays.
			return;
		}
		this._userInfo.realMoney = realMoney;
	}

	/// <summary>
	/// ポイント設定
	/// </summary>
	private void _SetPoint(int point)
	{
		this._userInfo.baseStatus.point = point;
	}

	/// <summary>
	/// 連続ログイン日数設定
	/// </summary>
	private void _SetContinueLoginDays(int days)
	{
		this._userInfo.baseStatus.continueLoginDays = days;
	}

	/// <summary>
	/// ガチャ履歴を追加する
	/// </summary>
	public void _AddSheetGachaHistory(UserSheetGachaHistory addHistory)
	{
		// Merges one sheet's squares into the stored history. Example: stored [1,2] plus incoming
		// [2,3] becomes [1,2,3]. A null or empty square list does nothing.
		if(addHistory == null || addHistory.squareId == null || addHistory.squareId.Count == 0)
		{
			return;
		}

		Debug.Log("<color=yellow>AddSheetGachaHistory sheedID : " + addHistory.sheetId + "</color>");

		if (this._userInfo.sheetGachaHistory == null)
		{
			this._userInfo.sheetGachaHistory = new List<UserSheetGachaHistory>();
		}

		// History entries are keyed by sheetId, and a new entry is created for a sheet not yet
		// seen.
		UserSheetGachaHistory target = this._userInfo.sheetGachaHistory.Find(history => { return history.sheetId == addHistory.sheetId; });

		if (target == null)
		{
			target = new UserSheetGachaHistory();
			target.sheetId = addHistory.sheetId;
			this._userInfo.sheetGachaHistory.Add(target);
		}

		if(target.squareId == null)
		{
			target.squareId = new List<int>();
		}
		//保存済みでないIDの場合は追加
		foreach (int oneSquareId in addHistory.squareId)
		{
            int addSquareId = oneSquareId;
		    // FindAll builds a list just to test membership; a square is appended only if it is
		    // not already stored.
		    if (target.squareId.FindAll(squareId => { return squareId == addSquareId; }).Count == 0)
		    {
		        target.squareId.Add(addSquareId);
		    }
		}
	}
	/// <summary>
	/// 姫情報の追加処理
	/// </summary>
	/// <param name="addHime"></param>
	private void _AddHime(UserHimeStatus addHime)
	{
		if (addHime == null)
		{
			return;
		}

		if (this._userInfo.himeList == null)
		{
			this._userInfo.himeList = new List<UserHimeStatus>();
		}
        // Appends without checking for duplicates, then records the hime as GET in both the saved
        // achievement and GameData's album. achievement must not be null.
        this._userInfo.himeList.Add(addHime);

        AlbumHimeOneData addAlbumHimeOneData = new AlbumHimeOneData(addHime.GetId(), GameDefine.HimeAlbumType.GET);
        this._userInfo.achievement.AddHimeAchieve(addAlbumHimeOneData);
        GetGameData().ChangeHimeAlbum(addAlbumHimeOneData);
    }

	/// <summary>
	/// 姫情報の追加処理
	/// </summary>
	/// <param name="addHime"></param>
	public void _AddHime(List<UserHimeStatus> addHime)
	{
		if(addHime == null)
		{
			return;
		}

		if (this._userInfo.himeList == null)
		{
			this._userInfo.himeList = new List<UserHimeStatus>();
		}

		// Adds the whole list first, then records an album entry for each hime.
		this._userInfo.himeList.AddRange(addHime);

		foreach(UserHimeStatus himeStatus in addHime)
		{
			AlbumHimeOneData addAlbumHimeOneData = new AlbumHimeOneData(himeStatus.GetId(), GameDefine.HimeAlbumType.GET);
			this._userInfo.achievement.AddHimeAchieve(addAlbumHimeOneData);
			GetGameData().ChangeHimeAlbum(addAlbumHimeOneData);
		}
	}

	/// <summary>
	/// 姫情報の削除処理
	/// </summary>
	/// <param name="removeList"></param>
	public void _RemoveHime(List<int> removeList)
	{
		UserHimeStatus target;
		foreach(int no in removeList)
		{
			// Removes only the first hime with each orgId; ids not found are ignored.
			target = this._userInfo.himeList.Find((UserHimeStatus obj) => { return obj.orgId == no; });
			if(target != null)
			{
				this._userInfo.himeList.Remove(target);
			}
		}
	}

	/// <summary>
	/// 姫情報の変更処理
	/// </summary>
	/// <param name="changeHime"></param>
	public void _ChangeHime(List<UserHimeStatus> changeHime, bool changeId)
	{
		UserHimeStatus target;
		foreach (UserHimeStatus changeOne in changeHime)
		{
			// changeId records the incoming id as owned before the stored status is replaced, so
			// an evolved hime's new id shows in the album.
			target = this._userInfo.himeList.Find((UserHimeStatus obj) => { return obj.orgId == changeOne.orgId; });
			if (target != null)
			{
				if (changeId)
				{
					AlbumHimeOneData addAlbumHimeOneData = new AlbumHimeOneData(changeOne.GetId(), GameDefine.HimeAlbumType.GET);
					this._userInfo.achievement.AddHimeAchieve(addAlbumHimeOneData);
					GetGameData().ChangeHimeAlbum(addAlbumHimeOneData);
				}

				target.ChangeStatus(changeOne);
			}
		}
	}

	/// <summary>
	/// お気に入り姫情報設定処理
	/// </summary>
	public void _SetFavHime(List<int> inOrgIds, List<int> outOrgIds)
	{
		// The out list runs first and the in list second, so an id in both lists ends up as a
		// favorite. An orgId the user does not own throws.
		foreach (int no in outOrgIds)
		{
			this._userInfo.GetHimeStatus(no).SetFav(false);
		}

		foreach (int no in inOrgIds)
		{
			this._userInfo.GetHimeStatus(no).SetFav(true);
		}
	}

	/// <summary>
	/// アイテムを追加する
	/// </summary>
	public void _AddItem(ItemData item)
	{
		if (item == null) { return; }

		// A null item is ignored, so the list overload can pass through mixed entries.
		this._userInfo.AddItem(item.type, item.num, item.id);
	}

	/// <summary>
	/// ログインボーナス処理
	/// </summary>
	public void _GetDailyLoginBonus(DailyLoginBonusDto bonus)
	{
		if (bonus == null) { return; }

		// The bonus point value replaces the current points instead of adding to them.
		_SetPoint(bonus.point);

		this._userInfo.baseStatus.lastBonusDay = bonus.lastBonusDay;

		// 姫が降ってきたら t( ´ω` t )翌々日用の姫
		if (bonus.giftHime != null)
		{
			_AddHime(bonus.giftHime);
		}
		// 通常のログインボーナスは翌日分
		else if(bonus.loginBonus != null)
		{
			// 前日分のログインボーナスならそのまま姫が降ってくるので問題ありません
			var loginBonus = bonus.loginBonus.Find((LoginBonusInfo obj) => { return obj.day == bonus.bonusDay; });
			if(loginBonus != null)
			{
				_AddItem(loginBonus.giftItem);
			}
		}
	}

	/// <summary>
	/// 指定の次回クエスト以降情報を設定する
	/// </summary>
	public void _SetNextGuest(ulong openId, NextGuestDto nextGuest, bool aliveReset = false)
	{
		// Updates the guest in the cached guest list and in the cached friends list, whichever
		// caches exist. aliveReset also zeroes the guest's aliveTime.
		GuestHimeListDto item = (GuestHimeListDto)CacheManager.Instance.Get(CacheManager.CacheKey.GUEST);
		if (item != null)
		{
			GuestHimeStatus guest = item.guests.Find((GuestHimeStatus obj) => { return obj.openId == openId; });
			if (guest != null)
			{
				guest.SetNext(nextGuest);
				if (aliveReset)
				{
					guest.aliveTime = 0;
				}
			}
		}

		FriendsStatus friends = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);
		if (friends != null)
		{
			friends.SetNext(openId, nextGuest, aliveReset);
		}
	}

	/// <summary>
	/// 指定の次回クエスト以降情報をフォローユーザー用として設定する
	/// </summary>
	public void _SetNextGuestFollowing(ulong openId, NextGuestDto nextGuest, double nowRealTime, IGuestHimeStatus targetHime)
	{
		// The guest is first removed from the guest cache so the same player is not offered as
		// both guest and friend.
		GuestCacheRemove(openId);

		FriendsStatus item = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);
		if (item != null)
		{
			// A target not yet in the friends cache is added with the next-guest data; otherwise
			// the existing entry is updated.
			if (targetHime != null && item.GetFriend(targetHime.openId) == null)
			{
				item.AddFriend(targetHime, nextGuest, nowRealTime);
			}
			else
			{
				item.SetNext(openId, nextGuest, nowRealTime);
			}
		}
	}

	private void GuestCacheRemove(ulong openId)
	{
		GuestHimeListDto item = (GuestHimeListDto)CacheManager.Instance.Get(CacheManager.CacheKey.GUEST);
		if (item != null && item.guests != null)
		{
			GuestHimeStatus guest = item.guests.Find((GuestHimeStatus obj) => { return obj.openId == openId; });
			if (guest != null)
			{
				// Guests ten or more levels above the player go into the OVERGUESTLV cache list,
				// stored with a lifetime argument of 3600. Example: at level 20, a guest at level
				// 30 is recorded and a guest at 29 is not.
				if (guest.userLevel >= GetUserStatus().baseStatus.level + 10)
				{
					// 自分より10レベル以上の相手は一定時間１度会ったことにする
					List<ulong> ols = CacheManager.Instance.Get(CacheManager.CacheKey.OVERGUESTLV) as List<ulong>;
					if (ols == null)
					{
						ols = new List<ulong>();
					}
					ols.Add(openId);
					CacheManager.Instance.Add(CacheManager.CacheKey.OVERGUESTLV, ols, 3600);
					Debug.LogError("DateTime : " + ols.Count);
				}

				item.guests.Remove(guest);
			}
		}
	}

	/// <summary>
	/// ゲームマスターデータの設定
	/// </summary>
	public void SetGameMasterData()
	{
		// ゲームマスターデータがないとリターン
		if (this._masterDto == null || GetGameData() == null)
		{
			// Needs master data and GameData. Without them the tables are not rebuilt and the
			// existing ones stay.
			Debug.LogWarning("!!! SetGameMasterData - Data Nothing !!!");
			return;
		}

		// The room-object table is sized for enemies and battle objects together, because both are
		// pushed into it.
		int questEnemyCount = (this._masterDto.enemy == null) ? 0 : this._masterDto.enemy.Count;
		if (this._masterDto.battleObj != null)
		{
			questEnemyCount += this._masterDto.battleObj.Count;
		}
		
		if (this._masterDto.enemy != null)
		{
			DebugMsg("SetGameMasterData - _masterDto.enemy.Count : " + this._masterDto.enemy.Count);
		}
		if (this._masterDto.battleObj != null)
		{
			DebugMsg("SetGameMasterData - _masterDto.battleObj.Count : " + this._masterDto.battleObj.Count);
		}
		int questStageCount = (this._masterDto.questArea != null) ? this._masterDto.questArea.Count : 0;
		GetGameData().QuestDataBaseInitialize(questEnemyCount, questStageCount);

		// 敵キャラの作成
		if (this._masterDto.enemy != null)
		{
			foreach (EnemyInfoDto one in this._masterDto.enemy)
			{
				// 敵タイプの付与
				one.battleObjType = GameDefine.BattleObjType.MONSTER;
				EnemyInfo objOne = new EnemyInfo(one.id, one.name);
				GetGameData().PushRoomObjInfo(objOne);
			}
		}

		// バトルオブジェクトの作成
		if (this._masterDto.battleObj != null)
		{
			foreach (BattleObjectInfo one in this._masterDto.battleObj)
			{
				BattleObjectInfo objOne = new BattleObjectInfo(one.battleObjType, one.id, one.name);
				GetGameData().PushRoomObjInfo(objOne);
			}
		}


		if (this._masterDto.questArea != null && this._masterDto.questStage != null)
		{
			// Sorting by order before pushing keeps GameData's area list and each area's stage
			// list in display order.
			this._masterDto.questArea.Sort((area1, area2) => area1.order - area2.order);
			this._masterDto.questStage.Sort((stage1, stage2) => stage1.order - stage2.order);

			//リストを展開してエリアを作る
			foreach (QuestAreaInfoDto one in this._masterDto.questArea)
			{
				QuestAreaInfo quest = new QuestAreaInfo(one);
				GetGameData().PushQuestInfo(quest);
			}

			//エリアに対してマスターデータからステージを追加する
			if (this._masterDto.questStage != null)
			{
				foreach (QuestStageInfoDto one in this._masterDto.questStage)
				{
					// Each stage is matched against every area by areaId. A stage whose area is
					// not in master data is dropped.
					foreach (QuestAreaInfo area in GetGameData().GetQuestInformations())
					{
						if (area.id == one.areaId)
						{
							QuestStageInfo stage = new QuestStageInfo(one.id, one.name, one.cost, one.mapId, one.battleCt, one.type, one.novel);
							area.StageAdd(stage);
						}
					}
				}
			}

			// Newly pushed areas have no user records yet, so the unlock rules are applied again.
			SetUserQuestStatusToMasterData();
		}
		if (this._masterDto.hime != null)
		{
			// Himes are pushed in id order. Each album entry starts as NONE and takes the user's
			// recorded type if there is one; this reads _userInfo, so user status must be loaded
			// when master hime data exists.
			this._masterDto.hime.Sort((UH.HimeInfo x, UH.HimeInfo y) => { return x.id - y.id; });
			GetGameData().HimeDataBaseInitialize(this._masterDto.hime.Count);
			foreach (var one in this._masterDto.hime)
			{
				HimeInfo himeInfo = new HimeInfo(one);
				GetGameData().PushHimeInfo(himeInfo);

				AlbumHimeOneData addHimeAlbumData = new AlbumHimeOneData(one.id, GameDefine.HimeAlbumType.NONE);
				AlbumHimeOneData albumHimeOneData = (this._userInfo.achievement != null && this._userInfo.achievement.hime != null) ? this._userInfo.achievement.hime.Find((AlbumHimeOneData obj) => { return obj.id == addHimeAlbumData.id; }) : null;
				if (albumHimeOneData != null)
				{
					addHimeAlbumData.type = albumHimeOneData.type;
				}
				
				GetGameData().AddHimeAlbum(addHimeAlbumData);
			}
		}

	}

	/// <summary>
	/// マスターデータを更新
	/// </summary>
	/// <param name="masterData"></param>
	/// <returns>
	/// 姫情報の更新が走ったか
	/// </returns>
	public bool SetMasterData(ulong logVer, MasterDataDto masterData)
	{
		// The first call takes the whole object. Later calls merge only the sections that are
		// present. The return value tells whether a hime-related section changed.
		bool updateHime = false;

		if (masterData == null)
		{
			DebugMsg("MasterData dto Nothing!");
			return false;
		}

		// データの入れ替え
		if (this._masterDto == null)
		{
			this._masterDto = masterData;
		}
		else
		{
			// The same version is skipped only when logVer is non-zero; a logVer of 0 forces the
			// merge.
			if (masterData.ver == this._masterDto.ver && logVer != 0)
			{
				return false;
			}
			this._masterDto.ver = masterData.ver;

			// Sections that set updateHime are hime, questArea, questStage, item and
			// normalMission. The other sections are merged silently.
			if (masterData.hime != null)
			{
				this._masterDto.hime = masterData.hime;
				updateHime = true;
			}
			if (masterData.realMoneyShopItem != null)
			{
				this._masterDto.realMoneyShopItem = masterData.realMoneyShopItem;
			}
			if (masterData.enemy != null)
			{
				this._masterDto.enemy = masterData.enemy;
			}
			if (masterData.battleObj != null)
			{
				this._masterDto.battleObj = masterData.battleObj;
			}
			if (masterData.monsterSkill != null)
			{
				this._masterDto.monsterSkill = masterData.monsterSkill;
			}
			if (masterData.questArea != null)
			{
				this._masterDto.questArea = masterData.questArea;
				updateHime = true;
			}
			if (masterData.questStage != null)
			{
				this._masterDto.questStage = masterData.questStage;
				updateHime = true;
			}
			if (masterData.item != null)
			{
				this._masterDto.item = masterData.item;
				updateHime = true;
			}
			if (masterData.shop != null)
			{
				this._masterDto.shop = masterData.shop;
			}
			if (masterData.normalMission != null)
			{
				this._masterDto.normalMission = masterData.normalMission;
				updateHime = true;
			}
			if (masterData.battleScoreMasterData != null)
			{
				this._masterDto.battleScoreMasterData = masterData.battleScoreMasterData;
			}
			if ( masterData.image != null )
			{
				this._masterDto.image = masterData.image;
			}
			// The image cache is rebuilt on every merge, whether or not the image section changed.
			SetImageMasterData ();
			if(masterData.league != null)
			{
				this._masterDto.league = masterData.league;
			}
			if(masterData.share != null)
			{
				this._masterDto.share = masterData.share;
			}
			
			// A forced merge (logVer 0) always reports false, even when hime data was replaced.
			if(logVer == 0)
			{
			    updateHime = false;
			}
		}

		// GameData is rebuilt and the file saved on every path that gets here, including the first
		// assignment.
		SetGameMasterData();
		SaveMasterData();
		
		return updateHime;
	}

	/// <summary>
	/// マスターの姫情報を設定する
	/// </summary>
	/// <param name="himeData"></param>
	/// <param name="all"></param>
	public void SetMasterHimeData(List<UH.HimeInfo> himeData, bool all)
	{
		// Requires master data and a non-empty list; anything else logs and returns.
		if(this._masterDto == null || himeData == null ||himeData.Count == 0)
		{
			Debug.LogError("SetMasterHimeData - MasterData Nothing!");
			return;
		}

		// all replaces the whole list. Otherwise each entry replaces the one with the same id or
		// is appended, so a partial update keeps himes it does not mention.
		if (all)
		{
			this._masterDto.hime = himeData;
		}
		else
		{
			if(this._masterDto.hime == null)
			{
				this._masterDto.hime = new List<UH.HimeInfo>();
			}

			foreach(UH.HimeInfo one in himeData)
			{
				int index = this._masterDto.hime.FindIndex((UH.HimeInfo obj) => { return obj.id == one.id; });
				if (index >= 0)
				{
					this._masterDto.hime[index] = one;
				}
				else
				{
					this._masterDto.hime.Add(one);
				}
			}
		}

		// The hime list is saved to its own file before GameData is rebuilt from it.
		SaveMasterHimeInfoData();
		SetGameMasterData();
	}

	/// <summary>
	/// マスターTips設定
	/// </summary>
	/// <param name="tips"></param>
	public void SetMasterTips(TipsDataDto tips)
	{
		this._tipsDto = tips;
		// An empty tips list deletes the stored file instead of saving an empty one. A non-null
		// object with a null tips list throws on Count.
		if (this._tipsDto == null || this._tipsDto.tips.Count == 0)
		{
			SaveDataManager.Instance.TipsRemove();
		}
		else
		{
			SaveDataManager.Instance.TipsSave(this._tipsDto);
		}
	}

	/// <summary>
	/// マスター進化素材設定
	/// </summary>
	/// <param name="evoInfo"></param>
	public void SetMasterEvolution(EvolutionMaterialDataDto evoInfo)
	{
		this._evoDto = evoInfo;
		// A null or empty info list deletes the stored file; otherwise the object is saved.
		if (this._evoDto == null || this._evoDto.infos == null || this._evoDto.infos.Count == 0)
		{
			SaveDataManager.Instance.EvolutionInfoRemove();
		}
		else
		{
			SaveDataManager.Instance.EvolutionInfoSave(this._evoDto);
		}
	}

	/// <summary>
	/// TipsDailyからデータ選択
	/// </summary>
	private int _GetTipsHimeID()
	{
		// Returns -1 when there is no daily data, no tips princess list, or no valid candidate.
		if(_dailyDto == null)
		{
			return -1;
		}

		if(_dailyDto.tipsPrincess == null || _dailyDto.tipsPrincess.Count == 0)
		{
			return -1;
		}

		ulong current = GetNowUnixTime();
		List<DailyDataDto.TipsPrincess> tipsTodays = new List<DailyDataDto.TipsPrincess>();
		foreach (var one in _dailyDto.tipsPrincess)
		{
			// && binds tighter than ||, so an entry is skipped when it has ended (end non-zero and
			// not after now) or has not started. An end of 0 means no end.
			if (one.end > 0 && one.end <= current || current < one.start)
			{
				continue;
			}
			tipsTodays.Add(one);
		}

		List<int> sourceHimeIdList = new List<int>();
		for (int i = 0; i < tipsTodays.Count; ++i)
		{
			int id = tipsTodays[i].id;
			// Only ids that exist in master hime data stay candidates.
			UH.HimeInfo hime = GetMasterData().hime.Find(obj => id == obj.id);
			if (hime != null)
				sourceHimeIdList.Add(id);
		}

		if (sourceHimeIdList.Count == 0)
		{
			Debug.LogWarning("No himeid is in master.");
			return -1;
		}

		// Random.Range with ints excludes the upper bound, so this draws 0–99 999 and the modulo
		// picks an index. Example: 3 candidates and a draw of 50 001 pick index 0.
		int random = UnityEngine.Random.Range(0, 100000) % sourceHimeIdList.Count;
		return sourceHimeIdList[random];
	}

	/// <summary>
	/// TipsからTips取得
	/// </summary>
	private TipsOneInfo _GetTips(GameDefine.TipsType type)
	{
		if (_tipsDto == null || _tipsDto.tips == null)
		{
			return null;
		}

		// Keeps tips with a non-negative priority whose type is ALL or whose type string appears
		// inside the requested type's name. The match is a substring test, not equality.
		List<TipsOneInfo> dtoList = _tipsDto.tips.FindAll((TipsOneInfo one) => {
			if (one.priority < 0)
			{
				return false;
			}
			if (one.type == GameDefine.TipsType.ALL.ToString())
			{
				return true;
			}
			return (type.ToString().Contains(one.type.ToString()) == true);
		});

		int total = 0;
		foreach (TipsOneInfo one in dtoList)
		{
			if (one.priority < 0)
			{
				continue;
			}
			// Each tip weighs priority + 1, so a priority of 0 can still be drawn. Example:
			// priorities 0 and 2 give weights 1 and 3, a total of 4.
			total += one.priority + 1;
		}

		int rndNum = UnityEngine.Random.Range(0, total);
		int selected;
		int indData = 0;
		selected = 0;
		for (; indData < dtoList.Count; indData++)
		{
			int pre = selected;
			selected += dtoList[indData].priority + 1;

			// Walks the cumulative weights. In the example, a draw of 0 selects the first tip and
			// 1–3 the second.
			if (rndNum >= pre && rndNum < selected)
			{
				break;
			}
		}

		// With no matching tips the total is 0, Random.Range(0, 0) returns 0 and the loop never
		// runs, so this returns null.
		if (indData >= dtoList.Count || indData < 0)
		{
			return null;
		}

		return dtoList[indData];
	}

	private string _GetEvolutionInfoMesg(int himeId)
	{
		if (_evoDto == null || _evoDto.infos == null || _evoDto.infos.Count == 0)
		{
			return null;
		}

		// Returns the message of the entry for this hime id, or null when there is none.
		var target = _evoDto.infos.Find(obj => { return obj.id == himeId; });
		return target == null ? null : target.mesg;
	}

	/// <summary>
	/// クエスト・コンティニュー用
	/// </summary>
	private void _QuestSetSequenceState(GameCommonStatus.GameSequenceState state)
	{
		// A repeat of the current state does nothing. The listed states also snapshot the quest
		// for resuming; other states only record the new state.
		if (this._questStatus != null && this._questStatus.sequenceState != state)
		{
			this._questStatus.sequenceState = state;

			switch (state)
			{
				case GameCommonStatus.GameSequenceState.PLAYER_TURN:
				case GameCommonStatus.GameSequenceState.PLAYER_SLASH:
				case GameCommonStatus.GameSequenceState.PARAMETER_CHECK:
				case GameCommonStatus.GameSequenceState.ENEMY_TURN:
				case GameCommonStatus.GameSequenceState.NEXT_BATTLE:
				case GameCommonStatus.GameSequenceState.RESULT:
				case GameCommonStatus.GameSequenceState.GAME_OVER:
					ContinueDataMigrationWay();
					break;
				default:
					break;
			}
		}
	}
	public bool _QuestSetRewardNextBattle(int rewardsGameMoney, GameCommonStatus.GameBattleResultState state)
	{
		bool ret = false;
		if (this._questStatus != null)
		{
			// The snapshot is taken even when SetRewardNextBattle returns false.
			ret = this._questStatus.SetRewardNextBattle(rewardsGameMoney, state);
			ContinueDataMigrationWay();
		}
		return ret;
	}
	private void _QuestGenericSave()
	{
		ContinueDataMigrationWay();
	}
	/// <summary>
	/// Copies the live quest into the snapshot in memory only, and only after the tutorial. Disk
	/// writes happen later in SaveContinueData.
	/// </summary>
	private void ContinueDataMigrationWay()
	{
		if (this._questStatus != null && TutorialManager.IsTutorialEnd)
		{
			//探検中断用
			this._saveQuestStatus = new TempQuestStatus(this._questStatus);
		}
	}

	/// <summary>
	/// クエスト開始データにバトルが含まれているかを確認する
	/// </summary>
	public bool VerifyQuestData(QuestDataDto questData)
	{
		// A quest needs at least one battle. Missing data at any level counts as invalid.
		if (questData == null || questData.quest == null || questData.quest.battle == null)
		{
			return false;
		}
		if (questData.quest.battle.Count <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// チュートリアル用NOVELの未読チェック
	/// ステージ開始時と終了時の演出で使用
	/// 未読ならtrueが戻ります
	/// </summary>
	public bool IsNotPlayNovel(string key)
	{
		// Returns true unless the key was added by AddNotPlayNovel. An empty key returns false, so
		// no novel is set up for it.
		if (string.IsNullOrEmpty(key))
		{
			return false;
		}

		if (_notPlayNovelList == null || _notPlayNovelList.IndexOf(key) < 0)
		{
			return true;
		}
		return false;

	}
	/// <summary>
	/// チュートリアル用NOVELの未読追加
	/// ステージ開始時と終了時の演出で使用
	/// </summary>
	public void AddNotPlayNovel(string key)
	{
		// Duplicates are allowed. The list is set to null when fresh daily data arrives, so
		// declined novels can play again after that.
		if (_notPlayNovelList == null)
		{
			_notPlayNovelList = new List<string>();
		}
		_notPlayNovelList.Add(key);
	}

	/// <summary>
	/// 指定のお姫様のユーザーページ初訪問判定（初訪問ならfalse）
	/// </summary>
	public bool _IsPlayedBirthdayHime(int birthdayHimeId)
	{
		// Id 0 never counts as visited.
		if (birthdayHimeId == 0)
		{
			return false;
		}

		if (_playedBirthdayHimeList == null)
		{
			return false;
		}

		if (_playedBirthdayHimeList.IndexOf(birthdayHimeId) < 0)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 指定のお姫様のユーザーページアクセスを記録
	/// </summary>
	public void _AddPlayedBirthdayHime(int birthdayHimeId)
	{
		if (_playedBirthdayHimeList == null)
		{
			_playedBirthdayHimeList = new List<int>();
		}
		_playedBirthdayHimeList.Add(birthdayHimeId);
	}

	/// <summary>
	/// クエスト開始データの作成
	/// </summary>
	public void SetQuestData(QuestDataDto questData, IGuestHimeStatus guestHime, int activeDeckId, List<UseItemDataDto> useItem)
	{
		// 汚く感じるかもしれませんがエリアを変更した際は必ずコンティニューデータを削除する
		// コンティニューデータを持ってる際はユーザーデータを更新しない=攻略状況が更新されないため
		RemoveContinueData();

		// リストの初期化
		List<TempBattleStatus> battle = new List<TempBattleStatus>();
		// The continue data was removed just before this, so everything built here starts from a
		// clean quest.
		List<TempGuerrillaStatus> guerrilla = new List<TempGuerrillaStatus>();

		// 所持コスト更新
		this._userInfo.baseStatus.cost.ChangeStatus(questData.cost);

		// The deck chosen for this quest becomes the active deck before the user data is saved at
		// the end.
		this._userInfo.activeDeckId = activeDeckId;

		if (useItem != null && useItem.Count > 0)
		{
			foreach (var item in useItem)
			{
				// Items used for the quest are deducted by adding their negative count.
				this._userInfo.AddItem(item.id, -item.num);
			}
		}

		// クエストのエリア
		this._questBaseAreaStage = new QuestBaseAreaStageInfo();
		// Drop counters and extra conditions are copied from the server quest. Extra conditions
		// come from daily data for this area.
		this._questBaseAreaStage.areaId = questData.quest.areaId;
		this._questBaseAreaStage.stageId = questData.quest.stageId;
		this._questBaseAreaStage.dropCount = questData.quest.dropCount;
		this._questBaseAreaStage.notDropCount = questData.quest.notDropCount;
		this._questBaseAreaStage.guerrillaDropCount = questData.quest.guerrillaDropCount;
		this._questBaseAreaStage.guerrillaNotDropCount = questData.quest.guerrillaNotDropCount;
		this._questBaseAreaStage.extraData = GetQuestAreaExtraConditionList(this._questBaseAreaStage.areaId);

		// ステージ・エリア情報の取得
		QuestAreaInfo areaInfo = GetGameData().GetQuestInformation(questData.quest.areaId);

		// Novels are reset first so a stage without novels does not inherit the previous quest's.
		_startNovel = null;
		_endNovel = null;
		// The area must exist in GameData. A missing stage list only skips the novel lookup here.
		QuestStageInfo stageData = (areaInfo.stage != null) ? areaInfo.stage.Find((QuestStageInfo si) => { return si.id == questData.quest.stageId; }) : null;
		if (stageData != null && stageData.novel != null)
		{
			// Each novel is set only if its key was not declined through AddNotPlayNovel.
			if (this.IsNotPlayNovel(stageData.novel.beforeKey))
			{
				this._startNovel = new QuestNovelStatus();
				this._startNovel.key = stageData.novel.beforeKey;
			}
			if (this.IsNotPlayNovel(stageData.novel.afterKey))
			{
				this._endNovel = new QuestNovelStatus();
				this._endNovel.key = stageData.novel.afterKey;
			}
		}

		// 1000 is the map used when neither the stage list nor the server gives one.
		int map = 1000;

		if (questData.quest.areaName == null)
		{
			// A name sent by the server wins over the master area name; otherwise the master name
			// is used.
			this._questBaseAreaStage.areaName = areaInfo.name;
		}
		else
		{
			this._questBaseAreaStage.areaName = questData.quest.areaName;
		}
		// Takes the map and stage name from the matching master stage. Below, a server stage name
		// or a positive server mapId overrides them.
		foreach (var stage in areaInfo.stage)
		{
			if (stage.id == questData.quest.stageId)
			{
				map = stage.mapId;
				this._questBaseAreaStage.stageName = stage.name;
				break;
			}
		}
		if (questData.quest.stageName != null)
		{
			this._questBaseAreaStage.stageName = questData.quest.stageName;
		}
		if (questData.quest.mapId > 0)
		{
			map = questData.quest.mapId;
		}

		int wallId = questData.quest.wallId;

		// A positive wallId from the server is used as is. Otherwise a fixed map-to-wall table
		// picks one of two ids, and the chosen wall closes every battle that has no boss.
		if (wallId <= 0)
		{
			switch (map)
			{
				case 1010:
				case 1011:
				case 1012:
				case 1013:
				case 1014:
				case 1015:
				case 1016:
				case 1017:
				case 1018:
				case 1019:
				case 1080:
					wallId = 2198;
					break;
				default:
					wallId = 2199;
					break;
			}
		}

		// ゲリラ戦闘マスタのデータアクセスをする
		if (questData.quest.guerrillaBattle != null && questData.quest.guerrillaBattle.battles != null)
		{

			// Each guerrilla battle becomes its placed objects plus either a boss or, when there
			// is no boss, an impassable obstacle at depth + 2.
			foreach (TempServerGuerrillaBattleStatus wa in questData.quest.guerrillaBattle.battles)
			{    // ゲリラバトルの読み込みメイン
				List<TempBattlePlaceStatus> tempBattlePlace = new List<TempBattlePlaceStatus>();

				if (wa.battleObject != null)
				{    // ゲリラ戦闘のオブジェクトを１つずつ配置して行く
					foreach (BattleObjectData one in wa.battleObject)
					{
						int id = one.id;
						int hp = (int)one.hp;
						// Placed objects get at least 1 HP, so a server value of 0 or below still
						// makes a live object. Boss HP is passed through as sent.
						if (hp <= 0)
						{
							hp = 1;
						}

						tempBattlePlace.Add(new TempBattlePlaceStatus(one.objType, id, one.attributeType, one.lv, one.x, one.z, (int)hp, one.str, one.def, one.turn, one.maxTurn, one.escapeTurn, one.treasure, one.exp, one.gameMoney, one.extraParam, one.trajectoryType, one.activeRandomSkill, one.activeAboutSkill, one.activeComboSkill, one.passiveSkill));
					}
				}

				// ボスの処理する

				TempBattlePlaceStatus boss = null;

				if (wa.boss != null)
				{
					boss = new TempBattlePlaceStatus(wa.boss.objType, wa.boss.id, wa.boss.attributeType, wa.boss.lv, wa.boss.x, wa.boss.z, (int)wa.boss.hp, wa.boss.str, wa.boss.def, wa.boss.turn, wa.boss.maxTurn, wa.boss.escapeTurn, wa.boss.treasure, wa.boss.exp, wa.boss.gameMoney, wa.boss.extraParam, wa.boss.trajectoryType, wa.boss.activeRandomSkill, wa.boss.activeAboutSkill, wa.boss.activeComboSkill, wa.boss.passiveSkill);
				}
				else
				{    //無いので障害物を設置

					// The obstacle uses the NO_PASS trajectory and zero stats.
					tempBattlePlace.Add(new TempBattlePlaceStatus(GameDefine.BattleObjType.OBSTACLE, wallId, GameDefine.AttributeType.NORMAL, 0, 0, wa.depth + 2, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, GameDefine.TrajectoryType.NO_PASS, null, null, null,
					null));
				}

				//追加

				guerrilla.Add(new TempGuerrillaStatus(wa, tempBattlePlace, boss));
			}

			// Sorts by descending BattleNo, then by descending encountTiming. Example: battles 3,
			// 1 and 2 sort as 3, 2, 1.
			guerrilla.Sort((TempGuerrillaStatus a, TempGuerrillaStatus b) =>
			{
                int dif = (b.BattleNo - a.BattleNo);
				if (dif == 0)
				{
                    dif = ((int)b.encountTiming - (int)a.encountTiming);
				}
				return dif;
			});
		}

		// ステージ開始時点のバトルデータを作成
		if (questData.quest.battle != null)
		{
			foreach (TempServerBattleStatus item in questData.quest.battle)
			{
				List<TempBattlePlaceStatus> tempBattlePlace = new List<TempBattlePlaceStatus>();
				if (item.battleObject != null)
				{
					foreach (BattleObjectData one in item.battleObject)
					{
						int id = one.id;
						int hp = one.hp;
						switch (one.objType)
						{
							case GameDefine.BattleObjType.OBSTACLE:
							case GameDefine.BattleObjType.TREASURE:
							case GameDefine.BattleObjType.RECOVER:
								break;
						}
						// Same HP floor as for guerrilla objects: placed objects get at least 1
						// HP, bosses are taken as sent.
						if (hp <= 0)
						{
							hp = 1;
						}

						tempBattlePlace.Add(new TempBattlePlaceStatus(one.objType, id, one.attributeType, one.lv, one.x, one.z, (int)hp, one.str, one.def, one.turn, one.maxTurn, one.escapeTurn, one.treasure, one.exp, one.gameMoney, one.extraParam, one.trajectoryType, one.activeRandomSkill, one.activeAboutSkill, one.activeComboSkill, one.passiveSkill));
					}
				}

				TempBattlePlaceStatus tempBoss = null;

				if (item.boss != null)
				{//ボス実装
					tempBoss = new TempBattlePlaceStatus(item.boss.objType, item.boss.id, item.boss.attributeType, item.boss.lv, item.boss.x, item.boss.z, (int)item.boss.hp, item.boss.str, item.boss.def, item.boss.turn, item.boss.maxTurn, item.boss.escapeTurn, item.boss.treasure, item.boss.exp, item.boss.gameMoney, item.boss.extraParam, item.boss.trajectoryType, item.boss.activeRandomSkill, item.boss.activeAboutSkill, item.boss.activeComboSkill, item.boss.passiveSkill);
				}
				else
				{
					// Battles without a boss get the same closing obstacle as guerrilla battles.
					tempBattlePlace.Add(new TempBattlePlaceStatus(GameDefine.BattleObjType.OBSTACLE, wallId, GameDefine.AttributeType.NORMAL, 0, 0, item.depth + 2, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, GameDefine.TrajectoryType.NO_PASS, null, null, null,
							null));// 木
				}

				battle.Add(new TempBattleStatus(item, tempBattlePlace, tempBoss));
			}
		}
		// A missing guerrilla block means no animation and no boss-first encounter.
		TempStageStatus stageStatus = new TempStageStatus(map, questData.quest.gameMoney, battle,
											guerrilla,
											(questData.quest.guerrillaBattle == null ? false : questData.quest.guerrillaBattle.animationFlg),
											(questData.quest.guerrillaBattle == null ? false : questData.quest.guerrillaBattle.encountBossFlg));
		// パーティの姫
		int partyIndex = 0;
		List<TempHimeStatus> hime = new List<TempHimeStatus>();

		if (questData.himeList != null)
		{
			// Party members take indexes 0 to n−1 in server order, and the guest takes index n
			// after them.
			for (; partyIndex < questData.himeList.Count; partyIndex++)
			{
				UserHimeStatus one = questData.himeList[partyIndex];

				TempHimeStatus tmpHime = new TempHimeStatus(partyIndex, one.orgId, one.status);
				hime.Add(tmpHime);
			}
			//炎の渓谷ならリーダーの火力がダブルスキルに影響を与える
			if (questData.quest.areaId == 3)
			{
				hime[0].skillGauge = 1;
			}
		}
		else
		{
			Debug.LogError("Error notFound HimeList");

			// Without a server party, the local party is used and birthday himes get HP and
			// strength multiplied by GAME_BIRTHDAY_BONUS, rounded down.
			List<IUserHimeStatus> himeList = _userInfo.GetPartyHime();
			for (; partyIndex < himeList.Count; partyIndex++)
			{
				IUserHimeStatus one = himeList[partyIndex];
				TempHimeStatus tmpHime = new TempHimeStatus(partyIndex, one.orgId, one.status);
				if (one.IsBirthDay())
				{
					tmpHime.hp = Mathf.FloorToInt(GameDefine.GAME_BIRTHDAY_BONUS * tmpHime.hp);
					tmpHime.str = Mathf.FloorToInt(GameDefine.GAME_BIRTHDAY_BONUS * tmpHime.str);
				}
				hime.Add(tmpHime);
			}
			
		}
		// ゲストの追加
		GuestHimeStatus gDto;
		// A guest adds a party slot, records the guest's hime as GUEST_ONLY in the album, and adds
		// the guest's point value to the player's points.
		if (guestHime != null)
		{
			TempHimeStatus gTmpHime;
			if (questData.guestHime != null)
			{
				gTmpHime = new TempHimeStatus(partyIndex, 0, questData.guestHime);
			}
			else
			{
				Debug.LogError("Error notFound GuestHime");
				gTmpHime = new TempHimeStatus(partyIndex, 0, guestHime.status);
			}
			//炎の渓谷ならゲストの火力がダブルスキルに影響を与える
			if (questData.quest.areaId == 3)
			{
				gTmpHime.skillGauge = 2;
			}
			hime.Add(gTmpHime);
			gDto = new GuestHimeStatus(guestHime);

			AlbumHimeOneData addAlbumHimeOneData = new AlbumHimeOneData(guestHime.status.id, GameDefine.HimeAlbumType.GUEST_ONLY);
			this._userInfo.achievement.AddHimeAchieve(addAlbumHimeOneData);
			GetGameData().ChangeHimeAlbum(addAlbumHimeOneData);

			// ゲストから得られるポイント
			this._userInfo.baseStatus.point += guestHime.point;

			//最終交流状態によって挨拶履歴を保存できるかを確認
			if (guestHime.followState == GameDefine.FollowHimeState.NONE)
			{
				//挨拶履歴を保存しない
				GuestCacheRemove(guestHime.openId);
			}
			else
			{
				// Only guests that have some follow state keep next-guest data, with aliveTime
				// reset. Guests with no follow state are removed from the guest cache.
				if (questData.nextGuest != null)
				{
					// 次回のゲスト情報設定
					_SetNextGuest(guestHime.openId, questData.nextGuest, true);
				}
			}
		}
		else
		{
			gDto = null;
		}

		// The quest key, active item effects and used items are attached after construction
		// because the constructor takes only stage, party and guest.
		_questStatus = new TempQuestStatus(stageStatus, hime, gDto);
		_questStatus.questKey = questData.quest.questKey;
		_questStatus.activeItemEffects = questData.activeItemEffects;
		_questStatus.useItem = useItem;

		// ターンの初期化
		this._turnStatus = new TempTurnStatus();



		// Encounter effect levels are planned only when the stage wants the guerrilla animation
		// and has guerrilla battles. The list starts with one slot per battle, each holding the
		// enum's default value.
		if (stageStatus.animationFlg && stageStatus.guerrillaBattle != null && stageStatus.guerrillaBattle.Count > 0)

		{
			bool bossFirst = stageStatus.encountBossFlg;
			int[] nums = new int[stageStatus.guerrillaBattle.Count];
			_questStatus.effect_levels = new List<GameDefine.EncountEffectLevel>(new GameDefine.EncountEffectLevel[_questStatus.GetBattleMax()]);
			int first = 999;
			int no = stageStatus.guerrillaBattle.Count - 1;
			int turnAdd = 0;
			// Walks the guerrilla list from its end; because the list is sorted by descending
			// BattleNo, this visits battles in ascending order.
			for (; no >= 0; no--)
			{
				if (bossFirst)
				{
					// In boss-first mode each later guerrilla battle is pushed one slot further by
					// turnAdd, plus one more for THIS or AFTER timing. The index is clamped to the
					// list, and that slot and the one before it are set to HIGH.
					nums[no] = stageStatus.guerrillaBattle[no].BattleNo + turnAdd;
					if (stageStatus.guerrillaBattle[no].encountTiming == GameDefine.EncountTiming.THIS || stageStatus.guerrillaBattle[no].encountTiming == GameDefine.EncountTiming.AFTER)
					{
						nums[no]++;
					}
					turnAdd ++;
					if (nums[no] < 0)
					{
						nums[no] = 0;
					}
					else if (nums[no] > _questStatus.effect_levels.Count - 1)
					{
						nums[no] = _questStatus.effect_levels.Count - 1;
					}

					_questStatus.effect_levels[nums[no]] = GameDefine.EncountEffectLevel.HIGH;

					//初めの一回だけ
					if (first > nums[no])
					{
						// first keeps the lowest slot used in boss-first mode. It stays 999 in the
						// other mode, which leaves the final loop with nothing to change.
						first = nums[no];
					}

					if (nums[no] > 0)
					{
						_questStatus.effect_levels[nums[no] - 1] = GameDefine.EncountEffectLevel.HIGH;
					}
				}
				else
				{
					nums[no] = stageStatus.guerrillaBattle[no].BattleNo;

					if (nums[no] < 0)
					{
						nums[no] = 0;
					}
					else if (nums[no] > _questStatus.effect_levels.Count - 1)
					{
						nums[no] = _questStatus.effect_levels.Count - 1;
					}

					// Without boss-first, the battle's slot is MIDDLE when Random.value exceeds
					// 0.8 and HIGH otherwise, and a weaker slot just before it becomes LOW.
					_questStatus.effect_levels[nums[no]] = (UnityEngine.Random.value > 0.8f) ? GameDefine.EncountEffectLevel.MIDDLE : GameDefine.EncountEffectLevel.HIGH;

					if (nums[no] > 0 && (int)_questStatus.effect_levels[nums[no] - 1] < (int)GameDefine.EncountEffectLevel.MIDDLE)
					{
						_questStatus.effect_levels[nums[no] - 1] = GameDefine.EncountEffectLevel.LOW;
					}

					if (_questStatus.effect_levels.Count > nums[no]+1 && _questStatus.effect_levels[nums[no] + 1] == GameDefine.EncountEffectLevel.NONE)
					{
						_questStatus.effect_levels[nums[no] + 1] = GameDefine.EncountEffectLevel.NONE;
					}
				}

				if (nums[no] > 1)
				{
					// Picks a random start below nums−2 and fills slots from there up to the
					// battle's slot. Random.Range(0, 0) returns 0 when nums is 2.
					int target = UnityEngine.Random.Range(0, nums[no] - 2);
					int max = bossFirst ? ((int)GameDefine.EncountEffectLevel.HIGH + 2) : ((int)GameDefine.EncountEffectLevel.HIGH);
					GameDefine.EncountEffectLevel befor = GameDefine.EncountEffectLevel.NONE;
					for (int c = target; c < nums[no]; c++)
					{
						// 最後だけのパターンがあるのでその対策
						if (c == nums[no] - 1)
						{
							//次にクエストバトル

							if (_questStatus.effect_levels[c] <= GameDefine.EncountEffectLevel.HIGH)
							{
								_questStatus.effect_levels[c] = GameDefine.EncountEffectLevel.HIGH;
							}
							if (_questStatus.effect_levels[c] > (GameDefine.EncountEffectLevel)max)
							{//上限で抑える
								_questStatus.effect_levels[c] = (GameDefine.EncountEffectLevel)max;
							}
						}
						else
						{
							float rndNum = UnityEngine.Random.value;

							// Earlier slots step up, step down or repeat the previous level using
							// the rates for the mode and previous level. Only empty (NONE) slots
							// are overwritten, and every slot is capped at max.
							float[] rate = GameDefine.RareBossEffectRatio(bossFirst, befor);

							if (rndNum < rate[0]) 
							{
								if (_questStatus.effect_levels[c] == GameDefine.EncountEffectLevel.NONE)
								{
									//上昇
									_questStatus.effect_levels[c] = ((int)befor + 1 > max) ? (GameDefine.EncountEffectLevel)max : befor + 1;
								}
							}
							else if (rndNum < rate[0]+rate[1])
							{
								if (_questStatus.effect_levels[c] == GameDefine.EncountEffectLevel.NONE)
								{
									//下降
									_questStatus.effect_levels[c] = ((int)befor - 1 < (int)GameDefine.EncountEffectLevel.LOW) ? GameDefine.EncountEffectLevel.LOW : befor - 1;
								}
							}
							else
							{
								if (_questStatus.effect_levels[c] == GameDefine.EncountEffectLevel.NONE) {
									_questStatus.effect_levels[c] = befor;
								}
							}

							//上限と比較する
							if (_questStatus.effect_levels[c] > (GameDefine.EncountEffectLevel)max)
							{
								_questStatus.effect_levels[c] = (GameDefine.EncountEffectLevel)max;
							}

							befor = _questStatus.effect_levels[c];
						}
					}
				}
			}

			// In boss-first mode every slot from the first encounter onward ends as HIGH. Example:
			// first = 2 in a five-slot list sets slots 2, 3 and 4.
			for (int i = 0; i < _questStatus.effect_levels.Count; i++)
			{
				if (first <= i)
				{
					_questStatus.effect_levels[i] = GameDefine.EncountEffectLevel.HIGH;
				}
			}
		}

		// リーグデータの初期設定
		if (questData.league != null)
		{
			// League quests store the start data and overwrite the stored league cost.
			LeagueStartData = questData.league;
			GetUserStatus().league.leagueCost = LeagueStartData.leagueCost;

			if (questData.league.novel != null)
			{
				// A league novel replaces the stage novel when its key was not declined.
				if (this.IsNotPlayNovel(questData.league.novel.beforeKey))
				{
					this._startNovel = new QuestNovelStatus();
					this._startNovel.key = questData.league.novel.beforeKey;
				}
				if (this.IsNotPlayNovel(questData.league.novel.afterKey))
				{
					this._endNovel = new QuestNovelStatus();
					this._endNovel.key = questData.league.novel.afterKey;
				}
			}
		}

		if(questData.leagueRivals != null)
		{
			// Rivals are replaced only when the server sent them. RemoveContinueData above has
			// already cleared the previous ones.
			LeagueRivals = questData.leagueRivals;
		}

		////////////////////////////////// クエスト再開用
		this._saveQuestStatus = new TempQuestStatus(this._questStatus);
		// The snapshot was taken just above, so the continue file written next holds the fresh
		// quest.
		SaveUserData();
		SaveContinueData();
	}

	/// <summary>
	/// マネージャー初期化
	/// </summary>
	private void Awake()
	{
		// The flag is set before the duplicate check, so a second object is destroyed without
		// running Awake again.
		if (_awake)
		{
			// 初期化済みであれば早期リターン
			return;
		}
		_awake = true;

		if (_instance != null)
		{
			Destroy(this.gameObject);
			// 既にインスタンスがある場合は、自インスタンスを破棄する
			return;
		}

		//自インスタンスを設定して、破棄されないように
		_instance = this;
		// The surviving instance is kept across scene loads and replaced only after OnDestroy
		// clears _instance.
		DontDestroyOnLoad(this.gameObject);
		float osVer = 0f;
		try
		{
			// Only the part before the first dot is parsed. Example: "12.4.1" gives 12. A string
			// without a dot makes Substring throw, and the catch leaves the version at 0.
			var index = DeviceInfo.OSVersion.IndexOf(".");
			var copy = DeviceInfo.OSVersion.Substring(0, index);
			osVer = float.Parse(copy);
		}
		catch (Exception)
		{
		}
		_osVersion = osVer;
	}

	/// <summary>
	/// インスタンス初期化
	/// </summary>
	public virtual void OnDestroy()
	{
		// インスタンスのリセット
		if (_instance == this)
		{
			// Clearing both fields lets the Instance getter or a new object take over after this
			// one is destroyed.
			_instance = null;
			_awake = false;
		}
	}
	#region クエストノベルデータ管理

	/// <summary>
	/// ノベルを読み込みます。既読の場合は読むかどうかを確認します
	/// </summary>
	public void QuestNovelTextCheck(QuestNovelStatus novelStatus, Action<string> onEnd)
	{
		// A missing novel or empty key reports null. Text already loaded is returned without
		// asking.
		if (novelStatus == null || string.IsNullOrEmpty(novelStatus.key))
		{
			if (onEnd != null)
			{
				onEnd(null);
			}
			return;
		}

		// マスターデータで取得していた場合
		if (!string.IsNullOrEmpty(novelStatus.novel))
		{
			if (onEnd != null)
			{
				onEnd(novelStatus.novel);
			}
			return;
		}

		// A novel not yet read, or one whose read state cannot be checked, loads without asking. A
		// read novel brings up a confirm window.
		if (GetLocalUserData() == null || (GetLocalUserData().IsReadNovel(novelStatus.key) == false))
		{   //そもそも読んでいない場合は確認を飛ばす
            ContinueNovelLoad(novelStatus, onEnd);
		}
		else
		{
			ConfirmWindow item = CreateConfirmWindow(GameDefine.GetLocalString("NOVEL_READ_CHECK"));
			item.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow cw)
			{
				// Declining marks the key as not to play and reports null once the window has
				// finished closing.
				AddNotPlayNovel(novelStatus.key);
				cw.endAction = delegate
				{
					if (onEnd != null)
					{
						onEnd(null);
					}
				};
				cw.Close();
			}, 0f);
			item.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow cw)
			{
				ContinueNovelLoad(novelStatus, onEnd);
				cw.Close();
			}, 0f);
			item.Open();
		}

	}
	#endregion
	/// <summary>
	/// ノベル本文の読み込み
	/// </summary>
	public void ContinueNovelLoad (QuestNovelStatus novelStatus, Action<string> onEnd)
	{
		// Repeats QuestNovelTextCheck's early exits so it can be called directly, as
		// StartContinueCheck does.
		if (novelStatus == null || string.IsNullOrEmpty (novelStatus.key)) {
			if (onEnd != null) {
				onEnd (null);
			}
			return;
		}

		// マスターデータで取得していた場合
		if (!string.IsNullOrEmpty (novelStatus.novel)) {
			if (onEnd != null) {
				onEnd (novelStatus.novel);
			}
			return;
		}

		UchihimeGameService.Instance.GetNovelOne (novelStatus.key, (string novel) =>
		{
			// The fetched text is kept on the status object and the key is marked read. The
			// continue file is saved so a resume reuses the text without refetching.
			novelStatus.novel = novel;

			if (_localData != null)
			{
				_localData.SetReadNovel(novelStatus.key);
				_SaveLocalData();
			}
			SaveContinueData();

			if (onEnd != null) {
				onEnd (novel);
			}
		}, (SgApiErrorInfo errorInfo) => {
			// エラーダイアログはAPI側で表示しているので、ここではそのまま復帰させる
			if (!GameManager.IsChangeScene()) {
				if (onEnd != null) {
					onEnd (null);
				}
			}
		});
	}


	/// <summary>
	/// ゲームシーンへの遷移
	/// </summary>
	private void StartChangeGameScene()
	{
		// Enters the game scene with battle-object loading and scene initialisation as the wait
		// steps.
		GameManager.ChangeScene(GameManager.Scenes.Game, null, true, false, new GameManager.WaitFunction(GameBattleObjectContainer.Load), new GameManager.WaitFunction(GameScene.InitProgress));
	}

	/// <summary>
	/// 確認ダイアログの作成
	/// </summary>
	/// <param name="mesg"></param>
	/// <returns></returns>
	private ConfirmWindow CreateConfirmWindow(string mesg)
	{
		// The window is created under the top UI root and the message set before it is returned
		// unopened, so callers can add buttons first.
		CommonWindowBase item = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
		((ConfirmWindow)item).gameObject.layer = 15;
		((ConfirmWindow)item).MainText = mesg;
		return (ConfirmWindow)item;
	}

	/// <summary>
	/// ゲーム継続確認
	/// </summary>
	/// <param name="onPlay"></param>
	/// <param name="onCancel"></param>
	private void ContinuePlayConf(Action onPlay, Action onCancel)
	{
		// Without a stored result the prompt asks to resume the quest; the message changes when
		// the app version differs from the saved one.
		if (_questResult == null)
		{
			string message = (_saveAppVer != null && (_saveAppVer.CompareTo(DeviceInfo.BundleVersion) != 0)) ? "restart_continue_update_conf" : "restart_continue_conf";
			var window = CreateConfirmWindow(GameDefine.GetLocalString(message));
			window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow cw)
			{
				// Declining opens a second confirmation. Declining that reopens the first prompt,
				// and confirming it runs onCancel.
				cw.endAction = delegate
				{
					//再確認のダイアログを出す
					var window_inner = CreateConfirmWindow(GameDefine.GetLocalString("restart_continue_conf_2"));
					window_inner.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow cw2)
					{
						cw2.endAction = delegate
						{
							ContinuePlayConf(onPlay, onCancel);
						};
						cw2.Close();
					}, 0f);
					window_inner.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow cw2)
					{
						if (onCancel != null)
						{
							onCancel();
						}
						cw2.Close();
					}, 0f);
					window_inner.Open();
				};
				cw.Close();
			}, 0f);
			window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow cw)
			{
				if (onPlay != null)
				{
					onPlay();
				}
				cw.Close();
			}, 0f);
			window.Open();
			return;
		}
		// With a stored result there is a single yes/no prompt.
		var window2 = CreateConfirmWindow(GameDefine.GetLocalString("restart_continue_result_conf"));
		window2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow cw)
		{
			if (onCancel != null)
			{
				onCancel();
			}
			cw.Close();
		}, 0f);
		window2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow cw)
		{
			if (onPlay != null)
			{
				onPlay();
			}
			cw.Close();
		}, 0f);
		window2.Open();
	}

	/// <summary>
	/// ゲーム継続チェック
	/// </summary>
	private void StartContinueCheck()
	{
		// No continue data, or a player still in the tutorial, goes straight to the title. A
		// tutorial player whose app version changed also loses the continue file.
		if (TutorialManager.IsTutorialEnd == false || LoadContinueData() == false)
		{
			if (TutorialManager.IsTutorialEnd == false && _saveAppVer != null && (_saveAppVer.CompareTo(DeviceInfo.BundleVersion) != 0))
			{
				RemoveContinueData();
			}

			ChangeSceneDefault();
			return;
		}

		// The file is discarded and the title opened when any of these hold: the area is a
		// tutorial area, a stored result is not a paused clear, the quest has no battles, or a
		// league result exists without a quest result.
		if (GameDefine.IsTutorialArea(_questBaseAreaStage.areaId) ||
			( _questResult != null &&
				(
					_questStatus.questResult != GameDefine.QuestResult.GAME_CLEAR
					|| _questPauseContinue == false)
				)
			|| _questStatus.stage.battle == null
			|| _questStatus.stage.battle.Count <= 0
			|| (_questResult != null && _questStatus.questResult != GameDefine.QuestResult.GAME_CLEAR) || (_questResult == null && ExistsLeagueResult == true)
			)
		{
			RemoveContinueData();
			ChangeSceneDefault();
			return;
		}

		ContinuePlayConf(delegate
		{
			// Resuming plays a pending opening novel first. An empty novel text drops the novel
			// and enters the game scene directly.
			if (_startNovel != null && !string.IsNullOrEmpty(_startNovel.key))
			{
				Debug.LogError("_startNovel != null && string.IsNullOrEmpty(_startNovel.key)==false");

				ContinueNovelLoad(_startNovel, delegate (string novel)
				{
					Debug.LogError("novel - " + novel);
					if (!string.IsNullOrEmpty(novel))
					{
						// ノベルのセット
						NovelSystem.MainSystem.SetNovelScript(novel);
						NovelSystem.MainSystem.SetLeaderID(GetUserStatus().GetPartyHime(0).GetId());
						NovelSystem.MainSystem.OnEnd(delegate
						{
							RemoveStartNovel();
						});
						GameManager.ChangeScene(GameManager.Scenes.Novel, null, true, false);
						return;
					}
					RemoveStartNovel();
					StartChangeGameScene();
				});
				return;
			}
			// With no result, the quest itself resumes.
			if (_questResult == null)
			{
				StartChangeGameScene();
				return;
			}
			// With a result, a pending ending novel plays before the menu; otherwise the main menu
			// opens.
			if (_endNovel != null && !string.IsNullOrEmpty(_endNovel.key))
			{
				ContinueNovelLoad(_endNovel, delegate (string novel)
				{
					if (!string.IsNullOrEmpty(novel))
                    {
                        NovelSystem.MainSystem.SetNovelScript(novel);
                        NovelSystem.MainSystem.SetLeaderID(GetUserStatus().GetPartyHime(0).GetId());
                        NovelSystem.MainSystem.OnEnd(delegate
						{
							RemoveEndNovel();
							NovelSystem.MainSystem.SetEndNovelFlag();
						});
						GameManager.ChangeScene(GameManager.Scenes.Novel, null, true, false);
						return;
					}
					GameManager.ChangeScene(GameManager.Scenes.MainMenu, null, true, false);
				});
				return;
			}
			GameManager.ChangeScene(GameManager.Scenes.MainMenu, null, true, false);
		}, delegate
		{
			// Cancelling logs the quest key, deletes the continue file and returns to the title.
			if (_questResult != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ContinueCancel(result). questKey:{0}", new object[]
				{
					_questStatus.questKey
				});
			}
			else
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ContinueCancel. questKey:{0}", new object[]
				{
					_questStatus.questKey
				});
			}
			RemoveContinueData();
			ChangeSceneDefault();
		});
	}


	/// <summary>
	/// シーンの遷移
	/// </summary>
	private void ChangeSceneDefault()
	{
		GameManager.ChangeScene(GameManager.Scenes.Title, null, true, false);
	}

	/// <summary>
	/// 開始
	/// </summary>
	private IEnumerator Start()
	{
        // The order matters: the clock and next-login time are seeded first, then SaveDataManager
        // is set up before any load, and master and daily data are loaded only after a user save
        // loads.
        UchihimeNotificatonService.CancelNotifycation();

		// Only the server-time half is seeded here. _syncLocalUnixTime stays 0, so GetNowUnixTime
		// reads the device clock until the first server sync.
		_syncUnixTime = CalcComponent.ChangeUnixTime(CalcComponent.GetLocalTime());
		// With _syncLocalUnixTime still 0 the stored result is just the offset to the next reset,
		// and _IsDailyCheck treats an unsynced clock as needing a check anyway.
		_UpdateNextLoginTime(GetNowUnixTime());
		SaveDataManager.Instance.Setup(null);
		_tipsDto = SaveDataManager.Instance.TipsLoad();
		_evoDto = SaveDataManager.Instance.EvolutionInfoLoad();

		// セーブデータの読み込み
		if (LoadSaveData() == true)
		{
			// マスターデータの読み込み
			LoadMasterData();
			LoadMasterHimeInfoData();
			SoundManager.SetUpGlovalVolume();
			StartContinueCheck();
		}
		else
		{
			ChangeSceneDefault();
		}

		MonoBehaviourSingleton<AssetDataBaseManager>.Instance.Setup();

		// The coroutines below all read _releaseCheck, so they start only after it is set.
		yield return StartCoroutine (LoadReleaseCheck ());
		StartCoroutine (FoxSendConversion ());
		StartCoroutine (InitShabiSDK ());
		StartCoroutine(CampPluginStart());
		StartCoroutine (InitSimbaSDK ());
	}

	private void Update()
	{
	}

	protected IEnumerator LoadReleaseCheck ()
	{

		// Retries until a response parses, waiting for network reachability each frame and one
		// second after each failure, so it has no retry limit.
		while ( _releaseCheck == null ) {

			while ( Application.internetReachability == NetworkReachability.NotReachable )
			{
				yield return 0;
			}

			// The app's bundle version is sent as a query parameter.
			string checkurl = GameDefine.APP_SERVER_DOMAIN + "status/?ver=" + DeviceInfo.BundleVersion;
			HTTPRequest r = new HTTPRequest();
			r.SetURL( checkurl ).Get();
			r.SetHeader( "User-Agent", Bindings.ASFoundationGetUserAgent() );

			using ( var c = new HTTPClient( r ) )
			{
				yield return StartCoroutine( c.WaitUntilDone() );
				if ( c.Response != null )
				{
					string json = c.Response.ContentToString();
					if ( !string.IsNullOrEmpty( json ) )
					{
						try
						{
							// Parsing is done with JsonFx. A parse error is logged and leaves the
							// value null so the loop retries.
							_releaseCheck = JsonFx.Json.JsonReader.Deserialize<ReleaseCheckDto>( json );
						}
						catch ( System.Exception e )
						{
							_releaseCheck = null;
							Debug.LogError( e.Message );
						}
					}
				}
			}

			if ( _releaseCheck == null )
			{
				yield return new WaitForSeconds( 1.0f );
			}
		}
	}

	public static ReleaseCheckDto GetReleaseCheck ()
	{
		return Instance._releaseCheck;
	}

	protected IEnumerator FoxSendConversion ()
	{
		// Each SDK coroutine ends at once without release-check data. Otherwise it acts only when
		// its flag in the response is set.
		if ( GetReleaseCheck () == null )
		{
			yield break;

		}
		if ( GetReleaseCheck ().fox )
		{
			FoxPlugin.sendConversion( "default" );
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("FOX#SendConversion");

			FoxPlugin.sendStartSession();
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("FOX#sendStartSession");
			yield break;
		}
		MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("FOX#NotSendConversion");


	}
	protected IEnumerator InitShabiSDK()
	{
		if ( GetReleaseCheck () == null )
		{
			yield break;

		}
		if ( GetReleaseCheck ().mag )
		{
			ShabiManagerWrapper.Instance.InitShabi();
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log( "Shabi#InitShabi" );
			yield break;
		}
		MonoBehaviourSingleton<UchihimeLogger>.Instance.Log( "Shabi#NotInitShabi" );

	}
	protected IEnumerator CampPluginStart()
	{
		if ( GetReleaseCheck () == null )
		{
			yield break;

		}
		// When the mag flag is set, the browser action waits each frame until the init started by
		// InitShabiSDK reports success. Without the flag it runs at once.
		if ( GetReleaseCheck ().mag )
		{
			while ( !ShabiManagerWrapper.Instance.IsInitSuccess )
			{
				yield return 0;
			}
		}
		CampPluginWrapper.Instance.LaunchBrowserForSendAction();
	}


	protected IEnumerator InitSimbaSDK()
	{
		if ( GetReleaseCheck () == null )
		{
			yield break;

		}
		if ( GetReleaseCheck ().simba )
		{
			SimbaUnityPluginWrapper.Instance.InitSimba();
			
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log( "Shabi#InitGameAudience" );
			yield break;
		}
		MonoBehaviourSingleton<UchihimeLogger>.Instance.Log( "Shabi#NotInitGameAudience" );
	}

	/// <summary>
	/// ユーザーデータが作られているかを返す
	/// 作られていなければユーザー登録を行ってもらう
	/// </summary>
	public bool IsUserStartPlay()
	{
		// Both a stored registration and loaded user status are required.
		return AccountManager.IsUserRegistrationExist() && _userInfo != null;
	}

	/// <summary>
	/// セーブデータの読み取り
	/// </summary>
	public bool LoadSaveData()
	{
		// ローカルユーザーデータの読み込み
		LocalUserData localUserData = SaveDataManager.Instance.LocalLoad();
		// Local and purchase data load even without a registration. User data loads only for a
		// registered account.
		if (localUserData != null)
		{
			_localData.Set(localUserData);
		}

		// 課金データの読み込み
		_payData = SaveDataManager.Instance.PayLoad();

		// ユーザー登録データがない場合は、読み込み処理はしない
		if (AccountManager.IsUserRegistrationExist() == false)
		{
			return false;
		}

		// ユーザーセーブデータの読み込み
		SaveDataDto saveDto = SaveDataManager.Instance.UserLoad();

		// ユーザーセーブデータが NULL の場合
		if (saveDto == null)
		{
			// 新規扱い
			_saveAppVer = DeviceInfo.BundleVersion;
			// A registered account with no save is treated as new: the current version is stored
			// and local user data reset. Status stays null, so this returns false and Start goes
			// to the title.
			this._userInfo = null;
			this._SetPostCt(0);
			_localData.UserReset();
			_SaveLocalData();
		}
		// 存在する場合
		else
		{
			// ユーザーデータの取得
			this._saveAppVer = saveDto.appVer;
			SetNewDataToUserStatus(saveDto.userStatus);
		}

		// The result means user status is available, which is what Start needs before loading
		// master data.
		return (this._userInfo != null);
	}

	/// <summary>
	/// コンティニュー用セーブデータの読み取り
	/// </summary>
	public bool LoadContinueData()
	{
		// ユーザーデータがなかったら何もしない
		if (this._userInfo == null)
		{
			// Continue data is read only for a loaded user.
			return false;
		}
		ContinueDataDto continueDto = SaveDataManager.Instance.ContinueLoad();
		if (continueDto != null)
		{
			// A stored result without the pause flag is deleted and the method reports nothing to
			// resume.
			if (continueDto.result != null && continueDto.pause == false)
			{
				RemoveContinueData();
				return false;
			}
			this._questStatus = continueDto.quest;
			this._turnStatus = continueDto.turn;
			this._questResult = continueDto.result;
			this._questPauseContinue = continueDto.pause;
			// The snapshot is rebuilt from the loaded quest so that saving again right away writes
			// the same state.
			this._saveQuestStatus = new TempQuestStatus(continueDto.quest);
			this._questBaseAreaStage = continueDto.areaStageInfo;
			this._startNovel = continueDto.startNovel;
			this._endNovel = continueDto.endNovel;
			LeagueStartData = continueDto.leagueStartData;
			LeagueRivals = continueDto.leagueRivals;
			LeagueResult = continueDto.leagueResult;
		}
		else
		{
			this._questStatus = null;
			this._turnStatus = null;
			this._questResult = null;
			this._questPauseContinue = false;
			this._saveQuestStatus = null;
			this._questBaseAreaStage = null;
			this._startNovel = null;
			this._endNovel = null;
			LeagueStartData = null;
			LeagueRivals = null;
			LeagueResult = null;
		}
		// Resuming needs both the quest and its area info.
		return (this._questStatus != null && this._questBaseAreaStage != null);
	}

	/// <summary>
	/// ゲームのマスターバージョンを取得
	/// </summary>
	public ulong GetMasterVersion()
	{
		// Master version 0 means no master data is loaded.
		return (ulong)(this._masterDto == null ? 0 : this._masterDto.ver);
	}

	public IncentiveWallDto GetIncentiveWallData()
	{
		if (this._dailyDto == null)
		{
			return null;
		}
		
		return this._dailyDto.incentiveWall;
	}

	/// <summary>
	/// 月ショップの商品データをある分だけ持っておく（起動一番にデータを持たせている）
	/// </summary>
	public List<InAppProductsDto> GetShopItemList()
	{
		if (_storeItemList != null && _storeItemList.storeList != null)
		{
			return _storeItemList.storeList;
		}
		return null;
	}

	/// <summary>
	/// ショップ商品リストをコピーして保持する
	/// </summary>
	public static void SetShopItemList(StoreItemListDto dto)
	{
		Instance._SetShopItemList(dto);
	}

	private void _SetShopItemList(StoreItemListDto dto)
	{
		if (dto != null && dto.storeList != null)
		{
			// new List copies the container, so later changes to the incoming list do not affect
			// the stored one. The product objects themselves are shared.
			_storeItemList = new StoreItemListDto();
			_storeItemList.storeList = new List<InAppProductsDto>(dto.storeList);
		}
	}

	/// <summary>
	/// プロダクトIDで月数のショップ情報を特定することができます
	/// </summary>
	public IInAppProducts GetShopItem(string productId)
	{
		List<InAppProductsDto> infoList = GetShopItemList();
		if(infoList == null)
		{
			return null;
		}
		foreach(var info in infoList)
		{
			// Linear scan that returns the first product with an equal productId string.
			if(productId.CompareTo(info.productId) == 0)
			{
				return info;
			}
		}
		return null;
	}

    /// <summary>
    /// ID で月数のショップ情報を特定します
    /// </summary>
    public IInAppProducts GetShopItem(int id)
	{
		List<InAppProductsDto> infoList = GetShopItemList();
		if(infoList == null)
		{
			return null;
		}
		foreach(var info in infoList)
		{
			if(info.id == id)
			{
				return info;
			}
		}
		return null;
	}

	public bool GetIsLeagueLock()
	{
		if(GetUserStatus() == null)
		{
			return true;
		}

		// Users below level 10, or with no status, are locked out of leagues.
		if(GetUserStatus().baseStatus.level < 10)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 新着ガチャ数を取得
	/// </summary>
	public int GetNewGachaCount()
	{
		if (_dailyDto == null || _dailyDto.gacha == null)
		{
			return 0;
		}
		int count = 0;
		// pastOneDay is 24 hours in ms before now. A gacha counts as new only if it started within
		// that window.
		ulong nowTime = GetNowUnixTime();
		ulong pastOneDay = nowTime - 86400000ul;

		foreach (DailyGachaInfo info in _dailyDto.gacha)
		{
			// A start of 0 or a future start is skipped.
			if (info.startTime == 0 || info.startTime >= nowTime)
			{
				///　開始時間前
				continue;
			}
			// Skipped only when drawCount is strictly above a non-zero limit.
			if(info.drawLimitCount != 0 && info.drawLimitCount < info.drawCount)
			{
				continue;
			}
			// Example: a gacha started 2 hours ago counts; one started 25 hours ago does not.
			if (pastOneDay >= info.startTime)
			{
				///　開始時間から24時間以上経過
				continue;
			}
			if (info.endTime != 0 && info.endTime <= nowTime)
			{
				//終了時間後
				continue;
			}
			// Default and tutorial gachas are never counted.
			if (info.gachaType == GameDefine.DailyGachaType.DEFAULT_11.ToString()
				|| info.gachaType == GameDefine.DailyGachaType.TUTORIAL.ToString()
				|| info.gachaType == GameDefine.DailyGachaType.TUTORIAL_AFTER.ToString())
			{
				//表示しないガチャ
				continue;
			}

			count++;
		}
		return count;
	}

	/// <summary>
	/// ガチャタイプからガチャ情報リスト取得
	/// </summary>
	public List<IGachaInfo> _GetGachaInfo(GameDefine.DailyGachaType type)
	{
		List<IGachaInfo> infoList = new List<IGachaInfo>();

		// Without daily data, only the built-in tutorial gacha is offered, and only before the
		// tutorial ends.
		if (_dailyDto == null || _dailyDto.gacha == null)
		{
			if (TutorialManager.IsTutorialEnd == false)
			{
				infoList.Add(GachaInfo.GachaInfoTutorial());
			}
			return infoList;
		}

		foreach (DailyGachaInfo info in _dailyDto.gacha)
		{
			if (info.gachaType == type.ToString())
			{
				// Each candidate goes through createGachaInfo, so ended, exhausted or badly formed
				// gachas drop out.
				IGachaInfo data = _GetGachaInfo(info.id);
				if (data != null)
				{
					infoList.Add(data);
				}
			}
		}
		return infoList;
	}

	/// <summary>
	/// ガチャ情報取得
	/// </summary>
	public IGachaInfo _GetGachaInfo(int gachaId)
	{
		if (_dailyDto == null || _dailyDto.gacha == null)
		{
			if (TutorialManager.IsTutorialEnd == false)
			{
				return GachaInfo.GachaInfoTutorial();
			}
			return null;
		}
		// Returns the built gacha, or null if the id is unknown or createGachaInfo rejects it.
		DailyGachaInfo info = _dailyDto.gacha.Find(delegate(DailyGachaInfo obj) { return obj.id == gachaId; });
		if(info != null)
		{
			return createGachaInfo(info);
		}
		return null;
	}

	private GachaInfo createGachaInfo(DailyGachaInfo dailyGachaInfo)
	{
		ulong nowTime = GetNowUnixTime();
		// Inactive gachas are rejected: ended (end non-zero and not after now) or not yet started.
		if ((dailyGachaInfo.endTime > 0 && dailyGachaInfo.endTime <= nowTime) || (nowTime < dailyGachaInfo.startTime))
		{
			return null;
		}

		// A positive limit already reached rejects the gacha; a limit of 0 means unlimited.
		if(dailyGachaInfo.drawLimitCount > 0 && dailyGachaInfo.drawCount >= dailyGachaInfo.drawLimitCount)
		{
			return null;
		}

		// At least one step-up condition is needed, because a step is always chosen below.
		if(dailyGachaInfo.defaultPlayCountCondition == null || dailyGachaInfo.defaultPlayCountCondition.Count == 0)
		{
			return null;
		}

		int loopCount = 0;
		int defaultPlayCountConditionindex = 0;

		// NONE always uses the first step. Condition types not listed here also use step 0.
		if (dailyGachaInfo.gachaConditionType == GameDefine.DailyGachaConditionType.NONE.ToString())
		{
			defaultPlayCountConditionindex = 0;
		}
		else if (dailyGachaInfo.gachaConditionType == GameDefine.DailyGachaConditionType.LOOP.ToString())
		{
			// LOOP cycles through the steps. Example: 3 steps and 7 draws give loopCount 2 and
			// step index 1.
			loopCount = dailyGachaInfo.drawCount / dailyGachaInfo.defaultPlayCountCondition.Count;
			defaultPlayCountConditionindex = dailyGachaInfo.drawCount % dailyGachaInfo.defaultPlayCountCondition.Count;
		}
		else if (dailyGachaInfo.gachaConditionType == GameDefine.DailyGachaConditionType.STOP.ToString())
		{
			// STOP stays on the last step. Example: 3 steps and 7 draws give index 2.
			if (dailyGachaInfo.drawCount >= dailyGachaInfo.defaultPlayCountCondition.Count)
			{
				defaultPlayCountConditionindex = dailyGachaInfo.defaultPlayCountCondition.Count - 1;
			}
			else
			{
				defaultPlayCountConditionindex = dailyGachaInfo.drawCount;
			}
		}

		DailyGachaStepUpCondition step = dailyGachaInfo.defaultPlayCountCondition[defaultPlayCountConditionindex];
		UserSheetGachaHistory sheetGachaHistory = null;

		if(this._userInfo != null && this._userInfo.sheetGachaHistory != null 
			&& this._userInfo.sheetGachaHistory.Count > 0 && dailyGachaInfo.sheetGacha != null && dailyGachaInfo.sheetGacha.Count > 0)
		{
			// The first sheet condition the user already has history for supplies the sheet
			// progress; with none, the history stays null.
			foreach(DailyGachaSheetCondition sheetCondition in dailyGachaInfo.sheetGacha)
			{
				sheetGachaHistory = this._userInfo.sheetGachaHistory.Find(obj => { return obj.sheetId == sheetCondition.sheetId; });

				if (sheetGachaHistory != null)
				{
					//該当シートIDの履歴が見つかった場合はそのシートを使う
					break;
				}
			}

		}
		return new GachaInfo(dailyGachaInfo, step, dailyGachaInfo.defaultPlayCountCondition.Count, loopCount, sheetGachaHistory);
	}

	/// <summary>
	/// ガチャの引いた回数を加算
	/// </summary>
	public void GachaDrawCountUp(int gachaId)
	{
		if (_dailyDto == null || _dailyDto.gacha == null)
		{
			return;
		}
		foreach (DailyGachaInfo info in _dailyDto.gacha)
		{
			if (info.id == gachaId)
			{
				// Only LOOP and STOP gachas track draws locally. The daily file is saved at once
				// so the count survives a restart.
				if (info.gachaConditionType == GameDefine.DailyGachaConditionType.LOOP.ToString()
					|| info.gachaConditionType == GameDefine.DailyGachaConditionType.STOP.ToString())
				{
					info.drawCount++;
					SaveDataManager.Instance.DailyDataSave(_dailyDto);
					return;
				}
			}
		}
	}

	/// <summary>
	/// ガチャの引いた回数、制限回数を取得
	/// </summary>
	public bool GetGachaDrawCount(int gachaId, ref int drawCount, ref int drawLimitCount)
	{
		if (_dailyDto == null || _dailyDto.gacha == null)
		{
			return false;
		}
		foreach (DailyGachaInfo info in _dailyDto.gacha)
		{
			if (info.id == gachaId)
			{
				// Both counts are written only when the gacha is found; otherwise the ref
				// arguments keep their values.
				drawCount = info.drawCount;
				drawLimitCount = info.drawLimitCount;
				return true;
			}
		}

		return false;
	}

	public static List<UserSheetGachaHistory> GetUserSheetGachaHistory()
	{
		if (Instance._userInfo == null)
		{
			return null;
		}
		return Instance._userInfo.sheetGachaHistory;
	}

	/// <summary>
	/// アイテムタイプ取得
	/// </summary>
	GameDefine.ItemType _GetItemType(int itemId)
	{
		MasterItemData info = _GetMasterItemData(itemId);
		// An unknown id maps to the item type with value 0.
		return (GameDefine.ItemType)((info == null) ? 0 : GameDefine.GetItemType(info.itemType));
	}

	/// <summary>
	/// アイテムID取得
	/// </summary>
	int _GetItemId(GameDefine.ItemType type)
	{
		MasterItemData info = _GetMasterItemData(type);
		// An unknown type gives id 0, which _GetShopRankigPointUp treats as no item.
		return  (info == null) ? 0 :info.id;
	}

	/// <summary>
	/// アイテムマスターデータ取得
	/// </summary>
	MasterItemData _GetMasterItemData(int itemId)
	{
		if (_masterDto == null || _masterDto.item == null || _masterDto.item.Count == 0)
		{
			return null;
		}
		// Returns the first master item with this id, or null.
		return _masterDto.item.Find(delegate(MasterItemData obj) { return obj.id == itemId; });
	}

	/// <summary>
	/// アイテムマスターデータ取得
	/// </summary>
	MasterItemData _GetMasterItemData(GameDefine.ItemType type)
	{
		if (_masterDto == null || _masterDto.item == null || _masterDto.item.Count == 0)
		{
			return null;
		}
		// Returns the first master item whose type matches, so duplicate types resolve to the
		// earliest entry.
		return _masterDto.item.Find(delegate(MasterItemData obj) { return obj.GetItemType() == type; });
	}

	/// <summary>
	/// ショップリスト取得
	/// </summary>
	List<MasterShopData> _GetShopList()
	{
		if (_masterDto == null || _masterDto.shop == null || _masterDto.shop.Count == 0)
		{
			return null;
		}
		ulong nowTime = GetNowUnixTime();
		List<MasterShopData> list = new List<MasterShopData>();
		foreach (MasterShopData info in _masterDto.shop)
		{
			// Shops are active from start until end, and an end of 0 means no end.
			if ((info.end > 0 && info.end <= nowTime) || (nowTime < info.start))
			{
				continue;
			}
			list.Add(info);
		}
		// No active shop returns null rather than an empty list.
		if (list.Count == 0)
		{
			return null;
		}
		return list;
	}

	/// <summary>
	/// ランキングポイントアイテムを取得できるショップの取得
	/// </summary>
	MasterShopData _GetShopRankigPointUp()
	{
		if (_masterDto == null || _masterDto.shop == null || _masterDto.shop.Count == 0)
		{
			return null;
		}

		// Without a point-up item in master data no shop can sell it.
		int pointUpId = _GetItemId(GameDefine.ItemType.RANKING_POINT_UP);
		if(pointUpId <= 0)
		{
			return null;
		}

		ulong nowTime = GetNowUnixTime();
		foreach (MasterShopData info in _masterDto.shop)
		{
			if ((info.end > 0 && info.end <= nowTime) || (nowTime < info.start) || info.items == null)
			{
				continue;
			}
			
			// Returns the first active shop that lists the point-up item.
			MasterShopItemData item = info.items.Find((MasterShopItemData one) => { return one.id == pointUpId; });
			if (item != null)
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// ランキングアタックか
	/// </summary>
	bool _IsQuestRanking()
	{
		if(this._questBaseAreaStage == null || GetGameData() == null || GetGameData().GetRankingQuestInformations() == null)
		{
			return false;
		}

		// The current quest counts as a ranking quest when its area id is one of the ranking areas
		// built from daily data.
		foreach(var areaInfo in GetGameData().GetRankingQuestInformations())
		{
			if(areaInfo.id == this._questBaseAreaStage.areaId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// キャンペーンタワーアタックかをチェック
	/// </summary>
	bool _IsQuestTower()
	{
		if (this._questBaseAreaStage == null || GetGameData() == null || GetGameData().GetTowerQuestInformations() == null)
		{
			return false;
		}

		// Same test against the tower areas.
		foreach (var areaInfo in GetGameData().GetTowerQuestInformations())
		{
			if (areaInfo.id == this._questBaseAreaStage.areaId )
			{
				return true;
			}
		}

		return false;
	}

	bool _IsQuestLeagueEvent()
	{
		if (this._questBaseAreaStage == null || GetGameData() == null || GetGameData().GetLeagueEventQuestInformations() == null)
		{
			return false;
		}

		// Same test against the league event areas.
		foreach (var areaInfo in GetGameData().GetLeagueEventQuestInformations())
		{
			if (areaInfo.id == this._questBaseAreaStage.areaId)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 引継ぎに成功
	/// </summary>
	void _ConnectSuccess(UserConnectDto connectDto)
	{
		AccountManager.Instance.AccountConnectSuccess();

		// The name is updated and saved only when the server sent a non-empty name that differs
		// from the stored one.
		if (!string.IsNullOrEmpty(connectDto.name) && connectDto.name.CompareTo(_userInfo.name) != 0)
		{
			_userInfo.SetName(connectDto.name);
			SaveUserData();
		}
	}

	/// <summary>
	/// 引継ぎに失敗
	/// </summary>
	void _ConnectFail()
	{
		AccountManager.Instance.AccountConnectFail();
	}

	/// <summary>
	/// ユーザーセーブデータの作成
	/// </summary>
	SaveDataDto CreateSaveData()
	{
		SaveDataDto saveDto = new SaveDataDto();
		// An empty saved version is filled with the running version, so every save carries one.
		if (string.IsNullOrEmpty(_saveAppVer))
		{
			_saveAppVer = DeviceInfo.BundleVersion;
		}
		saveDto.appVer = _saveAppVer;
		saveDto.userStatus = this._userInfo;
		// The timestamp uses the server-based clock converted to local time.
		saveDto.updateDateTime = GetNowTime().ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss,fff");
		return saveDto;
	}

	/// <summary>
	/// コンティニューデータの作成
	/// </summary>
	ContinueDataDto CreateContinueData(bool pause)
	{
		// Requires a snapshot; SaveContinueData checks for one before calling this.
		ContinueDataDto coDto = new ContinueDataDto();
		coDto.areaStageInfo = this._questBaseAreaStage;
		coDto.quest = this._saveQuestStatus;
		coDto.turn = this._turnStatus;
		// The result is stored only when the snapshot is a clear. Failed results are never
		// written.
		coDto.result = (this._saveQuestStatus.questResult == GameDefine.QuestResult.GAME_CLEAR) ? this._questResult : null;
		// This assignment also updates the in-memory pause flag.
		coDto.pause = (this._questPauseContinue = pause);
		coDto.startNovel = this._startNovel;
		coDto.endNovel = this._endNovel;
		// Unlike the user save, this timestamp uses the device clock.
		coDto.updateDateTime = System.DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss,fff");
		coDto.leagueStartData = LeagueStartData;
		coDto.leagueRivals = LeagueRivals;
		coDto.leagueResult = LeagueResult;
		return coDto;
	}

	/// <summary>
	/// ユーザーチケット
	/// </summary>
	public void UserTicket(ulong userId, string gameToken, UserStatus status, bool tutorialComp = false)
	{
		// New account data clears any quest in progress and cached ranking before the status is
		// applied.
		DebugMsg("UserTicket - userId : " + userId);

		// ユーザーチケットを受け取ったときはデータが 0 になるべきね
		RemoveContinueData();
		RemoveRankingData();

		if (tutorialComp)
		{
			_localData.CompTutorialFlag();
		}

		// The account is stored before the status is saved, then the tutorial is marked complete
		// and the last-clear notices are reset.
		AccountManager.Instance.AccountUpdate(gameToken, userId, true);
		SetNewDataToUserStatus (status);
		SaveUserData ();

		TutorialManager.SetTutorialState (GameDefine.TutorialState.TUTORIAL_COMP);
		ResetLastCleredInfo();
	}

	/// <summary>
	/// アカウントを設定
	/// </summary>
	public void SetAccountToken(string gameToken, string userId, bool connectFlg = false)
	{
		DebugMsg("SetAccountToken");
		// Passes 0 as the numeric user id.
		AccountManager.Instance.AccountUpdate(gameToken, 0, connectFlg);
	}

	/// <summary>
	/// ユーザーデータの削除
	/// </summary>
	private void _RemoveSaveData()
	{
		// Resets the account, post count and local user data, deletes the user file and clears
		// status and continue data. Purchase files are not touched here.
		AccountManager.Instance.AccountReset();
		this._SetPostCt(0);
		_localData.UserReset();
		_SaveLocalData();
		SaveDataManager.Instance.UserRemove();
		this._userInfo = null;
		RemoveContinueData();
		this._shopTransactions = null;
	}

	/// <summary>
	/// ユーザーデータを直接に書き換える（チュートリアルスキップ）
	/// </summary>
	/// <param name="status"></param>
	/// <param name="tutoStatusCheck"></param>
	public void SetUserStatusData(UserStatus status, bool tutoStatusCheck)
	{
		// A null status is ignored. Otherwise the current app version becomes the saved version
		// before saving.
		if (status == null)
		{
			return;
		}

		_saveAppVer = DeviceInfo.BundleVersion;
		SetNewDataToUserStatus (status);
		SaveUserData ();

		if(tutoStatusCheck)
		{
			// The tutorial state is inferred from the new status only when asked.
			TutorialManager.SetTutorialState(GetNowTutorialState());
		}
	}
	
	public void SaveUserData()
	{
		// Each save writes the current status object together with the version and a timestamp.
		SaveDataDto saveDto = CreateSaveData();
		SaveDataManager.Instance.UserSave(saveDto);
	}

	/// <summary>
	/// 課金ログに追加し、該当のトランザクションを削除する
	/// </summary>
	private void _RemovePayOneData(ShopTransactionData one)
	{
		// 入った直後に結果だけをまずは保存
		PayDataDto log = SaveDataManager.Instance.PayLogLoad();
		if (log == null)
		{
			log = new PayDataDto();
		}

		one.time = GetNowTime().ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
		log.AddOne(one);
		SaveDataManager.Instance.PayLogSave(log);

		// その次にトランザクション
		PayDataDto dto = SaveDataManager.Instance.PayLoad();
		if (dto == null)
		{
			return;
		}
		List<ShopTransactionData> tran = dto.trans;
		if (tran != null && tran.Count > 0)
		{
			ShopTransactionData temp = null;
			// The transaction is matched by provisionId first, then by masterId, then by productId
			// for an entry without receipt data.
			if (string.IsNullOrEmpty(one.provisionId) == false)
			{
				temp = tran.Find((ShopTransactionData obj) => { return obj.provisionId == one.provisionId; });
			}
			if (temp == null)
			{
				temp = tran.Find((ShopTransactionData obj) => { return obj.masterId == one.masterId; });
			}
			if (temp == null)
			{
				// プロダクトＩＤ的には課金し直し可能なので
				// プロダクトＩＤ一致、かつ、レシートデータがなければ
				// 最終的に排除するようにします
				temp = tran.Find((ShopTransactionData obj) =>
				{
					bool checkNullOrEmpty = true;
					return (obj.productId == one.productId && (string.IsNullOrEmpty(obj.receiptData) == checkNullOrEmpty));
				});
			}
			// After removal the file is rewritten and the cache cleared, so GetPayData returns
			// null until data is loaded again.
			if (temp != null)
			{
				tran.Remove(temp);
				dto.trans = tran;
				_SavePayData(dto);
				_payData = null;
			}
		}
	}

	/// <summary>
	/// ローカルデータ保存
	/// </summary>
	void _SaveLocalData()
	{
		SaveDataManager.Instance.LocalSave(_localData);
	}

	/// <summary>
	/// 課金情報の保存
	/// </summary>
	void _SaveShopTransaction(List<ShopTransactionData> dto)
	{
		// A null list is not saved.
		if (dto != null)
		{
			DebugMsg("_SaveShopTransaction dto!=null");
			SaveDataManager.Instance.ShopTransactionSave(dto);
		}
		DebugMsg("_SaveShopTransaction end.");
	}

	/// <summary>
	/// 課金情報の読込
	/// </summary>
	List<ShopTransactionData> _LoadShopTransaction()
	{
		return SaveDataManager.Instance.ShopTransactionLoad();
	}

	/// <summary>
	/// 課金情報の保存
	/// </summary>
	void _SavePayData(PayDataDto dto)
	{
		// A null object is not saved; only the debug message is produced.
		if (dto != null)
		{
			DebugMsg("_SavePayData dto!=null");
			SaveDataManager.Instance.PaySave(dto);
		}
		DebugMsg("_SavePayData end.");
	}

	/// <summary>
	/// マスターデータの読み込み
	/// </summary>
	public void LoadMasterData()
	{
		// GameData is rebuilt even when no master file exists, which logs and returns. Daily data
		// loads only with master data.
		this._masterDto = SaveDataManager.Instance.MasterLoad();
		SetGameMasterData();
		if (_masterDto != null)
		{
			_dailyDto = SaveDataManager.Instance.DailyDataLoad();
			if(_dailyDto != null)
			{
				// Loaded daily data rebuilds the area tables without being saved again or syncing
				// time (isLoad true).
				_GetDaily(_dailyDto, true);
			}
		}
	}

	/// <summary>
	/// マスターデータの保存
	/// </summary>
	public void SaveMasterData()
	{
		if (_masterDto != null)
		{
			SaveDataManager.Instance.MasterSave(_masterDto);
		}
	}

	/// <summary>
	/// マスター姫情報の読み込み
	/// </summary>
	public void LoadMasterHimeInfoData()
	{
		// The separate hime file, when present, replaces the master hime list and GameData is
		// rebuilt from it.
		UH.HimeInfoList data = SaveDataManager.Instance.MasterHimeInfoLoad();
		if (data != null && this._masterDto != null)
		{
			this._masterDto.hime = data.himeInfo;
			SetGameMasterData();
		}
	}

	/// <summary>
	/// マスター姫情報の保存
	/// </summary>
	public void SaveMasterHimeInfoData()
	{
		if (_masterDto != null)
		{
			// Hime data is written to its own file so it can be replaced without rewriting the
			// full master file.
			UH.HimeInfoList data = new UH.HimeInfoList();
			data.himeInfo = _masterDto.hime;
			SaveDataManager.Instance.MasterHimeInfoSave(data);
		}
	}

	/// <summary>
	/// コンティニューの保存
	/// </summary>
	public void SaveContinueData(bool pause = false)
	{
		// Nothing is written without a snapshot, so calls from pause or quit outside a quest are
		// no-ops.
		if (this._saveQuestStatus != null)
		{
			Debug.Log(InGameLogUtility.Log("********** SaveContinueData **********"));

			ContinueDataDto data = CreateContinueData(pause);
			SaveDataManager.Instance.ContinueSave(data);
		}
	}

	/// <summary>
	/// サポート用初期送信データの作成
	/// </summary>
	public SupportSendDataDto CreateSuppoortData()
	{
		// Collects master version, account, local data, purchase data and the purchase log for
		// support.
		SupportSendDataDto send = new SupportSendDataDto();
		send.masterVer = (ulong)(this._masterDto == null ? 0 : this._masterDto.ver);
		send.accountData = AccountManager.Instance.GetAccount();
		send.localData = _localData;
		send.pay = _payData;
		send.payLog = SaveDataManager.Instance.PayLogLoad();
		return send;
	}

	/// <summary>
	/// デイリーチェックを初期化
	/// </summary>
	public static void ResetDailyCheck()
	{
		Instance._ResetDailyCheck();
	}

	/// <summary>
	/// ユーザー情報から更新時間を計算する
	/// </summary>
	public static void UpdateNextLoginTime(ulong unixTime)
	{
		Instance._UpdateNextLoginTime(unixTime);
	}

	/// <summary>
	/// サーバー時刻を同期
	/// </summary>
	public static void SyncServerTime(ulong unixTime)
	{
		Instance._SyncServerTime(unixTime);
	}

	/// <summary>
	/// デイリーチェック有無
	/// </summary>
	public static bool IsDailyCheck()
	{
		return Instance._IsDailyCheck();
	}

	/// <summary>
	/// デイリーデータ取得
	/// </summary>
	public static void GetDaily(DailyDataDto daily)
	{
		Instance._GetDaily(daily);
	}

	/// <summary>
	/// クエストエリアボーナス一覧取得
	/// </summary>
	public static List<DailyAreaBonusInfo> GetQuestAreaBonus()
	{
		if (Instance._dailyDto == null)
		{
			return null;
		}

		return Instance._dailyDto.questAreaBonus;
	}

	/// <summary>
	/// デイリーパワーアップ情報取得
	/// </summary>
	public static List<DailyPowerInfoDto> GetDailyPowerInfoList()
	{
		if (Instance._dailyDto == null || Instance._dailyDto.info == null)
		{
			return null;
		}

		return Instance._dailyDto.info;
	}

	/// <summary>
	/// パワーアップ情報取得
	/// </summary>
	public static DailyPowerInfoDto GetDailyPowerInfo(PowerInfoGroup.PowerInfoPlace showPlace)
	{
		// Returns null without daily data. Otherwise _GetDailyPowerInfo applies its filters and
		// returns the first entry by order.
		List<DailyPowerInfoDto> infiList = GetDailyPowerInfoList();
		if (infiList == null) { return null; }
		return _GetDailyPowerInfo(showPlace, infiList);
	}

	/// <summary>
	/// 指定タイプのInfomation取得
	/// </summary>
	public static DailyPowerInfoDto GetDailyPowerInfoSpecifyType(PowerInfoGroup.PowerInfoPlace showPlace, PowerInfoGroup.PowerInfoType infoType)
	{
		List<DailyPowerInfoDto> infiList = GetDailyPowerInfoList();
		if (infiList == null) { return null; }
		// Narrows the list to one info type before the shared filters run.
		infiList = infiList.FindAll(info => { if (info.type == infoType.ToString()) { return true; } return false; });
		//ここで指定タイプのインフォを返す
		return _GetDailyPowerInfo(showPlace, infiList);
	}

	/// <summary>
	/// 条件に合うinformation取得
	/// </summary>
	private static DailyPowerInfoDto _GetDailyPowerInfo(PowerInfoGroup.PowerInfoPlace showPlace, List<DailyPowerInfoDto> _infoList)
	{
		//スタンプフラグが立っていない場合はスタンプを除外
		_infoList = _infoList.FindAll(info =>
		{
			// Stamp entries are hidden until SetDailyPowerInfoStampFlag(true) has been called.
			if (GetDailyPowerInfoStampFlag() == false
						&& info.type == "LANRORIO_STAMP")
			{
				return false;
			}
			return true;
		});

		//ユーザーの現在Lv取得
		int _userLV = GetUserBaseStatus().level;

		//Lv範囲の確認
		_infoList = _infoList.FindAll(info =>
		{
			if (info.minLv == 0 ||
						((info.minLv <= _userLV) == true))
			{
				return true;
			}
			return false;
		});
		_infoList = _infoList.FindAll(info =>
		{

			if (info.maxLv == 0 ||
						((info.maxLv >= _userLV) == true))
			{
				return true;
			}
			return false;
		});
		//開始日と終了時間確認
		ulong _nowUnixTime = GetNowUnixTime();
		_infoList = _infoList.FindAll(info =>
		{
			// start must be strictly before now and end strictly after; 0 disables either bound.
			if (info.start == 0 ||
						((info.start < _nowUnixTime) == true))
			{
				return true;
			}
			return false;
		});
		_infoList = _infoList.FindAll(info =>
		{
			if (info.end == 0 ||
						((info.end > _nowUnixTime) == true))
			{
				return true;
			}
			return false;
		});
		//前回見た時間が周期を越えているかどうか
		_infoList = _infoList.FindAll(info =>
		{
			if (info.term == 0 ||
						info.start == 0)
			{
				return true;
			}

			// Repeating infos show again once a new term has begun since they were last seen.
			// Example: start 1 000, term 100, last seen 1 150 (period 1), now 1 210 (period 2):
			// shown.
			ulong lastTime = GetLocalUserData().GetPowerInfoLastTime(info.id);
			if (lastTime == 0 ||
						lastTime < info.start)
			{
				return true;
			}
			ulong t = info.term;
			ulong s = info.start;

			int _oldr = (int)((lastTime - s) / t);
			int _nowr = (int)((_nowUnixTime - s) / t);

			if (_oldr < _nowr)
			{
				return true;
			}
			return false;
		});
		// 同じユーザーが見られる回数上限
		_infoList = _infoList.FindAll(info =>
		{
			// A limit of 0 means no limit on views.
			if (info.limit == 0 ||
						((GetLocalUserData().GetPowerInfoViewCount(info.id) < info.limit) == true))
			{
				return true;
			}

			return false;
		});
		// 表示場所
		_infoList = _infoList.FindAll(info =>
		{
			// An empty place, ALL on either side, or an exact match lets the info through.
			if ( // データが場所指定してなかったら気にしない
						info.place == null ||
						info.place == string.Empty ||
						// 全体を指定されたら気にしない
						info.place == PowerInfoGroup.PowerInfoPlace.ALL.ToString() ||
						// 一致したら気にしない
						info.place == showPlace.ToString() ||
						// 表示先を全体ならば気にしない
						showPlace == PowerInfoGroup.PowerInfoPlace.ALL)
			{
				return true;
			}
			return false;
		});

		// 表示順に並べる
		_infoList.Sort((a, b) => a.order - b.order);

		// 一致するものがあったら先頭を返す
		if ((_infoList != null) && (_infoList.Count > 0))
		{
			return _infoList[0];
		}

		return null;
	}

	/// <summary>
	/// stampFlagをセットする
	/// </summary>
	public static void SetDailyPowerInfoStampFlag(bool stampFlag)
	{
		// Only true is stored; the flag goes back to false only through
		// ResetDailyPowerInfoStampFlag.
		if (stampFlag == false)
		{
			return;
		}
		Instance._dailyPowerInfoStampFlag = stampFlag;
	}

	/// <summary>
	/// stampFlagをリセットする
	/// </summary>
	public static void ResetDailyPowerInfoStampFlag()
	{
		Instance._dailyPowerInfoStampFlag = false;
	}

	/// <summary>
	/// stampFlagを取得する
	/// </summary>
	public static bool GetDailyPowerInfoStampFlag()
	{
		return Instance._dailyPowerInfoStampFlag;
	}

	/// <summary>
	/// ユーザー招待情報取得
	/// </summary>
	public static UserInviteFriendDto GetUserInviteFriendDto()
	{
		// A cached invite record wins over daily data.
		if (Instance._cache_UserInviteFriendDto != null)
		{
			return Instance._cache_UserInviteFriendDto;
		}
		if (Instance._dailyDto == null)
		{
			return null;
		}

		return Instance._dailyDto.inviteFriend;
	}

	/// <summary>
	/// ユーザ招待情報を設定
	/// </summary>
	public static void SetUserInviteFriendDto(UserInviteFriendDto userInviteFriendDto)
	{
		Instance._cache_UserInviteFriendDto = userInviteFriendDto;
	}

	/// <summary>
	/// クエストの拡張条件情報一覧取得
	/// </summary>
	public static List<QuestAreaExtraConditionDto> GetQuestAreaExtraConditionList()
	{
		if (Instance._dailyDto == null)
		{
			return null;
		}

		return Instance._dailyDto.questAreaExtraConditionList;
	}

	/// <summary>
	/// 指定のエリアIDのクエストの拡張条件情報一覧取得
	/// </summary>
	public static List<QuestAreaExtraConditionDto> GetQuestAreaExtraConditionList(int areaId)
	{
		List<QuestAreaExtraConditionDto> allList = GetQuestAreaExtraConditionList();
		if (allList == null)
		{
			return null;
		}
		// Returns an empty list when no condition belongs to the area, and null when there is no
		// daily data.
		List<QuestAreaExtraConditionDto> aryList = allList.FindAll(obj => { return obj.areaId == areaId; });
		return aryList;
	}

	public static bool IsPlayedBirthdayHime(int birthdayHimeId)
	{
		return Instance._IsPlayedBirthdayHime(birthdayHimeId);
	}

	public static void AddPlayedBirthdayHime(int birthdayHimeId)
	{
		Instance._AddPlayedBirthdayHime(birthdayHimeId);
	}

	public static List<DailyPrincessesBirthdayDto> GetPrincessesBirthdayList()
	{
		if (Instance._dailyDto == null)
		{
			return null;
		}

		return Instance._dailyDto.princessesBirthday;
	}

	/// <summary>
	/// 募集中のガチャ姫リスト取得
	/// ※データがない場合は仮データ取得
	/// </summary>
	public static List<DailyGachaHimeInfo> GetGachaHimeList()
	{
		return Instance._GetGachaHimeList();
	}

	#region バナー
	/// <summary>
	/// デイリーバナーアドレス一覧
	/// </summary>
	public static List<BannerInfo> GetBannerAddressList(Banner type)
	{
		// Always returns a list, empty without daily data. NONE matches nothing.
		List<BannerInfo> addressList = new List<BannerInfo>();

		if (Instance._dailyDto == null || Instance._dailyDto.banners == null || Instance._dailyDto.banners.Count == 0)
		{
			return addressList;
		}

		foreach (BannerInfo d in Instance._dailyDto.banners)
		{

			GameDefine.BannerDrawType drawT = GameDefine.BannerDrawWithString(d.drawType);
			#region 指定のタイプのみ
			switch (type)
			{
				case Banner.HOME:
					// The home list also shows banners shared with the gacha and campaign screens.
					if (drawT == GameDefine.BannerDrawType.HOME
							|| drawT == GameDefine.BannerDrawType.HOME_GACHA
							|| drawT == GameDefine.BannerDrawType.HOME_CAMPAIGN)
					{
						addressList.Add(d);
					}
					break;

				case Banner.GACHA:
					if (drawT == GameDefine.BannerDrawType.GACHA
							|| drawT == GameDefine.BannerDrawType.HOME_GACHA)
					{
						addressList.Add(d);
					}
					break;

				case Banner.CAMPAIGN:
					if (drawT == GameDefine.BannerDrawType.CAMPAIGN
							|| drawT == GameDefine.BannerDrawType.HOME_CAMPAIGN)
					{
						addressList.Add(d);
					}
					break;
				case Banner.RANKING:
					if (drawT == GameDefine.BannerDrawType.RANKING_QUEST)
					{
						addressList.Add(d);
					}
					break;
				case Banner.TOWER:
					if (drawT == GameDefine.BannerDrawType.TOWER_QUEST)
					{
						addressList.Add(d);
					}
					break;
				case Banner.FRIEND_INVITE:
					if(drawT == GameDefine.BannerDrawType.FRIEND_INVITE)
						{
						addressList.Add(d);
					}
					break;
				case Banner.QUEST_STAGE_SELECT:
					if(drawT == GameDefine.BannerDrawType.QUEST_STAGE_SELECT)
					{
						addressList.Add(d);
					}
					break;
				case Banner.LEAGUE:
					if(drawT == GameDefine.BannerDrawType.LEAGUE)
					{
						addressList.Add(d);
					}
					break;
				case Banner.LEAGUE_EVENT:
					if (drawT == GameDefine.BannerDrawType.LEAGUE_EVENT)
					{
						addressList.Add(d);
					}
					break;
			}
			#endregion
		}

		return addressList;
	}
	#endregion

	/// <summary>
	/// クエストエリアボーナス取得
	/// </summary>
	public static DailyAreaBonusInfo GetQuestAreaBonus(int areaId)
	{
		return Instance._GetQuestAreaBonus(areaId);
	}

	/// <summary>
	/// ボーナス係数設定取得
	/// </summary>
	public static bool IsBonusCoefficient(GameDefine.BonusCoefficientType type)
	{
		return Instance._IsBonusCoefficient(type);
	}

	/// <summary>
	/// クエストエリアボーナスに合わせたコスト数を計算します
	/// </summary>
	public static int GetCost(int areaId, int cost)
	{
		return Instance._GetCost(areaId, cost);
	}

	/// <summary>
	/// デイリーチェックを初期化
	/// </summary>
	void _ResetDailyCheck()
	{
		// Dropping daily data and the flag makes _IsDailyCheck report true, so the next check
		// refetches.
		_dailyCheck = false;
		_dailyDto = null;
	}

	/// <summary>
	/// ユーザー情報から更新時間を計算する
	/// </summary>
	void _UpdateNextLoginTime(ulong unixTime)
	{
		//---------------------------------------------------------------------
		// nextLoginTime = _syncLocalUnixTime + ((今日 or 明日 - 今日の3時) - 現在の時刻);
		//---------------------------------------------------------------------
		System.DateTime serverTime = CalcComponent.ChangeDateTimeJST(unixTime);
		// Finds the next reset at DAILY_CHECK_HOUR in JST: today's if the hour has not come yet,
		// otherwise tomorrow's.
		System.DateTime syncToday =
			new System.DateTime(
				serverTime.Year, serverTime.Month, serverTime.Day, GameDefine.DAILY_CHECK_HOUR, 0, 0);

		if (serverTime.Hour >= GameDefine.DAILY_CHECK_HOUR)
		{
			syncToday = syncToday.AddDays(1);
		}
		// Example with a check hour of 3: server time 14:30 gives tomorrow at 03:00, 12.5 hours or
		// 45 000 000 ms ahead; server time 01:00 gives 2 hours.
		System.TimeSpan deff = syncToday - serverTime;
		// Adding the offset to the local sync time lets _IsDailyCheck compare against the raw
		// local clock.
		_nextLoginLocalUnixTime = _syncLocalUnixTime + (ulong)deff.TotalMilliseconds;
		DebugMsg("--- UpdateLoginTime --- serverUnixTime=" + unixTime);
	}

	/// <summary>
	/// サーバー時刻を同期
	/// </summary>
	void _SyncServerTime(ulong unixTime)
	{
		// Server and local times are recorded together, so GetNowUnixTime can add local elapsed
		// time to the server time.
		_syncUnixTime = unixTime;
		_syncLocalUnixTime = CalcComponent.ChangeUnixTime(CalcComponent.GetLocalTime());
		DebugMsg("============ SyncServerTime ============");
	}

	/// <summary>
	/// サーバー基準の現在のUNIX時刻を取得
	/// </summary>
	public static ulong GetNowUnixTime()
	{
		ulong syncUnixTime = Instance._syncUnixTime;
		ulong syncLocalUnixTime = Instance._syncLocalUnixTime;

		// Before any sync the device clock is returned as is.
		if (syncLocalUnixTime == 0)
		{
			// 今の時刻を返す
			System.DateTime nowTime = CalcComponent.GetLocalTime();
			return CalcComponent.ChangeUnixTime(nowTime);
		}

		ulong nowLocalUnixTime = CalcComponent.ChangeUnixTime(CalcComponent.GetLocalTime());

		// Example: server 1 000 000 synced at local 900 000; local now 960 000 gives 1 060 000.
		syncUnixTime += (nowLocalUnixTime - syncLocalUnixTime);

		return syncUnixTime;
	}

	/// <summary>
	/// サーバー基準の現在の時刻を取得
	/// </summary>
	public static System.DateTime GetNowTime()
	{
		// The server-based time shown as a JST DateTime.
		return CalcComponent.ChangeDateTimeJST(GetNowUnixTime());
	}

	/// <summary>
	/// 残り時間を表示用の値と単位に変換
	/// </summary>
	public static void GetViewTime(ulong remain, out int time, out string unit)
	{
		// 切り上げ計算にして小数点は使わないので、小数点以下の桁溢れに対処する
		remain += 59999;
		remain /= 1000;
		remain /= 60;
		if (remain < 60)
		{
			time = (int)remain;
			unit = "minute";
			return;
		}
		remain /= 60;
		if (remain < 24)
		{
			time = (int)remain;
			unit = "hour";
			return;
		}
		remain /= 24;
		time = (int)remain;
		unit = "day";
	}

	/// <summary>
	/// 指定のUNIX時刻に対する残り時間を取得
	/// </summary>
	public static ulong GetRemainingTime(ulong start, ulong end)
	{
		ulong now = GetNowUnixTime();
		// Inside the window the result is end − now. Outside it, an end already passed gives 0,
		// and a window not yet started gives end − now, which includes the wait before start.
		if ((start == 0 || start <= now) && (end == 0 || end > now))
		{
			return (end - now);
		}
		else if (end <= now)
		{
			return 0;
		}
		return (end - now);
	}

	/// <summary>
	/// デイリーチェックが必要か
	/// </summary>
	bool _IsDailyCheck()
	{
		// デイリーチェックフラグが false だった場合は true を返す
		if (this._dailyCheck == false)
		{
			// No server daily data yet always means a check is due.
			return true;
		}

		// 時刻情報の同期を行っていない場合は true を返す
		if (_syncLocalUnixTime == 0 || _nextLoginLocalUnixTime == 0)
		{
			// Without a synced clock or a computed reset time, a check is always due.
			return true;
		}

		ulong current = CalcComponent.ChangeUnixTime(CalcComponent.GetLocalTime());
		ulong next = this._nextLoginLocalUnixTime;

		DebugMsg("_IsDailyCheck : currentLocalTime=" + CalcComponent.ChangeDateTimeJST(current)
			 + " nextLoginTime=" + CalcComponent.ChangeDateTimeJST(next));
		DebugMsg("----- unix current=" + current + " unix next=" + next);

		// 次回ログイン時刻を過ぎたか、その24時間前より前ならデイリーチェックをかける
		System.DateTime prevDay
			= CalcComponent.ChangeDateTime(next).AddDays(-1);
		ulong prevDayUnixTime = CalcComponent.ChangeUnixTime(prevDay);

		// Due when the local clock has passed the reset, or is more than a day before it, for
		// example after the device clock was set back.
		if (current > next || current < prevDayUnixTime)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// デイリーデータ取得
	/// </summary>
	void _GetDaily(DailyDataDto daily, bool isLoad = false)
	{
		if (isLoad == false)
		{
			// Fresh server data is marked, stored and saved. The declined-novel list is cleared,
			// and the clock and next reset are taken from the data's server time.
			this._dailyCheck = true;
			this._dailyDto = daily;
			SaveDataManager.Instance.DailyDataSave(_dailyDto);
			_notPlayNovelList = null;

			// デイリーのサーバー時刻を同期
			_SyncServerTime(daily.time);
			// デイリーのサーバー時刻から次回ログイン時刻を計算
			_UpdateNextLoginTime(daily.time);
		}

		// もしデータがあったらデータをステージ情報、エリア情報に登録する
		bool updateQuest = false;
		// Daily normal areas are added to GameData's existing quest table without reinitialising
		// it, so master areas stay.
		if (_dailyDto.questArea != null)
		{
			_dailyDto.questArea.Sort((area1, area2) => area1.order - area2.order);
			if (_dailyDto.questStage != null) _dailyDto.questStage.Sort((stage1, stage2) => stage1.order - stage2.order);

			//リストを展開してエリアを作る
			foreach (QuestAreaInfoDto one in _dailyDto.questArea)
			{
				QuestAreaInfo quest = new QuestAreaInfo(one);
				GetGameData().PushQuestInfo(quest);
			}

			//エリアに対してデイリーデータからステージを追加する
			if (_dailyDto.questStage != null && GetGameData().GetQuestInformations() != null)
			{
				foreach (QuestStageInfoDto one in _dailyDto.questStage)
				{
					foreach (QuestAreaInfo area in GetGameData().GetQuestInformations())
					{
						if (area.id == one.areaId)
						{
							QuestStageInfo stage = new QuestStageInfo(one.id, one.name, one.cost, one.mapId, one.battleCt, one.type, one.novel);
							area.StageAdd(stage);
						}
					}
				}
			}
			updateQuest = true;
		}

		//ランキング系データのリストを展開してエリアを作る
		if (_dailyDto.questAreaRanking != null)
		{
			// Ranking, tower and league event tables are reinitialised on every call. Missing
			// sections set them to zero entries, which drops areas from earlier daily data.
			GetGameData().RankingQuestDataBaseInitialize(_dailyDto.questAreaRanking.Count);

			//ランキングの初期化
			_dailyDto.questAreaRanking.Sort((area1, area2) => area1.order - area2.order);
			if (_dailyDto.questStageRanking != null) _dailyDto.questStageRanking.Sort((stage1, stage2) => stage1.order - stage2.order);

			//リストを展開してエリアを作る
			foreach (QuestRankingAreaInfoDto one in _dailyDto.questAreaRanking)
			{
				QuestAreaInfo quest = new QuestAreaInfo(one);
				GetGameData().PushRankingQuestInfo(quest);
			}

			//エリアに対してデイリーデータからステージを追加する
			if (_dailyDto.questStageRanking != null && GetGameData().GetRankingQuestInformations() != null)
			{
				foreach (var one in _dailyDto.questStageRanking)
				{
					foreach (var area in GetGameData().GetRankingQuestInformations())
					{
						if (area.id == one.areaId)
						{
							QuestStageInfo stage = new QuestStageInfo(one.id, one.name, one.cost, one.mapId, one.battleCt, one.type, one.novel);
							area.StageAdd(stage);
						}
					}
				}
			}

			updateQuest = true;
		}
		else
		{
			// クエストランキングがない場合、ランキングのキャッシュなどが残っている
			// 可能性があるので消す
			GetGameData().RankingQuestDataBaseInitialize(0);
		}

		//タワー系データのリストを展開してエリアを作る
		if (_dailyDto.questAreaTower != null)
		{
			GetGameData().TowerQuestDataBaseInitialize(_dailyDto.questAreaTower.Count);

			//タワーの初期化
			_dailyDto.questAreaTower.Sort((area1, area2) => area1.order - area2.order);
			if (_dailyDto.questStageTower != null) _dailyDto.questStageTower.Sort((stage1, stage2) => stage1.order - stage2.order);

			//リストを展開してエリアを作る
			foreach (QuestTowerAreaInfoDto one in _dailyDto.questAreaTower)
			{
				QuestAreaInfo quest = new QuestAreaInfo(one);
				GetGameData().PushTowerQuestInfo(quest);
			}

			//エリアに対してデイリーデータからステージを追加する
			if (_dailyDto.questStageTower != null && GetGameData().GetTowerQuestInformations() != null)
			{
				foreach (var one in _dailyDto.questStageTower)
				{
					foreach (var area in GetGameData().GetTowerQuestInformations())
					{
						if (area.id == one.areaId)
						{
							QuestStageInfo stage = new QuestStageInfo(one.id, one.name, one.cost, one.mapId, one.battleCt, one.type, one.novel);
							area.StageAdd(stage);
						}
					}
				}
			}

			updateQuest = true;
		}
		else
		{
			GetGameData().TowerQuestDataBaseInitialize(0);
		}

		// リーグ・リーグイベントクエスト関連
		// リーグはエリア分けが決まっていないので不要
		// リーグイベントクエストエリア
		if (_dailyDto.questAreaLeagueEvent != null)
		{
			GetGameData().LeagueEventQuestDataBaseInitialize(_dailyDto.questAreaLeagueEvent.Count);

			//リーグイベントクエストエリアの初期化
			_dailyDto.questAreaLeagueEvent.Sort((x, y) => x.order - y.order);

			//リストを展開してエリアを作る
			foreach (var one in _dailyDto.questAreaLeagueEvent)
			{
				QuestAreaInfo quest = new QuestAreaInfo(one);
				GetGameData().PushLeagueEventQuestAreaInfo(quest);
			}
		}
		else
		{
			GetGameData().LeagueEventQuestDataBaseInitialize(0);
		}

		// リーグイベントポイントごと
		if (_dailyDto.leagueEventPointIncentives != null)
		{
            foreach (var dto in _dailyDto.leagueEventPointIncentives)
            {
                if(dto.pointIncentives != null && dto.pointIncentives.Count > 0)
                {
                    // Point incentives are sorted by ascending point so later code can walk
                    // thresholds in order.
                    dto.pointIncentives.Sort((a, b) => { return a.point - b.point; });
                }
            }
		}

		// Unlock rules run again only when some area table was rebuilt with data.
		if (updateQuest == true)
		{
			SetUserQuestStatusToMasterData();
		}
	}

	/// <summary>
	/// 募集姫リスト取得
	/// </summary>

	private List<DailyGachaHimeInfo> _GetGachaHimeList()
	{
		if (_dailyDto == null || _dailyDto.gacha == null)
		{
			// Without daily data, or with no active box hime, the fixed placeholder list is
			// returned so the screen is not empty.
			return _GetGachaDummyHimeList();
		}
		ulong nowTime = GetNowUnixTime();
		List<DailyGachaHimeInfo> list = new List<DailyGachaHimeInfo>();
		foreach (DailyGachaInfo gacha in _dailyDto.gacha)
		{
			if (gacha.boxs == null)
			{
				continue;
			}
			foreach (DailyGachaBoxConditionInfo info in gacha.boxs)
			{
				// Boxes that are empty, ended or not started are skipped; the hime lists of the
				// others are concatenated.
				if (info.himeList == null || info.himeList.Count == 0 ||
                    (info.endTime > 0 && info.endTime <= nowTime) || (nowTime < info.startTime))
				{
					continue;
				}
				list.AddRange(info.himeList);
			}
		}
		if (list.Count == 0)
		{
			return _GetGachaDummyHimeList();
		}
		return list;
	}

	/// <summary>
	/// 募集姫リスト取得
	/// ※データが取得できない間の仮データ
	/// </summary>
	private List<DailyGachaHimeInfo> _GetGachaDummyHimeList()
	{
		List<DailyGachaHimeInfo> list = new List<DailyGachaHimeInfo>();

		int[] himeIdArray = new int[] {
			41028, 41029, 41030,
			42028, 42029, 42030,
			43028, 43029, 43030,
		};
		int[] hpArray = new int[]{
			85, 128, 191,
			155, 233, 349,
			140, 210, 315
		};
		int[] strArray = new int[]{
			165, 248, 371,
			95, 143, 214,
			110, 165, 248
		};

		// Builds three placeholder himes from the fixed tables, each with three evolution steps
		// read in groups of three.
		for (int i = 0; i < himeIdArray.Length / 3; i++)
		{
			DailyGachaHimeInfo info = new DailyGachaHimeInfo();
			info.evolutions = new List<DailyGachaHimeEvolutionInfo>();

			for (int j = 0; j < 3; j++)
			{
				DailyGachaHimeEvolutionInfo evolutionInfo = new DailyGachaHimeEvolutionInfo();
				if (himeIdArray[i * 3 + j] != -1)
				{
					evolutionInfo.id = himeIdArray[i * 3 + j];
					evolutionInfo.maxHp = hpArray[i * 3 + j];
					evolutionInfo.maxStr = strArray[i * 3 + j];
					info.evolutions.Add(evolutionInfo);
				}
			}

			info.type = GameDefine.DailyGachaHimeType.NORMAL;

			list.Add(info);
		}

		return list;
	}

	/// <summary>
	/// ゲームユーザーデータベースの設定
	/// </summary>
	private void SetUserQuestStatusToMasterData()
	{
		// Needs user quest records and GameData's quest table; otherwise it logs and does nothing.
		if (this._userInfo == null || this._userInfo.userQuest == null || GetGameData() == null || GetGameData().GetQuestInformations() == null)
		{
			Debug.LogWarning("!!! SetUserQuestStatusToMasterData - Data Nothing !!!");
			return;
		}
		List<UserQuestAreaStatus> aryAreaStatus = this._userInfo.userQuest;
		// ユーザステータスの登録
		foreach (var area in GetGameData().GetQuestInformations())
		{
			// ステージ情報が無い場合はcontinue
			if (area.stage == null)
			{
				continue;
			}
			// ユーザの情報があれば初期化を行わない			
			UserQuestAreaStatus state = aryAreaStatus.Find((UserQuestAreaStatus obj) => { return obj.id == area.id; });
			// Areas the user already has are left alone, and so are areas without stages.
			if (state != null)
			{
				continue;
			}
			// ユーザ情報が無い場合の初期化条件
			bool unlock = (area.questBaseState != GameDefine.QuestBaseState.NONE
						  && area.questBaseState != GameDefine.QuestBaseState.LOCK
						  && area.questBaseState != GameDefine.QuestBaseState.LV_LOCK);

			// A LOCK area unlocks when the area named by conditions is fully cleared. An LV_LOCK
			// area unlocks when the user's level reaches conditions.
			if (!unlock)
			{
				if (area.conditions > 0)
				{
					if (area.questBaseState == GameDefine.QuestBaseState.LOCK)
					{
						UserQuestAreaStatus critical = aryAreaStatus.Find((UserQuestAreaStatus obj) => { return obj.id == area.conditions; });
						if (critical != null)
						{
							if (critical.IsAllClear())
							{
								unlock = true;
							}
						}
					}
					else if (area.questBaseState == GameDefine.QuestBaseState.LV_LOCK)
					{
						if (GetUserBaseStatus().level >= area.conditions)
						{
							unlock = true;
						}
					}
				}
			}

			if (unlock)
			{
				List<UserQuestStageStatus> stageStatus = new List<UserQuestStageStatus>();
				stageStatus.Add(new UserQuestStageStatus(area.stage[0].id, GameDefine.QuestBaseState.OPEN, 0, 0));
				// The live list is extended here, so an area unlocked earlier in the same pass can
				// satisfy a later LOCK area's prerequisite.
				aryAreaStatus.Add(new UserQuestAreaStatus(area.id, stageStatus));
			}
		}

		//タワーアタック
		if (GetGameData().GetTowerQuestInformations() != null)
		{
			// Tower areas follow the same unlock rules as normal areas.
			foreach (var area in GetGameData().GetTowerQuestInformations())
			{
				// ステージ情報が無い場合はcontinue
				if (area.stage == null)
				{
					continue;
				}
				// ユーザの情報があれば初期化を行わない			
				UserQuestAreaStatus state = aryAreaStatus.Find((UserQuestAreaStatus obj) => { return obj.id == area.id; });
				if (state != null)
				{
					continue;
				}
				// ユーザ情報が無い場合の初期化条件
				bool unlock = (area.questBaseState != GameDefine.QuestBaseState.NONE
							  && area.questBaseState != GameDefine.QuestBaseState.LOCK
							  && area.questBaseState != GameDefine.QuestBaseState.LV_LOCK);

				if (!unlock)
				{
					if (area.conditions > 0)
					{
						if (area.questBaseState == GameDefine.QuestBaseState.LOCK)
						{
							UserQuestAreaStatus critical = aryAreaStatus.Find((UserQuestAreaStatus obj) => { return obj.id == area.conditions; });
							if (critical != null)
							{
								if (critical.IsAllClear())
								{
									unlock = true;
								}
							}
						}
						else if (area.questBaseState == GameDefine.QuestBaseState.LV_LOCK)
						{
							if (GetUserBaseStatus().level >= area.conditions)
							{
								unlock = true;
							}
						}
					}
				}

				if (unlock)
				{
					List<UserQuestStageStatus> stageStatus = new List<UserQuestStageStatus>();
					stageStatus.Add(new UserQuestStageStatus(area.stage[0].id, GameDefine.QuestBaseState.OPEN, 0, 0));
					aryAreaStatus.Add(new UserQuestAreaStatus(area.id, stageStatus));
				}
			}
		}

		//ランキングアタック開放
		if (GetGameData().GetRankingQuestInformations() != null)
		{
			// Ranking areas follow the same rules as well.
			foreach (var area in GetGameData().GetRankingQuestInformations())
			{
				// ステージ情報が無い場合はcontinue
				if (area.stage == null)
				{
					continue;
				}
				// ユーザの情報があれば初期化を行わない			
				UserQuestAreaStatus state = aryAreaStatus.Find((UserQuestAreaStatus obj) => { return obj.id == area.id; });
				if (state != null)
				{
					continue;
				}
				// ユーザ情報が無い場合の初期化条件
				bool unlock = (area.questBaseState != GameDefine.QuestBaseState.NONE
							  && area.questBaseState != GameDefine.QuestBaseState.LOCK
							  && area.questBaseState != GameDefine.QuestBaseState.LV_LOCK);

				if (!unlock)
				{
					if (area.conditions > 0)
					{
						if (area.questBaseState == GameDefine.QuestBaseState.LOCK)
						{
							UserQuestAreaStatus critical = aryAreaStatus.Find((UserQuestAreaStatus obj) => { return obj.id == area.conditions; });
							if (critical != null)
							{
								if (critical.IsAllClear())
								{
									unlock = true;
								}
							}
						}
						else if (area.questBaseState == GameDefine.QuestBaseState.LV_LOCK)
						{
							if (GetUserBaseStatus().level >= area.conditions)
							{
								unlock = true;
							}
						}
					}
				}

				if (unlock)
				{
					List<UserQuestStageStatus> stageStatus = new List<UserQuestStageStatus>();
					stageStatus.Add(new UserQuestStageStatus(area.stage[0].id, GameDefine.QuestBaseState.OPEN, 0, 0));
					aryAreaStatus.Add(new UserQuestAreaStatus(area.id, stageStatus));
				}
			}
		}
	}

	/// <summary>
	/// クエストエリアボーナス取得
	/// </summary>
	private DailyAreaBonusInfo _GetQuestAreaBonus(int areaId)
	{
		if (_dailyDto == null || _dailyDto.questAreaBonus == null || _dailyDto.questAreaBonus.Count == 0)
		{
			return null;
		}
		ulong nowTime = GetNowUnixTime();
		// Returns the first active bonus for the area, where an end of 0 means no end.
		foreach (DailyAreaBonusInfo info in _dailyDto.questAreaBonus)
		{
			if (info.id != areaId)
			{
				continue;
			}
			if ((info.endTime > 0 && info.endTime <= nowTime) || (nowTime < info.startTime))
			{
				continue;
			}
			return info;
		}
		return null;
	}

	/// <summary>
	/// ボーナス係数設定取得
	/// </summary>
	private bool _IsBonusCoefficient(GameDefine.BonusCoefficientType type)
	{
		if (_dailyDto == null || _dailyDto.bonusCoefficient == null || _dailyDto.bonusCoefficient.Count == 0)
		{
			return false;
		}

		ulong nowTime = GetNowUnixTime();
		string typeStr = type.ToString();

		foreach (BonusCoefficientDto info in _dailyDto.bonusCoefficient)
		{
			// True as soon as one active coefficient of the given type exists.
			if (info.type != typeStr || (info.endTime > 0 && info.endTime <= nowTime) || (nowTime < info.startTime))
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// コスト半減の適合版
	/// </summary>
	private int _GetCost(int areaId, int cost)
	{
		DailyAreaBonusInfo bonus = _GetQuestAreaBonus(areaId);
		// Halving rounds up. Example: cost 5 gives 3, cost 4 gives 2, cost 1 stays 1.
		return ((bonus != null && bonus.type == GameDefine.QuestAreaBonusType.COST_HALF) ? (cost + 1) / 2 : cost);
	}

	/// <summary>
	/// 王冠獲得数を得る
	/// </summary>
	/// <returns></returns>
	private int _GetCrownCount()
	{
		int count = 0;
		List<UserQuestAreaStatus> st = GetUserStatus().userQuest;
		if(st != null)
		{
			foreach(UserQuestAreaStatus eria in st)
			{
				List<UserQuestStageStatus> stage = eria.stage;
				if(stage != null)
				{
					foreach(UserQuestStageStatus one in stage)
					{
						// Stages count as crowns when their high rank, upper-cased, equals S.
						if (!string.IsNullOrEmpty(one.highRank) && one.highRank.ToUpper().Equals(GameDefine.QuestStageHighRankType.S.ToString()))
						{
							count++;
						}
					}
				}
			}
		}
		return count;
	}

	/// <summary>
	/// アプリケーション終了
	/// </summary>
	private void OnApplicationQuit()
	{
		// Saves with the pause flag so the quest can be offered for resuming at the next launch.
		SaveContinueData(true);
	}

	/// <summary>
	/// アプリケーションフォーカス
	/// </summary>
	private void OnApplicationFocus()
	{
		// Saves with the pause flag here as well.
		SaveContinueData(true);
	}

	/// <summary>
	/// アプリケーション裏返し
	/// ※この中でAPIを使わないことを推奨
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause == true)
		{
			// Going to the background saves with the pause flag. If cost is below its maximum, a
			// local notification is scheduled with the rest time divided by 1000.
			SaveContinueData(true);

            if ( IsUserStartPlay() )
            {
                var cost = _userInfo.GetCostData();
                if ( cost.nowCost < cost.maxCost )
                {
                    UchihimeNotificatonService.ScheduleLocalNotification( cost.restTime / 1000, GameDefine.GetLocalString ( "info_quest_cost_all_recovery" ));
                }
            }
		}
		else
		{
			// クエストクリア時のみ保存し直す
			if (_saveQuestStatus != null && _saveQuestStatus.questResult == GameDefine.QuestResult.GAME_CLEAR
				&& this._questResult != null)
			{
				SaveContinueData();
			}

            UchihimeNotificatonService.CancelNotifycation();
		}
	}

	/// <summary>
	/// 課金の購入アカウント連携が成功
	/// (１回課金は登録したデータを消して良さそうです)
	/// </summary>
	void _PaymentPurchaseComp()
	{
		// The logger singleton may not exist yet, so it is checked before use.
		if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
		{
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("PaymentPurchaseComp");
		}
		RemovePayData();
	}

	/// <summary>
	/// ボーナスがないか探す
	/// </summary>
	InAppBonusDto _GetNowInAppBonus()
	{
		if (_dailyDto != null && _dailyDto.inAppBonus != null)
		{
			ulong nowTime = GetNowUnixTime();
			foreach (InAppBonusDto one in _dailyDto.inAppBonus)
			{
				// Returns the first active bonus that has items; an end of 0 means no end.
				if ((one.end > 0 && one.end <= nowTime) || (nowTime < one.start) || one.items == null || one.items.Count == 0)
				{
					continue;
				}
				return one;
			}
		}
		return null;
	}

	/// <summary>
	/// ガチャ交換状況更新
	/// </summary>
	void _AddExchangeCount(PaymentPointDto dto)
	{
		if (_dailyDto != null && _dailyDto.inAppProducts != null)
		{
			// The exchange count from the payment response replaces the stored one and the daily
			// file is saved.
			InAppProductsDto target = _dailyDto.inAppProducts.Find((InAppProductsDto obj) => { return obj.id == dto.id; });
			if (target != null)
			{
				target.exchangeCount = dto.exchangeCount;
				SaveDataManager.Instance.DailyDataSave(_dailyDto);
			}
		}
	}

	/// <summary>
	/// 未読ポスト数を取得
	/// </summary>
	int _GetPostCt()
	{
		return _postItemCount;
	}

	/// <summary>
	/// 未読ポスト数を設定
	/// </summary>
	void _SetPostCt(int count)
	{
		_postItemCount = count;
	}

	/// <summary>
	/// 最新のポスト一覧から新着・未読ポスト数を算出する
	/// </summary>
	/// <param name="_list"></param>
	void _SetLatestPost(List<PostItemInfo> _list)
	{
		// Counts posts whose id is above the last one read. Example: last read 10 with posts 9, 11
		// and 12 gives 2.
		var priceLastReadingPostID = GetLocalUserData().GetLastReadingPostId();
		_unreadAndNewPostCount = 0;

		foreach (PostItemInfo e in _list)
		{
			if (priceLastReadingPostID < e.postId)
			{
				_unreadAndNewPostCount++;
			}
		}
	}

	/// <summary>
	/// 新着・未読ポスト数を取得
	/// </summary>
	int _GetUnreadAndNewPostCt()
	{
		return _unreadAndNewPostCount;
	}

	/// <summary>
	/// 新着・未読ポスト数を設定
	/// </summary>
	void _SetUnreadAndNewPostCt(int count)
	{
		_unreadAndNewPostCount = count;
	}

	/// <summary>
	/// 最新のフォロワー一覧から新着・未読フォロワー数を算出する
	/// </summary>
	/// <param name="newFriendsStatus"></param>
	void _SetLatestFollower(FriendsStatus newFriendsStatus)
	{
		_unreadAndNewFollowerCount = 0;

        if ((newFriendsStatus != null) && (newFriendsStatus.GetList(GameDefine.FollowHimeState.FOLLOWER) != null) && (newFriendsStatus.GetList(GameDefine.FollowHimeState.FOLLOWER).Count > 0))
		{
			List<GuestHimeStatus> newFollowerList = newFriendsStatus.GetList(GameDefine.FollowHimeState.FOLLOWER);
			List<UInt64> oldFollowLisrt = GetLocalUserData().LastReadFollowerIdList;

			// With no record of read followers, every current follower counts as new.
			if (oldFollowLisrt == null || oldFollowLisrt.Count == 0)
			{
				_unreadAndNewFollowerCount = newFollowerList.Count;
			}
			else
			{
				foreach (GuestHimeStatus e in newFollowerList)
				{
					// Otherwise followers whose openId is not in the read list count as new.
					if (oldFollowLisrt.IndexOf(e.openId) == -1)
					{
						_unreadAndNewFollowerCount++;
					}
				}
			}
		}
	}

	/// <summary>
	/// 新着・未読フォロワー数を取得
	/// </summary>
	int _GetUnreadAndNewFollowerCt()
	{
		return _unreadAndNewFollowerCount;
	}

	/// <summary>
	/// 新着・未読フォロワー数を設定
	/// </summary>
	void _SetUnreadAndNewFollowerCt(int count)
	{
		_unreadAndNewFollowerCount = count;
	}

	#region ランキングデータかかわる系
	/// <summary>
	/// 自身のランキングをセットする
	/// </summary>
	public static void SetRankingSelf(RankingSelfDataDto self)
	{
		// Storing the data also writes the player's rank to PlayerPrefs, or -1 when the player is
		// not in the list.
		_instance._rankingSelfDto = self;
		var rank = GetRankingSelf();
		SetPreRank(rank == null ? -1 : rank.rank);
	}

	/// <summary>
	/// 前回のランキング情報をセットします
	/// もし、存在しない場合は-1でセットしてください
	/// </summary>
	public static void SetPreRank(int preRank)
	{
		PlayerPrefs.SetInt(GameDefine.PRE_RANK_KEY, preRank);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 自身のランキングを取得する
	/// </summary>
	public static RankingSelfDataDto GetRankingSelfData()
	{
		return _instance._rankingSelfDto;
	}

	/// <summary>
	///　自身のランキングを取得する
	/// </summary>
	public static RankingHimeStatus GetRankingSelf()
	{
		RankingHimeStatus ret = null;
		if (_instance._rankingSelfDto != null && _instance._rankingSelfDto.ranking != null)
		{
			// Own entry matched by openId, which is 0 before user status loads.
			ret = _instance._rankingSelfDto.ranking.Find((RankingHimeStatus obj) => { return obj.openId == GetOpenId(); });
		}

		return ret;
	}

	/// <summary>
	/// ランキングを設定する
	/// </summary>
	public static void SetRankingData(RankingDataDto data)
	{
		_instance._rankingDataDto = data;
	}

	/// <summary>
	/// ランキングを取得する
	/// </summary>
	public static RankingDataDto GetRankingData()
	{
		return _instance._rankingDataDto;
	}

	/// <summary>
	/// ランキング系のデータを削除する
	/// </summary>
	public static void RemoveRankingData()
	{
		// Both caches are cleared; the next ranking screen has to fetch again.
		Debug.LogWarning("#### RemoveRankingData ####");
		if (_instance._rankingSelfDto != null)
		{
			_instance._rankingSelfDto = null;
		}

		if (_instance._rankingDataDto != null)
		{
			_instance._rankingDataDto = null;
		}
	}
	#endregion

	#region フレンド得点系
	/// <summary>
	/// フレンドランキングをセットする
	/// </summary>
	public static void SetFriendScoreRanking(FriendScoreRankingDto dto)
	{
		_instance._friendScoreRankingDto = dto;
	}

	/// <summary>
	/// フレンドランキングを取得する
	/// </summary>
	public static FriendScoreRankingDto GetFriendScoreRanking()
	{
		return _instance._friendScoreRankingDto;
	}
	#endregion
	/// <summary>
	/// DataManager上、デバッグメッセージを表示する
	/// </summary>
	protected void DebugMsg(string msg)
	{
	}

	/// <summary>
	/// DataManager上、デバッグメッセージを表示する
	/// </summary>
	protected void DebugMsgWarning(string msg)
	{
	}

	/// <summary>
	/// DataManager上、デバッグメッセージを表示する
	/// </summary>
	protected void DebugMsgError(string msg)
	{
	}

	public void ResetLastCleredInfo()
	{
		// -1 and false mean no clear or unlock notice is pending.
		HoldLastClearedInfo(-1, -1, -1, -1, false, false);
	}

	/// <summary>
	/// The latest clear result replaces all six fields together.
	/// </summary>
	private void HoldLastClearedInfo(int resultAreaID, int resultStageID, int newOpenAreaID, int newOpenStageID, bool isNewAreaOpen, bool isNewStageBlockOpen)
	{
		_lastClearedAreaID = resultAreaID;
		_lastClearedStageID = resultStageID;
		_newOpenAreaID = newOpenAreaID;
		_newOpenStageID = newOpenStageID;
		_newAreaOpen = isNewAreaOpen;
		_newStageBlockOpen = isNewStageBlockOpen;
	}

	public int LastClearedAreaID { get { return _lastClearedAreaID; } }
	public int LastClearedStageID { get { return _lastClearedStageID; } }
	public int NewOpenStageID { get { return _newOpenStageID; } }
	public int NewOpenAreaID { get { return _newOpenAreaID; } }
	public bool IsNewAreaOpen { get { return _newAreaOpen; } }
	public bool IsNewStageBlockOpen { get { return _newStageBlockOpen; } }


	/// <summary>
	/// ボイスのPlayerPrefsに保存されている値からボイスを流すかどうかを返却する
	/// </summary>
	public static bool IsVoiceEnable()
	{
		//PlayerPrefにデータがまだ保存されていない場合は、今までの仕様と同じになるようにPlatformごとに振り分ける
		bool retVal = true;
		// A stored 1 means on and any other stored value means off. With no stored value every
		// platform branch returns true.
		if (PlayerPrefs.HasKey(VOICE_ENABLE) == true)
		{
			retVal = (PlayerPrefs.GetInt(VOICE_ENABLE) == 1);
		}
		else
		{
			switch (Application.platform)
			{
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.IPhonePlayer:
					retVal = true;
					break;
				case RuntimePlatform.Android:
					retVal = true;
					break;

				default:
					retVal = true;
					break;
			}
		}
		return retVal;
    }

	/// <summary>
	/// フルサイズの姫画像を読み込むかどうかを返却する
	/// PlayerPrefsに保存されている値から判断する
	/// </summary>
	public static bool IsLoadFullSizeHimeImage()
	{
		//PlayerPrefにデータがまだ保存されていない場合は、今までの仕様と同じになるようにPlatformごとに振り分ける
		bool retVal = true;
		// Same rule for full-size images: stored 1 is on, anything else off, and no stored value
		// means true.
		if (PlayerPrefs.HasKey(LOAD_FULLSIZE_HIME_IMAGE) == true)
		{
			retVal = (PlayerPrefs.GetInt(LOAD_FULLSIZE_HIME_IMAGE) == 1);
		}
		else
		{
			switch (Application.platform)
			{
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.IPhonePlayer:
					retVal = true;
					break;
				case RuntimePlatform.Android:
					retVal = true;
					break;

				default:
					retVal = true;
					break;
			}
		}
		return retVal;
	}

	/// <summary>
	/// 低メモリ機に関する判定
	/// </summary>
	public static bool IsLowMemory()
	{
		// Unity reports systemMemorySize in megabytes, so devices with 256 MB or less count as low
		// memory.
		return SystemInfo.systemMemorySize <= 256;
	}

	/// <summary>
	/// フルサイズの姫画像を読み込むかどうかのフラグをセットする
	/// </summary>
	public static void SetLoadFullSizeHimeImageFlag(bool isFullSize)
	{
		// Stores 1 or 0 and saves at once so the choice survives a crash.
		PlayerPrefs.SetInt(LOAD_FULLSIZE_HIME_IMAGE, (isFullSize == true) ? 1 : 0);
		PlayerPrefs.Save();
	}
	public static void SetVoiceEnable(bool isEnable)
	{
		PlayerPrefs.SetInt(VOICE_ENABLE, (isEnable == true) ? 1 : 0);
		PlayerPrefs.Save();
	}

	#region リーグ
	/// <summary>リーグデータ</summary>
	public LeagueStartDto LeagueStartData { get; set; }
	/// <summary>リーグ対戦相手データ</summary>
	public List<GuestHimeStatus> LeagueRivals { get; set; }
	/// <summary> リーグ結果 /// </summary>
	public LeagueResultDto LeagueResult { get; set; }
	/// <summary>リーグ結果があるかを返す。バトルの結果ではなく、リーグの結果</summary>
	public bool ExistsLeagueResult { get { return (this.LeagueResult != null) ? true : false; } }
	#endregion

	#region リーグイベント
	/// <summary>
	/// リーグイベントクエスト情報コレクションアクセサ
	/// </summary>
	/// <returns></returns>
	public static System.Collections.Generic.ICollection<QuestAreaInfo> GetLeagueEventQuestInformations()
	{
		return GetGameData().GetLeagueEventQuestInformations();
	}

	// リーグイベントエリアを返す。該当がない場合は null を返す。
	public QuestAreaInfo GetActiveLeagueEventQuest()
	{
		// Only visible league event areas for the user's current league rank are candidates. The
		// null-conditional keeps a missing GameData from throwing.
		var areaInfoList = GetGameData()?.GetLeagueEventQuestInformations();
		var nowOpenInfo = default(QuestAreaInfo);

		if (areaInfoList != null && _userInfo != null && _userInfo.league != null)
		{
			foreach (var areaInfo in areaInfoList)
			{
				if (areaInfo.leagueEvent.leagueRankId == _userInfo.league.leagueRankId &&
					areaInfo.IsViewLeagueEvent() == true)
				{
					// Same choice as the ranking and tower areas: earliest start wins, and a later
					// one replaces it only when the current choice is OPEN_AFTER.
					if (nowOpenInfo != null)
					{
						// start日は早い方を取る
						if (areaInfo.startTime > nowOpenInfo.startTime)
						{
							// 今のより未来開催の場合はそっちを採用
							// 期間限定開催終了直後の、開始直前のエリアの場合、
							// 新旧メニュー切り替えのときにチラっと出てくるのが見た目悪いので
							// 対策入れました。
							if (nowOpenInfo.GetLeagueEventState() == GameDefine.QuestOpenState.OPEN_AFTER)
							{
								nowOpenInfo = areaInfo;
							}
						}
						else
						{
							nowOpenInfo = areaInfo;
						}
					}
					else
					{
						// 条件を満たしたものがない場合はそのまま設定
						nowOpenInfo = areaInfo;
					}
				}
			}
		}

		if (nowOpenInfo != null && nowOpenInfo.leagueEvent != null)
		{
			// A new event id drops the current and past ranking data, which belonged to the old
			// event.
			if (this._activeLeagueEventId != nowOpenInfo.leagueEvent.leagueEventId)
			{
				// イベントが変わったのでランキングデータを削除する
				RemoveLeagueEventRankingData();
			}

			this._activeLeagueEventId = nowOpenInfo.leagueEvent.leagueEventId;
		}

		return nowOpenInfo;
	}

	/// <summary>
	/// 指定リーグイベントのPointIncentiveInfo（個人報酬）リスト
	/// </summary>
	/// <param name="leagueEventId"></param>
	/// <returns></returns>
	public List<PointIncentiveInfo> GetLeagueEventPointIncentives(int leagueEventId)
	{
		// Dereferences _dailyDto directly, so daily data must be loaded. It returns null when no
		// incentives match the event.
		if (_dailyDto.leagueEventPointIncentives == null) { return null; }

		var result = _dailyDto.leagueEventPointIncentives.Find((LeagueEventPointIncentiveDto obj) => { return obj.leagueEventId == leagueEventId; });

		if(result == null) { return null; }

		return result.pointIncentives;
	}

	/// <summary>
	/// 自身のランキング
	/// </summary>
	public LeagueEventRankingSelfDataDto LeagueEventRankingSelfData
	{
		get
		{
			return _leagueEventRankingSelfDto;
		}
		set
		{
			// Setting the data also stores the player's rank for comparison later, or -1 when the
			// player is not listed.
			_leagueEventRankingSelfDto = value;

			var rank = GetLeagueEventRankSelf();
			SetLeagueEventPreRank(rank == null ? -1 : rank.rank);
		}
	}

	/// <summary>
	/// 前回のランキング情報をセットします
	/// </summary>
	public void SetLeagueEventPreRank(int preRank)
	{
		PlayerPrefs.SetInt(GameDefine.LEAGUE_EVENT_PRE_RANK_KEY, preRank);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 自分の順位を取得する
	/// </summary>
	/// <returns>自分のランキングData</returns>
	public RankingHimeStatus GetLeagueEventRankSelf()
	{
		RankingHimeStatus ret = null;
		if (_leagueEventRankingSelfDto != null && _leagueEventRankingSelfDto.ranking != null)
		{
			// Own entry matched by openId, like the normal ranking.
			ret = _leagueEventRankingSelfDto.ranking.Find((RankingHimeStatus obj) => { return obj.openId == GetOpenId(); });
		}

		return ret;
	}

	/// <summary>ランキングデータ</summary>
	public LeagueEventRankingDataDto LeagueEventRankingData { get; set; }

	/// <summary>
	/// ランキング系のデータを削除する
	/// </summary>
	public void RemoveLeagueEventRankingData()
	{
		// Setting the self data to null goes through the setter, which also writes -1 as the
		// previous rank.
		if (LeagueEventRankingSelfData != null)
		{
			LeagueEventRankingSelfData = null;
		}
		if (LeagueEventRankingData != null)
		{
			LeagueEventRankingData = null;
		}
		if (LeagueEventRankingSelfPastData != null)
		{
			LeagueEventRankingSelfPastData = null;
		}
		if (LeagueEventRankingPastData != null)
		{
			LeagueEventRankingPastData = null;
		}
	}

	/// <summary>
	/// ランキングOPEN判定を行うポイント(期間内最初)
	/// </summary>
	public int GetLeagueEventRankingUnlockPoint()
	{
		QuestAreaInfo info = GetActiveLeagueEventQuest();
		if (info != null && info.leagueEvent != null)
		{
			// int.MaxValue without an active event makes every unlock check false, as with the
			// normal ranking.
			return info.leagueEvent.rankingUnlockPoint;
		}
		return int.MaxValue;
	}

	/// <summary>
	/// ランキングOPEN判定
	/// </summary>
	/// <param name="point"></param>
	public bool IsLeagueEventRankingUnlock(int point = -1)
	{
		// A negative point means the player's own entry is used; without it the result is false.
		if (point < 0)
		{
			RankingHimeStatus self = GetLeagueEventRankSelf();
			if (self == null)
			{
				return false;
			}
			return (self.point >= GetLeagueEventRankingUnlockPoint());
		}
		else
		{
			return (point >= GetLeagueEventRankingUnlockPoint());
		}
	}

	/// <summary> 前回開催のリーグイベントがある場合セットされる。 </summary>
	public LeagueEventRankingSelfDataDto LeagueEventRankingSelfPastData { get; set; }
	/// <summary> 前回開催のリーグイベントがある場合セットされる。 </summary>
	public LeagueEventRankingDataDto LeagueEventRankingPastData { get; set; }
	#endregion
}
