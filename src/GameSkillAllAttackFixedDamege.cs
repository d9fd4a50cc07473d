/*
 * All-enemy attack dealing a fixed amount. A positive value1 is used as the damage; otherwise the
 * amount comes from the seven-entry table, chosen by AmountIndex.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 固定値ダメージを与えられる魔法
/// </summary>
[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackFixedDamege : GameSkillAllAttackNum
{
	protected override void _OnInitialize()
	{
		// ここがskill.jsonから引ける値. 何通りか出来るから、ヒメは他のクラスを使ってください.
		skillAmountList = new List<SkillAmount<float>>();
		// Table of 30 up to 2000, read as skillAmountList[AmountIndex].Amount.
		skillAmountList.Add(new SkillAmount<float>(0, 30.0f));
		skillAmountList.Add(new SkillAmount<float>(0, 100.0f));
		skillAmountList.Add(new SkillAmount<float>(0, 300.0f));
		skillAmountList.Add(new SkillAmount<float>(0, 500.0f));
		skillAmountList.Add(new SkillAmount<float>(0, 1000.0f));
		skillAmountList.Add(new SkillAmount<float>(0, 1500.0f));
		skillAmountList.Add(new SkillAmount<float>(0, 2000.0f));
		
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList(GameSkillCommonData.SkillGroupType.FIXED_DAMAGE);
	}
	
	protected override void Hit()
	{
		// A positive value1 takes priority over the table.
		if (value1 > 0.0f)
		{
			GameInGameDataManager.GetInGameDataRatio().SetFixedDamage(value1);
		}
		else
		{
			GameInGameDataManager.GetInGameDataRatio().SetFixedDamage(skillAmountList[AmountIndex].Amount);	// 固定値を
		}
		
		// 小数を除去してます
		int fixedDamage = (int)GameInGameDataManager.GetInGameDataRatio().FixedDamage; 
		// The stored fixed damage is cleared right after being read into an int, which drops any
		// fraction.
		GameInGameDataManager.GetInGameDataRatio().SetFixedDamage(0);

		// Each target takes the same whole-number damage; for example a table amount of 300 deals
		// 300.
		AttackDamage(fixedDamage);
		//バグが出る可能性があるので、一応ここでシーケンス状態を設定しておくとトラブルが回避できるなら...
		GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0f);
	}
}
