/*
 * Branch skill with a table of four-turn entries for one to four branches. It replaces the
 * parent's table, so apart from the table it acts as the plain branch skill.
 */
using UnityEngine;
using System.Collections.Generic;   

public class GameSkillAttackBranchMultiple : GameSkillAttackBranchOther
{
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 4, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 4, 2.0f ));
		skillAmountList.Add(new SkillAmount<float>( 4, 3.0f ));
		skillAmountList.Add(new SkillAmount<float>( 4, 4.0f ));
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}
}
