/*
 * Branch skill with a table of two-turn entries for one to four branches. Everything apart from
 * the table comes from GameSkillAttackBranch.
 */
using UnityEngine;
using System.Collections.Generic;   

/// <summary>
/// 枝　一時対応.
/// </summary>
public class GameSkillAttackBranchOther : GameSkillAttackBranch
{
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 2, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 2, 2.0f ));
		skillAmountList.Add(new SkillAmount<float>( 2, 3.0f ));
		skillAmountList.Add(new SkillAmount<float>( 2, 4.0f ));
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}
}
