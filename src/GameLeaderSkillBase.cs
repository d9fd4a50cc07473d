/*
 * Base component for leader skills. The event hooks are empty defaults for subclasses to override,
 * OnRelease removes the component itself, and AmountIndex picks an entry from the skill amount
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 主スキルの基底（GameSkillBase と同じ流れで呼ばれる）
/// </summary>
public class GameLeaderSkillBase : MonoBehaviour
{
	protected int amountIndex;

	protected List<SkillAmount<float>> skillAmountList;

	public GameSkillCommonData.LeaderSkillType SkillType { get; set; }

	/// <summary> 主スキルを持つ姫の番号 </summary>
	public int SerialNumber { get; set; }

	public int AmountIndex
	{
		get { return amountIndex; }
		// Indexes past the end are clamped to the last entry, e.g. value 5 with 3 amounts stores
		// 2; with no list the value is stored as given, and negative values are not clamped.
		set { amountIndex = (skillAmountList != null && skillAmountList.Count <= value) ? skillAmountList.Count - 1 : value; }
	}

	public List<SkillAmount<float>> SkillAmountList
	{
		get { return skillAmountList; }
	}

	public virtual void OnRun() {}
	public virtual void OnRunWait() {}
	public virtual void OnRunPrincessSkill() {}
	public virtual void OnShot() {}
	public virtual void OnShotComp() {}
	public virtual void OnHit() {}
	public virtual void OnResult() {}
	public virtual void OnDamaged() {}

	public virtual void OnRelease()
	{
		Destroy(this);
	}
}
