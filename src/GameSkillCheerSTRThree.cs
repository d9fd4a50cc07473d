/*
 * STR cheer skill with three-turn entries at multipliers 1.0, 1.4 and 1.8; the rest comes from
 * GameSkillCheerSTR.
 */
using UnityEngine;
using System.Collections.Generic;   

public class GameSkillCheerSTRThree : GameSkillCheerSTR
{
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 3, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 1.4f ));
		skillAmountList.Add(new SkillAmount<float>( 3, 1.8f ));
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}
}
