/*
 * Builds per-kind lists of quest areas by pairing each master area entry with the user's status
 * for the same id and the daily area bonuses for that id, then sorting each list by the master
 * order value. UpdateData must run before the GetSorted getters, which return null until then and
 * afterwards hand out the same list instances until the next UpdateData call. AreaData wraps one
 * area, expands into one StageData per playable stage, and picks the bonus active at the current
 * server time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class QuestManagerData
{
	private List<AreaData> _normalQuest;
	/// <summary>
	/// Returns the stored list itself rather than a copy, so a caller that reorders or edits it
	/// changes what later callers see.
	/// </summary>
	public IList<AreaData> GetSortedNormalList()
	{
		if (this._normalQuest != null)
		{
			return this._normalQuest;
		}

		return null;
	}

	private List<AreaData> _eventQuest;
	public IList<AreaData> GetSortedEventList()
	{
		if (this._eventQuest != null)
		{
			return this._eventQuest;
		}

		return null;
	}

	private List<AreaData> _rankingQuest;
	public IList<AreaData> GetSortedRankingEventList()
	{
		if (this._rankingQuest != null)
		{
			return this._rankingQuest;
		}

		return null;
	}
	
	private List<AreaData> _towerQuest;
	public IList<AreaData> GetSortedTowerEventList()
	{
		if (this._towerQuest != null)
		{
			return this._towerQuest;
		}

		return null;
	}

	private List<AreaData> _leagueQuest;
	public IList<AreaData> GetSortedLeagueList()
	{
		if (this._leagueQuest != null)
		{
			return this._leagueQuest;
		}

		return null;
	}

	private List<AreaData> _leagueEventQuest;
	public IList<AreaData> GetSortedLeagueEventList()
	{
		if (this._leagueEventQuest != null)
		{
			return this._leagueEventQuest;
		}

		return null;
	}

	/// <summary>
	/// マスターとユーザーのクエスト状況から種類ごとのエリア一覧を作り直す
	/// </summary>
	public void UpdateData()
	{
		List<DailyAreaBonusInfo> bonus = DataManager.GetQuestAreaBonus();
		// The main quest source is split by three predicates: NORMAL type, any other type that is
		// not league, and league.
		_normalQuest = CreateAreaList(DataManager.GetQuestInformations(), bonus, area => area.questType == GameDefine.QuestType.NORMAL, normalOrderComparison);
		_eventQuest = CreateAreaList(DataManager.GetQuestInformations(), bonus, area => area.questType != GameDefine.QuestType.NORMAL && !area.IsLeague, eventOrderComparison);
		_leagueQuest = CreateAreaList(DataManager.GetQuestInformations(), bonus, area => area.IsLeague, leagueOrderComparison);
		// Ranking, tower and league-event areas come from their own sources and keep every entry.
		_rankingQuest = CreateAreaList(DataManager.GetRankingQuestInformations(), bonus, area => true, rankingOrderComparison);
		_towerQuest = CreateAreaList(DataManager.GetTowerQuestInformations(), bonus, area => true, towerOrderComparison);
		_leagueEventQuest = CreateAreaList(DataManager.GetLeagueEventQuestInformations(), bonus, area => true, leagueEventOrderComparison);
	}

	/// <summary>
	/// A null source gives an empty list, never null; an area with no matching user status gets a
	/// null User, and a null bonus list passes null to every AreaData.
	/// </summary>
	private static List<AreaData> CreateAreaList(ICollection<QuestAreaInfo> areas, List<DailyAreaBonusInfo> bonus, System.Predicate<QuestAreaInfo> match, System.Comparison<AreaData> comparison)
	{
		List<AreaData> list = new List<AreaData>();
		if (areas == null)
		{
			return list;
		}
		foreach (QuestAreaInfo area in areas)
		{
			if (!match(area))
			{
				continue;
			}
			UserQuestAreaStatus user = DataManager.GetUserStatus().userQuest.Find(obj => obj.id == area.id);
			list.Add(new AreaData(user, area, (bonus != null) ? bonus.FindAll(obj => obj.id == area.id) : null));
		}
		// List.Sort is not stable, so areas with equal order values may come out in any relative
		// order.
		list.Sort(comparison);
		return list;
	}

	public class AreaData
	{
		public AreaData(IUserQuestAreaStatus user, IQuestAreaInfo quest, List<DailyAreaBonusInfo> bonus = null)
		{
			this.User = user;
			this.Quest = quest;
			// AreaId is read from the quest at construction, so the quest must not be null here.
			this.AreaId = this.Quest.id;
			this._areaBonus = bonus;
		}

		public IUserQuestAreaStatus User { get; private set; }

		public IQuestAreaInfo Quest { get; private set; }

		public int AreaId { get; private set; }

		public List<StageData> GetStageList()
		{
			///総ステージ数 (Userの方,Questの方,  HACK: Userに格納されているステージ数が、Questのステージ数に添字アクセスできない)
			int userStageCount = this.User != null ? this.User.stage.Count : 1;
			// Returns null, not an empty list, when the area has no stages.
			if (this.Quest == null || this.Quest.stage == null || this.Quest.stage.Count == 0){ return null; }
			List<StageData> retList = new List<StageData>();
			
			// Example: user status with 3 stages and a quest with 5 gives 3 entries; with no user
			// status the count is 1, so only the first stage is returned with a null User.
			for(int index = 0 ; index < userStageCount && index < this.Quest.stage.Count ; index++){
				IQuestStageInfo stageQuest = this.Quest.stage[index];
				// User stages are paired with quest stages by position, not by id.
				IUserQuestStageStatus stageUser = (this.User != null && this.User.stage != null) ? this.User.stage[index] : null;
				retList.Add(new StageData(stageUser, stageQuest, this.AreaId));
			}
			return retList;
		}

		private List<DailyAreaBonusInfo> _areaBonus;
		/// <summary>
		/// Returns the first bonus, in list order, whose window holds now: startTime &lt;= now &lt;
		/// endTime, where endTime 0 means no end; e.g. start 100, end 200 is returned at now 150
		/// but skipped at 200.
		/// </summary>
		public DailyAreaBonusInfo GetAreaBonus()
		{
			if(_areaBonus == null || _areaBonus.Count == 0 ){
				return null;
			}

			ulong nowTime = DataManager.GetNowUnixTime();
			foreach(DailyAreaBonusInfo bonus in _areaBonus){
				if(bonus.endTime > 0 && bonus.endTime <= nowTime){
					//範囲外はスルー
					continue;
				}
				if(nowTime < bonus.startTime){
					//開始時間前もスルー
					continue;
				}
				return bonus;
			}
			return null;
		}
	}

	/// <summary>
	/// All six comparisons sort ascending by the master order value.
	/// </summary>
	static private System.Comparison<AreaData> normalOrderComparison = (AreaData a,AreaData b) => {
		return a.Quest.order - b.Quest.order;};

	static private System.Comparison<AreaData> eventOrderComparison = (AreaData a, AreaData b) =>
	{
		return a.Quest.order - b.Quest.order;
	};

	static private System.Comparison<AreaData> rankingOrderComparison = (AreaData a, AreaData b) =>
	{
		return a.Quest.order - b.Quest.order;
	};

	static private System.Comparison<AreaData> towerOrderComparison = (AreaData a, AreaData b) =>
	{
		return a.Quest.order - b.Quest.order;
	};

	static private System.Comparison<AreaData> leagueOrderComparison = (AreaData a, AreaData b) =>
	{
		return a.Quest.order - b.Quest.order;
	};

	static private System.Comparison<AreaData> leagueEventOrderComparison = (AreaData a, AreaData b) =>
	{
		return a.Quest.order - b.Quest.order;
	};

    public class StageData
    {
        public StageData(IUserQuestStageStatus user, IQuestStageInfo quest, int areaId)
        {
            this.User = user;
            this.Quest = quest;
            // StageId falls back to 0 when no stage info is given.
            this.StageId = quest != null ? quest.id : 0 ;
            this.AreaId = areaId;
        }

        public IUserQuestStageStatus User { get; private set; }

        public IQuestStageInfo Quest { get; private set; }

        public int StageId { get; private set; }

        public int AreaId { get; private set; }
    }
}
