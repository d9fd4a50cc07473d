/*
 * Builds one skill component per princess from a type name, keyed by party index, and forwards
 * battle events to each non-null one. GenerateSkillComponent must run first; before it and after
 * Release, lookups give null, false, None or an empty list, and broadcasts do nothing. It also
 * resets the shared finish type to FINISHED when building and before each selected skill runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 姫スキルの管理（姫ごとに "GameSkill" + スキル種類名 のコンポーネントを持つ）
/// </summary>
public class GameSkillController : MonoBehaviour
{
	private const string COMMON_SKILL_NAME = "GameSkill";

	private Dictionary<int, GameSkillBase> skillBaseList;

	/// <summary>
	/// 姫の数だけスキルのコンポーネントを作る
	/// </summary>
	public void GenerateSkillComponent(int himeCount)
	{
		skillBaseList = new Dictionary<int, GameSkillBase>();
		GameSkillCommonData.SetFinishStateType(GameSkillCommonData.SkillFinishStateType.FINISHED);

		for (int i = 0; i < himeCount; i++)
		{
			GameDefine.HimeSkillType type = GameInGameDataManager.GetPrincessSkillType(i);
			// The name is "GameSkill" plus the skill type; if this yields no GameSkillBase, that
			// princess has no entry in the map.
			GameSkillBase skillBase = gameObject.AddComponent(COMMON_SKILL_NAME + type.ToString()) as GameSkillBase;
			if (skillBase == null)
			{
				continue;
			}

			skillBase.SkillType = type;
			skillBase.SerialNumber = i;
			// Both numbers start as the party index.
			skillBase.DefaultSerialNumber = i;
			// Princess data is supplied before OnInitialize, so initialisation can use it.
			skillBase.OnPrincessData();
			skillBase.OnInitialize();
			skillBaseList[i] = skillBase;
		}
	}

	public Dictionary<int, GameSkillBase> GetSkillBaseList()
	{
		return skillBaseList;
	}

	/// <summary>
	/// 発動中のスキル
	/// </summary>
	public List<GameSkillBase> GetRunningSkillList()
	{
		// isRun is read at call time, so the list is a snapshot.
		return GetAll().FindAll(skillBase => skillBase.isRun);
	}

	private GameSkillBase GetSkillBase(int index)
	{
		GameSkillBase skillBase;
		if (skillBaseList == null || !skillBaseList.TryGetValue(index, out skillBase))
		{
			return null;
		}
		return skillBase;
	}

	/// <summary>
	/// スキルの系統（無効化の判定に使う）
	/// </summary>
	public List<GameSkillCommonData.SkillGroupType> GetSkillGroupList(int index)
	{
		GameSkillBase skillBase = GetSkillBase(index);
		// A missing skill gives a new empty list rather than null, so callers can iterate
		// directly.
		return skillBase != null ? skillBase.GetDisableList() : new List<GameSkillCommonData.SkillGroupType>();
	}

	public GameDefine.HimeSkillType GetSkillType(int index)
	{
		GameSkillBase skillBase = GetSkillBase(index);
		return skillBase != null ? skillBase.SkillType : GameDefine.HimeSkillType.None;
	}

	public bool IsSkillRun(int index)
	{
		GameSkillBase skillBase = GetSkillBase(index);
		return skillBase != null && skillBase.isRun;
	}

	/// <summary>
	/// 選んだ姫のスキルを発動する
	/// </summary>
	public void SelectedSkill(int index)
	{
		GameSkillBase skillBase = GetSkillBase(index);
		if (skillBase == null)
		{
			return;
		}
		// Reset before running, so this skill starts from an attack-result finish whatever an
		// earlier skill set.
		GameSkillCommonData.SetFinishStateType(GameSkillCommonData.SkillFinishStateType.FINISHED);
		skillBase.OnRun();
	}

	public void OnShotAll(Vector3 direction)
	{
		foreach (GameSkillBase skillBase in GetAll()) { skillBase.OnShot(direction); }
	}

	public void OnShotCompAll()
	{
		foreach (GameSkillBase skillBase in GetAll()) { skillBase.OnShotComp(); }
	}

	public void OnRunWaitAll()
	{
		foreach (GameSkillBase skillBase in GetAll()) { skillBase.OnRunWait(); }
	}

	public void OnResultAll()
	{
		foreach (GameSkillBase skillBase in GetAll()) { skillBase.OnResult(); }
	}

	public void OnDamagedAll()
	{
		foreach (GameSkillBase skillBase in GetAll()) { skillBase.OnDamaged(); }
	}

	/// <summary>
	/// 発動中のスキルを止める
	/// </summary>
	public void StopSkillRun()
	{
		foreach (GameSkillBase skillBase in GetAll()) { skillBase.StopSkillRun(); }
	}

	public void Release()
	{
		foreach (GameSkillBase skillBase in GetAll()) { skillBase.OnRelease(); }
		skillBaseList = null;
	}

	private List<GameSkillBase> GetAll()
	{
		List<GameSkillBase> list = new List<GameSkillBase>();
		if (skillBaseList != null)
		{
			foreach (GameSkillBase skillBase in skillBaseList.Values)
			{
				// Null entries are skipped, and the copy lets hooks alter the map during a
				// broadcast.
				if (skillBase != null) { list.Add(skillBase); }
			}
		}
		return list;
	}
}
