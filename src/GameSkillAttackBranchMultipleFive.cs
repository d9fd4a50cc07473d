/*
 * Branch skill with a table of five-turn entries for one to four branches. It replaces the table
 * of GameSkillAttackBranchMultiple and inherits the rest of the branch behaviour.
 */
using UnityEngine;
using System.Collections.Generic;   

/// <summary>
/// 枝　MULTIPLE　Five.
/// </summary>
public class GameSkillAttackBranchMultipleFive : GameSkillAttackBranchMultiple
{
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 5, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 5, 2.0f ));
		skillAmountList.Add(new SkillAmount<float>( 5, 3.0f ));
		skillAmountList.Add(new SkillAmount<float>( 5, 4.0f ));
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}
}
