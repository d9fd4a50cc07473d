/*
 * Runs a bomb obstacle. It stays inert until Explosion is called, then attaches a
 * GameAttack.Explosion of radius bombRange and damage from player STR, and removes itself through
 * ActionDeath and HitObjectToStrike. Collision, trigger and hit hooks are deliberately empty, so
 * contact alone does nothing. DestroyBattleObject shakes a visible bomb before disabling and
 * destroying it.
 */
using Holoville.HOTween;
using UnityEngine;
using GameAttack;

public class GameBattleObjectObstacleBomb : GameBattleObjectObstacle
{
	/// <summary>
	/// Radius handed to the explosion and drawn by OnDrawGizmos.
	/// </summary>
	private float bombRange = 5f;

	public override void SkillHit()
	{
	}

	protected override void OnBattleCollisionEnter(Collision collision)
	{
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
	}

	public override void SetPenetration(bool isPenetration)
	{
		// Objects whose collider is a trigger by default keep it a trigger whatever penetration is
		// requested.
		if (!isTriggerDefault)
		{
			ColliderIsTrigger = isPenetration;
		}
	}

	protected override void ActionDisplay()
	{
		// A bomb with no hp left or flagged Escape gets no collider and is not shown.
		if (GetTempBattlePlaceStatus().hp <= 0 || GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
		{
			ColliderEnable = false;
			return;
		}
		base.gameObject.SetActive(value: true);
		ColliderIsTrigger = true;
		if (base.collider != null && !base.collider.enabled)
		{
			ColliderEnable = true;
		}
	}

	protected override void ActionNormal()
	{
	}

	protected override void ActionDamage()
	{
	}

	protected override void ActionAttack()
	{
	}

	protected override void ActionDeath()
	{
		HitObjectToStrike();
	}

	protected override void HitAction()
	{
	}

	protected override void HitEffect()
	{
	}

	public override void HitObjectToStrike()
	{
		ColliderEnable = false;
		DisableObject();
	}

	public override void DestroyBattleObject()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			base.DestroyBattleObject();
			return;
		}
		// A random 0.3 to 0.6 s delay, with a random 1.5 to 2 shake on X and Z, makes neighbouring
		// bombs break at different moments.
		float delay = Random.Range(0.3f, 0.6f);
		float randomX = Random.Range(1.5f, 2f);
		float randomZ = Random.Range(1.5f, 2f);
		Delayed.Execute(delegate
		{
			Vector3 shakeVector = new Vector3(randomX, 2f, randomZ);
			HOTween.Shake(base.transform, 0.2f, new TweenParms().Prop("localPosition", shakeVector, isRelative: true).OnComplete(delegate
			{
				HitObjectToStrike();
				UnityEngine.Object.Destroy(base.gameObject, 1f);
			}), 0.1f, 0.12f);
		}, delay);
	}

	public void Explosion(float damageRatio)
	{
		// Example: STR 40 and ratio 1.5 give 60 damage.
		int damage = Mathf.RoundToInt((float)GameInGameDataManager.GetPlayerSTR() * damageRatio);
		base.gameObject.AddComponent<GameAttack.Explosion>().Init(bombRange, damage, this);
		// Receivers are optional, so a missing LastExe handler raises no error.
		base.SendMessage("LastExe", SendMessageOptions.DontRequireReceiver);
		ActionDeath();
	}

	private void OnDrawGizmos()
	{
		int num = 20;
		// 20 segments of 18 degrees each trace a flat circle of radius bombRange around the bomb.
		int num2 = 360 / num;
		Vector3 position = base.transform.position;
		for (int i = 0; i < num; i++)
		{
			Quaternion quaternion = Quaternion.AngleAxis(i * num2, Vector3.up);
			Quaternion quaternion2 = Quaternion.AngleAxis((i + 1) * num2, Vector3.up);
			Gizmos.DrawLine(position + quaternion * Vector3.forward * bombRange, position + quaternion2 * Vector3.forward * bombRange);
		}
	}
}
