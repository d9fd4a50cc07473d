/*
 * Runs a spike obstacle that rises and sinks in a loop, hurting the player only while raised.
 * ActionDisplay starts the LoopAnim coroutine, which toggles the collider and the shared isDamage
 * flag. Collisions and triggers call AttackObstacle, which switches to the DAMAGE pattern, whose
 * handler lowers player HP or heals under anti-needle. When obstacles are attackable, any trigger
 * contact breaks it instead.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using UnityEngine;

public class GameBattleObjectObstacleDamage : GameBattleObjectObstacle
{
    /// <summary>
    /// Keeps LoopAnim cycling. It is set true when shown and never cleared here.
    /// </summary>
    private bool isLoop;
    /// <summary>
    /// True while the spikes are up. Contacts are ignored while false.
    /// </summary>
    protected bool isDamage;

	protected override void OnBattleCollisionEnter(Collision collision)
	{
		if (isDamage)
		{
			AttackObstacle(collision.gameObject);
		}
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
		// Any trigger entry breaks the obstacle while obstacles are attackable, whatever object
		// entered.
		if (GameCommonStatus.IsAttackObstacle)
		{
			ActionDeath();
		}
		else if (isDamage)
		{
			AttackObstacle(collider.gameObject);
		}
	}

	protected virtual void AttackObstacle(GameObject targetObject)
	{
		// A slipping player is not hurt.
		if (!GameCommonStatus.IsPlayerSlip && targetObject.CompareTag("Player"))
		{
			ChangeActionPattern(GameBattleObjectBase.ActionPattern.DAMAGE);
		}
	}

	protected override void ActionDisplay()
	{
		// On a replay quest a broken obstacle is revived and shown again. Otherwise one with no hp
		// stays hidden without a collider.
		if (GameInGameDataManager.GetTempQuestStatus().IsOkawari() && GetTempBattlePlaceStatus().hp <= 0)
		{
			OkawariObstacle();
		}
		else if (GetTempBattlePlaceStatus().hp <= 0)
		{
			ColliderEnable = false;
			return;
		}
		isDamage = true;
		isLoop = true;
		base.gameObject.SetActive(value: true);
		target.animation["show"].speed = 0.5f;
		target.animation["hide"].speed = 0.5f;
		target.animation.Play("show");
		// The show clip length times the phase factors sets how long each hide and show transition
		// waits.
		StartCoroutine("LoopAnim", target.animation["show"].length);
	}

	private IEnumerator LoopAnim(float delayTime)
	{
		while (isLoop)
		{
			// One cycle: 2 s raised, hide, 0.75 of the clip length, then harmless for 2 s. Show,
			// 0.25 of the clip length, then harmful again unless levitating.
			yield return new WaitForSeconds(2f);
			target.animation.Play("hide");
			yield return new WaitForSeconds(delayTime * 0.75f);
			ColliderEnable = false;
			isDamage = false;
			yield return new WaitForSeconds(2f);
			target.animation.Play("show");
			yield return new WaitForSeconds(delayTime * 0.25f);
			if (!isLevitate)
			{
				ColliderEnable = true;
				isDamage = true;
			}
		}
	}

	protected override void ActionDamage()
	{
		DamageEffects();
		// Damage is at least 1. Example: str 30 gives -30.
		int str = -Mathf.Max(1, GetTempBattlePlaceStatus().str);
		Color color = Color.red;
		if (GameCommonStatus.IsAntiNeedle)
		{
			if (GameCommonStatus.NeedleRecover > 0f)
			{
				// Example: -30 with NeedleRecover 0.5 heals 15. A result of 0 is raised to 1.
				int num = Mathf.Abs(Mathf.CeilToInt((float)str * GameCommonStatus.NeedleRecover));
				if (num == 0)
				{
					num = 1;
				}
				GameInGameDataManager.PlayerHP(num);
				return;
			}
			// Anti-needle with no recovery nullifies the hit, shown in white.
			str = 0;
			color = Color.white;
		}
		GameInGameDataManager.PlayerHP(str, color);
	}

	protected override void ActionDeath()
	{
		HPMeter(GetTempBattlePlaceStatus().maxHp);
		DamageEffects();
		HitObjectToStrike();
	}

	protected override void HitAction()
	{
	}

	protected override void HitEffect()
	{
		SoundManager.PlaySE("Game", "obstacle_needle", false);
	}

	public override void HitObjectToStrike()
	{
		ColliderEnable = false;
		if (shadow != null)
		{
			shadow.SetActive(value: false);
		}
		int num = 1;
		Vector3 pos = defaultPosition;
		// The break effect plays 2 up and 2 toward the camera from the start position.
		pos.y += 2f;
		pos.z -= 2f;
		string name = "FxBreakableObj" + num;
		GameCommonAnimation.GetEffectPool(name, GameCommonReference.FxObstaclePath).PlayEffect(pos);
		float time = 0.2f;
		float delay = 0f;
		// Sinks the model 2.5 units over 0.2 s, then hides the object.
		HOTween.To(target, time, new TweenParms().Prop("localPosition", new Vector3(0f, -2.5f, 0f), isRelative: true).Ease(EaseType.EaseOutSine).Delay(delay)
			.OnComplete(DisableObject));
	}

	public override void DisableObject()
	{
		target.animation.Stop();
		if (base.gameObject != null)
		{
			base.gameObject.SetActive(value: false);
		}
	}

	public override void DestroyBattleObject()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			base.DestroyBattleObject();
			return;
		}
		// A visible obstacle breaks after 1 s and is removed 1 s later.
		Delayed.Execute(delegate
		{
			HitObjectToStrike();
			UnityEngine.Object.Destroy(base.gameObject, 1f);
		}, 1f);
	}
}
