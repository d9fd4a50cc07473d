/*
 * An enemy that first runs the normal death handling, then adds an Explosion using its range and
 * current STR, and sends LastExe to any receiver.
 */
using UnityEngine;

/// <summary>
/// 倒されると爆発して周りの敵を巻き込む敵
/// </summary>
public class GameBattleObjectEnemyBomb : GameBattleObjectEnemy
{
	[SerializeField]
	private float _bombRange = 5f;

	protected override void ActionDeath()
	{
		base.ActionDeath();
		gameObject.AddComponent<GameAttack.Explosion>().Init(_bombRange, GetTempBattlePlaceStatus().str, this);
		SendMessage("LastExe", SendMessageOptions.DontRequireReceiver);
	}
}
