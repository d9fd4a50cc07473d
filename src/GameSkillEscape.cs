/*
 * Plays a minus-skill effect over each living, active monster and over the boss when run. It
 * tracks a turn count that _OnResult decrements and _OnDamaged checks through StopSkillFunc. At
 * zero turns, StopSkillFunc re-enables the skill and resets the added escape turns. The table's
 * amounts are all 0; only the counts, 1 to 5, are read.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameSkillEscape : GameSkillAttackBase
{
	public GameSkillEscape():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(1, 0));
		skillAmountList.Add(new SkillAmount<float>(2, 0));
		skillAmountList.Add(new SkillAmount<float>(3, 0));
		skillAmountList.Add(new SkillAmount<float>(4, 0));
		skillAmountList.Add(new SkillAmount<float>(5, 0));
		
		MaxCapacity = skillAmountList.Count;
		
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList (GameSkillCommonData.SkillGroupType.ESCAPE);
	}

	protected override void _OnRun()
	{
		Debug.Log("Escale_OnRun");
		
		// ターン数設定
		SetTempSkillDuration( this.skillAmountList[ this.AmountIndex ].Count );
		// The counter is shown only for a positive duration, which every entry in this table
		// gives.
		if (GetTempSkillDuration() > 0)
		{
			// 所持数表示
			GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);	
		}
		
		// Cleared at each run, and reset again through ResetAddEscapeTurn when the turns run out.
		GameInGameDataManager.GetInGameDataRatio().AddEscapeTurn = 0;
		
		foreach(GameBattleObjectBase battleObject in GetBattleObjectController().BattleObjects)
		{
			if (battleObject.GetTempBattlePlaceStatus().hp > 0 && battleObject.IsMonster() && battleObject.gameObject.activeInHierarchy)
			{
				Vector3 effectPos = battleObject.transform.position;
				// The effect is offset by -1 on z for monsters and by -3 for the boss.
				effectPos.z -= 1;
				
				MinusSkillExe(battleObject, effectPos);
			}
		}

		if (GetBattleObjectController().BossObject != null)
		{
			Vector3 effectPos = GetBattleObjectController().BossObject.transform.position;
			effectPos.z -= 3;
			
			MinusSkillExe(GetBattleObjectController().BossObject, effectPos);
		}

		DisableSkill();
	}
	
	protected override void _OnShot()
	{
	}

	protected override void _OnShotComp(){
	}

	protected override void _OnResult(){
		Debug.LogWarning("GameSkillEscape Finish(PlayerTurn)");

		SubTempSkillDuration(subSkillPoint);
	}
	
	protected override void _OnDamaged()
	{
		Debug.LogWarning("GameSkillEscape Damaged(PlayerTurn)");
		StopSkillFunc();
	}
	
	protected override void StopSkillFunc()
	{
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);

		// Resets only when exactly zero turns remain.
		if( GetTempSkillDuration() == 0 )
		{
			EnableSkill();
			GameInGameDataManager.ResetAddEscapeTurn();
			isRun = false;
		}
	}
	
	// マイナス効果スキル使用
	private void MinusSkillExe(GameBattleObjectBase obj, Vector3 pos)
	{
		SoundManager.PlaySE("Game", "skill_minus", true);
		GameCommonAnimation.GetEffectPool( "FxMinus_Skill", GameCommonReference.FxCommonPath ).PlayEffect(pos);
	}
}
