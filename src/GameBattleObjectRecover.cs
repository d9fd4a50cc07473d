/*
 * A recovery item on the battlefield. Generate caches the child named like this object and hides
 * it. ActionDisplay shows it as a trigger unless its HP is already zero or below. Touching an
 * object tagged Player heals the player by str percent of max HP, zeroes the item's HP and
 * switches to the DEATH pattern. ActionDeath then plays smoke and disables the object.
 */
using UnityEngine;

/// <summary>
/// 回復アイテムのバトルオブジェクト（触れると最大HPのstr%を回復する）
/// </summary>
public class GameBattleObjectRecover : GameBattleObjectBase
{
	public override void Generate(GameBattleObjectData data)
	{
		target = transform.FindChild(transform.name);
		defaultPosition = transform.localPosition;
		base.Generate(data);
		gameObject.SetActive(false);
	}

	protected override void ActionDisplay()
	{
		// An item whose HP was already zeroed only has its collider turned off and is not shown
		// again.
		if (GetTempBattlePlaceStatus().hp <= 0)
		{
			ColliderEnable = false;
			return;
		}
		gameObject.SetActive(true);
		ColliderIsTrigger = true;
	}

	protected override void OnBattleCollisionEnter(Collision collision)
	{
		Recover(collision.gameObject);
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
		Recover(collider.gameObject);
	}

	private void Recover(GameObject hitObject)
	{
		// Ignores hits from anything not tagged Player, and items that are no longer alive.
		if (!IsAlive || !hitObject.CompareTag("Player"))
		{
			return;
		}
		// Example: max HP 500 and str 20 give 500 * 20 / 100 = 100 healing points after rounding.
		int curePoint = Mathf.RoundToInt(GetInGameDataRatio().GetTopRatio(GetInGamePlayerData().GetPlayerMaxHp() * GetTempBattlePlaceStatus().str) / 100f);
		GameInGameDataManager.PlayerHP(curePoint);
		DelayPlaySE("player_recover", 0.3f, 9);
		// Zeroing HP also makes a later ActionDisplay skip showing the item.
		GetTempBattlePlaceStatus().ZeroHP();
		ChangeActionPattern(ActionPattern.DEATH);
	}

	protected override void ActionDeath()
	{
		ColliderEnable = false;
		GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(transform.position);
		DisableObject();
	}
}
