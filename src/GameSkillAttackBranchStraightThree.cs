/*
 * Straight branch skill with a table of three-turn entries for one to four branches; the timed
 * firing comes from GameSkillAttackBranchStraight.
 */
using UnityEngine;
using System.Collections.Generic;   

public class GameSkillAttackBranchStraightThree : GameSkillAttackBranchStraight
{
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 3, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 2.0f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 3.0f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 4.0f ));
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}
}
