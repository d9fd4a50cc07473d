/*
 * Builds a row of barrier pieces beside an obstacle and drives its HP meter and broken state.
 * Generate spawns one "Barrier" prefab per point of the place status def value and widens the
 * "barrierCollider" box to cover the row. Hits subtract SubObstaclePoint from HP. When the
 * obstacle is disabled, HideBarrier removes the pieces, restores the collider and clears the
 * meter. The barriers list doubles as a flag: it is null once hidden, which makes later hide and
 * strike calls do nothing.
 */
using Holoville.HOTween;
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameBattleObjectObstacleBarrier : GameBattleObjectObstacle
{
	public int direction;
	private List<GameObject> barriers;
	private Transform barrierCollider;
	private Vector3 originalCenter;
	private Vector3 originalSize;

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void OnUpdate()
	{
		// While the player is slashing and HP remains, the meter is re-placed every frame so it
		// follows the obstacle on screen.
		if (GameCommonStatus.IsPlayerSlash)
		{
			if (GetTempBattlePlaceStatus().hp > 0)
			{
				AdjustMeter();
			}
		}
	}

	protected override void OnBattleCollisionEnter(Collision collision)
	{
		// Unlike the trigger path, the base handler is not called here; only the colliding tag is
		// recorded.
		playerTag = collision.gameObject.tag;
		// Generate sets isAttackDestroy to true, so hits take the damage branch unless it is
		// changed later.
		if (isAttackDestroy)
		{
			receiveDamagePoint = GameInGameDataManager.GetInGameDataRatio().SubObstaclePoint;
			HPMeter(receiveDamagePoint);
			HitChangeState();
		}
		else
		{
			ChangeActionPattern(GameBattleObjectBase.ActionPattern.DAMAGE);
		}
		if (GetTempBattlePlaceStatus().hp > 0)
		{
			HPDisplayUpdate();
		}
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
		base.OnBattleTriggerEnter(collider);
		if (isAttackDestroy)
		{
			receiveDamagePoint = GameInGameDataManager.GetInGameDataRatio().SubObstaclePoint;
			HPMeter(receiveDamagePoint);
			HitChangeState();
		}
		else
		{
			ChangeActionPattern(GameBattleObjectBase.ActionPattern.DAMAGE);
		}
		if (GetTempBattlePlaceStatus().hp > 0)
		{
			HPDisplayUpdate();
		}
	}

	public override void HitObjectToStrike()
	{
		if (barriers != null)
		{
			// The null check skips barriers that were already hidden; the crush sound and disable
			// run 0.2 s after the strike.
			Delayed.Execute(delegate
			{
				DisableObject();
				SoundManager.PlaySE("Game", "obstacle_crush", 14, false);
			}, 0.2f);
		}
	}

	public override void MeterClear()
	{
		if (paramUI == null)
		{
			return;
		}
		paramUI.CleanHotween();
		UnityEngine.Object.Destroy(paramUI.gameObject);
	}

	public override void AdjustMeter()
	{
		if (paramUI == null)
		{
			return;
		}
		// The meter is anchored 2 units left of and 1 unit below the obstacle's local position,
		// then projected through the main camera.
		Vector3 localPosition = base.transform.localPosition;
		localPosition.x -= 2f;
		localPosition.y -= 1f;
		GetParamUI().SetTargetPosition(Camera.main, localPosition);
	}

	public override void HPDisplayUpdate()
	{
		if (GetTempBattlePlaceStatus().hp > 0 && !(GetParamUI() == null))
		{
			// With maxHp 0 the divisor is 1, so the gauge shows raw HP (hp 3 gives 3); otherwise
			// hp 2 of maxHp 4 gives 0.5.
			if (GetTempBattlePlaceStatus().maxHp == 0)
			{
				GetParamUI().GaugeRate = (float)GetTempBattlePlaceStatus().hp / 1f;
			}
			else
			{
				GetParamUI().GaugeRate = (float)GetTempBattlePlaceStatus().hp / (float)GetTempBattlePlaceStatus().maxHp;
			}
		}
	}

	public override void Generate(GameBattleObjectData data)
	{
		base.Generate(data);
		// The HP-damage and no-recovery flags must be set before the barrier setup below; the hit
		// handlers and the broken-animation checks read them.
		isAttackDestroy = true;
		dontRecoverHP = true;
		barriers = new List<GameObject>();
		barrierCollider = base.transform.FindChild("barrierCollider");
		GenerateBarrier();
	}

	protected override void ActionDisplay()
	{
		base.gameObject.SetActive(value: true);
		// A continued or okawari run whose HP is already zero comes back in the broken state,
		// without a meter. Otherwise the meter is rebuilt only while HP is above zero.
		if (GameCommonStatus.IsContinue && GetTempBattlePlaceStatus().hp <= 0)
		{
			HideBarrier();
			Delayed.Execute(delegate
			{
				target.animation.CrossFade("broken", 0.1f);
			}, 0.5f);
		}
		else
		{
			if (GameInGameDataManager.GetTempQuestStatus().IsOkawari() && GetTempBattlePlaceStatus().hp <= 0)
			{
				HideBarrier();
				target.animation.CrossFade("broken", 0.1f);
				return;
			}
			UpdateBroken();
			base.gameObject.SetActive(value: true);
			if (GetTempBattlePlaceStatus().hp > 0)
			{
				InitParamUI();
				if (GetParamUI() != null)
				{
					GetParamUI().GaugeReset(HPDisplayUpdate);
					GetParamUI().EmptyTurnDisplay = true;
				}
				AdjustMeter();
			}
		}
	}

	protected override void OkawariObstacle()
	{
	}

	public override void DestroyBattleObject()
	{
		// The meter UI is destroyed before the base teardown runs.
		MeterClear();
		base.DestroyBattleObject();
	}

	public override void DisableObject()
	{
		if (!(base.gameObject == null))
		{
			// After ZeroHP the hp == 0 check decides whether to play the "broken" clip. The meter
			// is cleared 0.2 s later rather than immediately.
			GetTempBattlePlaceStatus().ResetDefence();
			GetTempBattlePlaceStatus().ZeroHP();
			Delayed.Execute(MeterClear, 0.2f);
			if (dontRecoverHP && target.animation != null && target.animation["broken"] != null && GetTempBattlePlaceStatus().hp == 0)
			{
				target.animation.CrossFade("broken", 0.1f);
			}
			if (weakPoints != null)
			{
				weakPoints.ForEach(delegate(WeakPointBase obj)
				{
					obj.gameObject.SetActive(value: false);
				});
			}
			HideBarrier();
		}
	}

	protected override void UpdateBroken()
	{
		if (dontRecoverHP && target.animation != null && target.animation["broken"] != null)
		{
			if (GetTempBattlePlaceStatus().hp == 0)
			{
				target.animation.CrossFade("broken", 0.1f);
			}
			else if (GetTempBattlePlaceStatus().hp > 0 && target.animation["default"] != null)
			{
				target.animation.Play("default");
			}
		}
	}

	protected virtual void GenerateBarrier()
	{
		string path = GameCommonReference.PrefabRootPath + GameCommonReference.BattleObjectPath + "Barrier";
		// The def stat sets the piece count, so def 3 gives three barriers; the same count is
		// passed to ExtendCollider.
		int num = GetTempBattlePlaceStatus().def;
		for (int i = 0; i < num; i++)
		{
			GameObject original = (GameObject)Resources.Load(path);
			GameObject gameObject = InGameUtility.InstantiateAddChild(base.gameObject, original);
			CalculateBarrierTransform(gameObject.transform, i);
			barriers.Add(gameObject);
		}
		ExtendCollider(num);
	}

	private void CalculateBarrierTransform(Transform barrierTrans, int index)
	{
		Vector3 localPosition = barrierTrans.localPosition;
		// Direction 0 places piece i at x = i+1 with z -0.5 (index 0 at x=1). Any other direction
		// mirrors it to x = -(i+1) with z 0.
		localPosition.x = ((direction == 0) ? (index + 1) : (-(index + 1)));
		localPosition.z = ((direction != 0) ? 0f : (-0.5f));
		barrierTrans.localPosition = localPosition;
		barrierTrans.Rotate(new Vector3(-90f, 0f, 0f));
	}

	public void HideBarrier()
	{
		if (barriers == null)
		{
			return;
		}
		if (barriers != null)
		{
			foreach (GameObject barrier in barriers)
			{
				barrier.SetActive(value: false);
				// Pieces are also shrunk to near-zero scale, and the list is then nulled, so
				// calling this a second time returns at once.
				barrier.transform.localScale = Vector3.one * 0.0001f;
			}
			barriers.Clear();
			barriers = null;
		}
		if (barrierCollider != null)
		{
			barrierCollider.gameObject.SetActive(value: false);
			barrierCollider.localScale = Vector3.one * 0.0001f;
		}
		// ShrinkCollider restores the size saved by ExtendCollider, so that method must have run
		// first.
		ShrinkCollider();
		MeterClear();
	}

	private void ExtendCollider(int nBarrier)
	{
		BoxCollider boxCollider = barrierCollider.collider as BoxCollider;
		Vector3 size = boxCollider.size;
		Vector3 center = boxCollider.center;
		// The original box is saved before it is resized so ShrinkCollider can undo the change.
		originalSize = boxCollider.size;
		originalCenter = boxCollider.center;
		float x = boxCollider.size.x;
		// Reads barriers[0], so at least one piece must exist, which means def must be at least 1.
		float x2 = barriers[0].GetComponent<BoxCollider>().size.x;
		// Width = x − (n+2)·x2. For example x=1, x2=1, n=2 gives −3; the center is then
		// (−1.5−0.5)/2 = −1 for direction 0, or (0.5+1.5)/2 = 1 otherwise.
		float num = x + (float)(nBarrier + 2) * (0f - x2);
		size.x = num;
		size.y = 2f;
		boxCollider.size = size;
		center.x = ((direction == 0) ? (num * 0.5f - x * 0.5f) : (x * 0.5f - num * 0.5f));
		center.x *= 0.5f;
		center.y = 0.5f;
		boxCollider.center = center;
	}

	private void ShrinkCollider()
	{
		BoxCollider component = barrierCollider.collider as BoxCollider;
		component.size = originalSize;
		component.center = originalCenter;
	}
}
