/// <summary>
/// スキル(スイッチ)で出現する滑る障害物
/// </summary>
public class GameBattleObjectObstacleSlipSkill : GameBattleObjectObstacleSlip
{
	protected override void ActionDisplay()
	{
		// Stays hidden with its collider off until the SkillSlip status is set, then shows like
		// any other obstacle.
		if (!GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.SkillSlip))
		{
			ColliderEnable = false;
			return;
		}
		base.ActionDisplay();
	}
}
