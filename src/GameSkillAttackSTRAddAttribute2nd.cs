/*
 * Same attribute-adding STR skill with the same three multipliers (1.3, 1.6, 1.9), but every entry
 * lasts a count of 2 instead of 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSkillAttackSTRAddAttribute2nd : GameSkillAttackSTRAddAttribute {

	#region === Fuction ===

	protected override void _OnInitialize()
	{
		// Skill回数の初期化

		skillAmountList = new List<SkillAmount<float>>();
		//MinMaxDamageLeverage

        skillAmountList.Add(new SkillAmount<float>(2, 1.3f));
        skillAmountList.Add(new SkillAmount<float>(2, 1.6f));
        skillAmountList.Add(new SkillAmount<float>(2, 1.9f));

		MaxCapacity = skillAmountList.Count;

		DisableSkillInit();
	}
	#endregion
}
