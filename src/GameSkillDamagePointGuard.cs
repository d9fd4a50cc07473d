/*
 * Creates a barrier whose hit points are a fraction of the player's max HP, and removes it when
 * those points are used up. _OnRun sizes the barrier, stores current and max guard HP in the quest
 * status, shows the barrier gauge and animation, and sets the finish state to DAMAGED. _OnDamaged
 * then watches guardHp and calls StopSkillFunc when it reaches zero. The subclass adds a delayed
 * heal after the barrier is raised.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameSkillDamagePointGuard : GameSkillAttackBase
{
	protected int _guardMaxPoint;		// ガードＨＰ最大値を記録しておく
	
	public GameSkillDamagePointGuard():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(1, 0.2f));
		skillAmountList.Add(new SkillAmount<float>(1, 0.4f));
		skillAmountList.Add(new SkillAmount<float>(1, 0.6f));
		skillAmountList.Add(new SkillAmount<float>(1, 0.8f));
		skillAmountList.Add(new SkillAmount<float>(1, 1.0f));
		skillAmountList.Add(new SkillAmount<float>(1, 1.25f));
		skillAmountList.Add(new SkillAmount<float>(1, 1.5f));
		skillAmountList.Add(new SkillAmount<float>(1, 2.0f));

		MaxCapacity = skillAmountList.Count;

		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList (GameSkillCommonData.SkillGroupType.BARRIER);
	}
	
	protected override void _OnRun()
	{
		// ターン数設定
		if (this.turn > 0)
		{
			SetTempSkillDuration( this.turn );
		}
		else
		{
			SetTempSkillDuration( this.skillAmountList[ this.AmountIndex ].Count );
		}
		

		float playerMaxMp = GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
		int _guardPoint;
		// With max HP 1000 and amount 0.4, the barrier gets 400 points. A positive value1 replaces
		// the table fraction, and the int cast drops any fractional part.
		if(this.value1 > 0)
		{
			_guardPoint = (int)(playerMaxMp * this.value1);
		}
		else
		{
			_guardPoint = (int)(playerMaxMp * skillAmountList [ this.AmountIndex ].Amount);
		}
		
		// The maximum is fixed before the carry-over below, so a leftover guardHp of 150 is
		// restored as the current value against a max of 400.
		_guardMaxPoint = _guardPoint;
		
		// ガードＨＰが残っていれば復活させておく。
		if( GameInGameDataManager.GetTempQuestStatus().guardHp > 0 ){
			_guardPoint=GameInGameDataManager.GetTempQuestStatus().guardHp;
		}
		
		// 作成ガードＭＰ表示開始
		GameInGameDataManager.GetTempQuestStatus().SetPlayerGuardHP(_guardPoint);
		GameInGameDataManager.GetTempQuestStatus().SetPlayerGuardMaxHP(_guardMaxPoint);
		GameNGUIManager.GetBarrierLife().GenerateBarrierLife();
		GameCommonAnimation.PlayerPTBarrier();
		
		DisableSkill();
		GameSkillCommonData.SetFinishStateType(GameSkillCommonData.SkillFinishStateType.DAMAGED);
	}
	
	protected override void _OnShot()
	{
	}
	
	protected override void _OnShotComp()
	{
	}
	
	protected override void _OnResult(){
	}
	
	protected override void _OnDamaged()
	{
		int guardHp = GameInGameDataManager.GetTempQuestStatus().guardHp;
		
		Debug.LogError("@@@@@@+++++++++++++++++++++ DamagePointGuard Damaged: " + guardHp);

		// Ends the barrier only when guardHp is exactly 0; damage that leaves points on the
		// barrier does nothing here.
		if(guardHp == 0)
		{
			SubTempSkillDuration(subSkillPoint);
			StopSkillFunc();
			isRun = false;
		}
	}
	
	protected override void StopSkillFunc()
	{
		// Clears both guard HP and its max, closes the barrier animation and gauge, then
		// re-enables the skill without checking the remaining turns.
		GameInGameDataManager.GetTempQuestStatus().SetPlayerGuardHP(0);
		GameCommonAnimation.ClosePlayerPTBarrier();
		GameInGameDataManager.GetTempQuestStatus().SetPlayerGuardMaxHP(0);
		GameNGUIManager.GetBarrierLife().CountDown();
		
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		
		EnableSkill();
		isRun = false;
	}
}

// ダメージ回数ガード後回復
public class GameSkillDamagePointGuardAndRecovery : GameSkillDamagePointGuard
{
	public GameSkillDamagePointGuardAndRecovery():base()
	{
	}
	
	protected override void _OnRun()
	{
		// Runs the barrier setup first, then schedules Recovery with a 0.5 delay.
		base._OnRun();
		
		// 回復処理
		Delayed.Execute(Recovery, 0.5f);
	}
	
	// 回復処理
	private void Recovery()
	{
		// 固定値５０％を考えたが、とりあえず「スキル発動時の」最大ＨＰ５０％に。
		float _healValue = GetMaxHP() * 0.5f;
		
		// Heals half of max HP as read when Recovery runs, or that max times value2 when value2 is
		// positive. Max HP 1000 with value2 0.3 heals 300 after rounding.
		if(this.value2 > 0)
		{
			_healValue = GetMaxHP() * this.value2;
		}
		
		Debug.LogWarning(_healValue + " GetMaxHP " + GetMaxHP() + "  value2: " + value2);
		
		GameInGameDataManager.PlayerHP(Mathf.RoundToInt(_healValue));
		
		GameNGUIManager.SetPlayerHP(GetHP(), GetMaxHP());
		GameNGUIManager.SetPlayerHPDelay(0f);
		
		Vector3 effectPos = GameCommonReference.PlayerTransform.position;
		effectPos.y += 1;

		string rankStr = "A";
		
		string fxName = "FxHeal_" + rankStr;
		GameCommonAnimation.GetEffectPool( fxName, GameCommonReference.FxSkillPath, GameCommonReference.PlayerTransform.gameObject ).PlayEffect(effectPos, 0f, 0.1f, 0f, 1);
		
		SoundManager.PlaySE ("Game", "player_recover", false);
		
		// Saves quest data after the heal has been applied.
		DataManager.QuestGenericSave();
	}
	
	protected int GetHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerHp();
	}
	
	protected int GetMaxHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
	}
}
