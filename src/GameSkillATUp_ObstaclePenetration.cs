/*
 * Skill that, for a number of turns, lengthens attack time and turns on obstacle penetration.
 * _OnRun saves the current attack time ratio, multiplies it, and sets the penetration flag on
 * GameCommonStatus and the battle object controller. _OnShot reapplies the longer attack time on
 * every shot, and _OnResult spends duration. Once the duration reaches zero, StopSkillFunc
 * restores the saved ratio, clears penetration and re-enables the skill groups.
 */
using UnityEngine;

/// <summary>
/// 障害物貫通状態対応スキル. 400番台
/// </summary>
public class GameSkillATUp_ObstaclePenetration : GameSkillAttackBase
{
	/// <summary>
	/// Ratio captured before the multiplication and written back once the duration hits zero.
	/// </summary>
	protected float defaultAttackTimeRatio;
	
	protected override void _OnInitialize()
	{
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList(GameSkillCommonData.SkillGroupType.ATTACK_TIME);
		SetDisableList(GameSkillCommonData.SkillGroupType.PENETRATION);
		SetDisableList(GameSkillCommonData.SkillGroupType.OBS_PENETRATION);
		SetDisableList(GameSkillCommonData.SkillGroupType.OBS_THROUGH);
	}
	
	protected override void _OnRun()
	{
		// A turn count of zero or below is treated as one turn.
		if (turn <= 0)
		{
			turn = 1;
		}
		
		SetTempSkillDuration(turn);
		
		// 攻撃時間を伸ばすスキルなので、再発動によって過剰に伸びないように保険: 戻り値を受けないのは、内部でちゃんと操作してるから.
		defaultAttackTimeRatio = GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio;
		// Any multiplier under 1 becomes 1.2, so the ratio is never shrunk; for example 0.5
		// becomes 1.2. Exactly 1.0 is kept as it is.
		if (value1 < 1.0f)
		{
			value1 = 1.2f;
		}
		
		// For example, a ratio of 1.0 with value1 of 1.5 becomes 1.5.
		GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio *= value1;
		
		DisableSkill();

		// UI系
		GameNGUIManager.LimitTimeGaugeExtend();
		
		if (turn <= 0)
		{
			turn = 1;
		}

		SetTempSkillDuration(turn);

		DisableSkill();

		GameCommonStatus.IsObstaclePenetration = true;
		GetBattleObjectController().ObstaclePenetration(true);
		
		GameCommonStatus.IsObstaclePenetration = true;
		GetBattleObjectController().ObstaclePenetration(true);
	}

	// クリッカー発動時
	protected override void _OnShot()
	{
		// For example, an attack time of 4 with value1 of 1.5 gives 6, capped at PLAYER_MAX_TIME.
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
		// Attack time is reset on every result, so only the next _OnShot brings the longer value
		// back.
		GameInGameDataManager.ResetPlayerAttackTime();	                                                                     // 通常の設定値に戻す.

		// Effects are undone only when the remaining duration is exactly zero.
		if (GetTempSkillDuration() == 0)
		{	
			// 通常状態にもどし
			GameInGameDataManager.GetInGameDataRatio().AttackTimeRatio = defaultAttackTimeRatio;
			EnableSkill();
			
			GameCommonStatus.IsObstaclePenetration = false;
			GetBattleObjectController().ObstaclePenetration(false);
			EnableSkill();
			
			isRun = false;
		}
	}
}
