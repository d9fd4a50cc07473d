/*
 * Makes attacks hit several times for a number of turns. _OnRun reads a table entry whose count is
 * the turn duration and whose amount, cast to int, is the hit count stored in the ratio data.
 * _OnResult counts down and calls StopSkillFunc, which clears the count and re-enables the skill
 * at zero. The recovery subclasses also heal the player from TotalDamage after each result, using
 * the ratio, cap and effect letter set by SetSkillSetting.
 */
using UnityEngine;
using System.Collections.Generic;

// コンボ
public class GameSkillPluralAttack : GameSkillAttackBase
{
	public GameSkillPluralAttack():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		// Entries run 1 to 3 turns at 2, 3 or 4 hits; index 4, for example, gives 2 turns of 3
		// hits.
		skillAmountList.Add(new SkillAmount<float>(1, 2.0f));
		skillAmountList.Add(new SkillAmount<float>(2, 2.0f));
		skillAmountList.Add(new SkillAmount<float>(3, 2.0f));
		skillAmountList.Add(new SkillAmount<float>(1, 3.0f));
		skillAmountList.Add(new SkillAmount<float>(2, 3.0f));
		skillAmountList.Add(new SkillAmount<float>(3, 3.0f));
		skillAmountList.Add(new SkillAmount<float>(1, 4.0f));
		skillAmountList.Add(new SkillAmount<float>(2, 4.0f));
		skillAmountList.Add(new SkillAmount<float>(3, 4.0f));

		MaxCapacity = skillAmountList.Count;
		
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList (GameSkillCommonData.SkillGroupType.PLURAL);
	}

	protected override void _OnRun()
	{
		Debug.Log("PluralAttack_OnRun: " + skillAmountList [ this.AmountIndex ].Count + "  Amount: " + skillAmountList [ this.AmountIndex ].Amount + "  AmountIndex: " + this.AmountIndex);

		// ターン数設定
		SetTempSkillDuration( this.skillAmountList[ this.AmountIndex ].Count );
		
		GameInGameDataManager.GetInGameDataRatio().SetPluralAttackCount((int)skillAmountList[ this.AmountIndex ].Amount);
		
		DisableSkill();
	}
	
	protected override void _OnShot()
	{
	}

	protected override void _OnShotComp(){
	}

	protected override void _OnResult(){
		SubTempSkillDuration(subSkillPoint);
		StopSkillFunc();
	}
	
	protected override void StopSkillFunc()
	{
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);

		if( GetTempSkillDuration() == 0 )
		{
			GameInGameDataManager.GetInGameDataRatio().ResetPluralAttackCount();
			EnableSkill();
			isRun = false;
		}
	}
	
	protected override void _OnDamaged()
	{
	}
}

// コンボ・回復 R
public class GameSkillPluralAttackAndRecovery : GameSkillPluralAttack
{
	protected float HealRatio;           // 与えたダメージに対しての回復量
	protected int   HealLimit;           // 与えた回復量の上限

	protected string RareStr;   // Fxの種類に使用するレアリティ文字

	/// <summary>
	/// Heal caps: the base recovery uses LOW_LIMIT and the 2nd variant uses MID_LIMIT.
	/// </summary>
	protected int LOW_LIMIT  = 400;
	protected int MID_LIMIT  = 800;
	protected int HIGH_LIMIT = 1500;

	public GameSkillPluralAttackAndRecovery():base()
	{
	}
	
	protected virtual void SetSkillSetting()
	{
		HealRatio = 0.1f;
		HealLimit = LOW_LIMIT;
		RareStr = "C";
	}

	protected override void DisableSkillInit()
	{
		SetDisableList (GameSkillCommonData.SkillGroupType.PLURAL);
		SetDisableList (GameSkillCommonData.SkillGroupType.ATTACK_HEAL);
	}

	protected override void _OnRun()
	{
		Debug.Log("PluralAttack_OnRun: " + skillAmountList [ this.AmountIndex ].Count + "  Amount: " + skillAmountList [ this.AmountIndex ].Amount + "  AmountIndex: " + this.AmountIndex);
		
		// ターン数設定
		SetTempSkillDuration( this.skillAmountList[ this.AmountIndex ].Count );
		
		GameInGameDataManager.GetInGameDataRatio().SetPluralAttackCount((int)skillAmountList[ this.AmountIndex ].Amount);
		
		// Called on every run, so an override such as the 2nd variant's 0.2 ratio and 800 cap
		// takes effect before the first result.
		SetSkillSetting();
		
		DisableSkill();
	}

	protected override void _OnResult(){
		// 最後になったら回復は行わない
		if(GameCommonStatus.StageClearState!=GameCommonStatus.GameStageClearState.NONE){
			// Returning here also skips the turn decrement and the StopSkillFunc call below.
			return;
		}

		// The heal is TotalDamage times HealRatio, rounded, at least 1 and at most HealLimit. For
		// example, 3000 damage at 0.1 heals 300, 5000 gives 500 capped to 400, and 0 damage still
		// heals 1.
		Vector3 pos = GameCommonReference.PlayerTransform.position;
		pos.y = 0.5f;
		pos.z += (-1);

		// 回復量計算
		int HealPoint = Mathf.Max(1, Mathf.RoundToInt(GameInGameDataManager.GetInGameDataRatio().TotalDamage * HealRatio));

		// 回復量制限
		HealPoint = Mathf.Min(HealPoint, HealLimit);
		
		// HP表示変更
		GameInGameDataManager.PlayerHP(HealPoint);

		// The rarity letter picks the heal effect: C in the base class, B in the 2nd variant.
		string fxName = "FxHeal_" + RareStr;
		GameCommonAnimation.GetEffectPool ( fxName, GameCommonReference.FxSkillPath ).PlayEffect(pos);
		SoundManager.PlaySE ("Game", "player_recover", false);

		
		SubTempSkillDuration(subSkillPoint);
		StopSkillFunc();
	}
	
	protected override void StopSkillFunc()
	{
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		
		if( GetTempSkillDuration() == 0 )
		{
			GameInGameDataManager.GetInGameDataRatio().ResetPluralAttackCount();
			EnableSkill();
			isRun = false;
		}
	}
}

// コンボ・回復 B
public class GameSkillPluralAttackAndRecovery2nd : GameSkillPluralAttackAndRecovery
{
	public GameSkillPluralAttackAndRecovery2nd():base()
	{
	}
	
	protected override void SetSkillSetting()
	{
		// Doubles the heal ratio and raises the cap to MID_LIMIT.
		HealRatio = 0.2f;
		HealLimit = MID_LIMIT;
		RareStr = "B";
	}
}
