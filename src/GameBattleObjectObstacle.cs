/*
 * Base for obstacles. Generate hides them, and ActionDisplay shows them again, first reviving
 * broken ones in an okawari quest. On death they sink, play a break effect, and then disable
 * themselves with a crush sound. Subclasses change only the display, collision or movement hooks.
 */
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// 障害物のバトルオブジェクト
/// </summary>
public class GameBattleObjectObstacle : GameBattleObjectBase
{
	/// <summary>敵ターンでHPを回復しない</summary>
	protected bool dontRecoverHP;
	/// <summary>体当たりで壊せる</summary>
	protected bool isAttackDestroy;

	public bool DontRecoverHP()
	{
		return dontRecoverHP;
	}

	public override void Generate(GameBattleObjectData data)
	{
		target = transform.FindChild(transform.name);
		defaultPosition = transform.localPosition;
		base.Generate(data);
		gameObject.SetActive(false);
	}

	protected override void ActionDisplay()
	{
		// In an okawari quest a broken obstacle is restored and shown. Otherwise a broken obstacle
		// stays hidden with its collider off.
		if (GameInGameDataManager.GetTempQuestStatus().IsOkawari() && GetTempBattlePlaceStatus().hp <= 0)
		{
			OkawariObstacle();
		}
		else if (GetTempBattlePlaceStatus().hp <= 0)
		{
			ColliderEnable = false;
			return;
		}
		gameObject.SetActive(true);
		TriggerCheck();
	}

	/// <summary>おかわり（壊れた障害物の復活）</summary>
	protected virtual void OkawariObstacle()
	{
		GetTempBattlePlaceStatus().ResetHp();
		// Undoes the 2.5-unit sink from HitObjectToStrike.
		target.localPosition = Vector3.zero;
		if (shadow != null)
		{
			shadow.SetActive(true);
		}
		ColliderEnable = true;
	}

	/// <summary>壊れた見た目の更新</summary>
	protected virtual void UpdateBroken()
	{
	}

	protected override void ActionDamage()
	{
		DamageEffects();
	}

	protected override void ActionDeath()
	{
		DamageEffects();
		HitObjectToStrike();
	}

	protected override void HitEffect()
	{
		// The hit effect sits 1 unit above the obstacle and hitEffectZ nearer on z.
		Vector3 pos = transform.localPosition;
		pos.y += 1f;
		pos.z -= hitEffectZ;
		GameCommonAnimation.GetEffectPool("FxHit_Obstacle", GameCommonReference.FxObstaclePath).PlayEffect(pos);
	}

	public override void HitObjectToStrike()
	{
		ColliderEnable = false;
		if (shadow != null)
		{
			shadow.SetActive(false);
		}
		// The break effect is placed 2 up and 2 nearer on z from the rest position.
		Vector3 pos = defaultPosition;
		pos.y += 2f;
		pos.z -= 2f;
		GameCommonAnimation.GetEffectPool("FxBreakableObj1", GameCommonReference.FxObstaclePath).PlayEffect(pos);
		// The relative tween drops target 2.5 units in 0.2 s. DisableObject and the crush sound
		// wait until it completes.
		HOTween.To(target, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0f, -2.5f, 0f), true).Ease(EaseType.EaseOutSine)
			.OnComplete(() =>
			{
				DisableObject();
				SoundManager.PlaySE("Game", "obstacle_crush", 14, false);
			}));
	}
}
