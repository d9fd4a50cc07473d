/*
 * An obstacle that spins about y at _rotationSpeed degrees per second, 45 by default, while alive
 * and not stopped.
 */
using UnityEngine;

/// <summary>
/// その場で回転し続ける障害物
/// </summary>
public class GameBattleObjectObstacleRotation : GameBattleObjectObstacle
{
	[SerializeField]
	private float _rotationSpeed = 45f;

	protected override void OnUpdate()
	{
		if (!IsAlive || GetActionPattern() == ActionPattern.STOP)
		{
			return;
		}
		transform.Rotate(0f, _rotationSpeed * Time.deltaTime, 0f);
	}
}
