/*
 * Branch skill whose branches explode. Its five-entry table gives one turn each with one to five
 * branches. It blocks both the BRANCH and EXPLOSION groups. After the base run spawns the
 * branches, it gives each one an explosion radius taken from value2, or 0.1 when value2 is not
 * positive.
 */
using UnityEngine;
using System.Collections.Generic;   

public class GameSkillAttackBranchExplosion : GameSkillAttackBranch
{
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 1, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 2.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 3.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 4.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 5.0f ));
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}

	protected override void DisableSkillInit (){
		SetDisableList(GameSkillCommonData.SkillGroupType.BRANCH);
		SetDisableList(GameSkillCommonData.SkillGroupType.EXPLOSION);
	}

	protected override void _OnRun()
	{
		// The base run must come first, because that is where branchObjects is filled.
		base._OnRun();

		float range = 0.1f;
		if (value2 > 0) {
			range = value2;
		}

		//半径の追加
		foreach( var branch in branchObjects )
		{
			branch.SetExplosion(range);
		}
	}
}
