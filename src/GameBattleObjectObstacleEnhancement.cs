/// <summary>
/// ボスを強化する障害物（全て壊すとボスの強化が解ける）
/// </summary>
public class GameBattleObjectObstacleEnhancement : GameBattleObjectObstacle
{
	protected override void ActionDeath()
	{
		base.ActionDeath();
		// Removes the boss's enhanced effect only when IsBossEnhancedCheck now returns false; a
		// missing or unenhanced boss is left alone.
		GameBattleObjectBoss boss = GetBattleObjectController().BossObject;
		if (boss != null && boss.IsEnhancedEffect() && !GetBattleObjectController().IsBossEnhancedCheck())
		{
			boss.SetEnhancedEffect(false);
		}
	}
}
