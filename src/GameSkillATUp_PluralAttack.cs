/*
 * Skill that, for a number of turns, multiplies the attack time ratio and sets a plural attack
 * count in the shared ratio data. _OnShot reapplies the longer attack time on each shot, capped at
 * PLAYER_MAX_TIME. _OnResult spends duration, and at zero it resets the plural count and restores
 * the ratio saved in _OnRun.
 */
using UnityEngine;

/// <summary>
/// 攻撃時間短縮と、複数ヒットの複合スキル.
/// 
/// </summary>
public class GameSkillATUp_PluralAttack : GameSkillAttackBase
{
	protected Vector3 playerDirection;
	protected float defaultAttackTimeRatio;
	
	protected override void _OnInitialize()
	{
		// Stays at 0 until _OnRun captures the live ratio.
		defaultAttackTimeRatio = 0.0f;
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		// 重複しない種類
		SetDisableList(GameSkillCommonData.SkillGroupType.ATTACK_TIME);
		SetDisableList(GameSkillCommonData.SkillGroupType.PLURAL);
	}
	
	protected override void _OnRun()
	{
		// debug時に0で考えなくて良いに(リリース時もだけど)
		if (turn <= 0)
		{
			turn = 1;
		}
		
		SetTempSkillDuration(turn);
		
		// 攻撃時間を伸ばすスキルなので、再発動によって過剰に伸びないように保険: 戻り値を受けないのは、内部でちゃんと操作してるから.
		defaultAttackTimeRatio = GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio;

		// A value of 1.0 or less becomes 1.2; for example 1.0 becomes 1.2, so running this skill
		// always lengthens attack time.
		if (value1 <= 1.0f)
		{
			value1 = 1.2f;
		}

		// 伸ばす倍率は一つ
		GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio *= value1;
		GameNGUIManager.LimitTimeGaugeExtend();
		
		// 複数ヒットの回数は一つ
		if (value2 <= 0.0f)
		{
			// A plural count of zero or below is raised to 1.
			value2 = 1.0f;
		}
		
		GameInGameDataManager.GetInGameDataRatio().SetPluralAttackCount(value2);
		DisableSkill();
	}
	
	// クリッカー発動時
	protected override void _OnShot()
	{
		float test = Mathf.Min(GameInGameDataRatio.PLAYER_MAX_TIME, GameInGameDataManager.GetPlayerData().GetPlayerAttackTime() * value1);
		GameInGameDataManager.GetPlayerData().SetPlayerAttackTime(test);												//一度ﾌﾟﾚｲﾔｰのアタックタイムをセットしなおさないと、この値は反映されない(プレイヤー返信は一度だけだから)
	}
	
	protected override void _OnResult()
	{
		SubTempSkillDuration(subSkillPoint, false);
		StopSkillFunc();
	}
	
	protected override void StopSkillFunc()
	{
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		GameInGameDataManager.ResetPlayerAttackTime();	// 通常の設定値に戻す.
		
		if (GetTempSkillDuration() == 0) {
			// The plural count and the attack time ratio are both restored only once the duration
			// reaches zero.
			GameInGameDataManager.GetInGameDataRatio().ResetPluralAttackCount();                                                 // 複製回数を戻して.
			
			GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio = defaultAttackTimeRatio;
			EnableSkill();
			
			isRun = false;
		}
	}
}
