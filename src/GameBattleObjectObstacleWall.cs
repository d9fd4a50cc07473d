/// <summary>
/// 壊れない壁の障害物
/// </summary>
public class GameBattleObjectObstacleWall : GameBattleObjectObstacle
{
	public override void TriggerCheck()
	{
		// Makes the collider solid, so objects bounce off the wall instead of passing through.
		ColliderIsTrigger = false;
	}

	public override void Hit()
	{
		HitEffect();
	}
}
