/*
 * Gives this GameSkillFinishedHeal variant its own three-entry table, each entry pairing 2 with
 * 0.1, 0.2 or 0.3. MaxCapacity follows the list length of 3, and DisableSkillInit is called last.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 確定回復
/// </summary>
public class GameSkillFinishedHealTwo : GameSkillFinishedHeal {
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GameSkillFinishedHealTwo() {
	}
	
	/// <summary>
	/// OnLoading
	/// </summary>
	protected override void _OnInitialize() {
		
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.1));//リカバー10
		skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.2));//リカバー20
		skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.3));//リカバー30


		this.MaxCapacity = this.skillAmountList.Count;
		
		this.DisableSkillInit();
	}
}
