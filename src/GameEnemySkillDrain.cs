/*
 * Enemy drain skill. Exe stores the drain percentage and turn count on the enemy's battle status
 * and saves the quest state. Drain takes that percentage of the player's max HP and heals the
 * enemy by the amount the player actually lost.
 */
using UnityEngine;

/// <summary>
/// 吸収スキル：数ターンの間、毎ターンプレイヤーの最大HPのvalue%を奪って回復する
/// </summary>
public class GameEnemySkillDrain : GameEnemySkillBase
{
	protected override void Exe()
	{
		_target.GetTempBattlePlaceStatus().SetDrainEveryTurnVal(EnemySkillData.SkillValue);
		_target.GetTempBattlePlaceStatus().SetDrainEveryTurnSkillTurnCount(EnemySkillData.SkillTurn);
		DataManager.QuestGenericSave();
	}

	/// <summary>プレイヤーのHPを奪ってenemyを回復する</summary>
	public static void Drain(int drainVal, GameBattleObjectEnemy enemy)
	{
		// Example: max HP 300 and drainVal 5 give 15; the floor of 1 keeps small percentages from
		// rounding to no drain.
		int point = Mathf.Max(1, Mathf.RoundToInt(GameInGameDataManager.GetPlayerData().GetPlayerMaxHp() * drainVal / 100f));
		// The returned HP change is negated, so a loss becomes a positive heal amount.
		int drainPoint = -GameInGameDataManager.PlayerHP(-point, enemy.GetGiveDamageColor(), enemy.EnemyAttribute);
		// When the player lost nothing, the enemy is not healed and no effect plays.
		if (drainPoint <= 0)
		{
			return;
		}
		enemy.GetTempBattlePlaceStatus().AddHp(drainPoint);
		enemy.HPDisplayUpdate();
		bool isBoss = GameInGameDataManager.GetInGameChecker().IsBossObject(enemy);
		GameBattleObjectUtility.RecoverEffect(enemy.transform, drainPoint, GameBattleObjectUtility.FxRank.C, isBoss);
	}
}
