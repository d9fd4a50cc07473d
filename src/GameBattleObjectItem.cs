/*
 * A treasure chest that is hidden after Generate and shown by ActionDisplay unless already broken.
 * On death it drops its contents, plays an "open" clip if one exists, and vanishes in smoke one
 * second later.
 */
using UnityEngine;

/// <summary>
/// 宝箱のバトルオブジェクト（壊すと中身をドロップする）
/// </summary>
public class GameBattleObjectItem : GameBattleObjectBase
{
	public override void Generate(GameBattleObjectData data)
	{
		target = transform.FindChild(transform.name);
		defaultPosition = transform.localPosition;
		base.Generate(data);
		ItemType();
		gameObject.SetActive(false);
	}

	protected override void ActionDisplay()
	{
		// A chest already at 0 HP stays hidden with its collider off; there is no okawari revival
		// here.
		if (GetTempBattlePlaceStatus().hp <= 0)
		{
			ColliderEnable = false;
			return;
		}
		gameObject.SetActive(true);
		TriggerCheck();
	}

	protected override void ActionDamage()
	{
		DamageEffects();
	}

	protected override void ActionDeath()
	{
		ColliderEnable = false;
		DamageEffects();
		FxDropObject();
		if (target.animation != null && target.animation["open"] != null)
		{
			target.animation.Play("open");
		}
		Delayed.Execute(() =>
		{
			GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(transform.position);
			DisableObject();
		}, 1f);
	}
}
