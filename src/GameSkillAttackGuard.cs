/*
 * Lowers the player's defence ratio for a number of turns through the skill lifecycle hooks.
 * _OnRun picks a duration and scales PlayerDefRatio, and _OnResult counts the turns down.
 * _OnDamaged calls StopSkillFunc, which restores the ratio and re-enables the skill once no turns
 * remain. Each subclass only swaps the turn and fraction table built in _OnInitialize, so the run
 * and stop logic is shared.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameSkillAttackGuard : GameSkillAttackBase
{
	private bool isFirstParamCheck;

	public GameSkillAttackGuard():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		// Each entry pairs a turn count with a reduction fraction, and AmountIndex selects one.
		// MaxCapacity mirrors the table size, so valid indexes run from 0 to Count - 1.
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(2, 0.2f));
		skillAmountList.Add(new SkillAmount<float>(2, 0.3f));
		skillAmountList.Add(new SkillAmount<float>(2, 0.4f));
		skillAmountList.Add(new SkillAmount<float>(2, 0.5f));
		skillAmountList.Add(new SkillAmount<float>(2, 0.6f));
		skillAmountList.Add(new SkillAmount<float>(3, 0.2f));
		skillAmountList.Add(new SkillAmount<float>(3, 0.3f));
		skillAmountList.Add(new SkillAmount<float>(3, 0.4f));
		skillAmountList.Add(new SkillAmount<float>(3, 0.5f));
		skillAmountList.Add(new SkillAmount<float>(3, 0.6f));
		
		MaxCapacity = skillAmountList.Count;
		
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList (GameSkillCommonData.SkillGroupType.GUARD);
	}

	protected override void _OnRun()
	{
		Debug.Log("Guard_OnRun " + isRun);

		// ターン数設定
		if (this.turn > 0)
		{
			// A positive turn overrides the table's count; otherwise the count comes from the
			// table, so index 5 in this base table gives 3 turns.
			SetTempSkillDuration( this.turn );
		}
		else
		{
			SetTempSkillDuration( this.skillAmountList[ this.AmountIndex ].Count );
		}

		// 守りを固くする
		if( GameInGameDataManager.GetInGameDataRatio().PlayerDefRatio > 0 )
		{
			// The ratio is multiplied by one minus the fraction, so 1.0 with a 0.3 reduction
			// becomes 0.7. A positive value1 replaces the table fraction, and a ratio already at
			// zero or below is left unchanged.
			float playerDefPow;
			
			if (this.value1 > 0)
			{
				playerDefPow = GameInGameDataManager.GetInGameDataRatio().PlayerDefRatio * (1.0f - this.value1);
			}
			else
			{
				playerDefPow = GameInGameDataManager.GetInGameDataRatio().PlayerDefRatio * (1.0f - skillAmountList[ this.AmountIndex ].Amount);
			}
			
			GameInGameDataManager.GetInGameDataRatio().SetPlayerDefRatio(playerDefPow);
		}
		
		DisableSkill();
	}
	
	protected override void _OnShot()
	{
		Debug.Log("Execute PlayerDefRatio: " + GameInGameDataManager.GetInGameDataRatio().PlayerDefRatio);
	}

	protected override void _OnShotComp(){
	}

	protected override void _OnResult(){
		Debug.Log("Guard_Finish");
		// Only decrements the remaining turns; the zero check happens later, when damage arrives
		// and StopSkillFunc runs.
		SubTempSkillDuration(subSkillPoint);
	}
	
	protected override void _OnDamaged()
	{
		Debug.Log("Guard_Damaged");
		StopSkillFunc();
	}
	
	protected override void StopSkillFunc()
	{
		// The counter display is refreshed on every call, but the ratio reset and re-enable happen
		// only when the remaining turns equal exactly zero.
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);

		if( GetTempSkillDuration() == 0 )
		{
			EnableSkill();
			GameInGameDataManager.GetInGameDataRatio().ResetPlayerDefRatio();
			isRun = false;
		}
	}
}

// ガード　長い
public class GameSkillAttackGuardLong : GameSkillAttackGuard
{
	public GameSkillAttackGuardLong():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(4, 0.2f));
		skillAmountList.Add(new SkillAmount<float>(4, 0.3f));
		skillAmountList.Add(new SkillAmount<float>(4, 0.4f));
		skillAmountList.Add(new SkillAmount<float>(4, 0.5f));
		skillAmountList.Add(new SkillAmount<float>(4, 0.6f));
		
		MaxCapacity = skillAmountList.Count;
		
		DisableSkillInit();
	}
}

// ガード　長い　5ターン
public class GameSkillAttackGuardLongFive : GameSkillAttackGuardLong
{
	public GameSkillAttackGuardLongFive():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(5, 0.2f));
		skillAmountList.Add(new SkillAmount<float>(5, 0.3f));
		skillAmountList.Add(new SkillAmount<float>(5, 0.4f));
		skillAmountList.Add(new SkillAmount<float>(5, 0.5f));
		skillAmountList.Add(new SkillAmount<float>(5, 0.6f));
		
		MaxCapacity = skillAmountList.Count;
		
		DisableSkillInit();
	}
}

// ガード　ノーダメージ
public class GameSkillAttackGuardNone : GameSkillAttackGuard
{
	public GameSkillAttackGuardNone():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		// A fraction of 1.0 drives the defence ratio to 0 on run. The DisableSkillInit override
		// adds the GUARD_NONE group on top of the base GUARD group.
		skillAmountList.Add(new SkillAmount<float>(1, 1.0f));
		skillAmountList.Add(new SkillAmount<float>(2, 1.0f));
		skillAmountList.Add(new SkillAmount<float>(3, 1.0f));
		
		MaxCapacity = skillAmountList.Count;
		
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		// 既存のスキルをディセーブル
		base.DisableSkillInit();
		
		// 防御系スキルをまとめた。
		SetDisableList (GameSkillCommonData.SkillGroupType.GUARD_NONE);
	}
}

// ガード　ターン数１
public class GameSkillAttackGuardSingle : GameSkillAttackGuard
{
	public GameSkillAttackGuardSingle():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		// Every entry lasts one turn, so only the reduction fraction varies across this table.
		skillAmountList.Add(new SkillAmount<float>(1, 0.4f));
		skillAmountList.Add(new SkillAmount<float>(1, 0.5f));
		skillAmountList.Add(new SkillAmount<float>(1, 0.6f));
		
		MaxCapacity = skillAmountList.Count;
		
		DisableSkillInit();

	}
}
