/*
 * An enemy that starts hidden, counts down a turn counter while knocked out, and comes back with
 * full HP when that counter runs out. A strike plays the death animation and sets a random revival
 * wait of 2, 4 or 6 turns. When EnemyZeroCheck returns true, it also runs a delayed
 * shake-and-disable sequence on the objects filtered by this type. TurnChecker and Okawari share
 * the place status turn and hp: with hp at or below zero the counter is a revival countdown,
 * otherwise an attack countdown.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameBattleObjectEnemyRevive : GameBattleObjectEnemy
{
	/// <summary>
	/// Builds a new array on each access; HitObjectToStrike reads it twice (Length, then index),
	/// which works because the contents are fixed, e.g. Range(0, 3) gives 1 and the wait becomes 4.
	/// </summary>
	private static int[] ReviveTurns { get { return new int[] { 2, 4, 6 }; } }
	
	protected override void OnUpdate ()
	{
		// The meter is only adjusted while the player is slashing or during the player's turn.
		if ( GameCommonStatus.IsPlayerSlash || GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN )
		{
			AdjustMeter();
		}
	}

	public override void Generate (GameBattleObjectData data)
	{
		target = transform.FindChild(name);
		InGameUtility.Follow(target);
		defaultPosition = transform.localPosition;
		// A fixed rest height; ActionDisplay drops the enemy back to this position and places
		// continued enemies here.
		defaultPosition.y = -0.3f;

		base.Generate(data);
		ItemType();

		EnemyAttribute = GameInGameDataManager.GetInGameChecker().GetEnemyAttribute(GetTempBattlePlaceStatus().attributeType);
		// Kept inactive until Okawari or ActionDisplay shows it.
		gameObject.SetActive(false);

	}
	
	public override void TurnChecker() 
	{	
		if ( GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape) || !isSubTurn )
		{
			return;
		} 
		
		// Both branches subtract SubTurnCount; e.g. turn 2 with SubTurnCount 1 reaches 0 after two
		// sub turns, which revives a dead enemy or flags an attack for a living one.
		if ( GetTempBattlePlaceStatus().hp <= 0 )
		{
			int turnValue = GameInGameDataManager.GetInGameDataRatio().SubTurnCount;
			GetTempBattlePlaceStatus().AddTurn(-turnValue);
			if (GetTempBattlePlaceStatus().turn <= 0)
			{
				Okawari();
			}
			TurnDisplayUpdate();
		}
		else
		{
			int turnValue = GameInGameDataManager.GetInGameDataRatio().SubTurnCount;
			GetTempBattlePlaceStatus().AddTurn(-turnValue);
			if (GetTempBattlePlaceStatus().turn <= 0)
			{
				IsAttack = true;
			}
			GetTempBattlePlaceStatus().SetStatus(TempBattlePlaceStatus.StateType.Okawari, false);
			TurnDisplayUpdate();
		}
	}

	protected override void Okawari()
	{
		// Clears the pose left by the death shake before the object is shown again.
		target.localPosition = Vector3.zero;
		target.localRotation = Quaternion.identity;
		transform.rotation = Quaternion.identity;
		gameObject.SetActive(true);

		TempBattlePlaceStatus placeStatus = GetBattleObjectData().BattlePlaceStatus;
		// Without a place status the object stays visible but nothing is reset.
		if ( placeStatus == null )
		{
			return;
		}

		placeStatus.ResetHp();
		placeStatus.ResetTurn(0);
		placeStatus.SetStatus(TempBattlePlaceStatus.StateType.KnockOut, true);
		placeStatus.SetStatus(TempBattlePlaceStatus.StateType.Escape, false);
		placeStatus.SetStatus(TempBattlePlaceStatus.StateType.Okawari, false);

		ColliderEnable = true;
		TurnDisplayUpdate();
		InitParamUI();

		if (GetParamUI() != null)
		{
			GetParamUI().GaugeReset(HPDisplayUpdate);
		}
		
		// Re-captures the rest position from where the object now is, with the height forced back
		// to -0.3.
		defaultPosition = transform.localPosition;
		defaultPosition.y = -0.3f;
		InGameUtility.Follow(target);
		TrajectoryTypeCheck();
		TriggerCheck();

		transform.localScale = Vector3.one;
		target.localScale = Vector3.one;
			
		AppealPlay(GameBattleObjectController.EnemyAppealType.APPEARANCE);
		AnimationClip clip = target.animation.GetClip("appeal");
		// Idle starts after the appeal clip ends, or after 1 second if there is no clip, and only
		// if still alive.
		Delayed.Execute(() => {
			if (IsAlive)
			{
				IdlePlay();
			}
		}, (clip == null) ? 1f : clip.length);
		ResetEnemyAttackTurn(true);
		IdlePlay();
	}
	
	protected override void ActionDisplay()
	{
		if (GameCommonStatus.StageClearState != GameCommonStatus.GameStageClearState.CLEAR)
		{
			// A dead enemy is revived at display time when the quest is in its Okawari mode.
			if( GameInGameDataManager.GetTempQuestStatus().IsOkawari() && GetTempBattlePlaceStatus().hp <= 0 )
			{
				Okawari();
			}
			
			if ( GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape) )
			{
				ColliderEnable = false;
			}
			else if ( GameCommonStatus.IsContinue )
			{
				gameObject.SetActive(true);
				TriggerCheck();
				transform.localPosition = defaultPosition;

				// On continue, a dead enemy loops its death animation at speed 20, stays without
				// collider, and returns before the turn reset below.
				if ( GetTempBattlePlaceStatus().hp <= 0 )
				{
					DeadPlay(20f);
					ColliderEnable = false;
					if (GetParamUI() != null)
					{
						GetParamUI().SetAttribute(EnemyAttribute);
					}
					if (GetParamUI() != null)
					{
						GetParamUI().GaugeReset(HPDisplayUpdate);
					}
					InitMeter();
					return;
				}
				
				IsAttack = false;
				// A counter already at zero is reset and the UI shows maxTurn.
				if (GetTempBattlePlaceStatus().turn == 0)
				{
					if ( GetTempBattlePlaceStatus().hp <= 0 )
					{
						Okawari();
					}
					GetTempBattlePlaceStatus().ResetTurn(0);
					if (GetParamUI() != null)
					{
						GetParamUI().Turn = GetTempBattlePlaceStatus().maxTurn;
					}
				}
				
				if (GetParamUI() != null)
				{
					GetParamUI().SetAttribute(EnemyAttribute);
					GetParamUI().GaugeReset(HPDisplayUpdate);
				}
				InitMeter();
				ChangeActionPattern(GameBattleObjectBase.ActionPattern.NORMAL);
			}
			else
			{
				// Normal entrance: dead enemies only replay death; living ones start at a random
				// height of 0.6 to 1 and bounce down to the rest position over 0.6 to 0.9 seconds.
				if( GetTempBattlePlaceStatus().hp <= 0 )
				{
					DeadPlay();
					ColliderEnable = false;
					return;
				}
				GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(transform.position);
				Vector3 tempPos = defaultPosition;
				tempPos.y = UnityEngine.Random.Range(0.6f, 1f);
				transform.localPosition = tempPos;
				float time = UnityEngine.Random.Range(0.6f, 0.9f);
				HOTween.To(transform, time, new TweenParms().Prop("localPosition", defaultPosition).Ease(EaseType.EaseInOutElastic).OnStart(
					delegate
						{
							gameObject.SetActive(true);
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

	public override void HitObjectToStrike()
	{
		// Stops a running entrance tween so it cannot move the object after death.
		if (HOTween.IsTweening(transform))
		{
			HOTween.Kill(transform);
		}
		FxDropObject();		
		DeadPlay();
		ColliderEnable = false;
		if (GameCommonReference.BattleObjectController.EnemyZeroCheck())
		{
			GameCommonReference.BattleObjectController.FilterdAction(delegate(GameBattleObjectBase obj)
			{
				if (!HOTween.IsTweening(obj.transform))
				{
					float dureationValue = 0.4f;
					float delayValue = 1f;
					// A relative tween with a zero offset moves nothing, so this only waits 1
					// second of delay plus 0.4 seconds before the shake.
					HOTween.To(obj.transform, dureationValue, new TweenParms().Prop("localPosition", new Vector3(0f, 0f, 0f), true).Ease(EaseType.EaseOutSine).Delay(delayValue)
						.OnComplete(delegate
						{
							float tweenValue1 = UnityEngine.Random.Range(1f, 1.5f);
							float tweenValue2 = UnityEngine.Random.Range(1f, 1.5f);
							// Shake strength is random from 1 to 1.5 on x and z and 1 on y; after
							// 0.6 seconds smoke plays and the object is disabled.
							Vector3 rotateVec = new Vector3(tweenValue1, 1f, tweenValue2);
							HOTween.Shake(obj.transform, 0.6f, new TweenParms().Prop("localRotation", rotateVec, true)
							.OnComplete(delegate
							{
								GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(obj.transform.position);
								obj.DisableObject();
							}), 0.1f, 0.12f);
						})
					);
				}
			}, typeof(GameBattleObjectEnemyRevive));
		}
		// Runs even when the group is being disabled, so the revival countdown for TurnChecker is
		// always set.
		int _value = UnityEngine.Random.Range(0, ReviveTurns.Length);
		GetBattleObjectData().BattlePlaceStatus.turn = ReviveTurns[_value];
		TurnDisplayUpdate();
	}

	public override void DeadPlay()
	{
		// Plays once at normal speed and stops the idle attack turn; the overload below loops at a
		// given speed and leaves that turn alone.
		target.animation.wrapMode = WrapMode.Once;
		target.animation["dead"].speed = 1f;
		target.animation.Play("dead");
		IdleAttackTurnStop();
	}

	protected virtual void DeadPlay(float speed)
	{
		target.animation.wrapMode = WrapMode.Loop;
		target.animation["dead"].speed = speed;
		target.animation.Play("dead");
	}
}
