/*
 * A trigger obstacle that scales the player's shot speed by str percent on entry: str 50 halves it
 * and 200 doubles it. A moving, non-kinematic body has its velocity rescaled at once, keeping its
 * direction.
 */
using UnityEngine;

/// <summary>
/// 触れたプレイヤーの速度をstr%に変える障害物
/// </summary>
public class GameBattleObjectObstacleSpeedChange : GameBattleObjectObstacle
{
	public override void TriggerCheck()
	{
		ColliderIsTrigger = true;
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
		if (GameCommonStatus.IsObstacleSpeedChange || GameCommonStatus.IsPlayerSlip || !collider.gameObject.CompareTag("Player"))
		{
			return;
		}
		GamePlayerController controller = GameCommonReference.PlayerController;
		controller.ShotSpeed = controller.ShotSpeed * GetTempBattlePlaceStatus().str * 0.01f;
		Rigidbody body = collider.rigidbody;
		if (body != null && !body.isKinematic)
		{
			body.velocity = body.velocity.normalized * controller.ShotSpeed;
		}
		GameCommonAnimation.GetEffectPool("FxHit_Obstacle", GameCommonReference.FxObstaclePath).PlayEffect(transform.localPosition);
	}
}
