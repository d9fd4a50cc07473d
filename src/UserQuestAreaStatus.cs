/*
 * Tracks one quest area's stages for the user and answers state questions over them. When master
 * data is missing, it falls back to the user list alone. Stages are looked up by id, and the first
 * match wins if ids repeat.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザーのクエストエリア攻略状況
/// </summary>
public class UserQuestAreaStatus : IUserQuestAreaStatus
{
	public int id { get; set; }

	public List<UserQuestStageStatus> stage { get; set; }

	public UserQuestAreaStatus()
	{
	}

	public UserQuestAreaStatus(int id, List<UserQuestStageStatus> stage)
	{
		this.id = id;
		this.stage = stage;
	}

	public UserQuestStageStatus StageOne(int id)
	{
		return stage == null ? null : stage.Find(obj => obj.id == id);
	}

	/// <summary>
	/// 開いたばかりでまだ挑戦していないエリアか
	/// </summary>
	public bool IsNew()
	{
		// An empty list gives false. For example, states [OPEN, below OPEN] give true, but any
		// stage above OPEN makes the result false.
		return stage != null && stage.Exists(obj => obj.questState == GameDefine.QuestBaseState.OPEN)
			&& stage.TrueForAll(obj => obj.questState <= GameDefine.QuestBaseState.OPEN);
	}

	/// <summary>
	/// マスタのステージを全てクリアしたか
	/// </summary>
	public bool IsAllClear()
	{
		QuestAreaInfo master = DataManager.GetGameData() == null ? null : DataManager.GetGameData().GetQuestInformation(id);
		// Without master stages, the result needs a non-empty user list in which every stage is
		// CLEAR.
		if (master == null || master.stage == null || master.stage.Count == 0)
		{
			return stage != null && stage.Count > 0 && stage.TrueForAll(obj => obj.questState == GameDefine.QuestBaseState.CLEAR);
		}
		// Each master stage needs a CLEAR user entry; user stages that are absent from the master
		// are ignored.
		return master.stage.TrueForAll(one => { UserQuestStageStatus user = StageOne(one.id); return user != null && user.questState == GameDefine.QuestBaseState.CLEAR; });
	}

	/// <summary>
	/// 挑戦できるステージがないか
	/// </summary>
	public bool IsAllLock()
	{
		// A null or empty list counts as all locked, since TrueForAll holds for an empty list.
		return stage == null || stage.TrueForAll(obj => obj.questState < GameDefine.QuestBaseState.OPEN);
	}

	/// <summary>
	/// 今日(DAILY_CHECK_HOUR で日が変わる)いずれかのステージをクリアしたか
	/// </summary>
	public bool IsClearOneStageToday()
	{
		if (stage == null)
		{
			return false;
		}
		// Both times are shifted back by DAILY_CHECK_HOUR before the date is taken: with 5, a
		// clear at 04:00 counts for the previous day. A lastClearDate of 0 means the stage was
		// never cleared.
		DateTime today = DataManager.GetNowTime().AddHours(-GameDefine.DAILY_CHECK_HOUR).Date;
		return stage.Exists(obj => obj.lastClearDate > 0 && CalcComponent.ChangeDateTimeJST(obj.lastClearDate).AddHours(-GameDefine.DAILY_CHECK_HOUR).Date == today);
	}

	/// <summary>
	/// このエリアならステージの状態を設定(なければ追加)
	/// </summary>
	public bool SetStageStatus(int id, int stageId, GameDefine.QuestBaseState questState, int dropCt)
	{
		// Another area's id leaves the stages untouched and returns false.
		if (this.id != id)
		{
			return false;
		}
		UserQuestStageStatus one = StageOne(stageId);
		if (one == null)
		{
			AddStageOne(stageId, questState, dropCt);
		}
		else
		{
			one.questState = questState;
			one.dropCt = dropCt;
		}
		return true;
	}

	public UserQuestStageStatus AddStageOne(int stageId, GameDefine.QuestBaseState questState, int dropCt)
	{
		if (stage == null)
		{
			stage = new List<UserQuestStageStatus>();
		}
		// New entries start with lastClearDate 0, so IsClearOneStageToday ignores them.
		UserQuestStageStatus one = new UserQuestStageStatus(stageId, questState, dropCt, 0);
		stage.Add(one);
		return one;
	}
}
