/*
 * Drives the player's attack finishes as tweened sequences: the normal attack's arc-and-return
 * (NormalComp), the boss-kill finishes (BossComp, BossCompSkill, BossCompShort) and the scripted
 * boss break-in coroutine. Each finish turns off the player collider, moves the camera, runs
 * HOTween sequences or timed Delayed calls, and ends by advancing GameCommonStatus to the next
 * sequence state (PARAMETER_CHECK, RESULT, NEXT_BATTLE or PLAYER_TURN). The flag _battleComp makes
 * the boss finishes ignore repeat calls until their sequence completes. When the boss has a final
 * passive skill, the UI teardown and state change are skipped and _FinalPassiveExe hands the turn
 * back to the player once the passive resolves.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GamePlayerAttackSequence : MonoBehaviour
{
	/// <summary>
	/// Scratch angle for Rolling, holding the child's starting local Euler angles with only x
	/// replaced by the target spin.
	/// </summary>
	private Vector3 playerChildRollAngle;
    /// <summary>
    /// Set by the Boss* finishes while their sequence runs, so a second call returns at once;
    /// cleared in each sequence's OnComplete, including NormalComp's.
    /// </summary>
    private bool _battleComp = false;

	/// <summary>
	/// Player local z range mapped to 0..1 by Mathf.InverseLerp in NormalComp; z at or below 3
	/// gives 0, at or above 23 gives 1, since InverseLerp clamps.
	/// </summary>
	float FRONT_LIMIT = 3f;
	float END_LIMIT = 23f;

	#region player child

	/// <summary>
	/// Searched under the player transform by name on every access, so it is null whenever no child
	/// "kaeru" exists.
	/// </summary>
	Transform playerChildTF
	{
		get { return GameCommonReference.PlayerTransform.FindChild("kaeru"); }
	}

	/// <summary>
	/// Fetched from the GamePlayerController singleton on each access rather than cached.
	/// </summary>
	GamePlayerAnimationController playerAnimController
	{
		get { return TalsaRa.MonoBehaviourExtendSingleton<GamePlayerController>.Instance.GetAnimationController(); }
	}


	/// <summary>
	/// プレイヤーのアニメーションを回転に変更
	/// </summary>
	/// <param name="count">回転数。一回なら(int)1</param>
	/// <param name="duration"></param>
	void Rolling(int count, float duration)
	{	
		// Only x is changed below, so the child keeps its current y and z rotation while spinning.
		playerChildRollAngle = playerChildTF.localEulerAngles;
		
		playerAnimController.AnimationStop("slip");
		playerAnimController.AnimationStop("fly");
		playerAnimController.AnimationStop("attack");
		playerAnimController.AnimationPlay("rolling");

		//SE
		Delayed.Execute(() =>
		{
			SoundManager.PlaySE("Game", "player_somersault");
		}, 0.2f);

		// Zeroing the parent's rotation first makes the spin about the child's local x axis read
		// as a clean forward roll.
		GameCommonReference.PlayerTransform.rotation = Quaternion.identity;

		// Each turn is -360 degrees, so count 3 spins the child to x = -1080 over the given
		// duration.
		float addAngle = -360f * count;
		playerChildRollAngle.x = addAngle;

		HOTween.To(playerChildTF, duration, new TweenParms().
				   Prop("localEulerAngles", playerChildRollAngle).
				   OnComplete(() =>
				   {
					   // Snaps the child back to identity so the large accumulated x angle does
					   // not carry into the next animation.
					   playerChildTF.localRotation = new Quaternion(0, 0, 0, 1);
				   }));
	}

	#endregion

	#region player move

	//--------------------------------通常攻撃完了 
	public void NormalComp()
	{
		// Defaults used by the non-NORMAL slash branch and the final camera call; the NORMAL
		// branch overwrites both.
		float attackMoveDuration = 1f;

		float pauseMoveDuration = 0.4f;

		GameInGameDataManager.PlayerColliderOff ();
		
		if (GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.NORMAL)
		{
			float playerZ = GameCommonReference.PlayerTransform.localPosition.z;

			// 上昇距離変更、発射時に画面左からゴール(Z20.3)まで飛んでる
			Vector3 flyVec = playerChildTF.localPosition;
		    // Lift grows with distance: at playerZ 13, InverseLerp gives 0.5 and the child rises
		    // 10 units above its current height.
		    flyVec.y += Mathf.Lerp(5f, 15f, Mathf.InverseLerp(FRONT_LIMIT, END_LIMIT, playerZ));

			// 下降時間
			attackMoveDuration = Mathf.Lerp(0.8f, 1.25f, Mathf.InverseLerp(FRONT_LIMIT, END_LIMIT, playerZ));

			// Zero pause means the camera move below starts without waiting, matching the arc.
			pauseMoveDuration = 0f;

			// At playerZ 13 this is FloorToInt(7.5) = 7 rolls, spread over the same duration as
			// the return move.
			int rollCount = Mathf.FloorToInt(Mathf.Lerp(3f, 12f, Mathf.InverseLerp(FRONT_LIMIT, END_LIMIT, playerZ)));

			Rolling(rollCount, attackMoveDuration);

			// ゲージリセット
			GameNGUIManager.LimitTimeGaugeReset();

			// When the return move ends, the flag is cleared and MoveBackComp lands the player and
			// advances to PARAMETER_CHECK.
			Sequence sequence = new Sequence(new SequenceParms().OnComplete(() =>
			{
				_battleComp = false;
				MoveBackComp();
			}));

			// The last argument false makes the tween absolute: the player root returns to local
			// zero over the full duration.
			sequence.Append(HOTween.To(GameCommonReference.PlayerTransform, attackMoveDuration, new TweenParms().
										Prop("localPosition", Vector3.zero,false)));
		
			// Rise and fall together take 0.9 of the duration, so the child is back down shortly
			// before the root move completes.
			Sequence s = new Sequence();

			//カタパルト上昇
			s.Append(HOTween.To(playerChildTF, attackMoveDuration * 0.45f, new TweenParms().
										Prop("localPosition", flyVec).
								   		Ease(EaseType.EaseOutSine)));

			// 落下
			s.Append(HOTween.To(playerChildTF, attackMoveDuration * 0.45f, new TweenParms().
										Prop("localPosition", new Vector3(0f, -flyVec.y, 0f),true).
										Ease(EaseType.EaseInSine)));
		
			// Inserting at time 0 runs the arc in parallel with the root return instead of after
			// it.
			sequence.Insert(0, s);
			sequence.Play();
		}
		else if (GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL)
		{
			// slash mode (flash down 動作)
		    playerAnimController.AnimationStop("fly");

			// In slash modes there is no arc; MoveBackComp runs after the 0.4 s pause, and its
			// landing step is skipped because the mode is not NORMAL.
			Delayed.Execute(MoveBackComp, pauseMoveDuration);
		}

		GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType( EaseType.EaseInOutQuart);
		// Runs for both branches with the values chosen above, e.g. duration 1 and pause 0.4 in
		// slash mode.
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, attackMoveDuration, pauseMoveDuration);
	}

	//プレイヤーのアニメーションLANDING
	void Landing(string landingAnimName)
	{
		// 着地エフェクト
		Vector3 playerPos = GameCommonReference.PlayerTransform.position;
		// The smoke plays at the root's world position, so it follows wherever the return move
		// left the player.
		GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(playerPos);

		SoundManager.PlaySE("Game", "player_land");

		playerAnimController.AnimationPlay(landingAnimName);
	}


	/// <summary>
	/// ボスがいるフィールドに到達したら
	/// </summary>
	/// <param name="endaction"></param>
	public void BreakIntoBoss(System.Action endaction, bool isRareBoss = true)
    {
        // The sequence is timed with yields, so it must run as a coroutine on this component.
        StartCoroutine(_breakIntoBoss(endaction, isRareBoss));
    }

	System.Collections.IEnumerator _breakIntoBoss(System.Action endaction, bool isRareBoss)
	{
		// The timeline totals 5.6 s of waits (0.5 + 0.7 + 1.5 + 1.2 + 1.2 + 0.5) before endaction
		// runs.
		GameCommonStatus.IsContinue = false;

		GameInGameDataManager.PlayerColliderOff();

		GameCameraContainer cam = GameCommonReference.QuestUnitManager.CameraContainer;
		float duration = 1f;
		cam.CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, 0.5f);
		yield return new WaitForSeconds(0.5f);

		GameCommonReference.QuestUnitManager.BgContainer.HideRange();
		yield return new WaitForSeconds(0.7f);

		// The rare boss track is loaded while the current one fades over 1.5 s, matching the wait
		// that follows.
		SoundManager.LoadBGMFile(GameScene.bgm_rare_boss_id);
		SoundManager.StopBGMFadeOut(duration * 1.5f);
		yield return new WaitForSeconds(1.5f);

		GameCommonAnimation.ShakeBackground(3f, 0.75f);
		SoundManager.PlaySE("Game", "common_damage_L");

		// ボスを倒す
		GameCommonReference.BattleObjectController.FilterdAction((mon) =>
		{
			// Every MONSTER object's hp is set to 0 directly, not through damage.
			mon.GetBattleObjectData().BattlePlaceStatus.hp = 0;
		}, GameDefine.BattleObjType.MONSTER);
		
		//戦闘結果
		DataManager.QuestSetRewardNextBattle(0, GameCommonStatus.BattleResultState);

        //巻き戻し明けエフェクトを設定
        ITempQuestStatus tq = GameInGameDataManager.GetTempQuestStatus();
        // The weather effect is applied only when the stage animates and effect levels exist.
        if (tq.stage.animationFlg && tq.effect_levels != null)
        {
            Debug.LogWarning("---- UpdateGuerrillaEffect ----");

            //切り替えた先のエフェクトを発動
            int battleIndex = tq.GetBattleSerialNo();
            //for safety
            if (tq.effect_levels.Count > battleIndex)
            {   //エフェクト情報が引き継がれているなら
                GameCommonReference.QuestUnitManager.BgContainer.PlayWeatherEffect(tq.effect_levels[battleIndex]);
            }
            else { //鯖から正しく引き継がれていないなら NONE 扱い
                Debug.LogWarning("#### Unexpected effectLevels Length!!");
                GameCommonReference.QuestUnitManager.BgContainer.PlayWeatherEffect(GameDefine.EncountEffectLevel.NONE);
            }
        }
        yield return new WaitForSeconds(1.2f);

		GameCommonAnimation.ShakeBackground(6f, 1f);
		SoundManager.PlaySE("Game", "common_damage_L");
		yield return new WaitForSeconds(1.2f);

		// The third and strongest shake of the three-step escalation (3, 6, 10).
		GameCommonAnimation.ShakeBackground(10f, 1.8f);
		SoundManager.PlaySE("Game", "skill_all_hit_A_RE");
		if (GameCommonReference.BattleObjectController.BossObject != null)
		{
			GameCommonReference.BattleObjectController.BossObject.HitObjectToStrike();
		}
		GameCommonReference.BattleObjectController.EnemyAllHit();
		
		yield return new WaitForSeconds(0.5f);
		// Destroys the quest units before handing control back through endaction, which may be
		// null.
		GameCommonReference.QuestUnitManager.AllDestroy();

		if (endaction != null) endaction();
	}
	//--------------------------------ボス戦闘完了 
	public void BossComp()
	{
		if (_battleComp) return;

		_battleComp = true;

		// Read before anything else, so BossObject must already exist when BossComp is called.
		bool _hasFinalPassiveSkill = GameCommonReference.QuestUnitManager.BattleObjectController.BossObject.GetSkillController().HasFinalPassiveSkill();

		// Captured once here; the closures below use this value, while the stage-clear check
		// queries IsLastField again.
		bool isLast = GameInGameDataManager.IsLastField();

		GameInGameDataManager.PlayerColliderOff();
		float duration = 0.2f;

		// Twenty rolls in 0.2 s give a very fast spin during the upward launch.
		int rollCount = 20;
		
		GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseInOutQuart);
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.BOSS_DAMAGE_LAST,duration * 2f);

		// With a final passive skill the battle is not over, so the gauge and enemy UI stay
		// visible.
		if ( ! _hasFinalPassiveSkill )
		{
			GameNGUIManager.LimitTimeGaugeReset();
			GameNGUIManager.GetEnemyParameterUIController().SetDisable();
			
			if(isLast)
			{
				GameNGUIManager.UIHide (true);
				GameCommonReference.BattleObjectController.HideEnemyIcon();
			}
		}
		
		GameCommonReference.PlayerTransform.localRotation = Quaternion.identity;
		playerChildTF.localRotation = Quaternion.identity;
		Rolling(rollCount, duration);

		// Runs after the full timeline of about 4.0 s (0.2 rise, 0.5 + 0.5 + 2.5 + 0.1 waits, 0.2
		// return).
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(() =>
		{
			_battleComp = false;
			Landing("landing");

			// Applied after the landing animation starts and overrides the upright pose set
			// midway.
			GameCommonReference.PlayerTransform.localEulerAngles = new Vector3(290f, 180f, 0);
		}));

			// Launches the player root 30 units up in 0.2 s while Rolling spins the child.
			sequence.Append(HOTween.To(GameCommonReference.PlayerTransform, duration, new TweenParms().
									Prop("localPosition", new Vector3(0, 30, 0))));

		sequence.AppendInterval(0.5f);
		sequence.AppendCallback(() =>
		{
			GameCommonReference.QuestUnitManager.BattleObjectController.BossObject.LastHitSequence();
		});
		
		sequence.AppendInterval(0.5f);

		sequence.AppendCallback(() =>
		{
			Vector3 temp = GameCommonReference.PlayerTransform.localEulerAngles;
			temp.x = 0;
			temp.y = 180f;
			GameCommonReference.PlayerTransform.localEulerAngles = temp;
		});
	
		sequence.AppendCallback(() =>
		{
			// Set before the 2.5 s wait; the callback after the wait then sets RESULT or
			// NEXT_BATTLE unless a final passive remains.
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK);
		});
		
		sequence.AppendInterval (2.5f);
		
		sequence.AppendCallback(() =>
		{
			if (!_hasFinalPassiveSkill)
			{
				if (isLast)
				{
					GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.RESULT);
				}
				else
				{
					GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.NEXT_BATTLE);
				}

				//表示のため
				if (GameInGameDataManager.IsLastField())
				{
					GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.CLEAR);
				}
				
				GameInGameDataManager.PlayerColliderOff();
				DataManager.QuestSetRewardNextBattle(0, GameCommonStatus.BattleResultState);
			}
		});

		sequence.AppendCallback(() =>
		{
			if ( ! _hasFinalPassiveSkill )
			{
				GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.STAGE_CLEAR,duration * 2f);
			}
			else
			{
				// Instead of the stage-clear camera, the boss's final passive runs and eventually
				// returns the turn to the player.
				_FinalPassiveExe();
			}
		});

		sequence.AppendInterval(0.1f);
		// Brings the root back to local zero; the landing in OnComplete follows this move.
		sequence.Append(HOTween.To(GameCommonReference.PlayerTransform, duration, new TweenParms().
									Prop("localPosition", Vector3.zero)));

		sequence.Play();
	}
	
	//--------------------------------ボス戦闘完了スキル
	public void BossCompSkill()
	{
		// Unlike BossComp, the collider is not turned off at the start and there is no launch or
		// roll.
		if (_battleComp) return;
		
		bool _hasFinalPassiveSkill = GameCommonReference.QuestUnitManager.BattleObjectController.BossObject.GetSkillController().HasFinalPassiveSkill();

		_battleComp = true;
		Debug.LogWarning("BossCompSkill+++++++++++++++++++");
		bool isLast = GameInGameDataManager.IsLastField();
		float duration = 0.2f;

		GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseInOutQuart);
		// The sequence is built and played inside this callback, so LastHitSequence starts only
		// when CameraMove invokes it.
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.BOSS_DAMAGE_LAST,duration * 2f, 1f, () =>
		{
			if ( ! _hasFinalPassiveSkill )
			{
				GameNGUIManager.GetEnemyParameterUIController().SetDisable();
				if(isLast)
				{
					GameNGUIManager.UIHide (true);
					GameCommonReference.BattleObjectController.HideEnemyIcon();
				}
				GameNGUIManager.LimitTimeGaugeReset();
			}

			Sequence sequence = new Sequence(new SequenceParms().OnComplete(() =>
			{
				_battleComp = false;
			}));

			sequence.AppendCallback(() =>
			{
				GameCommonReference.QuestUnitManager.BattleObjectController.BossObject.LastHitSequence();
			});

			sequence.AppendCallback(() =>
			{
				GameCommonReference.PlayerTransform.localRotation = Quaternion.identity;
				// Tilts the child back 15 degrees for the appeal2 pose while the root faces
				// forward.
				playerChildTF.localEulerAngles = new Vector3(-15f, 0f, 0f);

				GameCommonAnimation.PlayerAnimation("appeal2", true);
			});

			sequence.AppendInterval(2.5f);
		
			sequence.AppendCallback(() =>
			{
				if ( ! _hasFinalPassiveSkill )
				{
					if (isLast)
					{
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.RESULT);
					}
					else
					{
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.NEXT_BATTLE);
					}
				
					if (GameInGameDataManager.IsLastField())
					{
						GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.CLEAR);
					}

					DataManager.QuestSetRewardNextBattle(0, GameCommonStatus.BattleResultState);
					GameInGameDataManager.PlayerColliderOff();
				}
			});

			sequence.AppendCallback(() =>
			{
				if ( ! _hasFinalPassiveSkill )
				{
					GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.STAGE_CLEAR,duration * 2f);
				}
				else
				{
					_FinalPassiveExe();
				}
			});
			
			sequence.AppendInterval(0.5f);
			sequence.Play();
		});

	}

	//--------------------------------ボス戦闘完了スキルショート演出（ボス生存）
	public void BossCompShort()
	{
		// Follows BossCompSkill step for step, with a different log message.
		if (_battleComp) return;
		
		bool _hasFinalPassiveSkill = GameCommonReference.QuestUnitManager.BattleObjectController.BossObject.GetSkillController().HasFinalPassiveSkill();

		_battleComp = true;
		Debug.LogWarning("BossCompShort");
		bool isLast = GameInGameDataManager.IsLastField();
		float duration = 0.2f;

		GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseInOutQuart);
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.BOSS_DAMAGE_LAST, duration * 2f, 1f, () =>
		{
			if ( ! _hasFinalPassiveSkill )
			{
				GameNGUIManager.GetEnemyParameterUIController().SetDisable();
				
				if(isLast)
				{
					GameNGUIManager.UIHide (true);
					GameCommonReference.BattleObjectController.HideEnemyIcon();
				}
				
				GameNGUIManager.LimitTimeGaugeReset();
			}
			
			Sequence sequence = new Sequence(new SequenceParms().OnComplete(()=>
			{
				_battleComp = false;
			}));
			
			sequence.AppendCallback(() =>
			{
				GameCommonReference.QuestUnitManager.BattleObjectController.BossObject.LastHitSequence();
			});
			
			
			sequence.AppendCallback(() =>
			{
				GameCommonReference.PlayerTransform.localRotation = Quaternion.identity;
				playerChildTF.localEulerAngles = new Vector3(-15f, 0f, 0f);

				GameCommonAnimation.PlayerAnimation("appeal2", true);
			});
			
			sequence.AppendInterval(2.5f);

			sequence.AppendCallback(() =>
			{
				if ( ! _hasFinalPassiveSkill )
				{
					if (isLast)
					{
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.RESULT);
					}
					else
					{
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.NEXT_BATTLE);
					}
					
					if (GameInGameDataManager.IsLastField())
					{
						GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.CLEAR);
					}
					
					DataManager.QuestSetRewardNextBattle(0, GameCommonStatus.BattleResultState);
					GameInGameDataManager.PlayerColliderOff();
				}
			});
			
			sequence.AppendCallback(() =>
			{
				if ( ! _hasFinalPassiveSkill )
				{
					GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.STAGE_CLEAR, duration * 2f);
				}
				else
				{
					_FinalPassiveExe();
				}
			});
			
			sequence.AppendInterval(0.5f);
			sequence.Play();
		});
	}


	/// <summary>
	/// Hands the turn back to the player after the boss's final passive skill resolves.
	/// </summary>
	void _FinalPassiveExe()
	{
		float duration = 0.2f;
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.ENEMY_TURN,duration * 2f);

		GameCommonAnimation.PlayerIdleAnimation("idle");
		
		GameCommonReference.PlayerTransform.localRotation = Quaternion.identity;
		playerChildTF.localRotation = Quaternion.identity;

		Delayed.Execute(() =>
		{
			// Called after 1.4 s; the returned count scales the wait before PLAYER_TURN.
			int finalCounts = GameCommonReference.QuestUnitManager.BattleObjectController.BossObject.GetSkillController().FinalPassiveExe();
			if (finalCounts > 0)
			{
				// With 2 counts the wait is 2 × 1.7 + 0.4 + 3 = 6.8 s; with 0 counts no state
				// change or save happens here.
				Delayed.Execute(() =>
				{
					GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
								
					DataManager.QuestGenericSave();

				}, (float)(finalCounts*1.7f + duration * 2f + 3f));
			}
		}, 1.4f);
	}
	
	#endregion


	#region Comp

	void MoveBackComp()
	{
		Debug.Log( InGameLogUtility.Log("== MoveBackComp =="));
		
		GameCommonAnimation.CoordinateImages();
		
		// On game over it returns before the landing and state change, leaving the sequence state
		// as it is.
		if(GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
			return;
			
		if (GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.NORMAL)
		{
			Landing("landing_front");
		}

		GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK);
	}
	
	#endregion


	void Update()
	{
	}
}
