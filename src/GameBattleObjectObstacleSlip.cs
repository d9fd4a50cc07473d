/*
 * A trigger obstacle that plays the slip animation and sets IsPlayerSlip when the player touches
 * it. Anti-slip or a slip already in progress blocks it, so one touch causes one slip.
 */
using UnityEngine;

/// <summary>
/// 触れたプレイヤーを滑らせる障害物
/// </summary>
public class GameBattleObjectObstacleSlip : GameBattleObjectObstacle
{
	public override void TriggerCheck()
	{
		ColliderIsTrigger = true;
	}

	protected override void OnBattleCollisionEnter(Collision collision)
	{
		Slip(collision.gameObject);
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
		Slip(collider.gameObject);
	}

	private void Slip(GameObject hitObject)
	{
		if (GameCommonStatus.IsAntiSlip || GameCommonStatus.IsPlayerSlip || !hitObject.CompareTag("Player"))
		{
			return;
		}
		GameCommonAnimation.PlayerAnimation("slip", false);
		GameCommonStatus.IsPlayerSlip = true;
	}
}
