/*
 * Runs the boss-battle phases of a quest: the intro staging, the enemy turn, the boss skill phase,
 * and the move to the next battle or to the clear result. Each phase ends by calling
 * GameCommonStatus.SetSequenceState to hand control to the next state (PLAYER_TURN,
 * PARAMETER_CHECK, ENEMY_TURN or CUT_IN) instead of calling the next method directly. Timing is
 * chained through camera-move callbacks, Delayed.Execute, HOTween sequences and coroutines, and
 * counts of skill animations are turned into waits of 1.7 seconds each.
 * GameCommonStatus.IsContinue switches several phases to a shorter path that skips the intro or
 * destruction effects, and it is cleared in SeparateParameterCheck and NextBattleContents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;


public class GameSequenceBoss : GameSequenceCommon
{
	private float bossAttackDelay = 0f;

	/// <summary>
	/// レイアウト作成
	/// </summary>
	protected override void SeparateLayout()
	{
		Debug.Log ("2. Boss SeparateLayout");
		// On continue, the boss is put on stage at once and SequenceBranch decides what follows,
		// so the save and the camera intro are skipped.
		if (GameCommonStatus.IsContinue)
		{
			GetBattleObjectController().BossOnStage();
			SequenceBranch();
		}
		else
		{
			// In-game data is saved before the intro plays, only on the non-continue path.
			GameInGameDataManager.InGameSave();

			// The intro runs as nested callbacks: boss-intro camera, boss cut-in, boss placed and
			// background scroll stopped, then a camera move back to the layout view that holds for
			// wait seconds.
			Delayed.Execute(() => {
				
				//カメラ演出
				GetCameraContainer().SetEaseType(EaseType.EaseOutQuart);
				GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.BOSS_INTRO, 1.2f, 0.5f, () => {
					//ボスカットイン
					GameNGUIManager.CallBossMotion(() => {
						GetBattleObjectController().BossOnStage();
						GetBGContainer().StopBgScroll();
						Delayed.Execute(() => {
							GameCommonAnimation.PlayerIdleAnimation("idle");
							GameCommonAnimation.AnnaAnimation("idle");
						}, 0.5f);

						// wait is at least 2.5 seconds, or the boss appear time if that is longer,
						// and becomes a fixed 3 seconds when an active random skill exists; for
						// example an appear time of 4 gives 4, but 3 with a random skill.
						float wait = Mathf.Max(2.5f, BossObject.GetAppearWaitTime());
						if (BossObject.GetTempBattlePlaceStatus().GetActiveRandomSkill()!=null) {
							wait = 3f;
						}
						//カメラ演出
						GetCameraContainer().SetEaseType(EaseType.EaseInOutQuart);
						GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.LAYOUT, 0.7f, wait, () => {
							//オブジェクトスライドイン
							wait = 0;
							// wait is reused here as the slide-in duration returned by
							// ObjectDisplay, and the player-turn delays below rely on it.
							wait = GetBattleObjectController().ObjectDisplay();
							// animLength counts the entrance passive-skill animations and stays 0
							// when there is no boss object.
							int animLength = 0;
							if (BossObject != null)
								animLength = BossObject.PassiveSkill(true);		//登場時パッシブスキル発動
							// With no passive animation, the boss-damage camera effect plays only
							// when the slide-in took time and extraParam is below 10; otherwise
							// the player turn starts at once.
							if (animLength<1) {
								if (wait > 0f && BossObject.GetTempBattlePlaceStatus().extraParam < 10) {
									//ダメージを与えた時の演出
									GetCameraContainer().SetEaseType(EaseType.EaseInOutQuart);
									GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.BOSS_DAMAGE, 0.7f, 1, () => {
										BossObject.SetEnhancedEffect(true);
										Delayed.Execute(() => {
											GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN, 0f);
										}, wait);
									});
								} else {
									GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN, 0f);
								}
							} else {
								// With passive skills, the player turn waits 1.7 seconds per
								// animation plus the slide-in time; for example 2 animations and
								// wait 0.8 give 4.2 seconds.
								Delayed.Execute(() => {
									GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN, 0f);
								}, animLength * 1.7f + wait);
							}
						});
					});
				});

			}, 0.3f);
		}
	}

	protected override void GaugeUpdate()
	{
		// On continue, the princess gauge is left unchanged while LocalThrowCount is zero or
		// negative.
		if (GameCommonStatus.IsContinue && GameCommonStatus.LocalThrowCount <= 0)
			return;
		GameNGUIManager.PrincessGaugeUpdateAll(GameInGameDataManager.GetInGameDataRatio().SubPrincessGaugePoint);
	}

	/// <summary>
	/// エネミーターン
	/// </summary>
	public override void EnemyTurn()
	{
		Debug.Log ("<color=yellow>4. Boss EnemyTurn</color>");
		// Runs as a coroutine so that the attack, the okawari display and the okawari skills can
		// be separated by waits.
		StartCoroutine(_EnemyTurn());
	}
	
	private IEnumerator _EnemyTurn()
	{
		// 攻撃
		GetBattleObjectController().EnemyTurnCheck();
		
		GameCommonAnimation.PlayerPTBarrier();
		// EnemyTurnExecute returns the attack time; 0 means no attack, so the camera move and wait
		// are skipped and the result state is not set to GOOD.
		float _enemyAttackWaitTime = GetBattleObjectController().EnemyTurnExecute();
		if (_enemyAttackWaitTime != 0f) {
			GetCameraContainer().SetEaseType(EaseType.EaseOutQuart);
			GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.ENEMY_TURN, default_move_delay, 0f, null);
			// The wait covers both the attack and the camera move.
			yield return new WaitForSeconds(_enemyAttackWaitTime + default_move_delay);
		}
		if (_enemyAttackWaitTime != 0f) {
			GameCommonStatus.SetBattleResultState(GameCommonStatus.GameBattleResultState.GOOD);
		}

		//おかわりチェック
		if (GameInGameDataManager.GetTempQuestStatus().IsOkawari())
		{
			yield return new WaitForSeconds(0.5f);
			float _okawariWait = 0f;

			// 敵
			_okawariWait += GetBattleObjectController().OkawariEnemyDisplay();
			// アイテム
			_okawariWait += GetBattleObjectController().OkawariItemDisplay();
			
			// Waits for the summed enemy and item okawari display times, then clears the okawari
			// flag so that the IsOkawari check is false on the next turn unless it is set again.
			yield return new WaitForSeconds(_okawariWait);
			
			GameInGameDataManager.GetTempQuestStatus().SetOkawariStatus(false);
		}
		
		
		// Okawari skills run only when the list exists and is not empty, and the wait is 1.7
		// seconds per skill executed.
		if (BossObject.GetTempBattlePlaceStatus().GetOkawariSkill()!=null && BossObject.GetTempBattlePlaceStatus().GetOkawariSkill().Count > 0) {
			int okawariSkillCount = GetBattleObjectController().BossObject.GetSkillController().OkawariAndActionAttackExe();
			float okawariSkillWaitTime = okawariSkillCount * 1.7f;
			yield return new WaitForSeconds(okawariSkillWaitTime);
		}

		// The next state is picked only after every wait above has finished.
		SeparateEnemyTurn();

		float ATTACK_DELAY_ADD = 1.2f;
		// The 1.2-second player HP display delay is set after SeparateEnemyTurn has already set
		// the next state.
		GameNGUIManager.SetPlayerHPDelay(ATTACK_DELAY_ADD);
		bossAttackDelay = 0f;
	}

	/// <summary>
	/// ボスの場合：次の戦闘に行くかパラメーターチェックに行く
	/// </summary>
	protected override void SeparateEnemyTurn()
	{
		// ゲームオーバーならここで終了
		if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER) {
			return;
		}
		
		// When EnemyZeroCheck is false the player turn follows; when it is true the boss goes to
		// the parameter check.
		if (!GetBattleObjectController().EnemyZeroCheck()) {
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN, 0f);
		} else {
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0f);
		}
	}

	/// <summary>
	/// クエストの場合：次の戦闘に行くか結果に飛ぶ
	/// ボスの場合：次の戦闘に行くかパラメーターチェックに行く
	/// </summary>
	protected override void SeparateParameterCheck()
	{
		Debug.Log ("<color=lime>5_1. Boss SeparateParameterCheck " + GameCommonStatus.StageClearState.ToString () + "   " + GameCommonStatus.AttackPattern.ToString () + "</color>");
		
		// Clearing the continue flag here makes later phases take their normal path.
		if (GameCommonStatus.IsContinue) {
			GameCommonStatus.IsContinue = false;
		}
		
		// When EnemyZeroCheck is true, the enemy count UI is hidden, the weather effect ends after
		// 2 seconds on the last field, the four *_HIT attack patterns trigger BossCompSkill, and
		// player colliders are turned off; otherwise the boss acts through BossPramCheck.
		if (GetBattleObjectController().EnemyZeroCheck()) {

			// カウント消す
			GameNGUIManager.GetEnemyParameterUIController().SetDisable();

			// 天候演出をオフ
			if (GameInGameDataManager.IsLastField())
			{
				Delayed.Execute(() => {
					GetBGContainer().PlayWeatherEffect(GameDefine.EncountEffectLevel.NONE, 3f);
				}, 2f);
			}
			
			// 全体攻撃一撃必殺・スキル一撃必殺・スラ一撃必殺
			if (GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.ALL_HIT
				|| GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.SKILL_HIT
				|| GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.SLASH_HIT
				|| GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.ABILITY_HIT)
			{
				GetPlayerContainer().GetPlayerController().GetPlayerAttackSequence().BossCompSkill();
			}
			GameInGameDataManager.PlayerColliderOff();
		} else {
			Delayed.Execute(() => {
				GameCommonAnimation.PlayerIdleAnimation("idle_play");
			}, 0.2f);	
			BossPramCheck();
		}
	}
	

	/// <summary>
	/// パラメーターチェック
	/// </summary>
	private void BossPramCheck()
	{
		Debug.Log ("<color=yellow>5_2. Boss ParameterCheck  " + GameCommonStatus.AttackPattern.ToString ()	+ "</color>");
		StartCoroutine (_BossPramCheck ());
	}
	
	private IEnumerator _BossPramCheck()
	{
		// ボスの行動
		GetBattleObjectController().BossTurnCheck();
		
		
		// パッシブスキル
		int passiveSkillCount = BossObject.PassiveSkill(false);
		// Passive and then active skills each wait 1.7 seconds per animation, in that order.
		float passiveSkillWaitTime = passiveSkillCount * 1.7f;
		yield return new WaitForSeconds(passiveSkillWaitTime);
		
		// アクティブスキル
		int activeSkillCount = BossObject.ActiveSkill();
		float activeSkillWaitTime = activeSkillCount * 1.7f;
		yield return new WaitForSeconds(activeSkillWaitTime);
		
		// EveryTurnSkill returns seconds; when positive, the camera first moves to the enemy-turn
		// view for 0.5 seconds before the skill's own wait.
		float everyTurnSkillWaitTime = BossObject.EveryTurnSkill();
		if (everyTurnSkillWaitTime > 0f) {
			float cameraDuration = 0.5f;
			GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseOutCubic);
			GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.ENEMY_TURN, cameraDuration, 0f, null);
			yield return new WaitForSeconds(cameraDuration);
		}
		
		// ボス固有ターン終了
		yield return new WaitForSeconds(everyTurnSkillWaitTime);
		
		
		// When no passive, active or okawari skill exists, the enemy turn follows at once;
		// otherwise a 1-second HP delay is applied and waited out, and the coroutine stops if the
		// game is over.
		if (activeSkillCount == 0 && passiveSkillCount == 0 && BossObject.GetTempBattlePlaceStatus().GetOkawariSkill().Count==0) {
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.ENEMY_TURN, 0f);
		} else {
			float ATTACK_DELAY_ADD = 1f;
			GameNGUIManager.SetPlayerHPDelay(ATTACK_DELAY_ADD);
			yield return new WaitForSeconds(ATTACK_DELAY_ADD);
			
			// ゲームオーバーならここで終了
			if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER) {
				yield break;
			}
			
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.ENEMY_TURN, 0f);
		}
	}
	
	/// <summary>
	/// クエストの場合：次の戦闘
	/// ボスの場合：次の戦闘
	/// </summary>
	public override void NextBattle()
	{
		Debug.Log ("6. NextBattle  IsContinue:" + GameCommonStatus.IsContinue);
		GameInGameDataManager.PlayerColliderOff();

		// 先に姫バリア演出を止める
		GameCommonAnimation.ClosePlayerPTBarrier();
		
		// On continue, the boss strike and unit destruction are skipped.
		if (GameCommonStatus.IsContinue) {
			NextBattleContents();
		} else {
			GetBGContainer().HideRange();
		
			// Sequence: strike the boss, hit all enemies, wait 3 seconds, destroy all units, move
			// the camera to the layout view, hide the boss effects, and after 0.5 seconds run
			// NextBattleContents.
			Holoville.HOTween.Sequence seq = new Sequence();
			// オブジェクトを移動させる
			seq.AppendCallback(()=>{
				if (BossObject != null) {
					BossObject.SetJustNextHitObjectToStrike(true);
				}
				BossObject.HitObjectToStrike();
				GameCommonAnimation.ClosePlayerPTBarrier();
			});
			seq.AppendCallback(()=>{
				GetBattleObjectController().EnemyAllHit();
			});
		
			seq.AppendInterval(3f);
			seq.AppendCallback(()=>{
				GameCommonReference.QuestUnitManager.AllDestroy();
			});
			seq.AppendCallback(()=>{
				GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseInOutQuart);
				GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.LAYOUT, 0.4f, 5, ()=>{
					GetBGContainer().HideBossFx();
					
					Delayed.Execute(() => {
						NextBattleContents();
					}, 0.5f);
				});
			});
			seq.Play();
		}
	}
	
	protected override void NextBattleContents()
	{
		// Resets the continue state to INITIALIZE, re-enables the birthday and leader-skill
		// cut-ins, and filters the sequence by RARE_BOSS or by the current battle type before
		// moving to CUT_IN after 0.5 seconds.
		GameNGUIManager.PrincessContainerSmallActiveFrame();
		
		if (GameCommonStatus.IsContinue) {
			GameCommonStatus.IsContinue = false;
			GameCommonStatus.ContinueSequence = GameCommonStatus.GameSequenceState.INITIALIZE;
		}

		//バースデー演出再生を可能にする
		GameCommonStatus.IsBirthdayCutIn = true;
		//リーダースキルカットイン再生を可能にする
		GameCommonStatus.IsLeaderSkillCutIn = true;
		GetBGContainer().HideRange();
		if (GameCommonStatus.IsAppearRareBoss) {
			Debug.LogWarning("Guerrilla!!");
			// ゲリラボス
			GameCommonStatus.FilteringSequence(GameDefine.BattleType.RARE_BOSS);
		} else {
			GameDefine.BattleType currentBattleType = GameInGameDataManager.GetBattleType();
			GameCommonStatus.FilteringSequence(currentBattleType);
		}
		GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.CUT_IN, 0.5f);
		
	}

	/// <summary>
	/// リザルト
	/// </summary>
	public override void Result()
	{
		Debug.LogWarning("7. Result IsContinue: " + GameCommonStatus.IsContinue);

		// _isRequesting stops Result from running twice; it is not reset in this class.
		if (_isRequesting) {
			return;
		}
		_isRequesting = true;
		
		// ここから先に姫バリア演出を止める
		GameCommonAnimation.ClosePlayerPTBarrier();

		// move_layout_delay is how long ResultFunc waits after the clear motion before calling
		// ResultContents: 3.5 seconds normally, 0.5 seconds on continue.
		move_layout_delay = 3.5f;

		if (GameCommonStatus.IsContinue) {
			move_layout_delay = 0.5f;

			GameNGUIManager.UIHide(false);

			GameCommonAnimation.BossBackground(20f);
			// The continue path poses the clear scene directly, tilting the player's first child
			// by -15 degrees on X.
			GameCommonReference.PlayerTransform.GetChild(0).localEulerAngles =  new Vector3(-15f, 0f, 0f);
			GameCommonAnimation.PlayerAnimation("appeal2", true);
			GameCommonAnimation.AnnaAnimation("idle");
			GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseInOutQuart);
			GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.STAGE_CLEAR, 0.2f, 0f, ResultFunc);
		} else {
			GetBGContainer().HideRange();
			SoundManager.LoadSEGroup("GameClear", null);

			Holoville.HOTween.Sequence seq = new Sequence();
			seq.AppendCallback(()=>{
				if (BossObject != null) {
					BossObject.HitObjectToStrike();
				}
			});
			seq.AppendCallback(()=>{
				GetBattleObjectController().EnemyAllHit();
			});

			// Two seconds pass between the hits and the destruction of all units.
			seq.AppendInterval(0.5f + 1.5f);
			seq.AppendCallback(()=>{
				GameCommonReference.QuestUnitManager.AllDestroy();
			});
			seq.AppendCallback(()=>{
				ResultFunc();
			});
			seq.Play();
		}
	}
	
	void ResultFunc()
	{
		// The clear jingle starts 0.5 seconds after this call, while the clear motion runs.
		float jingleDelay = 0.5f;
		DelayPlaySE("GameClear", "quest_clear", jingleDelay);
		
		// After the clear motion, the wait of move_layout_delay is followed by ResultContents with
		// GAME_CLEAR and CLEAR.
		GameNGUIManager.CallClearMotion(true, () => {
			Delayed.Execute(() => {
				ResultContents(GameDefine.QuestResult.GAME_CLEAR, GameCommonStatus.GameStageClearState.CLEAR);
			}, move_layout_delay);
		}, true);
	}

	/// <summary>
	/// Reads the boss from the controller on each access; several callers check it for null first.
	/// </summary>
	private GameBattleObjectBoss BossObject {
		get { return GetBattleObjectController().BossObject; }
	}
}
