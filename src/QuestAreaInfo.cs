/*
 * Holds quest area data converted from server DTOs and decides, from the current time, the user's
 * level and extra conditions, whether an area and its ranking, tower or league-event part is open
 * or visible. A QuestAreaInfo is built from one DTO. InitBase copies the shared fields and clears
 * the optional parts, and then the matching sub-info (QuestRankingAreaInfo, QuestTowerAreaInfo or
 * LeagueEventAreaInfo) is created, so that order must be kept. Stages are added one at a time
 * through StageAdd and ordered by StageSort. The Get...State methods compare the area's start and
 * end times with the sub-info's view window and counting time, and the IsView/IsOpen helpers
 * reduce those states to flags. The remaining classes are plain result, reward and stage records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 内部ランキングエリア情報
/// </summary>
public class QuestRankingAreaInfo : IQuestRankingAreaInfo
{
	#region 定数
	#endregion

	#region 参照に関する変数
	#endregion

	#region クエストエリア情報のプロパティ
	/// <summary>
	/// ランキングアイテムID
	/// </summary>
	public int rankingId { get; set; }

	/// <summary>
	/// 表示開始日
	/// </summary>
	public UInt64 viewStart { get; set; }

	/// <summary>
	/// 表示終了日
	/// </summary>
	public UInt64 viewEnd { get; set; }

	/// <summary>
	/// 集計時間(秒)
	/// </summary>
	public UInt64 countingSec { get; set; }

	/// <summary>
	/// ポイント報酬情報
	/// </summary>
	public List<PointIncentiveInfo> pointIncentive { get; set; }

	/// <summary>
	/// ポイントランキング区分情報
	/// </summary>
	public List<ClassInfoDto> pointClassList { get; set; }

	/// <summary>
	/// ランキング区分情報
	/// </summary>
	public List<ClassInfoDto> rankingClassList { get; set; }

	/// <summary>
	/// ランキング解放ポイント
	/// </summary>
	public int rankingUnlockPoint { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestRankingAreaInfo()
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="copyClass">コピー元</param>
	public QuestRankingAreaInfo(IQuestRankingAreaInfo copyClass)
	{
		// A null source logs a warning and leaves every property at its default, 0 or null.
		if (copyClass == null)
		{
			Debug.LogWarning("IQuestRankingAreaInfo Nothing!");
			return;
		}
		rankingId = copyClass.rankingId;
		viewStart = copyClass.viewStart;
		viewEnd = copyClass.viewEnd;
		countingSec = copyClass.countingSec;
		// The list references are taken over, not copied, so the sort below also reorders the
		// source's pointIncentive list.
		pointIncentive = copyClass.pointIncentive;
		pointClassList = copyClass.pointClassList;
		rankingClassList = copyClass.rankingClassList;
		rankingUnlockPoint = copyClass.rankingUnlockPoint;

		// ポイント順に並び替え
		if (pointIncentive != null)
		{
			// Sorts ascending by point, so entries with points 300, 100, 200 end up as 100, 200,
			// 300. Unlike the DTO constructor, this one leaves the two class lists unsorted.
			pointIncentive.Sort((a, b) => a.point - b.point);
		}
	}

	/// <summary>
	/// コンストラクタ(クエスト情報リクエスト用DTO->データ変換)
	/// </summary>
	/// <param name="dto">クエストエリアDTO(内部ランキング)</param>
	public QuestRankingAreaInfo(QuestRankingAreaInfoDto dto)
	{
		// Same null handling as the copy constructor: a warning, then default values.
		if (dto == null)
		{
			Debug.LogWarning("IQuestRankingAreaInfo QuestRankingAreaInfoDto Nothing!");
			return;
		}
		rankingId = dto.rankingId;
		viewStart = dto.viewStart;
		viewEnd = dto.viewEnd;
		countingSec = dto.countingSec;
		pointIncentive = dto.pointIncentive;
		pointClassList = dto.pointClassList;
		rankingClassList = dto.rankingClassList;
		rankingUnlockPoint = dto.rankingUnlockPoint;

		// ポイントは順に並び替え
		if (pointIncentive != null && pointIncentive.Count > 1)
		{
			// Lists with one entry or none are left as they are. Longer lists go ascending by
			// point, and the two class lists below go ascending by their start value.
			pointIncentive.Sort((a, b) => a.point - b.point);
		}
		if (pointClassList != null && pointClassList.Count > 1)
		{
			pointClassList.Sort((a, b) => a.start - b.start);
		}
		if (rankingClassList != null && rankingClassList.Count > 1)
		{
			rankingClassList.Sort((a, b) => a.start - b.start);
		}
	}
	#endregion

	#region クエストエリア情報のメソッド
	#endregion
}

/// <summary>
/// 試練の塔エリア情報
/// </summary>
public class QuestTowerAreaInfo : IQuestTowerAreaInfo
{
	#region 定数
	#endregion

	#region 参照に関する変数
	#endregion

	#region クエストエリア情報のプロパティ
	/// <summary>
	/// 試練の塔ID
	/// </summary>
	public int towerId { get; set; }

	/// <summary>
	/// 表示開始日
	/// </summary>
	public UInt64 viewStart { get; set; }

	/// <summary>
	/// 表示終了日
	/// </summary>
	public UInt64 viewEnd { get; set; }

	/// <summary>
	/// 開始前ノベルキー
	/// </summary>
	public string openingNovelKey { get; set; }

	/// <summary>
	/// ポイント報酬情報
	/// </summary>
	public List<PointIncentiveInfo> pointIncentive { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestTowerAreaInfo()
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="copyClass">コピー元</param>
	public QuestTowerAreaInfo(IQuestTowerAreaInfo copyClass)
	{
		// A null source logs a warning and leaves the tower fields at their defaults.
		if (copyClass == null)
		{
			Debug.LogWarning("IQuestTowerAreaInfo Nothing!");
			return;
		}
		towerId = copyClass.towerId;
		viewStart = copyClass.viewStart;
		viewEnd = copyClass.viewEnd;
		openingNovelKey = copyClass.openingNovelKey;
		// The list is shared with the source, so sorting it here also changes the order seen
		// through copyClass.
		pointIncentive = copyClass.pointIncentive;

		// ポイント順に並び替え
		if (pointIncentive != null)
		{
			pointIncentive.Sort((a, b) => a.point - b.point);
		}
	}

	/// <summary>
	/// コンストラクタ(クエスト情報リクエスト用DTO->データ変換)
	/// </summary>
	/// <param name="dto">クエストエリアDTO(試練の塔)</param>
	public QuestTowerAreaInfo(QuestTowerAreaInfoDto dto)
	{
		if (dto == null)
		{
			Debug.LogWarning("QuestTowerAreaInfo QuestTowerAreaInfoDto Nothing!");
			return;
		}
		towerId = dto.towerId;
		viewStart = dto.viewStart;
		viewEnd = dto.viewEnd;
		openingNovelKey = dto.openingNovelKey;
		pointIncentive = dto.pointIncentive;

		// ポイントは順に並び替え
		if (pointIncentive != null && pointIncentive.Count > 1)
		{
			// Only lists of two or more entries are sorted, ascending by point.
			pointIncentive.Sort((a, b) => a.point - b.point);
		}
	}
	#endregion

	#region クエストエリア情報のメソッド
	#endregion
}

/// <summary>
/// クエストエリア情報
/// </summary>
public class QuestAreaInfo : IQuestAreaInfo
{
	#region 定数
	#endregion

	#region 参照に関する変数
	#endregion

	#region クエストエリア情報のプロパティ
	/// <summary>
	/// ID
	/// </summary>
	public int id { get; set; }

	/// <summary>
	/// 順番
	/// </summary>
	public int order { get; set; }

	/// <summary>
	/// エリア名
	/// </summary>
	public string name { get; set; }

	/// <summary>
	/// クエスト種別
	/// </summary>
	public GameDefine.QuestType questType { get; set; }

	/// <summary>
	/// 1回のみ開放フラグ
	/// </summary>
	public bool once { get; set; }

	/// <summary>
	/// 公開開始日
	/// </summary>
	public UInt64 startTime { get; set; }

	/// <summary>
	/// 公開終了日
	/// </summary>
	public UInt64 endTime { get; set; }

	/// <summary>
	/// 複数開催時間
	/// </summary>
	public List<QuestAreaTimes> time { get; set; }

	/// <summary>
	/// 曜日指定
	/// </summary>
	public string week { get; set; }

	/// <summary>
	/// 進行フレーム種別
	/// </summary>
	public GameDefine.QuestBaseState questBaseState { get; set; }

	/// <summary>
	/// エリア種別
	/// </summary>
	public GameDefine.QuestAreaType areaType { get; set; }

	/// <summary>
	/// クリア条件
	/// </summary>
	public int conditions { get; set; }

	/// <summary>
	/// 開始レベル
	/// </summary>
	public int startLv { get; set; }

	/// <summary>
	/// 終了レベル
	/// </summary>
	public int endLv { get; set; }

	/// <summary>
	/// クエストステージ情報
	/// </summary>
	public List<QuestStageInfo> stage { get; set; }

	/// <summary>
	/// 内部ランキングエリア情報
	/// </summary>
	public QuestRankingAreaInfo ranking { get; set; }

	/// <summary>
	/// 試練の塔エリア情報
	/// </summary>
	public QuestTowerAreaInfo tower { get; set; }

	/// <summary>
	/// リーグイベント情報
	/// </summary>
	public LeagueEventAreaInfo leagueEvent { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestAreaInfo()
	{
	}

	/// <summary>
	/// コンストラクタ(クエスト情報リクエスト用DTO->データ変換)
	/// </summary>
	/// <param name="dto">クエストエリアDTO</param>
	public QuestAreaInfo(QuestAreaInfoDto dto)
	{
		// InitBase does the whole copy and logs a warning on null. No ranking, tower or league
		// part is attached.
		InitBase(dto);
	}

	/// <summary>
	/// コンストラクタ(クエスト情報リクエスト用DTO->データ変換)
	/// </summary>
	/// <param name="dto">クエストエリアDTO(内部ランキング)</param>
	public QuestAreaInfo(QuestRankingAreaInfoDto dto)
	{
		// The null check comes first so that InitBase is not reached for a missing DTO; the object
		// then stays empty.
		if (dto == null)
		{
			Debug.LogWarning("QuestAreaInfo QuestRankingAreaInfoDto Nothing!");
			return;
		}
		// InitBase clears ranking, tower and leagueEvent, so the sub-info must be created after
		// it, never before.
		InitBase(dto);

		// The same DTO feeds both the shared area fields and the ranking fields, which makes
		// GetRankingState use the ranking view window.
		ranking = new QuestRankingAreaInfo(dto);
	}

	/// <summary>
	/// コンストラクタ(クエスト情報リクエスト用DTO->データ変換)
	/// </summary>
	/// <param name="dto">クエストエリアDTO(試練の塔)</param>
	public QuestAreaInfo(QuestTowerAreaInfoDto dto)
	{
		if (dto == null)
		{
			Debug.LogWarning("QuestAreaInfo QuestTowerAreaInfoDto Nothing!");
			return;
		}
		InitBase(dto);

		// Created after InitBase so that it survives the reset. A non-null tower makes
		// GetTowerState use the tower view window.
		tower = new QuestTowerAreaInfo(dto);
	}

	/// <summary>
	/// コンストラクタ(クエスト情報リクエスト用DTO->データ変換)
	/// </summary>
	/// <param name="dto">クエストエリアDTO(リーグイベント)</param>
	public QuestAreaInfo(LeagueEventAreaInfoDto dto)
	{
		if (dto == null)
		{
			Debug.LogWarning("QuestAreaInfo LeagueEventAreaInfoDto Nothing!");
			return;
		}
		InitBase(dto);

		// Created after InitBase. A non-null leagueEvent makes IsLeagueEvent true and drives
		// GetLeagueEventState.
		leagueEvent = new LeagueEventAreaInfo(dto);
	}
	#endregion

	#region クエストエリア情報のメソッド
	/// <summary>
	/// Copies the fields that every area DTO shares and resets stage, ranking, tower and
	/// leagueEvent to null. Stages must therefore be refilled through StageAdd afterwards. Calling
	/// this on a populated object discards its stages and sub-info.
	/// </summary>
	public void InitBase(QuestAreaInfoDto dto)
	{
		if (dto == null)
		{
			Debug.LogWarning("SetBase QuestAreaInfoDto Nothing!");
			return;
		}
		id = dto.id;
		order = dto.order;
		name = dto.name;
		questType = dto.questType;
		once = dto.once;
		startTime = dto.startTime;
		endTime = dto.endTime;
		time = dto.time;
		week = dto.week;
		questBaseState = dto.questBaseState;
		areaType = dto.areaType;
		conditions = dto.conditions;
		startLv = dto.startLv;
		endLv = dto.endLv;
		stage = null;
		ranking = null;
		tower = null;
		leagueEvent = null;
	}

	/// <summary>
	/// Null stages are ignored. The list is created on the first real add, so stage stays null for
	/// an area that never received one.
	/// </summary>
	public void StageAdd(QuestStageInfo stageOne)
	{
		if (stageOne == null) { return; }
		if (stage == null) { stage = new List<QuestStageInfo>(); }

		stage.Add(stageOne);
	}

	/// <summary>
	/// Orders the stages in place by ascending id. Does nothing while no stage has been added.
	/// </summary>
	public void StageSort()
	{
		if (stage != null)
		{
			stage.Sort((QuestStageInfo stage1, QuestStageInfo stage2) => {
				return stage1.id - stage2.id;
			});
		}
	}

	/// <summary>
	/// Searches the stages in order by id and returns the first match, or null. It walks stage
	/// directly, so it expects at least one StageAdd call beforehand.
	/// </summary>
	public QuestStageInfo GetStageInformation(int id)
	{
		QuestStageInfo questArea = null;

		foreach (QuestStageInfo info in stage)
		{
			if (info.id == id)
			{
				questArea = info;
				break;
			}
		}

		return questArea;
	}

	/// <summary>
	/// Applies the rules in a fixed order and returns false at the first one that fails: the area's
	/// extra condition, the level range, the once-only clear state, and then either the weekday
	/// mask or the time window.
	/// </summary>
	public bool IsOpen()
	{
		List<QuestAreaExtraConditionDto> list = DataManager.GetQuestAreaExtraConditionList();
		QuestAreaExtraConditionDto extraData = null;

		if (list != null)
		{
			// Only the first extra condition whose areaId matches this area is used.
			extraData = list.Find((obj) => obj.areaId == id);
		}

		if (extraData != null)
		{
			if (extraData.type.Equals(GameDefine.QuestAreaExtraConditionType.ONCE_DAY.ToString()))
			{
				// ONCE_DAY: once a stage in this area has been cleared today, the area stays
				// closed for the rest of the day.
				if (QuestManager.IsClearedOneStageToday(id))
				{
					return false;
				}
			}
			else if (extraData.type.Equals(GameDefine.QuestAreaExtraConditionType.CONTINUOUS_LOGIN.ToString()))
			{
				// CONTINUOUS_LOGIN: the login-day count must lie inside start..end, both ends
				// included. For example, start 3 and end 7 accept 3 through 7 days. Other
				// condition types pass without a check.
				int getDay = DataManager.GetContinueLoginDays();
				if (getDay >= extraData.start && getDay <= extraData.end)
				{
					// none
				}
				else
				{
					return false;
				}
			}
			else
			{
				// Undefined
			}
		}

		// startLv is always a lower bound, while an endLv of 0 means there is no upper bound. With
		// startLv 10 and endLv 0, a level 9 user is refused and a level 99 user is allowed. The
		// check is skipped when no user base status is loaded.
		if (DataManager.GetUserBaseStatus() != null && (DataManager.GetUserBaseStatus().level < startLv
			|| endLv > 0 && DataManager.GetUserBaseStatus().level > endLv))
		{
			return false;
		}
		// A once-only area closes when the user's record for it reports that all of its stages are
		// cleared.
		if (once && DataManager.GetUserStatus() != null)
		{
			UserQuestAreaStatus userStatus = DataManager.GetUserStatus().GetUserQuestAreaByID(id);
			if (userStatus != null && userStatus.IsAllClear())
			{
				return false;
			}
		}

		if (questType == GameDefine.QuestType.WEEK)
		{
			DateTime now = DataManager.GetNowTime();
			DayOfWeek dayOfWeek = now.DayOfWeek;

			// week is a seven-character mask indexed by DayOfWeek, Sunday first, so "0111110"
			// opens Monday to Friday. A null mask or one of the wrong length keeps the area
			// closed.
			return (week != null && week.Length == (int)DayOfWeek.Saturday + 1 && week[(int)dayOfWeek] == '1');
		}
		else
		{
			UInt64 now = DataManager.GetNowUnixTime();
			// When both times are 0 there is no limit, and the entries in time are not examined.
			if (endTime == 0 && startTime == 0)
			{
				return true;
			}

			if (time == null || time.Count <= 0)
			{
				// A zero bound is widened to the limit of the type, and the window includes its
				// start but not its end. With startTime 0 and endTime 1000, the area is open at
				// now 500 and closed at now 1000.
				UInt64 startDate = (startTime == 0) ? UInt64.MinValue : startTime;
				UInt64 endDate = (endTime == 0) ? UInt64.MaxValue : endTime;

				if (endDate > now && startDate <= now)
				{
					return true;
				}

				return false;
			}

			// With several windows, startTime and endTime are not used. The area is open if any
			// one window contains now, and each window follows the same zero-means-unbounded rule.
			foreach (QuestAreaTimes obj in time)
			{
				UInt64 startDate = (obj.startDate == 0) ? UInt64.MinValue : obj.startDate;
				UInt64 endDate = (obj.endDate == 0) ? UInt64.MaxValue : obj.endDate;

				if (endDate > now && startDate <= now)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Visible in every state except CLOSE_BEFORE and CLOSE_AFTER: before opening, while open,
	/// while counting and during the after-view period.
	/// </summary>
	public bool IsViewRanking()
	{
		GameDefine.QuestOpenState rankingState = GetRankingState();

		if (rankingState == GameDefine.QuestOpenState.OPEN_BEFORE
			|| rankingState == GameDefine.QuestOpenState.OPEN_AFTER
			|| rankingState == GameDefine.QuestOpenState.OPENING 
			|| rankingState == GameDefine.QuestOpenState.COUNTING)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Playable only in the OPENING state. COUNTING and the view periods are visible but not open.
	/// </summary>
	public bool IsOpenRanking()
	{
		GameDefine.QuestOpenState rankingState = GetRankingState();

		if (rankingState == GameDefine.QuestOpenState.OPENING)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same rule as IsViewRanking, applied to GetTowerState, which never returns COUNTING.
	/// </summary>
	public bool IsViewTower()
	{
		GameDefine.QuestOpenState towerState = GetTowerState();

		if (towerState == GameDefine.QuestOpenState.OPEN_BEFORE
			|| towerState == GameDefine.QuestOpenState.OPEN_AFTER
			|| towerState == GameDefine.QuestOpenState.OPENING 
			|| towerState == GameDefine.QuestOpenState.COUNTING)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only when GetTowerState reports OPENING.
	/// </summary>
	public bool IsOpenTower()
	{
		GameDefine.QuestOpenState towerState = GetTowerState();

		if (towerState == GameDefine.QuestOpenState.OPENING)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same visibility rule as the ranking and tower variants, applied to GetLeagueEventState.
	/// </summary>
	public bool IsViewLeagueEvent()
	{
		GameDefine.QuestOpenState leagueEventState = GetLeagueEventState();

		if (leagueEventState == GameDefine.QuestOpenState.OPEN_BEFORE
			|| leagueEventState == GameDefine.QuestOpenState.OPEN_AFTER
			|| leagueEventState == GameDefine.QuestOpenState.OPENING 
			|| leagueEventState == GameDefine.QuestOpenState.COUNTING)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only when GetLeagueEventState reports OPENING.
	/// </summary>
	public bool IsOpenLeagueEvent()
	{
		GameDefine.QuestOpenState leagueEventState = GetLeagueEventState();

		if (leagueEventState == GameDefine.QuestOpenState.OPENING)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 内部ランキングステータスを取得する
	/// </summary>
	/// <returns>ステータス種別</returns>
	public GameDefine.QuestOpenState GetRankingState()
	{
		// Without ranking data, the state comes from the area window alone. Both times 0 gives
		// OPENING, a reached non-zero endTime gives CLOSE_AFTER, and a future startTime gives
		// CLOSE_BEFORE.
		if (ranking == null)
		{
			// クエストエリア情報
			if (endTime == 0 && startTime == 0)
			{
				return GameDefine.QuestOpenState.OPENING;
			}
			UInt64 nowTime = DataManager.GetNowUnixTime();
			if (endTime > 0 && endTime <= nowTime)
			{
				return GameDefine.QuestOpenState.CLOSE_AFTER;
			}
			if (nowTime < startTime)
			{
				return GameDefine.QuestOpenState.CLOSE_BEFORE;
			}
			return GameDefine.QuestOpenState.OPENING;
		}

		if (endTime == 0 && startTime == 0)
		{
			return GameDefine.QuestOpenState.OPENING;
		}

		// End states are checked before start states. Example with startTime 10000, endTime 20000,
		// viewStart 5000, viewEnd 40000 and countingSec 5: now 3000 gives CLOSE_BEFORE, 7000 gives
		// OPEN_BEFORE, 15000 gives OPENING, 22000 gives COUNTING, 30000 gives OPEN_AFTER and 45000
		// gives CLOSE_AFTER.
		UInt64 nowUnixTime = DataManager.GetNowUnixTime();

		// 終了状態チェック
		if (endTime > 0 && ranking.viewEnd > 0)
		{ // 開催終了日と表示終了日が設定されていたら
			// When viewEnd is later than endTime, the period after endTime runs through COUNTING,
			// then OPEN_AFTER until viewEnd, then CLOSE_AFTER.
			if (endTime < ranking.viewEnd)
			{ // 開催終了日＜表示終了日
				if (endTime <= nowUnixTime)
				{ // 開催終了中 or 集計中 or 終了後
					// 集計期間？
					if (endTime + (ranking.countingSec * 1000) > nowUnixTime)
					{
						// The counting period lasts countingSec * 1000 in the unit of endTime and
						// the current time. In the example above, 20000 + 5 * 1000 = 25000, so now
						// 22000 is still COUNTING.
						return GameDefine.QuestOpenState.COUNTING;
					}

					// 表示終了期間？
					if (ranking.viewEnd > nowUnixTime)
					{
						return GameDefine.QuestOpenState.OPEN_AFTER;
					}

					// 終了後
					return GameDefine.QuestOpenState.CLOSE_AFTER;
				}
			}
			else
			{ // 開催終了日＞表示終了日
				// When viewEnd is not later than endTime there is no after-view period: counting,
				// then CLOSE_AFTER.
				if (endTime <= nowUnixTime)
				{ // 開催終了中 or 集計中
					// 集計期間？
					if (endTime + (ranking.countingSec * 1000) > nowUnixTime)
					{
						return GameDefine.QuestOpenState.COUNTING;
					}

					// 終了後
					return GameDefine.QuestOpenState.CLOSE_AFTER;
				}
			}
		}
		else if (endTime > 0)
		{ // 開催終了のみ設定されていたら
			// Without a viewEnd, the same counting-then-closed sequence applies.
			if (endTime <= nowUnixTime)
			{ // 開催終了中 or 集計中
				// 集計期間？
				if (endTime + (ranking.countingSec * 1000) > nowUnixTime)
				{
					return GameDefine.QuestOpenState.COUNTING;
				}

				// 終了後
				return GameDefine.QuestOpenState.CLOSE_AFTER;
			}
		}
		else if (ranking.viewEnd > 0 && ranking.viewEnd <= nowUnixTime)
		{ // 終了後
			// With no endTime, the area closes once viewEnd is reached.
			return GameDefine.QuestOpenState.CLOSE_AFTER;
		}

		// 開始状態チェック
		if (startTime > 0 && ranking.viewStart > 0)
		{ // 開催開始日と表示開始日が設定されていたら
			// A viewStart earlier than startTime opens a preview, OPEN_BEFORE, between the two.
			// Before viewStart the state is CLOSE_BEFORE.
			if (ranking.viewStart < startTime)
			{ // 表示開始日＜開催開始日
				if (nowUnixTime < ranking.viewStart)
				{ // 開催前
					return GameDefine.QuestOpenState.CLOSE_BEFORE;
				}
				else
				{
					if (nowUnixTime < startTime)
					{ // 公開中
						return GameDefine.QuestOpenState.OPEN_BEFORE;
					}
				}
			}
			else
			{ // 表示開始日＞開催開始日
				// If viewStart is not earlier than startTime, viewStart plays no part and only
				// startTime decides.
				if (nowUnixTime < startTime)
				{ // 開催前
					return GameDefine.QuestOpenState.CLOSE_BEFORE;
				}
			}
		}
		else if (startTime > 0)
		{ // 開催開始のみ設定されていたら
			if (nowUnixTime < startTime)
			{ // 開催前
				return GameDefine.QuestOpenState.CLOSE_BEFORE;
			}
		}
		else if (ranking.viewStart > 0 && nowUnixTime < ranking.viewStart)
		{ // 開催前
			// With no startTime, a future viewStart alone keeps the state at CLOSE_BEFORE.
			return GameDefine.QuestOpenState.CLOSE_BEFORE;
		}

		// Reached after passing every end and start check, which means now is inside the open
		// period.
		return GameDefine.QuestOpenState.OPENING;
	}

	/// <summary>
	/// 試練の塔ステータスを取得する
	/// </summary>
	/// <returns>ステータス種別</returns>
	public GameDefine.QuestOpenState GetTowerState()
	{
		// Same fallback as GetRankingState when no tower data is attached.
		if (tower == null)
		{
			// クエストエリア情報
			if (endTime == 0 && startTime == 0)
			{
				return GameDefine.QuestOpenState.OPENING;
			}
			UInt64 nowTime = DataManager.GetNowUnixTime();
			if (endTime > 0 && endTime <= nowTime)
			{
				return GameDefine.QuestOpenState.CLOSE_AFTER;
			}
			if (nowTime < startTime)
			{
				return GameDefine.QuestOpenState.CLOSE_BEFORE;
			}
			return GameDefine.QuestOpenState.OPENING;
		}

		if (endTime == 0 && startTime == 0)
		{
			return GameDefine.QuestOpenState.OPENING;
		}

		UInt64 nowUnixTime = DataManager.GetNowUnixTime();

		// 終了状態チェック
		if (endTime > 0 && tower.viewEnd > 0)
		{ // 開催終了日と表示終了日が設定されていたら
			// Mirrors GetRankingState without a counting period. After endTime the state moves
			// straight to OPEN_AFTER until viewEnd, then CLOSE_AFTER.
			if (endTime < tower.viewEnd)
			{ // 開催終了日＜表示終了日
				if (endTime <= nowUnixTime)
				{ // 開催終了中 or 終了後

					// 表示終了期間？
					if (tower.viewEnd > nowUnixTime)
					{
						return GameDefine.QuestOpenState.OPEN_AFTER;
					}

					// 終了後
					return GameDefine.QuestOpenState.CLOSE_AFTER;
				}
			}
			else
			{ // 開催終了日＞表示終了日
				if (endTime <= nowUnixTime)
				{
					// 終了後
					return GameDefine.QuestOpenState.CLOSE_AFTER;
				}
			}
		}
		else if (endTime > 0)
		{ // 開催終了のみ設定されていたら
			if (endTime <= nowUnixTime)
			{
				// 終了後
				return GameDefine.QuestOpenState.CLOSE_AFTER;
			}
		}
		else if (tower.viewEnd > 0 && tower.viewEnd <= nowUnixTime)
		{ // 終了後
			return GameDefine.QuestOpenState.CLOSE_AFTER;
		}

		// 開始状態チェック
		if (startTime > 0 && tower.viewStart > 0)
		{ // 開催開始日と表示開始日が設定されていたら
			// Same preview rule as for ranking: OPEN_BEFORE from viewStart until startTime when
			// viewStart comes first.
			if (tower.viewStart < startTime)
			{ // 表示開始日＜開催開始日
				if (nowUnixTime < tower.viewStart)
				{ // 開催前
					return GameDefine.QuestOpenState.CLOSE_BEFORE;
				}
				else
				{
					if (nowUnixTime < startTime)
					{ // 公開中
						return GameDefine.QuestOpenState.OPEN_BEFORE;
					}
				}
			}
			else
			{ // 表示開始日＞開催開始日
				if (nowUnixTime < startTime)
				{ // 開催前
					return GameDefine.QuestOpenState.CLOSE_BEFORE;
				}
			}
		}
		else if (startTime > 0)
		{ // 開催開始のみ設定されていたら
			if (nowUnixTime < startTime)
			{ // 開催前
				return GameDefine.QuestOpenState.CLOSE_BEFORE;
			}
		}
		else if (tower.viewStart > 0 && nowUnixTime < tower.viewStart)
		{ // 開催前
			return GameDefine.QuestOpenState.CLOSE_BEFORE;
		}

		return GameDefine.QuestOpenState.OPENING;
	}

	/// <summary>
	/// リーグイベントステータスを取得する
	/// </summary>
	/// <returns>ステータス種別</returns>
	public GameDefine.QuestOpenState GetLeagueEventState()
	{
		// Without league-event data, the state follows the area window only, as in the other two
		// state methods.
		if (leagueEvent == null)
		{
			// クエストエリア情報
			if (endTime == 0 && startTime == 0)
			{
				return GameDefine.QuestOpenState.OPENING;
			}
			UInt64 nowTime = DataManager.GetNowUnixTime();
			if (endTime > 0 && endTime <= nowTime)
			{
				return GameDefine.QuestOpenState.CLOSE_AFTER;
			}
			if (nowTime < startTime)
			{
				return GameDefine.QuestOpenState.CLOSE_BEFORE;
			}
			return GameDefine.QuestOpenState.OPENING;
		}

		if (endTime == 0 && startTime == 0)
		{
			return GameDefine.QuestOpenState.OPENING;
		}

		UInt64 nowUnixTime = DataManager.GetNowUnixTime();

		// 終了状態チェック
		if (endTime > 0 && leagueEvent.viewEnd > 0)
		{ // 開催終了日と表示終了日が設定されていたら
			// Follows the ranking rules using leagueEvent's view window and countingSec: COUNTING
			// right after endTime, then OPEN_AFTER if viewEnd is later.
			if (endTime < leagueEvent.viewEnd)
			{ // 開催終了日＜表示終了日
				if (endTime <= nowUnixTime)
				{ // 開催終了中 or 集計中 or 終了後
					// 集計期間？
					if (endTime + (leagueEvent.countingSec * 1000) > nowUnixTime)
					{
						return GameDefine.QuestOpenState.COUNTING;
					}

					// 表示終了期間？
					if (leagueEvent.viewEnd > nowUnixTime)
					{
						return GameDefine.QuestOpenState.OPEN_AFTER;
					}

					// 終了後
					return GameDefine.QuestOpenState.CLOSE_AFTER;
				}
			}
			else
			{ // 開催終了日＞表示終了日
				if (endTime <= nowUnixTime)
				{ // 開催終了中 or 集計中
					// 集計期間？
					if (endTime + (leagueEvent.countingSec * 1000) > nowUnixTime)
					{
						return GameDefine.QuestOpenState.COUNTING;
					}

					// 終了後
					return GameDefine.QuestOpenState.CLOSE_AFTER;
				}
			}
		}
		else if (endTime > 0)
		{ // 開催終了のみ設定されていたら
			if (endTime <= nowUnixTime)
			{ // 開催終了中 or 集計中
				// 集計期間？
				if (endTime + (leagueEvent.countingSec * 1000) > nowUnixTime)
				{
					return GameDefine.QuestOpenState.COUNTING;
				}

				// 終了後
				return GameDefine.QuestOpenState.CLOSE_AFTER;
			}
		}
		else if (leagueEvent.viewEnd > 0 && leagueEvent.viewEnd <= nowUnixTime)
		{ // 終了後
			return GameDefine.QuestOpenState.CLOSE_AFTER;
		}

		// 開始状態チェック
		if (startTime > 0 && leagueEvent.viewStart > 0)
		{ // 開催開始日と表示開始日が設定されていたら
			// OPEN_BEFORE covers the time from viewStart up to startTime when viewStart is the
			// earlier of the two.
			if (leagueEvent.viewStart < startTime)
			{ // 表示開始日＜開催開始日
				if (nowUnixTime < leagueEvent.viewStart)
				{ // 開催前
					return GameDefine.QuestOpenState.CLOSE_BEFORE;
				}
				else
				{
					if (nowUnixTime < startTime)
					{ // 公開中
						return GameDefine.QuestOpenState.OPEN_BEFORE;
					}
				}
			}
			else
			{ // 表示開始日＞開催開始日
				if (nowUnixTime < startTime)
				{ // 開催前
					return GameDefine.QuestOpenState.CLOSE_BEFORE;
				}
			}
		}
		else if (startTime > 0)
		{ // 開催開始のみ設定されていたら
			if (nowUnixTime < startTime)
			{ // 開催前
				return GameDefine.QuestOpenState.CLOSE_BEFORE;
			}
		}
		else if (leagueEvent.viewStart > 0 && nowUnixTime < leagueEvent.viewStart)
		{ // 開催前
			return GameDefine.QuestOpenState.CLOSE_BEFORE;
		}

		return GameDefine.QuestOpenState.OPENING;
	}

	/// <summary>
	/// 期間があるか(週はあり)
	/// </summary>
	/// <returns>true(期間あり) or false(期間なし)</returns>
	public bool IsRemainingTime()
	{
		// 週指定なら常に残り時間あり
		if (questType == GameDefine.QuestType.WEEK)
		{
			// Weekday areas count as timed whatever their mask says. Other areas count as timed
			// only when endTime is set.
			return true;
		}

		return (endTime != 0);
	}

	/// <summary>
	/// 残り時間を返す
	/// </summary>
	/// <returns>残り時間</returns>
	public UInt64 GetRemainingTime()
	{
		// 週指定なら
		if (questType == GameDefine.QuestType.WEEK && week != null && week.Length == (int)DayOfWeek.Saturday + 1)
		{
			// The mask must be seven characters long, indexed by DayOfWeek from Sunday. Any other
			// mask falls through to the time-based branch below.
			DateTime now = DataManager.GetNowTime();
			DayOfWeek dayOfWeek = now.DayOfWeek;
			int checkIndex = (int)dayOfWeek;

			// 本日が開催曜日でなければ残り時間なし
			if (week[checkIndex] != '1')
			{
				// Today is not in the mask, so no time is left.
				return UInt64.MinValue;
			}

			// 土曜から日曜へ開催が続くか
			bool isTodayMonOrTuesday = (week[0] == '1' && week[(int)DayOfWeek.Saturday] == '1' && week.Contains("0"));

			// 最終開催日までの残日数を求める
			int lastOpenDayIndex = (isTodayMonOrTuesday) ? week.IndexOf('0') - 1 : week.LastIndexOf('1');
			// When both Sunday and Saturday are set and some day is not, the run of open days
			// wraps past the end of the week. Its last day is then the one before the first '0';
			// otherwise it is the last '1'. Example "1100011" on Friday: last index 1, remaining
			// days 1 + 7 - 5 = 3. Example "0111110" on Wednesday: last index 5, remaining days 5 -
			// 3 = 2.
			int remainingDay = (lastOpenDayIndex >= checkIndex) ? lastOpenDayIndex - checkIndex : lastOpenDayIndex + (int)DayOfWeek.Saturday + 1 - checkIndex;
			DateTime nowAccurateDateTime = DataManager.GetNowTime();
			// Formatting to a date and parsing it back drops the time of day, which gives today's
			// midnight.
			DateTime nowRawDateTime = DateTime.Parse(nowAccurateDateTime.ToString("yyyy-MM-dd"));
			DateTime tomorrowRawDateTime = nowRawDateTime.AddDays(1);
			// The end is the midnight after the last open day: tomorrow's midnight plus the
			// remaining days. In the Friday example that is Tuesday 00:00, and in the Wednesday
			// example it is Saturday 00:00.
			DateTime untilEndDateTime = tomorrowRawDateTime.AddDays(remainingDay);
			TimeSpan timeSpan = untilEndDateTime - nowAccurateDateTime;

			// Returns the milliseconds left, or 0 if the end has already passed.
			return (timeSpan.TotalMilliseconds > 0) ? (UInt64)timeSpan.TotalMilliseconds : UInt64.MinValue;
		}
		else
		{
			UInt64 now = DataManager.GetNowUnixTime();

			if (time == null || time.Count <= 0)
			{
				// Without windows, the result is endTime minus now, or 0 once endTime is reached,
				// which keeps the unsigned subtraction from wrapping.
				return (endTime <= now) ? UInt64.MinValue : endTime - now;
			}

			// The first window that contains now, with zero meaning unbounded, gives the time left
			// until its endDate.
			foreach (QuestAreaTimes obj in time)
			{
				if (obj.startDate == 0 || obj.startDate <= now)
				{
					if (obj.endDate == 0 || obj.endDate > now)
					{
						return obj.endDate - now;
					}
				}
			}

			// No window contains now, so the result falls back to endTime, with 0 once it has
			// passed.
			if (endTime <= now)
			{
				return UInt64.MinValue;
			}

			return endTime - now;
		}
	}

	/// <summary>
	/// 特別階層か(レベル制限あり)
	/// </summary>
	/// <returns>true(レベル制限あり) or false(レベル制限なし)</returns>
	public bool IsSpecialQuest_LevelLitimt()
	{
		// Any non-zero level bound marks the area as level-restricted.
		if (startLv > 0 || endLv > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 特別階層か(曜日指定あり)
	/// </summary>
	/// <returns>true(曜日指定あり) or false(曜日指定なし)</returns>
	public bool IsSpecialQuest_DayOfWeek()
	{
		// 週指定なら
		if (questType == GameDefine.QuestType.WEEK && week != null && week.Length == (int)DayOfWeek.Saturday + 1)
		{
			// True only for weekday areas that have a valid seven-character mask including today.
			DateTime now = DataManager.GetNowTime();
			DayOfWeek dayOfWeek = now.DayOfWeek;
			int checkIndex = (int)dayOfWeek;

			// 本日が開催曜日か
			if (week[checkIndex] == '1')
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True for quests of type LEAGUE, whether or not league-event data is attached.
	/// </summary>
	public bool IsLeague
	{
		get { return (questType == GameDefine.QuestType.LEAGUE) ? true : false; }
	}

	/// <summary>
	/// True whenever leagueEvent is set, as the LeagueEventAreaInfoDto constructor does.
	/// </summary>
	public bool IsLeagueEvent
	{
		get { return (leagueEvent != null) ? true : false; }
	}
	#endregion
}

/// <summary>
/// リーグイベント情報
/// </summary>
public class LeagueEventAreaInfo : ILeagueEventAreaInfo
{
	#region 定数
	#endregion

	#region 参照に関する変数
	#endregion

	#region リーグイベント情報のプロパティ
	/// <summary>
	/// リーグイベントID
	/// </summary>
	public int leagueEventId { get; set; }

	/// <summary>
	/// リーグランキングID
	/// </summary>
	public int leagueRankId { get; set; }

	/// <summary>
	/// 表示開始日
	/// </summary>
	public UInt64 viewStart { get; set; }

	/// <summary>
	/// 表示終了日
	/// </summary>
	public UInt64 viewEnd { get; set; }

	/// <summary>
	/// 集計時間(秒)
	/// </summary>
	public UInt64 countingSec { get; set; }

	/// <summary>
	/// ランキング解放ポイント
	/// </summary>
	public int rankingUnlockPoint { get; set; }

	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public LeagueEventAreaInfo()
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="copyClass">コピー元</param>
	public LeagueEventAreaInfo(ILeagueEventAreaInfo copyClass)
	{
		// A null source logs a warning and leaves all fields at 0.
		if (copyClass == null)
		{
			Debug.LogWarning("ILeagueEventAreaInfo Nothing!");
			return;
		}

		leagueEventId = copyClass.leagueEventId;
		leagueRankId = copyClass.leagueRankId;
		viewStart = copyClass.viewStart;
		viewEnd = copyClass.viewEnd;
		countingSec = copyClass.countingSec;
		rankingUnlockPoint = copyClass.rankingUnlockPoint;
	}

	/// <summary>
	/// コンストラクタ(クエスト情報リクエスト用DTO->データ変換)
	/// </summary>
	/// <param name="dto">クエストエリアDTO(リーグイベント)</param>
	public LeagueEventAreaInfo(LeagueEventAreaInfoDto dto)
	{
		// A null DTO logs a warning and leaves zero defaults. Unlike the ranking and tower infos,
		// there is no list to sort.
		if (dto == null)
		{
			Debug.LogWarning("LeagueEventAreaInfo LeagueEventAreaInfoDto Nothing!");
			return;
		}

		leagueEventId = dto.leagueEventId;
		leagueRankId = dto.leagueRankId;
		viewStart = dto.viewStart;
		viewEnd = dto.viewEnd;
		countingSec = dto.countingSec;
		rankingUnlockPoint = dto.rankingUnlockPoint;
	}

	#endregion

	#region リーグイベント情報のメソッド
	#endregion
}

/// <summary>
/// クエストエリアステージ情報
/// </summary>
public class QuestBaseAreaStageInfo : IQuestBaseAreaStageInfo
{
	#region 定数
	#endregion

	#region 参照に関する変数
	#endregion

	#region クエストエリアステージ情報のプロパティ
	/// <summary>
	/// クエストエリアID
	/// </summary>
	public int areaId { get; set; }

	/// <summary>
	/// クエストエリア名
	/// </summary>
	public string areaName { get; set; }

	/// <summary>
	/// ステージID
	/// </summary>
	public int stageId { get; set; }

	/// <summary>
	/// ステージ名
	/// </summary>
	public string stageName { get; set; }

	/// <summary>
	/// 統合ドロップ数
	/// </summary>
	public int dropCount { get; set; }

	/// <summary>
	/// 非統合ドロップ数
	/// </summary>
	public int notDropCount { get; set; }

	/// <summary>
	/// ゲリラ統合ドロップ数
	/// </summary>
	public int guerrillaDropCount { get; set; }

	/// <summary>
	/// ゲリラ非統合ドロップ数
	/// </summary>
	public int guerrillaNotDropCount { get; set; }

	/// <summary>
	/// 挑戦可能条件
	/// </summary>
	public List<QuestAreaExtraConditionDto> extraData { get; set; }

	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestBaseAreaStageInfo()
	{
	}
	#endregion
}

/// <summary>
/// クエストノベルステータス
/// </summary>
public class QuestNovelStatus
{
	#region プロパティ
	/// <summary>
	/// Plain key and novel strings with no logic of their own.
	/// </summary>
	public string key { get; set; }

	public string novel { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestNovelStatus()
	{
	}
	#endregion
}

/// <summary>
/// オープンステージ情報
/// </summary>
public class QuestOpenStageInfo : IQuestOpenStageInfo
{
	#region プロパティ
	/// <summary>
	/// Plain storage pair with no logic of its own.
	/// </summary>
	public int areaId { get; set; }

	public int stageId { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestOpenStageInfo()
	{
	}
	#endregion
}

/// <summary>
/// 報酬ヒメステータス
/// </summary>
public class RewardHimeStatus : IRewardHimeStatus
{
	#region プロパティ
	public int key { get; set; }
	public GameDefine.ItemVisualType visual { get; set; }
	public bool isNew { get; set; }
	public UserHimeStatus hime { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RewardHimeStatus()
	{
	}
	#endregion
}

/// <summary>
/// クエストリザルトステータス
/// </summary>
public class QuestResultStatus : IQuestResultStatus
{
	#region プロパティ
	public int exp { get; set; }

	public int gameMoney { get; set; }

	public BossClearBonusDto bossClearBonus { get; set; }

	public bool appReview { get; set; }

	public List<RewardHimeStatus> rewardHime { get; set; }

	public QuestOpenStageInfo openStage { get; set; }

	public UserBaseStatus preUserBase { get; set; }

	public List<UserHimeStatus> preLoveUpHime { get; set; }

	/// <summary>
	/// Returns a new list holding the same objects, typed as IUserHimeStatus. The loop walks
	/// preLoveUpHime directly, so it must be set beforehand.
	/// </summary>
	public List<IUserHimeStatus> GetPreLoveUpHime()
	{
		List<IUserHimeStatus> list = new List<IUserHimeStatus>();
		foreach (UserHimeStatus obj in preLoveUpHime)
		{
			list.Add(obj);
		}
		return list;
	}

	#region 内部ランキング・試練の塔専用
	public RankingQuestResultStatus ranking { get; set; }

	public TowerQuestResultStatus tower { get; set; }
	#endregion

	#region 討伐アチーブメント専用
	/// <summary>
	/// 討伐アチーブメントのランク
	/// </summary>
	public string rank { get; set; }

	/// <summary>
	/// 討伐アチーブメントのスコア
	/// </summary>
	public int score { get; set; }

	/// <summary>
	/// 王冠アイコン獲得フラグ
	/// </summary>
	public bool isCrownFirstGet { get; set; }

	/// <summary>
	/// 討伐スコア更新フラグ
	/// </summary>
	public bool isScoreUpdate { get; set; }

	/// <summary>
	/// 更新された実績一覧
	/// </summary>
	public List<UserMissionHistory> updatedUserMissions { get; set; }

	/// <summary>
	/// Builds a new list on every read. A null updatedUserMissions is replaced with an empty list,
	/// so this read changes the object and then returns an empty result.
	/// </summary>
	public List<int> clearedMissionIds {
		get {
			List<int> clearList = new List<int>();

			if (updatedUserMissions == null)
			{
				updatedUserMissions = new List<UserMissionHistory>();
			}

			foreach (UserMissionHistory missionHistoryStatus in updatedUserMissions)
			{
				// Status strings are mapped through GameDefine. Only entries that map to CLEARED
				// add their id, in list order.
				if (GameDefine.MissionHistoryStatusTypeWithString(missionHistoryStatus.status) == GameDefine.MissionHistoryStatusType.CLEARED)
				{
					clearList.Add(missionHistoryStatus.id);
				}
			}

			return clearList;
		}
	}
	#endregion
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestResultStatus()
	{
	}
	#endregion
}

/// <summary>
/// クエストスペシャルトレジャー
/// </summary>
public class QuestSpecialTreasure : IQuestSpecialTreasure
{
	#region プロパティ
	public GameDefine.ItemType itemType { get; set; }

	public int id { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestSpecialTreasure()
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestSpecialTreasure(GameDefine.ItemType type, int id)
	{
		this.itemType = type;
		this.id = id;
	}
	#endregion
}

/// <summary>
/// クエストステージ情報
/// </summary>
public class QuestStageInfo : IQuestStageInfo
{
	#region プロパティ
	public int id { get; set; }
	public string name { get; set; }
	public int cost { get; set; }
	public int mapId { get; set; }
	public int battleCt { get; set; }
	public GameDefine.QuestFloorType type { get; set; }
	public QuestStageNovelInfo novel { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestStageInfo()
	{
	}

	/// <summary>
	/// コンストラクタ(既存互換性対応)
	/// </summary>
	public QuestStageInfo(
		int id,
		string name,
		int cost,
		int mapId,
		int battleCt,
		GameDefine.QuestFloorType type,
		QuestStageNovelInfo novel)
	{
		this.id = id;
		this.name = name;
		this.cost = cost;
		this.mapId = mapId;
		this.battleCt = battleCt;
		this.type = type;
		// The novel info is copied into a new QuestStageNovelInfo rather than shared, and a null
		// novel stays null.
		this.novel = (novel == null) ? null : new QuestStageNovelInfo(novel);
	}
	#endregion
}

/// <summary>
/// クエストステージノベル情報
/// </summary>
public class QuestStageNovelInfo : IQuestStageNovelInfo
{
	#region プロパティ
	public string beforeKey { get; set; }

	public string afterKey { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestStageNovelInfo()
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestStageNovelInfo(string beforeKey, string afterKey)
	{
		this.beforeKey = beforeKey;
		this.afterKey = afterKey;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestStageNovelInfo(IQuestStageNovelInfo copyClass)
	{
		// A null source logs a warning and leaves both keys null.
		if (copyClass == null)
		{
			Debug.LogWarning("QuestStageNovelInfo Data Nothing!");
			return;
		}
		beforeKey = copyClass.beforeKey;
		afterKey = copyClass.afterKey;
	}
	#endregion
}
