/*
 * Runs the shared battle flow of a quest scene as a state machine. Each step (CutIn, Layout,
 * PlayerTurn, PlayerSlash, EnemyTurn, ParameterCheck, NextBattle, Result, GameOver) does its own
 * work. Most steps then pick the next state with GameCommonStatus.SetSequenceState, often inside a
 * Delayed.Execute or animation callback, so the next step starts only when the visuals have
 * finished. Subclasses add battle-type behaviour through the empty hooks SeparateLayout,
 * SeparateEnemyTurn and SeparateParameterCheck. State shared between steps lives in fields: timing
 * values, the perfect reward captured before a battle and paid out after it, the request guards
 * around quest end, the birthday cut-in queue, and the league message lists, where the list built
 * in one player turn becomes the previous list in the next.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

using UnityEngine;



public class GameSequenceCommon : GameSequenceBase
{
	/// <summary>
	/// Scales the wait before the run-wait skills start in PlayerTurn (delay_ratio * 0.33 seconds).
	/// This class only reads it, so with the field default of 0 that wait is 0 seconds.
	/// </summary>
	protected float				delay_ratio;
	/// <summary>
	/// Camera move time and short follow-up waits, in seconds. It is set to 0.3 in both Awake and
	/// Initialize.
	/// </summary>
	protected float				default_move_delay;
	/// <summary>
	/// Set to 1.0 at start and lowered to 0.1 once a boss break-in finishes. This class writes it
	/// but never reads it.
	/// </summary>
	protected float				default_duration;
	protected float				move_layout_delay;

	/// <summary>
	/// Perfect-game money of the battle being fought. Layout reads it from the current battle, or
	/// CutIn reads it from the last battle when resuming at RESULT. NextBattle and Result show it
	/// in the reward motion, and Result also adds it to the money counter.
	/// </summary>
	protected int				rewardParfectMoney;

	/// <summary>
	/// Set to true once the pre-battle speech bubble has opened. This class never resets it.
	/// </summary>
	protected bool				isPrincessFukidashi 	= false;
	/// <summary>
	/// Re-entry guard for Result. It is cleared again only when QuestEnd fails or when
	/// SequenceBranch resumes at RESULT.
	/// </summary>
	protected bool				_isRequesting 		= false;
	/// <summary>
	/// Guard that makes ResultContents send QuestEnd once. It is cleared by Initialize and by the
	/// QuestEnd failure callback.
	/// </summary>
	protected bool				_isResultRequest	= false;

	/// <summary>
	/// Queue for birthday cut-ins, filled in CutInLatter. currentBirthdayHimeCount is the next
	/// position to play in birthdayHimeList, and birthdayHimeIndexList holds the matching party
	/// slot numbers (0 to 3) in the same order.
	/// </summary>
	protected int				currentBirthdayHimeCount;
	protected List<HimeWork>	birthdayHimeList;
	protected List<int>			birthdayHimeIndexList;


	/// <summary>
	/// Tower item reward for a Perfect grade in the current battle. It is paired with
	/// rewardParfectMoney in the reward motion.
	/// </summary>
	protected int	PerfectTowerItemNum {
		get { return GetTmpQuestStatus().GetNowBattle().perfectTowerItem; }
	}
	protected int	GreatTowerItemNum {
		get { return GetTmpQuestStatus().GetNowBattle().greatTowerItem; }
	}

	/// <summary>
	/// Gives the timing fields their values before Initialize runs. Initialize sets them again so a
	/// reused sequence object starts from the same values.
	/// </summary>
	void Awake()
	{
		default_move_delay = 0.3f;
		default_duration = 1.0f;
		move_layout_delay = 1.5f;
	}

	public override void Initialize()
	{
		// Container setup runs first; the player, background and camera getters used below rely on
		// it.
		QuestManager.InitContainers(this);
		
		default_move_delay = 0.3f;
		default_duration = 1.0f;
		move_layout_delay = 1.5f;
		
		GetPlayerContainer().GetPlayerController().Init();

		// A new run may send QuestEnd again, so its guard is cleared here, and the flow starts at
		// CUT_IN.
		_isResultRequest = false;
		GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.CUT_IN);

		var tmp = GetTmpQuestStatus();
		int		battleSerialNo = tmp.GetBattleSerialNo();

		// The background colour is the effect level stored for this battle index. When the list is
		// missing or too short for the index, the colour is left unchanged.
		if ( tmp != null && tmp.effect_levels != null && tmp.effect_levels.Count > battleSerialNo )
		{
			GetBGContainer().SetBGColor(tmp.effect_levels[battleSerialNo]);
		}
	}

	// 布陣
	public override void CutIn()
	{
		// There are three paths. Resuming from a continue restores the HUD and jumps to LAYOUT.
		// Resuming at RESULT jumps to RESULT. Otherwise the running intro plays and CutInLatter
		// follows, after the league ranking window in league battles from the second battle on.
		Debug.Log(InGameLogUtility.GameSequence("1. CutIn"));

		// FooterPanelのPerfectバッジを非表示にする
		GameNGUIManager.GetFooterPanel().HidePerfectMiniBadge();

		GameCommonAnimation.ClosePlayerPTBarrier();

		SetReward();

		// The score-ratio index is the battle serial number, plus one when IsLastLog is true. For
		// example, serial 2 uses ratio 3 when IsLastLog is true and ratio 2 when it is false.
		GameInGameDataManager.ScoreRatio = GameInGameDataManager.GetTempQuestStatus().GetScoreRatio(
			GameInGameDataManager.GetTempQuestStatus().GetBattleSerialNo() 
			- (GameInGameDataManager.IsLastLog() ? -1 : 0)
		);

		GetPlayerContainer().GetPlayerCatapult().ResetTargetLine();

		Debug.Log(InGameLogUtility.GameSequence("GameCommonStatus.IsContinue : " + GameCommonStatus.IsContinue));
		if (GameCommonStatus.IsContinue)
		{
			// Continue path. Score, turn info and animations are restored directly, and the camera
			// jumps to layout with a duration of 0 so nothing animates.
			GameNGUIManager.SetBattleScoreCounter(GameInGameDataManager.GetTempQuestStatus().GetTimelineScore());
			GameNGUIManager.GetHeaderPanel().UpdateBattleTurnInfo();
			GameNGUIManager.GetFooterPanel().ShowPerfectMiniBadge(false);
			GameCommonAnimation.PlayerIdleAnimation("idle");
			GameCommonAnimation.AnnaAnimation("idle");
			GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.LAYOUT, 0);
			Debug.Log(InGameLogUtility.LeaderSkill("#### LeaderSkill:OnRun ####"));
			GetPlayerContainer().GetPlayerController().LeaderSkillOnRun();
			GameNGUIManager.SetPlayerHPDelay(0.1f);
			UpdateGuerrillaEffect(0);
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.LAYOUT);
			return;
		}
		else if (GameCommonStatus.ContinueSequence == GameCommonStatus.GameSequenceState.RESULT)
		{
			// Layout, which normally captures the reward, is skipped on this path, so the reward
			// is taken from the last battle instead.
			rewardParfectMoney = GetTmpQuestStatus().GetLastBattle().perfectGameMoney;
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.RESULT);
			return;
		}

		//　イベントで天候が変わる
		UpdateGuerrillaEffect(2);

		GetBGContainer().InitBgScrollAnim();
		GetBGContainer().StartBgScroll();

		GameCommonAnimation.PlayerAnimation("run", true);
		GameCommonAnimation.AnnaAnimation("run");

		// Serial + 1 > 1 means the second battle or later. Rank movement needs two finished
		// battles, so it starts from the third. At serial 1 only the scores of battle 0 are
		// listed; at serial 2, CheckRankMove compares the rankings after battles 0 and 1.
		if( IsLeague() && GetTmpQuestStatus().GetBattleSerialNo()+1 > 1)
		{
			if (GetTmpQuestStatus().GetBattleSerialNo()+1 > 2)
			{
				GameNGUIManager.Instance.SetLeagueMoveRankData(
					CheckRankMove(DataManager.GetOpenId(),GetTmpQuestStatus().GetBattleSerialNo()-1));
			}

			GameNGUIManager.Instance.SetLeagueScoreList(GetLeagueBattleScoreList(GetTmpQuestStatus().GetBattleSerialNo()-1));

			// CutInLatter waits until the ranking window closes. Taps are given back to the game
			// first.
			GameNGUIManager.Instance.SetLeagueWindowEndAction(() => {
					GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);
					CutInLatter();
				});

			GameNGUIManager.Instance.gameObject.SendMessage("CreateLeagueRankingWindow");
		}else{
			CutInLatter();
		}
	}
	/// <summary>
	/// Starts the pre-battle speech, then the birthday cut-ins (after the tutorial, when they have
	/// not yet played) or the leader skill cut-in. ResetBattleChange runs straight away, not after
	/// those timed chains end.
	/// </summary>
	void CutInLatter()
	{
		///戦闘前のプリンセスの吹き出し
		PrincessFukidashi();

		#region Birthday2

		if (TutorialManager.IsTutorialEnd && !GameCommonStatus.IsBirthdayCutIn)
		{
			currentBirthdayHimeCount = 0;
			birthdayHimeList = new List<HimeWork>();
			birthdayHimeIndexList = new List<int>();

			// Checks party slots 0 through 3, so hime must hold at least four entries.
			for (int i = 0; i <= 3; i++)
			{
				// 誕生日のプリンセス達の検索
				var orgId = GameInGameDataManager.GetTempQuestStatus().hime[i].orgId;
				var himeId = GameInGameDataManager.GetTempQuestStatus().hime[i].himeStatus.id;
				var hime = new HimeWork(orgId, HimeWork.IdType.ORIGINAL);

				// Guest princesses are skipped. A match is recorded as played at once, before its
				// cut-in starts, so it is not queued again.
				if (!hime.IsGuestHime() && hime.BaseInfo.IsBirthDay() && !DataManager.IsPlayedBirthdayHime(himeId))
				{
					birthdayHimeIndexList.Add(i);
					birthdayHimeList.Add(hime);
					DataManager.AddPlayedBirthdayHime(himeId);
				}
			}

			// Starts the chain even when the list is empty; PrincessBirthdayCutIn then goes
			// straight to the leader skill.
			PrincessBirthdayCutIn();
		}
		else
		#endregion
		{
			PrincessSkillCutInStart();
		}

		ResetBattleChange();
	}

	#region Birthday2

	/// <summary>
	/// A self-driving loop. Each call plays one birthday and passes itself as the finish callback,
	/// so the next call moves the queue on. Example with two princesses: call 1 (count 0) hides the
	/// gauges, plays entry 0 and sets count to 1; its callback plays entry 1 and sets count to 2;
	/// the third call sees 2 == 2 and runs the finale.
	/// </summary>
	protected void PrincessBirthdayCutIn()
	{
		// An empty queue hands over to the leader skill without setting IsBirthdayCutIn.
		if (birthdayHimeList.Count == 0)
		{
			PrincessSkillCutInStart();
			return;
		}
		
		// 誕生日お祝いが終わったときの処理
		if (currentBirthdayHimeCount == birthdayHimeList.Count)
		{
			// Finale timing: the collider turns back on at 0.1 s, the skill-only effect starts at
			// 1.0 s, the burst effect and sound play at 1.3 s, and the leader skill plus the
			// played flag follow at 3.5 s.
			Delayed.Execute(() => { GameInGameDataManager.PlayerColliderOn(); }, 0.1f);
			GameNGUIManager.GetFooterPanel().ShowExUp();
			GameNGUIManager.ShowLimitTimeGauge();
			
			Delayed.Execute(() => 
			{
				GameNGUIManager.GetPrincessContainer().OnSkillOnlyEffect(birthdayHimeIndexList);
			}, 1.0f);

			Delayed.Execute(() =>
			{
				GameObject playerObject = GameCommonReference.PlayerTransform.gameObject;
				GameObject explosionEffect
					= InGameUtility.InstantiateAddChild(playerObject, 
						Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxCommonPath + "FxPlus_Birthday") as GameObject);
				Vector3 pos = explosionEffect.transform.localPosition;
				// The burst sits at a fixed local offset on the player (y 0.7, z 0.35) and is
				// destroyed 2 seconds after it is created.
				pos.y = 0.7f;
				pos.z = 0.35f;
				explosionEffect.transform.localPosition = pos;
				SoundManager.PlaySE("Game", "skill_plus", 13, false);
				UnityEngine.Object.Destroy(explosionEffect, 2.0f);
			}, 1.3f);

			Delayed.Execute(() => 
			{ 
				PrincessSkillCutInStart();
				GameCommonStatus.IsBirthdayCutIn = true;
			}, 3.5f);

			return;
		}
		
		// 誕生日お祝い分岐前の処理
		if (currentBirthdayHimeCount == 0)
		{
			// Only the first call hides the collider, the Ex gauge and the time gauge; the finale
			// branch shows them again.
			GameInGameDataManager.PlayerColliderOff();
			GameNGUIManager.GetFooterPanel().HideExDown();
			GameNGUIManager.HideLimitTimeGauge();
		}
		
		var birthDayHime = birthdayHimeList[currentBirthdayHimeCount];
		var birthdayPrefab = Resources.Load("Game/Prefabs/Princess/PrincessBirthday") as GameObject;
		var princess = InGameUtility.InstantiateAddChild(GameNGUIManager.GetFooterPanel().gameObject, birthdayPrefab);
				
		princess.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);				
		princess.GetComponent<GamePrincessBirthday>().PlayBirthday(birthDayHime, PrincessBirthdayCutIn);
		
		// The count moves on after PlayBirthday starts, so the finish callback must run later, not
		// inside PlayBirthday, or it would replay the same entry.
		currentBirthdayHimeCount++;
	}

	#endregion

	/// <summary>
	/// プリンセスのスキルCut-inスタートの分岐・チェック
	/// </summary>
	protected void PrincessSkillCutInStart()
	{
		/// Leaderスキル
		if (!GameCommonStatus.IsLeaderSkillCutIn && !GameCommonStatus.IsHimeSkillDisable)
		{
			// The leader cut-in plays only while IsLeaderSkillCutIn is false (it is set here after
			// playing and by NextBattleContents) and princess skills are enabled. Otherwise the
			// flow moves straight to LAYOUT.
			PrincessLeaderSkillEffect(
				() => {
					GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.LAYOUT);
					GameCommonStatus.IsLeaderSkillCutIn = true;
				});
		}
		else
		{
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.LAYOUT);
		}
	}

	/// <summary>
	/// 布陣から戦闘に入る前にリーダスキル、プリンセススキルに関する状態をクリアする
	/// </summary>
	protected virtual void ResetBattleChange()
	{
		// Virtual so subclasses can clear more turn-increase state. It runs right after the
		// cut-ins start, not when they end.
		GetTmpQuestStatus().SetEnemyAddTurnLSFlag(false);		// ターンの増加が何によってきたかクリア
		GetTmpQuestStatus().SetEnemyAddTurnFSFlag(false);		// ターンの増加が何によってきたかクリア
	}

	// レイアウト
	public override void Layout()
	{
		// Captures the reward for this battle, then either jumps to NEXT_BATTLE when resuming
		// there, or sets the starting grade and spawns the battle objects. A continue restores the
		// saved grade; otherwise the grade starts at PERFECT, and PlayerSlash may later lower it
		// to GREAT.
		Debug.Log(InGameLogUtility.GameSequence("2. Layout"));

		GameNGUIManager.CoordinateImages();

		rewardParfectMoney = GetTmpQuestStatus().GetNowBattle().perfectGameMoney;

		if (GameCommonStatus.ContinueSequence == GameCommonStatus.GameSequenceState.NEXT_BATTLE)
		{
			Debug.Log("Layout!!!! NEXT_BATTLE");
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.NEXT_BATTLE);
			return;
		}

		if (GameCommonStatus.IsContinue)
		{
			GameCommonStatus.SetBattleResultState(GetTmpQuestStatus().awardState);
		}
		else
		{
			GameCommonStatus.SetBattleResultState(GameCommonStatus.GameBattleResultState.PERFECT);
		}

		GetBattleObjectContainer().GenerateBattleObjects(GameCommonReference.PrefabRootPath + GameCommonReference.BattleObjectPath);

		// Empty in this class. The subclass hook decides what follows the layout.
		SeparateLayout();
	}

	protected virtual void SeparateLayout()
	{

	}

	// プレイヤーターン
	public override void PlayerTurn()
	{
		Debug.Log(InGameLogUtility.GameSequence("3. PlayerTurn LocalThrowCount = " + GameCommonStatus.LocalThrowCount));
		
		// League turns reset the turn flags and record the current turn number before anything
		// else.
		if( IsLeague() && DataManager.GetTurnStatus() != null){	InitTurnStatus();	}
		
		// FooterPanelのPerfectバッジを非表示にする
		GameNGUIManager.GetFooterPanel().ShowPerfectMiniBadge(false);

		GameCommonAnimation.PlayerPTBarrier();

		GameCommonReference.PlayerTransform.SendMessage("ResetTextureScale");

		// Read once so that both the camera callback and the switch below use the value from the
		// start of the turn.
		bool bossBreak = GameCommonStatus.IsBreakInto;

		GetPlayerContainer().GetPlayerController().SkillOnDamaged();
		GetCameraContainer().SetEaseType(Holoville.HOTween.EaseType.EaseOutQuart);
		// The camera moves to the player view over default_move_delay. The HUD setup inside the
		// callback runs only after the camera arrives.
		GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, default_move_delay, 0, delegate
		{
				// FooterPanelのPerfectバッジを非表示にする
				GameNGUIManager.GetFooterPanel().ShowPerfectMiniBadge(false);

				GetBattleObjectController().EnemyAdjustMeter();
				GameCommonAnimation.AnnaAnimation("idle");
				// Outside a boss break-in, the collider turns on 0.5 s after the camera arrives,
				// except during a counterattack.
				if (!bossBreak)
				{
					Delayed.Execute(delegate
					{
						if (GameCommonStatus.IsPlayerCounterAttack)
						{
							// 反撃状態であったら
							// ここではColliderを切らない(Player側で行う)
							return;
						}

						GameInGameDataManager.PlayerColliderOn();
					}, 0.5f);
				}

			// League messages use a fixed order: build this turn's list, scroll the previous one,
			// then send the new one, which becomes the previous list for the next turn.
			if( IsLeague() ){
				CreateLeagueMessageData();
				StartLeagueMessageScroll(()=>{ SendLeagueMessageData();	});
			}

			GameNGUIManager.GetHeaderPanel().GetBattleStateInfo().ShowRankingItem();

			Debug.Log(InGameLogUtility.Log("#### LimitTimeGaugeExtend ####"));
			// The time gauge is reset and extended on every player turn.
			GameNGUIManager.LimitTimeInit();
			GameNGUIManager.LimitTimeInit();
			GameNGUIManager.LimitTimeGaugeExtend();

			//フリナン覚醒時に範囲内に入ったらクリティカル
			GameCommonReference.QuestUnitManager.BgContainer.ShowCircle();
			GameCommonAnimation.PlayerIdleAnimation("idle");
			GetBattleObjectController().ResetKnockOutCountDic();

			// 待機状態へ
			Delayed.Execute(delegate
				{
					GetPlayerContainer().GetPlayerController().LeaderSkillOnRunWait();
					GetPlayerContainer().GetPlayerController().SkillOnRunWait();

				}, delay_ratio * 0.33f);
			return;
		});

		// These run at once, while the camera is still moving.
		GetBattleObjectController().ResetHitFlag();
		GetPlayerContainer().GetPlayerController().SetPlayer();

		GameCommonStatus.SetIsPlayerSlash(false);

		if (!bossBreak)
		{
			GameNGUIManager.PrincessContainerOffCover(true);
		}

		// Branches on how the previous turn attacked. Slash and all hits keep the default-size
		// princess frame; skill, ability, normal and any other pattern use the moving frame and
		// spend gauge. Every branch resets the pattern to NONE.
		switch (GameCommonStatus.AttackPattern)
		{
			case GameCommonStatus.GameAttackPattern.SLASH_HIT:
			case GameCommonStatus.GameAttackPattern.ALL_HIT:
                // 通常・斬撃ターン
				GameNGUIManager.PrincessContainerDefaultSizeActiveFrame();
				GameNGUIManager.GetPrincessSkillEffect().gameObject.SetActive(false);

				GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.NONE);
				
				// Boss break-in. Taps are blocked while BreakIntoBoss plays. Afterwards the
				// sequence set is re-filtered for the battle type and the flow returns to LAYOUT
				// with taps enabled again.
				if (bossBreak)
				{
					GameNGUIManager.GetPrincessContainer().SetTapEnable(false);

					//多重タッチによる多重Break防止
					GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.NONE);

					GetPlayerContainer().GetPlayerController().GetPlayerAttackSequence().BreakIntoBoss(() => {
						default_duration = 0.1f;
						
						GameDefine.BattleType battleType = GameInGameDataManager.GetBattleType();
						GameCommonStatus.FilteringSequence(battleType);
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.LAYOUT);

						GameNGUIManager.GetPrincessContainer().SetTapEnable(true);

					},true);
				}
				else
				{
					// Without a break-in, the collider also turns on 0.1 s from now, separate from
					// the 0.5 s timer in the camera callback.
					Delayed.Execute(delegate
					{
						GameInGameDataManager.PlayerColliderOn();
					}, 0.1f);
				}

				break;
			case GameCommonStatus.GameAttackPattern.SKILL_HIT:
			case GameCommonStatus.GameAttackPattern.ABILITY_HIT:
			case GameCommonStatus.GameAttackPattern.NORMAL_HIT:
			default:
				// スキルターン
				Debug.Log(InGameLogUtility.Log("================ Update Princess Turn ================"));
				GameNGUIManager.PrincessContainerMoveActiveFrame();

				// 0ならPlayerが初期も初期の状態で撃った(迂加もありえるね
				GaugeUpdate();

				// レンジ色変更
				GetBGContainer().ChangeRangeColor();
				GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.NONE);

				if (bossBreak)
				{
					GameNGUIManager.GetPrincessContainer().SetTapEnable(false);

					GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.NONE);
					// Same break-in handling as the slash branch, but the background scroll is
					// also stopped.
					GetPlayerContainer().GetPlayerController().GetPlayerAttackSequence().BreakIntoBoss(() => {
					default_duration = 0.1f;

					GameDefine.BattleType battleType = GameInGameDataManager.GetBattleType();
					GameCommonStatus.FilteringSequence(battleType);
					
					GetBGContainer().StopBgScroll();
					GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.LAYOUT);

					GameNGUIManager.GetPrincessContainer().SetTapEnable(true);

					},true);
				}
				
				break;
		}
	}

	/// <summary>
	/// Takes SubPrincessGaugePoint off every princess gauge and saves, but only once
	/// LocalThrowCount is above 0; on the first turn, with no throw yet, nothing changes.
	/// </summary>
	protected virtual void GaugeUpdate()
	{
		if (GameCommonStatus.LocalThrowCount > 0)
		{
			GameNGUIManager.PrincessGaugeUpdateAll(GameInGameDataManager.GetInGameDataRatio().SubPrincessGaugePoint);
			// ゲージ消費のデータを保存
			DataManager.QuestGenericSave();
		}
	}

	// プレイヤー攻撃
	public override void PlayerSlash()
	{
		// Resets the combo counter and hides the range. The turn counts only in NORMAL slash mode,
		// and the throw count advances on every slash.
		Debug.Log(InGameLogUtility.GameSequence("4. PlayerSlash /STR: " + GameInGameDataManager.GetPlayerSTR() + " /Combo: " + GetInGamePlayerData().GetComboCount()));

		GameInGameDataManager.ResetComboNum();
		GetBGContainer().HideRange();

		if (GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.NORMAL)
		{
			GetTmpQuestStatus().PlayerTurnCount();
		}

		GameCommonStatus.SetLocalThrowCount();
		
		// 2ターン目で撃破はGreat確定
		if (GetTmpQuestStatus().turnNo == 2 && GameCommonStatus.BattleResultState == GameCommonStatus.GameBattleResultState.PERFECT)
		{
			GameCommonStatus.SetBattleResultState(GameCommonStatus.GameBattleResultState.GREAT);
		}

		// FooterPanelのPerfectバッジを非表示にする
		GameNGUIManager.GetFooterPanel().HidePerfectMiniBadge();
		GameCommonAnimation.ClosePlayerPTBarrier();
	}

	// 敵の攻撃
	public override void EnemyTurn()
	{
		// EnemyTurnExecute returns how long the enemy attacks take. A value of 0 means no attack,
		// so the flow returns to the player.
		Debug.Log(InGameLogUtility.GameSequence("4. EnemyTurn"));
		GetBattleObjectController().EnemyTurnCheck();

		GameCommonAnimation.PlayerPTBarrier();
		float attackDelay = GetBattleObjectController().EnemyTurnExecute();

		// Example with attackDelay 1.0: the HP bar updates 2.2 s from now, and the hook runs 0.3 +
		// 1.0 + 0.6 = 1.9 s after the camera arrives.
		const float ATTACK_DELAY_ADD = 1.2f;

		if (attackDelay == 0) // ダメージ0なら敵の攻撃へ行かない
		{
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
		}
		else
		{
			GameCommonStatus.SetPlayerActionState(GameCommonStatus.GamePlayerActionState.DAMAGE);
			GameNGUIManager.SetPlayerHPDelay(attackDelay + ATTACK_DELAY_ADD);
			GetCameraContainer().SetEaseType(Holoville.HOTween.EaseType.EaseOutQuart);
			GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.ENEMY_TURN, default_move_delay, 0, () => {
				// 次の処理のDelay時間
				float nextDelay = default_move_delay + attackDelay + (ATTACK_DELAY_ADD * 0.5f);

				Delayed.Execute(() => {
					// A game over reached during the attack stops the enemy turn from moving on.
					if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
					{
						return;
					}

					SeparateEnemyTurn();
				}, nextDelay);

			});
		}
	}

	/// <summary>
	/// Empty in this class; the subclass hook picks the next state after an enemy turn.
	/// </summary>
	protected virtual void SeparateEnemyTurn()
	{

	}

	// パラメータチェック
	public override void ParameterCheck()
	{
		// Settles the result of a throw. The early branch handles a hit that left EnemyZeroCheck
		// false. The full path runs escape and shot checks, stores the combo count, calls the
		// subclass hook and clears TotalDamage.
		Debug.Log(InGameLogUtility.GameSequence("5. Common ParameterCheck " + GameCommonStatus.ModeState + " /IsEnemyEscape: " + GameCommonStatus.IsEnemyEscape + " /GameCommonStatus.AttackPattern: " + GameCommonStatus.AttackPattern.ToString() + " /IsContinue " + GameCommonStatus.IsContinue));
		
		// League battles record the turn history, except on turn 0.
		if( IsLeague() && DataManager.GetTurnStatus() != null ){	SetTurnStatus();	}
		
		GameCommonStatus.IsPlayerSlashAfter = false; // スキルを使った

		// Allスキルの直撃後にスキルを使用し、やっつけちゃった場合
		if (GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.ALL_HIT
				|| GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.SKILL_HIT
				|| GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.SLASH_HIT
				|| GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.ABILITY_HIT
			)
		{
			// Normal mode goes back to PLAYER_TURN and boss modes defer to the hook. The escape,
			// combo and shot bookkeeping below is skipped on this path.
			if (!GetBattleObjectController().EnemyZeroCheck())
			{
				GetPlayerContainer().GetPlayerController().SkillOnResult();

				switch (GameCommonStatus.ModeState)
				{
					case GameCommonStatus.GameModeState.NORMAL:
					default:
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
						break;

					case GameCommonStatus.GameModeState.BOSS:
					case GameCommonStatus.GameModeState.RARE_BOSS:
						SeparateParameterCheck();
						break;
				}

				// ダメージ計算した数値の保管場所をクリアする
				GameInGameDataManager.GetInGameDataRatio().TotalDamage = 0;
				return;
			}
		}


		// The escape check, princess update and shot result run only while no enemy has escaped.
		if (!GameCommonStatus.IsEnemyEscape)
		{
			GetBattleObjectController().EnemyEscapeCheck();
			
			GameNGUIManager.PrincessContainerUpdate();
			
			GetPlayerContainer().GetPlayerController().SkillOnResult();
			GameCommonReference.BattleObjectController.ShotResult();
		}
		else
		{
			Debug.LogWarning("GameCommonStatus.IsEnemyEscape: " + GameCommonStatus.IsEnemyEscape);
		}
		
		// API用コンボ回数ストック
		DataManager.GetQuestStatus().SetComboCt(GameInGameDataManager.GetPlayerData().GetComboCount());
		GameInGameDataManager.ResetComboNum();
		GameNGUIManager.StartComboAnimation(-1);

		SeparateParameterCheck();

		GameNGUIManager.EndComboAnimation();

		// ダメージ計算した数値の保管場所をクリアする
		GameInGameDataManager.GetInGameDataRatio().TotalDamage = 0;
	}

	/// <summary>
	/// Empty in this class. It is called from both exits of ParameterCheck.
	/// </summary>
	protected virtual void SeparateParameterCheck()
	{

	}

	// 次の戦闘へ
	public override void NextBattle()
	{
		Debug.Log(InGameLogUtility.UpdateValue("6. NextBattle"));
		// League battles start each battle with an empty turn history.
		if(IsLeague()){ GetTmpQuestStatus().ResetTurnHistory(); }

		GameInGameDataManager.PlayerColliderOff();
		GameCommonAnimation.ClosePlayerPTBarrier();

		// The grade picks the celebration. PERFECT and GREAT update their counters and show the
		// reward motion with the matching tower items, while GOOD only plays its motion. Each of
		// these three ends in NextBattleContents; any other grade has no case here.
		switch (GetTmpQuestStatus().GetAwardState())
		{
			case GameCommonStatus.GameBattleResultState.PERFECT:
				GetTmpQuestStatus().AddPerfectCount();
				GetTmpQuestStatus().AddPerfectComboCount();
				Debug.Log(InGameLogUtility.Log("||| Perfect ||| " + GetTmpQuestStatus().GetPerfectCount()));
				GameCommonAnimation.PlayerAnimation("appeal", true);
				GameNGUIManager.CallPerfectMotion(() =>
				{
							GameNGUIManager.CallRewardMotion(rewardParfectMoney, PerfectTowerItemNum,
								() =>
								{
									NextBattleContents();
								}
							);
				}
				);
				break;

			case GameCommonStatus.GameBattleResultState.GREAT:
				GetTmpQuestStatus().AddGreatCount();
				GetTmpQuestStatus().ResetPerfectComboCount();
				GameNGUIManager.HidePerfectMiniBadge();
				Debug.Log(InGameLogUtility.Log("||| Great ||| " + GetTmpQuestStatus().GetGreatCount()));
				GameCommonAnimation.PlayerAnimation("appeal2", true);
				GameNGUIManager.CallGreatMotion(() =>
				{
							GameNGUIManager.CallRewardMotion(rewardParfectMoney, GreatTowerItemNum,
								() =>
								{
									NextBattleContents();
								}
							);
				}
				);
				break;

			case GameCommonStatus.GameBattleResultState.GOOD:
				GetTmpQuestStatus().ResetPerfectComboCount();
				GameNGUIManager.HidePerfectMiniBadge();

				// 逃走した場合は、逃走ポーズの途中で終わることがあるのでその後のアピールをキャンセル
				if (GameCommonStatus.IsEnemyEscape)
				{
					GameCommonStatus.IsEnemyEscape = false;
				}
				else
				{
					GameCommonAnimation.PlayerAnimation("appeal2", true);
				}

				GameNGUIManager.CallGoodMotion(() =>
				{
						NextBattleContents();
				}
				);
				break;
		}

		GameCommonAnimation.AnnaAnimation("clear1");
	}

	/// <summary>
	/// A finished continue is cleared here, so the next CutIn and Layout take their normal paths.
	/// The birthday and leader flags are set so those cut-ins do not replay. A rare boss appearance
	/// overrides the battle type before the flow returns to CUT_IN.
	/// </summary>
	protected virtual void NextBattleContents()
	{
		GameNGUIManager.PrincessContainerSmallActiveFrame();
		if (GameCommonStatus.IsContinue)
		{
			GameCommonStatus.IsContinue = false;
			GameCommonStatus.ContinueSequence = GameCommonStatus.GameSequenceState.INITIALIZE;
		}

		GetBGContainer().HideBossFx();
		GameCommonStatus.IsBirthdayCutIn = true;
		GameCommonStatus.IsLeaderSkillCutIn = true;

		GetBGContainer().HideRange();

		if (GameCommonStatus.IsAppearRareBoss)
		{
			Debug.Log(InGameLogUtility.Impotant("Guerrilla BOSS!!"));
			GameCommonStatus.FilteringSequence(GameDefine.BattleType.RARE_BOSS);
		}
		else
		{
			GameDefine.BattleType battleType = GameInGameDataManager.GetBattleType();
			GameCommonStatus.FilteringSequence(battleType);
		}

		GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.CUT_IN);
	}

	// リザルト
	public override void Result()
	{
		// Plays the clear grade, reward and clear motion, then calls ResultContents after
		// default_move_delay. Repeated calls return early while a request is open.
		Debug.Log(InGameLogUtility.GameSequence("7. Result " + _isRequesting));

		if (_isRequesting)
		{
			return;
		}
		_isRequesting = true;

		GameCommonAnimation.ClosePlayerPTBarrier();
		GameCommonStatus.ResetSkillFlag();
		GameInGameDataManager.GetInGameDataRatio().ResetRatio();
		// After 2 s, the weather eases back to NONE over 3 s.
		Delayed.Execute(() => { GetBGContainer().PlayWeatherEffect(GameDefine.EncountEffectLevel.NONE, 3.0f); }, 2.0f);
		GetBGContainer().HideRange();

		// The sound delay is 0.5 + 0.5 = 1.0 s. DelayPlaySE fades the BGM over that same second
		// and then starts the clear sound.
		const float FADE_OUT_BGM_TIME = 0.5f;
		float		delaySePlayTime = FADE_OUT_BGM_TIME;

		SoundManager.LoadSEGroup("GameClear");

		// PERFECT and GREAT add the reward money once the reward motion ends. GOOD and any other
		// grade skip the reward. The clear motion is told whether this is a boss or rare-boss
		// fight.
		switch (GetTmpQuestStatus().GetAwardState())
		{
			case GameCommonStatus.GameBattleResultState.PERFECT:
				GameNGUIManager.GetFooterPanel().ShowPerfectMiniBadge(true);
				GameCommonAnimation.PlayerAnimation("appeal", true);
				GetTmpQuestStatus().AddPerfectCount();
				GetTmpQuestStatus().AddPerfectComboCount();
				GameNGUIManager.CallPerfectMotion(() =>
				{
					GameNGUIManager.CallRewardMotion(rewardParfectMoney, PerfectTowerItemNum,
							() =>
							{
								GameNGUIManager.AddMoneyCounter(rewardParfectMoney);

								DelayPlaySE("GameClear", "quest_clear", FADE_OUT_BGM_TIME + delaySePlayTime);

								GameNGUIManager.CallClearMotion(
									GameCommonStatus.ModeState == GameCommonStatus.GameModeState.BOSS ||
										GameCommonStatus.ModeState == GameCommonStatus.GameModeState.RARE_BOSS,
									() =>
										Delayed.Execute(() => { ResultContents(GameDefine.QuestResult.GAME_CLEAR, GameCommonStatus.GameStageClearState.CLEAR); }, default_move_delay), false);
							}
					);
				});
				break;

			case GameCommonStatus.GameBattleResultState.GREAT:
				GameCommonAnimation.PlayerAnimation("appeal2", true);
				GetTmpQuestStatus().AddGreatCount();
				GetTmpQuestStatus().ResetPerfectComboCount();
				GameNGUIManager.CallGreatMotion(() =>
				{
					GameNGUIManager.CallRewardMotion(rewardParfectMoney, GreatTowerItemNum,
							() =>
							{
								GameNGUIManager.AddMoneyCounter(rewardParfectMoney);

								DelayPlaySE("GameClear", "quest_clear", FADE_OUT_BGM_TIME + delaySePlayTime);

								GameNGUIManager.CallClearMotion(
									GameCommonStatus.ModeState == GameCommonStatus.GameModeState.BOSS ||
										GameCommonStatus.ModeState == GameCommonStatus.GameModeState.RARE_BOSS,
									() =>
									{
										Delayed.Execute(() => { ResultContents(GameDefine.QuestResult.GAME_CLEAR, GameCommonStatus.GameStageClearState.CLEAR); }, default_move_delay);
									}, false);
							}
					);

				}
				);
				break;

			case GameCommonStatus.GameBattleResultState.GOOD:
			default:
				GetTmpQuestStatus().ResetPerfectComboCount();
				GameCommonAnimation.PlayerAnimation("appeal2", true);
				GameNGUIManager.CallGoodMotion(() =>
				{
					DelayPlaySE("GameClear", "quest_clear", FADE_OUT_BGM_TIME + delaySePlayTime);

					GameNGUIManager.CallClearMotion(
						GameCommonStatus.ModeState == GameCommonStatus.GameModeState.BOSS ||
							GameCommonStatus.ModeState == GameCommonStatus.GameModeState.RARE_BOSS,
						() =>
							Delayed.Execute(() => { ResultContents(GameDefine.QuestResult.GAME_CLEAR, GameCommonStatus.GameStageClearState.CLEAR); }, default_move_delay), false);
				}
				);
				break;
		}

		Debug.Log(InGameLogUtility.Result("1.PerfectCount: " + GetTmpQuestStatus().GetPerfectCount()));
		Debug.Log(InGameLogUtility.Result("2.GreatCount: " + GetTmpQuestStatus().GetGreatCount()));
		Debug.Log(InGameLogUtility.Result("3.AttackTurn: " + GetTmpQuestStatus().GetAttackTurn()));
		Debug.Log(InGameLogUtility.Result("4.MaxComboCount: " + GetTmpQuestStatus().GetMaxComboCount()));
	}

	/// <summary>
	/// With a novel script, the leader is taken from party slot 0, the pending novel is cleared
	/// when it ends, and the scene changes to Novel. Without one, the scene changes to the main
	/// menu and the game sounds are unloaded.
	/// </summary>
	void ChangeQuest(string novel)
	{
		if (!string.IsNullOrEmpty(novel))
		{
			NovelSystem.MainSystem.SetNovelScript(novel);
			NovelSystem.MainSystem.SetLeaderID(DataManager.GetUserStatus().GetPartyHime(0).GetId());
			NovelSystem.MainSystem.OnEnd(() =>
			{
				DataManager.RemoveEndNovel();
				NovelSystem.MainSystem.SetEndNovelFlag();
			});
			GameManager.ChangeScene(GameManager.Scenes.Novel);
		}
		else
		{
			GameManager.ChangeScene(GameManager.Scenes.MainMenu, () =>
			{
				ScreenManager.HideLoading();
				SoundManager.UnLoadAllBGMFile();

				SoundManager.UnLoadSEGroup("Game", "GameClear", "GameOver");

				ScreenManager.TipsNextEnable = true;
			});
		}
	}

	void NovelCheck()
	{
		if (DataManager.Instance.IsEndNovel())
		{
			// QuestNovelTextCheck receives ChangeQuest as its callback, so it decides what text
			// ChangeQuest gets.
			DataManager.Instance.QuestNovelTextCheck(DataManager.GetEndNovel(), ChangeQuest);
		}
		else
		{
			ChangeQuest(null);
		}
	}
	
	/// <summary>
	/// Sends QuestEnd once. NovelCheck is the close action of the tips screen; when ShowTips
	/// returns false, NovelCheck runs on QuestEnd success instead. On failure both request guards
	/// are cleared, so Result can run again.
	/// </summary>
	public override void ResultContents(GameDefine.QuestResult resultState, GameCommonStatus.GameStageClearState clearState)
	{
		if (_isResultRequest) { return; }
		_isResultRequest = true;

		SoundManager.StopBGMFadeOut(3.0f);
		
		GameCommonStatus.SetStageClearState(clearState);
		var tipsResult = ScreenManager.ShowTips(GameDefine.TipsType.QUEST_AFTER, NovelCheck);

		UchihimeGameService.Instance.QuestEnd(resultState, () =>
		{
			if (!tipsResult) NovelCheck();

			ScreenManager.TipsNextEnable = true;

			Debug.LogWarning("GameClear onSuccess!! - DataManager.EndQuest   resultState: " + resultState.ToString() + "  gameClear: " + clearState.ToString());
		},
		(errorInfo) =>
		{
			Debug.LogWarning("GameClear onFail!! - DataManager.EndQuest");
			ScreenManager.TipsNextEnable = true;
			ScreenManager.HideTips();
			_isRequesting = false;
			_isResultRequest = false;
		});
	}

	// ゲームオーバー
	public override void GameOver()
	{
		Debug.Log("<color=yellow>99. GameOver  " + GameCommonStatus.StageClearState + "</color>");

		GameCommonAnimation.ClosePlayerPTBarrier();

		GetBattleObjectController().ResetAttackPlayerFlags();

		GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.GAME_OVER);
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);

		// When the loss came during the player's own slash, the camera returns to the player and
		// friction slows the player.
		if (GameCommonStatus.IsPlayerSlashAfter)
		{
			// カメラをプレイヤーの位置に戻す
			GetCameraContainer().SetEaseType(Holoville.HOTween.EaseType.EaseOutQuart);
			GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, 1.0f, 1.5f);

			GetPlayerContainer().GetPlayerController().PlayerFriction(10);		// 摩擦
		}

		GameNGUIManager.SetPlayerHPDelay(0);

		// PlayerAnimation returns the clip length, which is used as the wait before the next step.
		float loseDealy = GameCommonAnimation.PlayerAnimation("lose", true);
		GameCommonAnimation.AnnaAnimation("run");

		const float RES_DELAY = 1.0f;
		
		// IsHoldOnIfHp is checked first and used up before the hold-on count. Either one revives
		// the player through RetryExec after the lose animation plus 1 s.
		if (GetInGamePlayerData().IsHoldOnIfHp)
		{
			Delayed.Execute(RetryExec, loseDealy + RES_DELAY);
			GetInGamePlayerData().ResetIsHoldOnIfHp();
		}
		else if (GetInGamePlayerData().GetHoldOnCount() > 0)
		{
			Delayed.Execute(RetryExec, loseDealy + RES_DELAY);
			GetInGamePlayerData().SubHoldOnCount(1);
		}
		else
		{
			SoundManager.LoadSEGroup("GameOver");
			DelayPlaySE("GameOver", "quest_gameover", loseDealy);

			// ゲームオーバー窓出現時間
			var windowDelay = 1.5f;
			// ゲームオーバーモーションが終わったあとの処理
			Delayed.Execute(
				() =>
					GameNGUIManager.CallGameOverMotion(
						() =>
						{
							// && binds before ||, so a league battle alone skips the continue
							// window, as does a boss whose place status disables continues.
							if (IsLeague() || GetBattleObjectController().BossObject != null && GetBattleObjectController().BossObject.GetTempBattlePlaceStatus().isDisableContinue)
							{
								// continueが使えない状況
								ResultContents(GameDefine.QuestResult.GAME_OVER, GameCommonStatus.GameStageClearState.GAME_OVER);
							}
							else
							{
								// Otherwise the continue prompt opens 1.5 s after the game-over
								// motion.
								Delayed.Execute(PrincessLoseFukidashi, windowDelay);
							}
						}
						),
						loseDealy);
		}
	}

	void RetryExec()
	{
		Debug.Log(InGameLogUtility.UpdateValue("RetryExec"));
		// Revives with 1 HP and saves the state both to quest data and in game.
		GetTmpQuestStatus().SetPlayerHP(1);
		DataManager.QuestGenericSave();
		GameInGameDataManager.InGameSave();

		Vector3 pos = GetPlayerContainer().GetGamePlayer().transform.position;
		// The effect plays at y 2.5 and 1 unit toward the camera from the player's position.
		pos.y = 2.5f;
		pos.z += -1.0f;

		SoundManager.PlaySE("Game", "skill_plus", false);
		GameCommonAnimation.GetEffectPool(
			"FxPlus_Skill", 
			GameCommonReference.FxCommonPath, 
			GetPlayerContainer().GetGamePlayer().gameObject
		).PlayEffect(pos);

		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);

		// When EnemyZeroCheck is true, units are removed and the flow goes to RESULT on the last
		// field or to NEXT_BATTLE otherwise, with a reward of 0 and grade NONE. When it is false,
		// the battle resumes at PLAYER_TURN.
		if (GameCommonReference.QuestUnitManager.BattleObjectController.EnemyZeroCheck())
		{
			GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.NONE);

			GameCommonReference.QuestUnitManager.AllDestroy();

			if (GameInGameDataManager.IsLastField())
			{
				GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.RESULT);
			}
			else
			{
				GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.NEXT_BATTLE);
			}

			DataManager.QuestSetRewardNextBattle(0, GameCommonStatus.GameBattleResultState.NONE);
		}
		else
		{
			// ステータス更新
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);

			// セリフダメージなので、大丈夫だとは思うが遅らせる
			Delayed.Execute(() =>
			{
					float appealDelay = GameCommonAnimation.PlayerAnimation("appeal", true);
					// Started by name so the StopCoroutine call inside it can find it by the same
					// name.
					StartCoroutine("_DelayClearState", appealDelay);
			}, 0.3f);
		}
	}

	/// <summary>
	/// Waits for the appeal animation before leaving the GAME_OVER state and refreshing the HP
	/// display.
	/// </summary>
	IEnumerator _DelayClearState(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.NONE);

		GetInGamePlayerData().RefreshHP(false);
		StopCoroutine("_DelayClearState");
	}

	protected bool SequenceBranch()
	{
		// Resumes a battle after a continue. The objects are shown at once, and 0.3 s later either
		// game over or a state derived from ContinueSequence is chosen.
		Debug.Log(InGameLogUtility.GameSequence("SequenceCommon -> SequenceBranch: " + GameCommonStatus.ContinueSequence));
		bool isDie = false;

		GetBattleObjectController().ObjectDisplay();
		Delayed.Execute(() =>
		{
			// A player at 0 HP or below goes straight to GAME_OVER.
			if (GameInGameDataManager.GetPlayerData().GetPlayerHp() <= 0)
			{
				isDie = true;

				GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.GAME_OVER);
				GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.GAME_OVER);
				return;
			}

			// やっつけ処理
			GameNGUIManager.GetPrincessContainer().ContinuePrincessSkill();

			// When the boss passive skill returns 1 or more, no state is set here.
			var num = 0;
			// Itemパッシブスキル
			if (GetBattleObjectController().BossObject != null)
			{
				num = GetBattleObjectController().BossObject.PassiveSkill(true);
			}
			
			if (num < 1)
			{
				// States before a throw resume at PLAYER_TURN and states inside a throw resume at
				// PARAMETER_CHECK. NEXT_BATTLE and RESULT resume as they are; any other state has
				// no case.
				switch (GameCommonStatus.ContinueSequence)
				{
					case GameCommonStatus.GameSequenceState.INITIALIZE:
					case GameCommonStatus.GameSequenceState.CUT_IN:
					case GameCommonStatus.GameSequenceState.LAYOUT:
					case GameCommonStatus.GameSequenceState.PLAYER_TURN:
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
						break;

					case GameCommonStatus.GameSequenceState.PLAYER_SLASH:
					case GameCommonStatus.GameSequenceState.PARAMETER_CHECK:
					case GameCommonStatus.GameSequenceState.ENEMY_TURN:
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK);
						break;

					case GameCommonStatus.GameSequenceState.NEXT_BATTLE:
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.NEXT_BATTLE);
						break;

					case GameCommonStatus.GameSequenceState.RESULT:
						// やっつけ処理で、こちらのリクエストが走らないので、ここでリクエストフラグをクリアする
						_isRequesting = false;
						GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.RESULT);
						break;
				}
			}
		}, 0.3f);

		return isDie;
	}

	/// <summary>
	/// sameBgmの停止指定はfalse固定
	/// </summary>
	/// <param name="soundName"></param>
	/// <param name="delay"></param>
	protected void DelayPlaySE(string soundName, float delay)
	{
		// The BGM fade and the sound start share one delay, so the sound begins as the fade ends.
		// The first two overloads use the "Game" group; the third takes a group name.
		SoundManager.StopBGMFadeOut(delay);

		Delayed.Execute(() => { SoundManager.PlaySE("Game", soundName, false); }, delay);
	}

	protected void DelayPlaySE(string soundName, float delay, int layerNum)
	{
		SoundManager.StopBGMFadeOut(delay);

		Delayed.Execute(() => { SoundManager.PlaySE("Game", soundName, layerNum, false); }, delay);
	}

	protected void DelayPlaySE(string groupName, string soundName, float delay)
	{
		SoundManager.StopBGMFadeOut(delay);

		Delayed.Execute(() => { SoundManager.PlaySE(groupName, soundName, false); }, delay);
	}

	/// <summary>
	/// 布陣の際のプリンセスが吹き出す
	/// </summary>
	protected void PrincessFukidashi()
	{
		// Runs only from the second battle on, and never in boss, mid-boss or rare-boss mode.
		if (GetTmpQuestStatus().GetBattleSerialNo() + 1 > 1
			&& GameCommonStatus.ModeState != GameCommonStatus.GameModeState.BOSS
			&& GameCommonStatus.ModeState != GameCommonStatus.GameModeState.MID_BOSS
			&& GameCommonStatus.ModeState != GameCommonStatus.GameModeState.RARE_BOSS)
		{
			GameNGUIManager.GetFooterPanel().HidePerfectMiniBadge();
			GameCommonAnimation.ClosePlayerPTBarrier();
			GameInGameDataManager.PlayerColliderOff();

			// random is 0 to 99. Below 5 (5%) there is no speech, although the badge, barrier and
			// collider above are already closed. From 5 to 29 (25%) the BATTLE_2 line is used;
			// from 30 on, BATTLE_1. For example, 12 gives BATTLE_2.
			int random = UnityEngine.Random.Range(0, 100);
			if (random < 5)
			{
				return;
			}

			var footerPanel = GameNGUIManager.GetFooterPanel();
			var serialNumber = GameNGUIManager.GetPrincessSerialNumber();

			var type = GameDefine.HimeWordType.BATTLE_1;

			if (random < 30)
			{
				// セリフを変える
				type = GameDefine.HimeWordType.BATTLE_2;
				Debug.Log("============= HimeWordType BATTLE_2 is 25%! =============  " + serialNumber);
				// The special talk is counted even if the fallback below switches to BATTLE_1.
				GetTmpQuestStatus().AddSpecialTalk(serialNumber);
			}

			//HimeWordType.BATTLE_2のセリフがない場合はHimeWordType.BATTE_1を呼ぶ
			var priID = footerPanel.GetPrincessContainer().GetPrincessContent(serialNumber).PrincessId;
			HimeWork hime = new HimeWork(priID, HimeWork.IdType.HIME);
			if (string.IsNullOrEmpty(hime.GetHimeWord(GameDefine.HimeWordType.BATTLE_2)))
			{
				type = GameDefine.HimeWordType.BATTLE_1;
			}
			
			// X座標も変動させる
			float nowPosX = -0.44f;
			float MOVE_POSX = -0.22f;
			float finalPosX = nowPosX - MOVE_POSX * serialNumber;
			
			CommonTextSpeak obj
				= GameNGUIManager.GetReactionObjectContainer().OpenGameTalk(footerPanel.gameObject,
					finalPosX,
					hime, type);
			obj.transform.localPosition = new Vector3(0, 300, 10);
			
			Delayed.Execute(() => 
			{
				SoundManager.PlaySE("Game", "hime_common_stage", false);
			}, 0.6f);

			GameNGUIManager.PrincessContainerCover(serialNumber, 0.7f);
			isPrincessFukidashi = true;
		}
	}

	protected void PrincessLoseFukidashi()
	{
		GameCommonAnimation.ClosePlayerPTBarrier();

		// With continues disabled, the no-continue window opens instead and no line is spoken.
		if (GameCommonStatus.IsContinueDisable)
		{
			GameNGUIManager.Instance.gameObject.SendMessage("OnGameOverWindowNoContinue");
			return;
		}
		
		GameNGUIManager.GetFooterPanel().HidePerfectMiniBadge();

		var priCt = GameNGUIManager.GetPrincessCount();
		List<int> shuffle = new List<int>();

		// Candidate slots leave out the last slot and any bound princess. If none remain, index
		// stays at 0.
		for (int i = 0; i < priCt; i++)
		{
			// 最後のプリンセスはエキストラ用
			if (i == priCt - 1)
				continue;

			// バインドされた時点で台詞を捨てる
			if (GameNGUIManager.GetBindPrincessList()[i] > 0)
			{
				continue;
			}

			shuffle.Add(i);
		}

		shuffle = InGameUtility.ListShuffle(shuffle);
		var index = 0;
		if (shuffle != null && shuffle.Count > 0)
		{
			index = shuffle[0];
		}

		// 50パーセントの確立だけしゃべる
		// 今はほぼプレイに影響しないので記入のみ(というかまだ見たことないんだぜ
		if (UnityEngine.Random.value > 0.5f)
		{
			List<int> voiceIndex = null;

			// 例外はしゃべらないので致し方なくこのままとする
			if ( GetTmpQuestStatus() != null && GetTmpQuestStatus().hime != null)
			{
				foreach( TempHimeStatus tmpHime in GetTmpQuestStatus().hime )
				{
					if( tmpHime.orgId == 0 )
					{
						continue;
					}

					voiceIndex = PrincessVoiceManager.GetHasVoiceIndexs(GetTmpQuestStatus().hime, GameDefine.HimeVoiceType.BATTLE_LOSE);
				}
			}

			if (voiceIndex != null && voiceIndex.Count > 0)
			{
				voiceIndex = InGameUtility.ListShuffle(voiceIndex);
				index = voiceIndex[0];
			}
		}

		// プリンセスのIDを取得し、セリフを取る
		var princessId = GameNGUIManager.GetPrincessContainer().GetPrincessContent(index).PrincessId;
		HimeWork hime = new HimeWork(princessId, HimeWork.IdType.HIME);

		if (!string.IsNullOrEmpty(hime.GetHimeWord(GameDefine.HimeWordType.BATTLE_LOSE)))
		{
			// X座標も変動させる
			const float NOW_POSX = -0.40f;
			const float MOVE_POSX = 0.2f;
			float finalPosX = NOW_POSX + MOVE_POSX * index;
			
			CommonTextSpeak obj
				= GameNGUIManager.GetReactionObjectContainer().OpenGameOverTalk(GameNGUIManager.GetFooterPanel().gameObject,
					new Vector2(finalPosX, -1.0f),
					hime);
			obj.transform.localPosition = new Vector3(0, 210, -75);
			obj.endAction = () => { };

			GameNGUIManager.PrincessContainerCover(index, 0.7f);
		}
		else
		{
			Debug.Log("GameDefine.HimeWordType.BATTLE_LOSE is Null:  " + hime.GetHimeWord(GameDefine.HimeWordType.BATTLE_LOSE));
		}

		// The slot is covered whether or not a lose line was found.
		GameNGUIManager.PrincessContainerCover(index, 0.7f);

		// ゲームオーバー警告
		GameNGUIManager.Instance.gameObject.SendMessage("OnGameOverWindow");
	}

	/// <summary>
	/// リーダースキルConfirmクリア演出
	///	※　最大2個まで
	/// </summary>
	/// <param name="callBackAction"></param>
	protected void PrincessLeaderSkillEffect(Action callBackAction)
	{
		// Cut-ins use the first element of each of up to two list entries: the first plays at 0.4
		// s on the left, and the second plays on the right at delayTime + 0.8 s. The BGM is
		// lowered until totalTime. A null list runs the callback at once.
		var leaderSkillBaseList = GetPlayerContainer().GetPlayerController().GetLeaderSkillController().GetLeaderSkillBaseList();

		if (leaderSkillBaseList == null)
		{
			callBackAction();
			return;
		}

		float delayTime = 0.0f;
		const float firstFxTime = 1.7f;
		const float coroutineTime = 0.4f;
		int skillCt = leaderSkillBaseList.Count;

		SoundManager.SetBGMVolume(GameDefine.INGAME_BGM_REDUCE_AMOUNT, 0.3f);
		// 2個の時はFXスピードUP
		if (skillCt > 1)
		{
			if (leaderSkillBaseList[0] != null)
			{
				delayTime = firstFxTime;
				
				Delayed.Execute(() =>
				{
					LeaderSkillCutIn(GameNGUIManager.GetPrincessContainer().GetPrincessContent(
						leaderSkillBaseList[0][0].SerialNumber).PrincessId, true);
				}, coroutineTime);
			}

			// If the first entry is null, delayTime stays 0 and the second cut-in starts at 0.8 s.
			if (leaderSkillBaseList[1] != null)
			{
				Delayed.Execute(() =>
				{
					LeaderSkillCutIn(GameNGUIManager.GetPrincessContainer().GetPrincessContent(
						leaderSkillBaseList[1][0].SerialNumber).PrincessId, false);
				}, delayTime + (coroutineTime * 2));
			}
		}
		else if (skillCt > 0 && leaderSkillBaseList[0] != null)
		{
			delayTime = firstFxTime;

			Delayed.Execute(() =>
			{
				LeaderSkillCutIn(GameNGUIManager.GetPrincessContainer().GetPrincessContent(
					leaderSkillBaseList[0][0].SerialNumber).PrincessId, true);
			}, coroutineTime);
		}

		// Two skills give 1.7 * 2 + 0.8 = 4.2 s, one gives 2.5 s, and an empty list gives 0.8 s.
		// After that the BGM is restored and the leader skills run.
		float totalTime = delayTime * skillCt + (coroutineTime * 2);

		Delayed.Execute(() =>
		{
			callBackAction();
			SoundManager.SetBGMVolume(1, 0.3f);
			GameNGUIManager.GetPrincessSkillEffect().gameObject.SetActive(false);
			GetPlayerContainer().GetPlayerController().LeaderSkillOnRun();
		}, totalTime);
	}

	/// <summary>
	/// リーダースキルConfirmクリア演出
	/// </summary>
	/// <param name="priId"></param>
	void LeaderSkillCutIn(int priId, bool isLeft)
	{
		// The collider stays off during the cut-in; it is turned back on elsewhere.
		GameInGameDataManager.PlayerColliderOff();
		GameNGUIManager.GetPrincessSkillEffect().gameObject.SetActive(true);
		GameNGUIManager.GetPrincessSkillEffect().LoadPrincess(priId);
		GameNGUIManager.GetPrincessSkillEffect().PlayLeader(isLeft);
		Debug.Log("leaderPriID: " + priId);
	}

	/// <summary>
	/// リワード数を設定する
	/// </summary>
	void SetReward()
	{
		// Counters are set from the timeline totals, so they show what has been earned so far in
		// the quest.
		GameNGUIManager.SetMoneyCounter(GetTmpQuestStatus().GetTimelineReward().gameMoney);
		GameNGUIManager.SetCrystalCounter(GetTmpQuestStatus().GetTimelineReward().GetCrystal());
		GameNGUIManager.SetTowerItemCounter(GetTmpQuestStatus().GetTimelineReward().GetTowerItem());
		GameNGUIManager.SetTowerScoreCounter(GetTmpQuestStatus().GetTimelineReward().GetTowerScore());
		GameNGUIManager.SetBattleScoreCounter(GetTmpQuestStatus().GetTimelineScore());

		GameNGUIManager.SetPrinceTicketCounter(GetTmpQuestStatus().GetTimelineReward().GetPrinceTicket());
		
	}

	//- 空模様変化
	void UpdateGuerrillaEffect(float duration)
	{
		var tmp = GetTmpQuestStatus();

		// The weather changes only when the stage flag allows it. A list too short for the battle
		// index falls back to NONE with a warning.
		if ( !tmp.stage.animationFlg )
		{
			return;
		}

		if ( tmp.effect_levels == null )
		{
			return;
		}

		int		battleSerialNo = tmp.GetBattleSerialNo();

		if (tmp.effect_levels.Count > battleSerialNo)
		{
			GetBGContainer().PlayWeatherEffect(tmp.effect_levels[battleSerialNo],duration);
		}
		else
		{
			Debug.LogWarning("#### Unexpected effectLevels Length!!");
			GetBGContainer().PlayWeatherEffect(GameDefine.EncountEffectLevel.NONE, duration);
		}
	}

	#region League

////////   メッセージに関わる部分

	bool IsLeague()
	{
		return GameCommonStatus.IsLeague();
	}

	List<LeagueMessageDto>  GetLeagueTurnMessageList()
	{		
		// Rare-boss battles index guerrillaBattle after the normal battles. For example, with 3
		// normal battles, serial 3 maps to guerrillaBattle[0]. The messages for this turn are then
		// picked by turnNo, and null is returned when either index is out of range.
		var turn = GetTmpQuestStatus().GetBattleSerialNo();
		var turnCt = GetTmpQuestStatus().turnNo;
		TempBattleStatus status= null;

		if( GameInGameDataManager.GetBattleType() == GameDefine.BattleType.RARE_BOSS )
		{
			turn = turn - GetTmpQuestStatus().stage.battle.Count;
			status = (turn<GetTmpQuestStatus().stage.guerrillaBattle.Count)?GetTmpQuestStatus().stage.guerrillaBattle[turn]:null;
		}else{
			status= (turn<GetTmpQuestStatus().stage.battle.Count)?GetTmpQuestStatus().stage.battle[turn]:null;
		}
		
		Debug.Log("##### TurnCt : "+turnCt);
		if( status != null && status.leagueMessages != null && status.leagueMessages.Count > turnCt )
		{
			return status.leagueMessages[turnCt];
		}
		
		return null;
	}


	List<LeagueRivalDto> GetLeagueBattleScoreList(int battleCt)
	{

		bool nonScore = false;

		// A negative battle index reads battle 0's rivals with an own score of 0 and keeps their
		// stored order.
		if(battleCt<0){ battleCt = 0;	nonScore = true; }

		TempBattleStatus status= (battleCt<GetTmpQuestStatus().stage.battle.Count)?GetTmpQuestStatus().stage.battle[battleCt]:null;

		if( status != null && status.leagueRivals != null && status.leagueRivals.Count > 0)
		{

			// A new list, so sorting leaves status.leagueRivals in its order; the entries
			// themselves are shared.
			List<LeagueRivalDto> ret = new List<LeagueRivalDto>(status.leagueRivals);
			LeagueRivalDto ownData = new LeagueRivalDto();
			ownData.openId = DataManager.GetOpenId();
			ownData.resultScore = (nonScore)?0:GetTmpQuestStatus().GetTimelineScore();
			ownData.isPerfect = (nonScore)?false:(GetTmpQuestStatus().GetAwardState() == GameCommonStatus.GameBattleResultState.PERFECT);
			
			ret.Add(ownData);

			if(!nonScore &&ret != null && ret.Count > 0){
				// Sorts by score, highest first. On a tie the player's own row comes first, then
				// rivals by ascending openId. For example, rivals at 500 and 300 with an own score
				// of 300 give [500, own, rival 300].
				ret.Sort((x,y)=>{
						int z = 0;
						if(x.resultScore!=y.resultScore){ z= y.resultScore-x.resultScore; }
						else if(x.openId!=y.openId)
							{ 
								if(x.openId==ownData.openId)
								{
									z = -1;
								}else if(y.openId==ownData.openId){
									z = 1;
								}else{
									z = (x.openId>y.openId)?1:-1;
								}
							}
						
						return z;
					});
			}
			
			return ret;
		}
		
		return null;
	}

	int CheckRankMove(ulong openId,int nowBattleCt)
	{
			// Compares the player's position in the ranking after battle nowBattleCt with the one
			// before it. A positive result means the player moved up; for example, from index 2 to
			// index 0 returns 2.
			List<LeagueRivalDto> newRank = GetLeagueBattleScoreList(nowBattleCt);
			List<LeagueRivalDto> oldRank = GetLeagueBattleScoreList(nowBattleCt-1);

			if(oldRank != null){
				// The own row is always present because GetLeagueBattleScoreList appends it under
				// the same openId. Its score is replaced with the total up to nowBattleCt before
				// re-sorting.
				oldRank.Find(x=> x.openId == DataManager.GetOpenId()).resultScore = GetTmpQuestStatus().GetTotalScoreSpecified(nowBattleCt);
			}
			
							
			if(oldRank != null && oldRank.Count > 0){
				oldRank.Sort((x,y)=>{
						int z = 0;
						if(x.resultScore!=y.resultScore){ z= y.resultScore-x.resultScore; }
						else if(x.openId!=y.openId)
							{ 
								if(x.openId==DataManager.GetOpenId())
								{
									z = -1;
								}else if(y.openId==DataManager.GetOpenId()){
									z = 1;
								}else{
									z = (x.openId>y.openId)?1:-1;
								}
							}
						
						return z;
					});
			}

			
			if( oldRank != null && oldRank.Count > 0 && newRank != null && newRank.Count > 0 ){
				return oldRank.FindIndex( x=> x.openId == openId ) - newRank.FindIndex( x=> x.openId == openId );
			}else{
				return 0;
			}
			
			
	}


	/// <summary>
	/// _sendList holds this turn's messages. _prevSendList keeps the last non-empty list sent, and
	/// StartLeagueMessageScroll checks it to decide whether to scroll.
	/// </summary>
	List<LeagueMessage> _sendList = null;
	List<LeagueMessage> _prevSendList = null;

	void CreateLeagueMessageData()
	{

		// Builds one message per league message for this turn. line is the rival's row in the
		// score list plus one, and the number placed into the text is the rank.
		GameDefine.LeagueMessageType color = GameDefine.LeagueMessageType.NONE;
		List<LeagueMessageDto> lstMsg = GetLeagueTurnMessageList();
		List<GuestHimeStatus> enemys = DataManager.Instance.LeagueRivals;
		List<LeagueRivalDto> rivalsScore = GetLeagueBattleScoreList(GetTmpQuestStatus().GetBattleSerialNo()-1);
		
		_sendList = new List<LeagueMessage>();

		int index = 0;
		int ct = 0;
		if( lstMsg != null && rivalsScore != null && enemys != null  && enemys.Count>0)
		{
			foreach(LeagueMessageDto lmd in lstMsg){
				
				LeagueMessage tmp = new LeagueMessage();
				index = rivalsScore.FindIndex( x=> x.openId == lmd.openId  );
				
				if(GetTmpQuestStatus().GetBattleSerialNo()-1 < 0){
					ct = index+1;
				}else{	
					ct = rivalsScore.FindIndex( x=> x.resultScore == rivalsScore[index].resultScore ) + 1;
				}
				
				tmp.line = index+1;
				// Each message's openId must belong to a rival in LeagueRivals.
				tmp.himeId = enemys.Find( x=>x.openId==lmd.openId ).status.id;
				
				StringBuilder text = new StringBuilder(string.Format(lmd.message,ct));
				color = GameDefine.LeagueMessageTypeWithString(lmd.color);
				// PLUS and MINUS wrap the text in a colour markup prefix and the closing [-] tag;
				// NONE and NORMAL leave it plain.
				switch(color){
						case GameDefine.LeagueMessageType.NONE:
						case GameDefine.LeagueMessageType.NORMAL:
							break;
						case GameDefine.LeagueMessageType.PLUS:
							text.Insert(0,"[00f4ff]");
							text.Append("[-]");
							break;
						case GameDefine.LeagueMessageType.MINUS:
							text.Insert(0,"[ffff00]");
							text.Append("[-]");
						break;
				}
				
				tmp.message = text.ToString();
				Debug.Log("#### message : "+text.ToString()+" himeId : "+tmp.himeId+" color : "+lmd.color);
				_sendList.Add(tmp);
			}
		}
	}



	void SendLeagueMessageData()
	{
		// An empty build clears _prevSendList, so the next turn does not scroll.
		if(_sendList != null && _sendList.Count > 0){
				GameNGUIManager.Instance.SetLeagueMessagePanel(_sendList);
				_prevSendList = new List<LeagueMessage>(_sendList);
		}else{
			_prevSendList = null;
		}
	}

	void StartLeagueMessageScroll(System.Action onEnd=null)
	{
		Debug.Log("##### StartScroll");
		// With no previous list, or on turn 0, the cells are reset and onEnd runs at once. Callers
		// must therefore pass onEnd.
		if(_prevSendList == null || _prevSendList.Count == 0 || GetTmpQuestStatus().turnNo == 0){
			Debug.Log("##### NoScroll");
			GameNGUIManager.Instance.ResetLeagueMessageCell();
			onEnd();
		}else{
			GameNGUIManager.Instance.StartLeagueMessageScroll(onEnd);
		}
	}



	void SetTurnStatus()
	{
		// Turn 0 is not recorded in the turn history.
		if(GetTmpQuestStatus().turnNo != 0){
			GetTmpQuestStatus().SetTurnHistory(DataManager.GetTurnStatus());
			Debug.LogWarning("##### TurnStatus turnNo :"+DataManager.GetTurnStatus().turnNo+
							" bananaFlg : "+DataManager.GetTurnStatus().bananaFlg+
							" dyingFlg : "+DataManager.GetTurnStatus().dyingFlg+
							" listCt : "+GetTmpQuestStatus().turnHistory.Count);
		}
	}

	void InitTurnStatus()
	{
		// Clears the per-turn flags and aligns the turn number with the quest state at the start
		// of each league player turn.
		DataManager.GetTurnStatus().bananaFlg = false;
		DataManager.GetTurnStatus().dyingFlg = false;
		DataManager.GetTurnStatus().turnNo = GetTmpQuestStatus().turnNo;
	}

	#endregion
}
