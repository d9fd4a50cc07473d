/*
 * Armored enemy that counts hits and, once the count reaches _purgeCount, sheds its purge pieces,
 * which raises its defence value and cuts its attack. Generate records each piece's parent and
 * local pose. The hit handlers raise the counter and call Purge, and HitEffect shows a guard spark
 * until the threshold is reached. On continue, ActionDisplay rebuilds a stored purge instantly.
 * DestroyBattleObject, DisableObject and Okawari each call ResetPurge first, which reattaches the
 * pieces and restores the counter and stats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameBattleObjectEnemyPurge : GameBattleObjectEnemy
{
	[SerializeField]
	private Transform[] _purgeObjects;
	private bool _isPurge;
	/// <summary>
	/// Generate fills this in the same order as _purgeObjects. ResetPurge pairs entries by index,
	/// so both must keep the same length and order.
	/// </summary>
	private List<KeyValuePair<GameObject, KeyValuePair<Vector3, Quaternion>>> _purgeTrans;

	public float _purgedDefence = -100f;

	public float _purgedAttack = 0.7f;

	public string _purgeSE = "enemy_strike";

	public int _purgeCount = 3;

	public float purge_time = 0.45f;

	public override void Generate(GameBattleObjectData data)
	{
		base.Generate(data);
		_purgeTrans = new List<KeyValuePair<GameObject, KeyValuePair<Vector3, Quaternion>>>();
		Transform[] purgeObjects = _purgeObjects;
		foreach (Transform transform in purgeObjects)
		{
			_purgeTrans.Add(new KeyValuePair<GameObject, KeyValuePair<Vector3, Quaternion>>(transform.parent.gameObject, new KeyValuePair<Vector3, Quaternion>(transform.localPosition, transform.localRotation)));
		}
	}

	protected override void OnBattleCollisionEnter(Collision collision)
	{
		// The count goes up before the base handler runs, so with _purgeCount 3 the third hit is
		// the one that can purge. _isPurge stops later hits from purging again.
		base.battleData.BattlePlaceStatus.extraParam++;
		base.OnBattleCollisionEnter(collision);
		if (GetTempBattlePlaceStatus().extraParam >= _purgeCount && !_isPurge)
		{
			Purge();
		}
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
		base.battleData.BattlePlaceStatus.extraParam++;
		base.OnBattleTriggerEnter(collider);
		if (GetTempBattlePlaceStatus().extraParam >= _purgeCount && !_isPurge)
		{
			Purge();
		}
	}

	private static readonly Vector3 GUARD_EFFECT_OFFSET = new Vector3(0f, 1f, -1.5f);

	protected override void HitEffect()
	{
		if (!(base.playerTag == "PlayerBranch"))
		{
			if (GetTempBattlePlaceStatus().extraParam < _purgeCount)
			{
				// Below the threshold the enemy shows a guard spark, placed by GUARD_EFFECT_OFFSET
				// one unit up and 1.5 units toward negative z.
				GameCommonAnimation.GetEffectPool("fx_guard1", GameCommonReference.FxStagePath).PlayEffect(base.transform.position + GUARD_EFFECT_OFFSET);
			}
			else
			{
				base.HitEffect();
			}
		}
	}

	protected override void ActionDisplay()
	{
		if (GameCommonStatus.StageClearState != GameCommonStatus.GameStageClearState.CLEAR)
		{
			if (GameInGameDataManager.GetTempQuestStatus().IsOkawari() && GetTempBattlePlaceStatus().hp <= 0)
			{
				Okawari();
			}
			if (GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape) || GetTempBattlePlaceStatus().hp <= 0)
			{
				ColliderEnable = false;
			}
			else if (GameCommonStatus.IsContinue)
			{
				base.gameObject.SetActive(true);
				TriggerCheck();
				base.transform.localPosition = defaultPosition;
				// On continue, the purge state is rebuilt from the stored hit count. A duration of
				// 0 skips the animation and just hides the pieces.
				_isPurge = GetTempBattlePlaceStatus().extraParam >= _purgeCount;
				if (_isPurge)
				{
					Purge(0f);
				}
				IsAttack = false;
				if (GetTempBattlePlaceStatus().turn == 0)
				{
					GetTempBattlePlaceStatus().ResetTurn(0);
					if (GetParamUI() != null)
					{
						GetParamUI().Turn = GetTempBattlePlaceStatus().maxTurn;
					}
				}
				if (GetParamUI() != null)
				{
					GetParamUI().SetAttribute(EnemyAttribute);
				}
				ChangeActionPattern(GameBattleObjectBase.ActionPattern.NORMAL);
				if (GetParamUI() != null)
				{
					GetParamUI().GaugeReset(HPDisplayUpdate);
				}
				InitMeter();
			}
			else
			{
				GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(base.transform.position);
				Vector3 localPosition = defaultPosition;
				// The enemy starts at a random height between 0.6 and 1, so the elastic tween
				// below drops it back onto defaultPosition over 0.6 to 0.9 seconds.
				localPosition.y = UnityEngine.Random.Range(0.6f, 1f);
				base.transform.localPosition = localPosition;
				float time = UnityEngine.Random.Range(0.6f, 0.9f);
				// The object is activated only when the tween starts, and its action pattern
				// returns to NORMAL when the tween completes.
				HOTween.To(base.transform, time, new TweenParms().Prop("localPosition", defaultPosition).Ease(EaseType.EaseInOutElastic).OnStart(delegate
				{
					base.gameObject.SetActive(true);
					TriggerCheck();
					InitParamUI();
					if (GetParamUI() != null)
					{
						GetParamUI().GaugeReset(HPDisplayUpdate);
					}
					InitMeter();
				})
					.OnComplete(delegate
				{
					ChangeActionPattern(GameBattleObjectBase.ActionPattern.NORMAL);
				}));
			}
		}
	}

	[ContextMenu("Purge")]
	private void Purge()
	{
		Purge(1f);
	}

	private void Purge(float duration)
	{
		if (IsAlive)
		{
			_isPurge = true;
			// _purgedDefence is scaled by 0.01, so the default of -100 gives 1 - (-1) = 2.
			base.defence = 1f - _purgedDefence * 0.01f;
			float num = Mathf.Max(0f, _purgedAttack);
			// Attack is rescaled from baseStr rather than the current str, so a repeated purge
			// does not compound. For example, baseStr 100 with _purgedAttack 0.7 gives 70, and a
			// negative factor clamps to 0.
			base.battleData.BattlePlaceStatus.str = Mathf.FloorToInt(base.battleData.BattlePlaceStatus.baseStr * num);
			// Here duration only acts as a switch. The animated break-off needs a target with a
			// purge clip and a positive duration; otherwise the pieces are simply deactivated.
			if (target != null && target.animation["purge"] != null && duration > 0f)
			{
				target.animation.Play("purge");
				GameCommonAnimation.Shake(target, 1.2f, null);
				if (!isStop)
				{
					Delayed.Execute(IdlePlay, 0.6f);
				}
				if (!string.IsNullOrEmpty(_purgeSE))
				{
					SoundManager.PlaySE("Game", _purgeSE, false);
				}
				for (int i = 0; i < _purgeObjects.Length; i++)
				{
					Transform purgeObject = _purgeObjects[i];
					// Reparenting to the enemy's parent lets each piece fly off without following
					// the enemy. ResetPurge puts it back afterwards.
					purgeObject.parent = base.transform.parent;
					if (base.gameObject.activeInHierarchy)
					{
						Vector3 localPosition = base.transform.localPosition;
						GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(localPosition);
					}
					// This is the piece's offset from the enemy. The piece flies out to twice this
					// offset horizontally and 12 units up, while turning to 180 degrees about Y.
					Vector3 des = purgeObject.position - base.transform.position;
					Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate
					{
						purgeObject.gameObject.SetActive(false);
					}));
					sequence.AppendCallback(delegate
					{
						HOTween.To(purgeObject, purge_time, new TweenParms().Prop("position", new Vector3(purgeObject.position.x + des.x * 2f, purgeObject.position.y + 12f, purgeObject.position.z + des.z * 2f)).Ease(EaseType.EaseOutSine));
						HOTween.To(purgeObject, purge_time, new TweenParms().Prop("rotation", Quaternion.AngleAxis(180f, Vector3.up)));
					});
					// Holding the sequence open for purge_time makes the OnComplete hide run after
					// the flight tween ends.
					sequence.AppendInterval(purge_time);
					sequence.Play();
				}
			}
			else
			{
				for (int j = 0; j < _purgeObjects.Length; j++)
				{
					_purgeObjects[j].gameObject.SetActive(false);
				}
			}
		}
	}

	[ContextMenu("Reset")]
	private void ResetPurge()
	{
		_isPurge = false;
		base.battleData.BattlePlaceStatus.extraParam = 0;
		base.defence = 1f - base.battleData.BattlePlaceStatus.def * 0.01f;
		base.battleData.BattlePlaceStatus.str = base.battleData.BattlePlaceStatus.baseStr;
		for (int i = 0; i < _purgeObjects.Length; i++)
		{
			HOTween.Kill(_purgeObjects[i]);
			_purgeObjects[i].parent = _purgeTrans[i].Key.transform;
			_purgeObjects[i].localPosition = _purgeTrans[i].Value.Key;
			_purgeObjects[i].localRotation = _purgeTrans[i].Value.Value;
			_purgeObjects[i].localScale = Vector3.one;
			_purgeObjects[i].gameObject.SetActive(true);
		}
	}

	public override void DestroyBattleObject()
	{
		// ResetPurge indexes _purgeTrans, so it must run before the list is cleared and set to
		// null.
		ResetPurge();
		if (_purgeTrans != null)
		{
			_purgeTrans.Clear();
			_purgeTrans = null;
		}
		base.DestroyBattleObject();
	}

	public override void DisableObject()
	{
		ResetPurge();
		base.DisableObject();
	}

	protected override void Okawari()
	{
		ResetPurge();
		base.Okawari();
	}
}
