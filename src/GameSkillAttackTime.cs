/*
 * Raises the attack time ratio for a number of turns. _OnRun saves the current AttackTimeRatio,
 * multiplies it by the selected amount and extends the time gauge. _OnShot stretches the player's
 * attack time for the shot, and _OnResult counts down and calls StopSkillFunc. StopSkillFunc
 * restores the saved ratio once the turns reach zero.
 */
using UnityEngine;
using System.Collections.Generic;


// 攻撃時間増加
public class GameSkillAttackTime : GameSkillAttackBase
{
	/// <summary>
	/// Holds the ratio from before the skill ran, so it can be written back on the last turn; it is
	/// set to 0 at initialization.
	/// </summary>
	protected float defaultAttackTimeRatio;
	
	public GameSkillAttackTime():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(1, 1.5f));
		skillAmountList.Add(new SkillAmount<float>(2, 1.5f));
		skillAmountList.Add(new SkillAmount<float>(3, 1.5f));
		
		MaxCapacity = skillAmountList.Count;
		defaultAttackTimeRatio = 0;
		
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList (GameSkillCommonData.SkillGroupType.ATTACK_TIME);
	}

	protected override void _OnRun()
	{
		Debug.Log("Time_OnRun");

		// ターン数設定
		SetTempSkillDuration( this.skillAmountList[ this.AmountIndex ].Count );

		// Captured before the multiply, so a ratio of 1.0 with amount 1.5 becomes 1.5 and returns
		// to 1.0 at the end.
		defaultAttackTimeRatio = GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio;
		
		// 攻撃時間増加の跳ね上がり率（攻撃時間倍率×今回の）
		GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio *= skillAmountList[ this.AmountIndex ].Amount;

		Debug.Log("GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio: " + GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio);

		DisableSkill();
		GameNGUIManager.LimitTimeGaugeExtend();
	}
	
	protected override void _OnShot()
	{
		// The result is clamped to PLAYER_MAX_TIME, so an attack time of 10 times 1.5 gives 15
		// unless the cap is lower.
		float resultTime = Mathf.Min( GameInGameDataRatio.PLAYER_MAX_TIME, GameInGameDataManager.GetPlayerData().GetPlayerAttackTime() * this.skillAmountList[ this.AmountIndex ].Amount);
		GameInGameDataManager.GetPlayerData().SetPlayerAttackTime(resultTime);

		Debug.Log("####### CountDownTime ####### " + GameInGameDataManager.GetPlayerData().GetPlayerAttackTime());
	}

	protected override void _OnShotComp(){
	}

	protected override void _OnResult(){
		Debug.Log("Time_OnFinish: " + GetTempSkillDuration());
		SubTempSkillDuration(subSkillPoint);
		StopSkillFunc();
	}
	
	protected override void StopSkillFunc()
	{
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		// Player attack time is reset on every result, while restoring the ratio waits for the
		// last turn.
		GameInGameDataManager.ResetPlayerAttackTime();

		if( GetTempSkillDuration() == 0 )
		{
			// ここで初期化して攻撃の跳ね上がりを元に戻す処理
			GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio = defaultAttackTimeRatio;
			EnableSkill();
			isRun = false;
		}
	}

	protected override void _OnDamaged()
	{
	}
}

// 攻撃時間増加　原初
public class GameSkillAttackTimeSingle : GameSkillAttackTime
{
	public GameSkillAttackTimeSingle():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		// Single-turn variant that uses larger multipliers, from 1.7 to 2.0.
		skillAmountList.Add(new SkillAmount<float>(1, 1.7f));
		skillAmountList.Add(new SkillAmount<float>(1, 1.85f));
		skillAmountList.Add(new SkillAmount<float>(1, 2.0f));
		
		MaxCapacity = skillAmountList.Count;
		defaultAttackTimeRatio = 0;
		
		DisableSkillInit();
	}
}
