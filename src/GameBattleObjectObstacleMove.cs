/*
 * An obstacle that sways along x around its rest position while alive and not stopped. The offset
 * is sin(time × speed) × range, so with range 3 it stays within ±3.
 */
using UnityEngine;

/// <summary>
/// 左右に往復する障害物
/// </summary>
public class GameBattleObjectObstacleMove : GameBattleObjectObstacle
{
	[SerializeField]
	private float _moveRange = 3f;
	[SerializeField]
	private float _moveSpeed = 1f;

	protected override void OnUpdate()
	{
		if (!IsAlive || GetActionPattern() == ActionPattern.STOP)
		{
			return;
		}
		Vector3 pos = defaultPosition;
		pos.x += Mathf.Sin(Time.time * _moveSpeed) * _moveRange;
		transform.localPosition = pos;
	}
}
