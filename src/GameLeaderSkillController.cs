/*
 * Holds leader skill components as a list of lists and forwards each battle event to every
 * non-null component. GenerateLeaderSkillComponent must run first: it creates an empty list and
 * reads the descriptions for the first and last princess of the current quest. Release calls each
 * component's OnRelease and drops the list, so later broadcasts do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 主スキルの管理（主と助っ人の2人分）
/// </summary>
public class GameLeaderSkillController : MonoBehaviour
{
	private List<List<GameLeaderSkillBase>> leaderSkillBaseList;

	/// <summary> 主の主スキル説明 </summary>
	public string LeaderSkillMesg { get; private set; }

	/// <summary> 助っ人の主スキル説明 </summary>
	public string GuestLeaderSkillMesg { get; private set; }

	/// <summary>
	/// 主（先頭の姫）と助っ人（最後の姫）の主スキルを用意する
	/// （主スキル情報は名前と説明だけで効果の種類を持たないので、効果のコンポーネントは付かない）
	/// </summary>
	public void GenerateLeaderSkillComponent()
	{
		leaderSkillBaseList = new List<List<GameLeaderSkillBase>>();
		LeaderSkillMesg = GetMesg(0);
		// The guest is the last princess, so with a one-princess party both indexes are 0 and both
		// descriptions come from the same princess; an empty party would ask for index -1.
		GuestLeaderSkillMesg = GetMesg(GameInGameDataManager.GetTempQuestStatus().hime.Count - 1);
	}

	private string GetMesg(int index)
	{
		IHimeLeaderSkillInfo info = GameInGameDataManager.GetPrincessLeaderSkill(index);
		// A princess without leader skill info gets the shared "none" text instead of null.
		return info != null ? info.mesg : HimeLeaderSkillInfo.LeaderSkillNoneMesg();
	}

	/// <summary>
	/// 発動する主スキル（無ければ null）
	/// </summary>
	public List<List<GameLeaderSkillBase>> GetLeaderSkillBaseList()
	{
		// An empty list and a missing list both come back as null, so callers need only one null
		// check.
		return (leaderSkillBaseList != null && leaderSkillBaseList.Count > 0) ? leaderSkillBaseList : null;
	}

	private List<GameLeaderSkillBase> GetAll()
	{
		List<GameLeaderSkillBase> all = new List<GameLeaderSkillBase>();
		if (leaderSkillBaseList != null)
		{
			foreach (List<GameLeaderSkillBase> list in leaderSkillBaseList)
			{
				// Null slots are skipped, and the result is a fresh list, so a hook may change the
				// stored lists while a broadcast loops.
				all.AddRange(list.FindAll(skillBase => skillBase != null));
			}
		}
		return all;
	}

	public void OnRun() { foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnRun(); } }
	public void OnRunWait() { foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnRunWait(); } }
	public void OnRunPrincessSkill() { foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnRunPrincessSkill(); } }
	public void OnShot() { foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnShot(); } }
	public void OnShotComp() { foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnShotComp(); } }
	public void OnHit() { foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnHit(); } }
	public void OnResult() { foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnResult(); } }
	public void OnDamaged() { foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnDamaged(); } }

	public void Release()
	{
		foreach (GameLeaderSkillBase skillBase in GetAll()) { skillBase.OnRelease(); }
		// After this, broadcasts iterate an empty set rather than reaching released components.
		leaderSkillBaseList = null;
	}
}
