/// <summary>
/// ショット毎に出たり消えたりする障害物
/// </summary>
public class GameBattleObjectObstacleToggle : GameBattleObjectObstacle
{
	public override void OnShotResult()
	{
		if (!IsAlive)
		{
			return;
		}
		// Each shot result flips visibility, and the collider follows it so a hidden obstacle
		// cannot be hit; an obstacle that is not alive stays as it is.
		bool isShow = !target.gameObject.activeSelf;
		target.gameObject.SetActive(isShow);
		ColliderEnable = isShow;
	}
}
