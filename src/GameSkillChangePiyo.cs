/*
 * On run, stores a zero-turn duration unless one is running, then goes through every battle object
 * that is a monster, has HP above zero and is active in the hierarchy. For each one it plays a
 * sound and an effect offset along z and changes the object's status ID. It then publishes its
 * disable list, which this class never fills, as running. Shots do nothing, and the first result
 * clears isRun.
 */
using UnityEngine;
using System.Collections.Generic;   

public class GameSkillChangePiyo : GameSkillAttackBase
{
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 0, 0.0f ));
		MaxCapacity = skillAmountList.Count;
	}
	
	protected override void	_OnRun()
	{
		Debug.Log("ChangePiyo_OnRun");

		// Count is 0, so a new duration of 0 is stored unless one is already running.
		SetTempSkillDuration(skillAmountList[ AmountIndex ].Count);
		
		// The counter is shown again only when a duration left from before is positive.
		if (GetTempSkillDuration() > 0) {
			GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(),SerialNumber);
		}
		
		foreach( var obj in GetBattleObjectController().BattleObjects )
		{
			if ( obj.GetTempBattlePlaceStatus().hp > 0 && obj.IsMonster() ) {

				// Hidden
				if (obj.gameObject.activeInHierarchy == false) { continue; }

				//effect.
				Vector3 v = obj.transform.position;
				// The effect is placed one unit toward negative z from the object.
				v.z--;
				SoundManager.PlaySE("Game", "skill_minus", true);
				GameCommonAnimation.GetEffectPool("FxMinus_Skill",GameCommonReference.FxCommonPath).PlayEffect(v);
				obj.GetTempBattlePlaceStatus().SetID(30000);
			}
		}
		
		//ここからスキル発動
		DisableSkill();
	}
	
	protected override void _OnShot()
	{
	}

	protected override void	_OnShotComp()
	{
	}

	protected override void	_OnResult()
	{
		// Clearing isRun makes the base class drop any later shots and results.
		isRun=false;
	}
	
	protected override void	_OnDamaged()
	{
	}
}
