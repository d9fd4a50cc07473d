/*
 * Enemy regeneration skill. Exe stores the heal amount and turn count on the enemy's battle status
 * and saves the quest state. Recovery adds HP and then measures the real gain.
 */
using UnityEngine;

/// <summary>
/// 毎ターン回復スキル：数ターンの間、毎ターン最大HPのvalue%を回復する
/// </summary>
public class GameEnemySkillRecoveryHpEveryTurn : GameEnemySkillBase
{
	protected override void Exe()
	{
		_target.GetTempBattlePlaceStatus().SetRecoveryHpEveryTurnVal(EnemySkillData.SkillValue);
		_target.GetTempBattlePlaceStatus().SetRecoveryHpEveryTurnSkillTurnCount(EnemySkillData.SkillTurn);
		DataManager.QuestGenericSave();
	}

	/// <summary>enemyのHPを回復する</summary>
	public static void Recovery(int recoveryVal, GameBattleObjectEnemy enemy)
	{
		int hp = enemy.GetTempBattlePlaceStatus().hp;
		enemy.GetTempBattlePlaceStatus().AddHp(recoveryVal);
		// The gain is measured as HP after minus HP before, so the effect shows what AddHp
		// actually applied; for example, 90 becoming 100 shows 10.
		int recoveryPoint = enemy.GetTempBattlePlaceStatus().hp - hp;
		// With no gain, the display is not updated and no effect plays.
		if (recoveryPoint <= 0)
		{
			return;
		}
		enemy.HPDisplayUpdate();
		bool isBoss = GameInGameDataManager.GetInGameChecker().IsBossObject(enemy);
		GameBattleObjectUtility.RecoverEffect(enemy.transform, recoveryPoint, GameBattleObjectUtility.FxRank.C, isBoss);
	}
}
