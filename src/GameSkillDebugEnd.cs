/*
 * Debug-only skill that, when run, logs, plays an effect at the world origin and marks itself
 * finished at once. Its single table entry has zero turns and zero amount, and it never calls
 * DisableSkillInit.
 */
using UnityEngine;
using System.Collections.Generic;


// デバック用　本番では使わない
public class GameSkillDebugEnd : GameSkillAttackBase
{
	public GameSkillDebugEnd():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(0, 0));
		
		MaxCapacity = skillAmountList.Count;
	}
	
	protected override void _OnRun()
	{
		Debug.Log(InGameLogUtility.HimeSkill("Debug_End"));
		GameCommonAnimation.GetEffectPool( "FxMinus_SkillXXX______", GameCommonReference.FxSkillPath ).PlayEffect(Vector3.zero);
		isRun = false;
	}
	
	protected override void _OnShot()
	{
	}

	protected override void _OnShotComp(){
	}

	protected override void _OnResult(){
	}
	
	protected override void _OnDamaged()
	{
	}
	
}
