/*
 * Drives the player piece during its turn: the player drags it back with the mouse or touch,
 * releases to fire, and the class then runs the skill, leader skill and ability controllers
 * through each phase of the attack. LateUpdate reads the shared GameCommonStatus flags every
 * frame. While control is allowed, TapCheck passes tap events to InGameTapManager, where OnAwake
 * registers this object. The public OnTapDown, OnTap and OnTapUp handlers move and aim the piece,
 * and then either fire it or tween it back. After a shot, a countdown timer and the EnemyZeroCheck
 * coroutine end the turn by raising rigidbody drag on the player objects. Init and SetPlayer must
 * run before any drag, because they set the Wall, the start position and the transform that
 * control depends on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;

public class GamePlayerController : MonoBehaviourExtendSingleton<GamePlayerController>, ITapableObject {
	/// <summary>
	/// Bounds for the ShotSpeed setter; speeds outside 10 to 90 are pulled back to the nearest
	/// bound.
	/// </summary>
	public static readonly float SPEED_MAX = 90f;
	public static readonly float SPEED_MIN = 10f;
	
	/// <summary>
	/// OnTapUp fires only when the pull length is strictly greater than this; a shorter pull snaps
	/// the piece back instead.
	/// </summary>
	[SerializeField] private float limitDistance = 2.0f;					// ターンの限界距離
	/// <summary>
	/// The piece's local z must be below this value on release for a shot; a pull that stays
	/// forward of it cancels.
	/// </summary>
	[SerializeField] private float MIN_Z = -1;								// 最奥行
	/// <summary>
	/// Divisor in PullClamp: a pull this long or longer gives the full clamp value of 1.
	/// </summary>
	[SerializeField] private float MAX_CUR_POS = 6f;									// 最手前
    private string slashEffectName = "FxCannonSmall_C_LIGHT";
    private float slashRadius = 1f;
    /// <summary>
    /// Set by PullClamp on every drag frame and handed to SetShotSpeedClamp in Slash, so the last
    /// drag frame decides the value.
    /// </summary>
    private float clampPlayerPullPos = 0;
	
	// Reference
	// Player
	private GamePlayerBase gamePlayer { get { return GameCommonReference.Player; } }
 	/// <summary>
 	/// Set in SetPlayer and cleared in Slash. While it is null, IsControlEnable is false and
 	/// GetPlayerDifference returns zero.
 	/// </summary>
 	private Transform currentPlayerTransform = null;						// Playerの座標
	private GameCameraPositionData cameraMovePos;
	/// <summary>
	/// Caps how far TempPositionOutPut lets the piece move from its start. It stays zero until
	/// SetMaxDistance is called, and at zero the piece cannot leave its start point.
	/// </summary>
	private float maxDistance;												// 最大速度(引っ張った距離)
	/// <summary>
	/// Seconds left in the attack. CountStart fills it and TimeUpTimer counts it down while the
	/// timer mode is COUNT_UP.
	/// </summary>
	private float timer;													// 敵殲滅時間切れチェック
	/// <summary>
	/// Cached world start position; Vector3.zero here means the position has not been read yet.
	/// </summary>
	private Vector3 playerFirstPosition = Vector3.zero;						// 本体の最初の座標
	/// <summary>
	/// SetPlayer resets this to zero. Both tweens that return the piece aim at this value, and
	/// GetPlayerDifference measures the pull from it.
	/// </summary>
	private Vector3 playerFirstLocalPosition;								// 本体の最初のローカル座標
	/// <summary>
	/// Captured in OnTapUp for the non-NORMAL slash modes and applied later inside delayed
	/// callbacks, so those callbacks use the aim from the moment of release.
	/// </summary>
	private Quaternion playerRot;                                           // 大砲の回転
	
	// Contorller Reference
	private GameSkillController skillController;							// 姫スキル
	private GameLeaderSkillController leaderSkillController;				// 主スキル
	private GamePlayerAttackSequence attackSequence;						// 攻撃演出スクリプトの格納
	private GameAbilityController abilityController;						// 特性スキル
	private GamePlayerAnimationController playerAnimController;				// アニメーション管理
	
	// Functions
	// Accessor
	private GameCameraContainer cameraContainer { get { return GameCommonReference.QuestUnitManager.CameraContainer; } }
	public bool IsTimeOut { get; private set; }							// 時間切れのフラグ
	
	/// <summary>
	/// The setter writes only while the current speed is above zero, then clamps the result. For
	/// example, setting 120 stores 90 and setting 5 stores 10. If the current speed is 0, the write
	/// is ignored.
	/// </summary>
	public float ShotSpeed {
		get {
			return gamePlayer.ShotSpeed;
		}
		set {
			if (gamePlayer.ShotSpeed > 0f) {
				gamePlayer.ShotSpeed = value;
				
				if (gamePlayer.ShotSpeed > SPEED_MAX) {
					gamePlayer.ShotSpeed = SPEED_MAX;
				}
				
				if (gamePlayer.ShotSpeed < SPEED_MIN) {
					gamePlayer.ShotSpeed = SPEED_MIN;
				}
			}
		}
	}
	
	public GameObject Wall { get; private set; }
	
	/// <summary>
	/// Registration lets InGameTapManager receive the tap events that TapCheck forwards with this
	/// object.
	/// </summary>
	protected override void OnAwake () {
		InGameTapManager.Register (this, this);
	}
	
	/* Main */
	/* Public Functions */
	public GamePlayerAttackSequence GetPlayerAttackSequence () {
		// The component is found or added once, then cached.
		if (attackSequence == null) {
			attackSequence = GetComponent<GamePlayerAttackSequence>();
			
			if(attackSequence == null) {
				attackSequence = gameObject.AddComponent<GamePlayerAttackSequence>();
			}
		}
		
		return attackSequence;
	}
	
	public GamePlayerWeapon GetWeapon () {
		return GameCommonReference.Weapon;
	}
	
	/// <summary>
	/// プレイヤーが回転する量(引っ張り量)
	/// </summary>
	public Vector3 GetPlayerDifference () {
		// Subtracts the current position from the start, so the vector points back toward the
		// start, opposite to the pull. The y part is dropped. For example, start (0,0,0) and
		// current (1,0,-3) give (-1,0,3).
		Vector3 ret = Vector3.zero;
		
		if (currentPlayerTransform != null) {
			ret = playerFirstLocalPosition - currentPlayerTransform.localPosition;
		}
		
		ret.y = 0;
		
		return ret;
	}
	
	/// <summary>
	/// プレイヤーの回転
	/// </summary>
	/// <returns>
	/// The player rotation.
	/// </returns>
	public Quaternion GetPlayerRotation () {
		return Quaternion.LookRotation (GetPlayerDifference ());
	}
	
	public bool IsSkillRun (int index) {
 		return skillController.IsSkillRun (index);
	}

	private Vector3 GetPlayerFirstPosition () {
		// Zero counts as unset, so a piece that truly starts at the origin is read again on every
		// call.
		if (playerFirstPosition == Vector3.zero) {
			playerFirstPosition = GameCommonReference.PlayerTransform.position;
		}
		
		return playerFirstPosition;
	}

    public void SetSlashEffectName(string fxName) 
    {
        slashEffectName = fxName;
    }

    /// <summary>
    /// Sets the slash radius.
    /// </summary>
    /// <param name="sRadius">S radius.</param>
    public void SetSlashRadius(float sRadius)
    {
        this.slashRadius = sRadius;
        Debug.LogWarning("slashRadius " + slashRadius + " //sRadius: " + sRadius);
    }

    /// <summary>
    /// Resets the controllers.
    /// </summary>
    public void ResetControllers()
    {
        // Each controller is released and its GameObject destroyed. The field is set to null so
        // the next Get call builds a fresh one.
        if (skillController != null)
        {
            skillController.Release();
            Destroy(skillController.gameObject);
            skillController = null;
        }

        if (leaderSkillController != null)
        {
            leaderSkillController.Release();
            Destroy(leaderSkillController.gameObject);
            leaderSkillController = null;
        }

        if (abilityController != null)
        {
            abilityController.Release();
            Destroy(abilityController.gameObject);
            abilityController = null;
        }
    }
	
	/* Controllers */
	public GameSkillController GetSkillController () {
		if (skillController == null) {
			// A freshly created GameObject has no components, so the AddComponent branch is the
			// one that runs. The controller is sized by the number of hime in the temporary quest
			// status.
			GameObject obj = new GameObject ("GameSkillController");
			obj.transform.parent = this.transform;
			
			skillController = obj.GetComponent<GameSkillController>();
			
			if (skillController == null) {
				skillController = obj.AddComponent <GameSkillController>();
				skillController.GenerateSkillComponent(GameInGameDataManager.GetTempQuestStatus().hime.Count);
			}
		}
		
		return skillController;
	}
	
	public GameLeaderSkillController GetLeaderSkillController () {
		if (leaderSkillController == null) {
			GameObject obj = new GameObject ("GameLeaderSkillController");
			obj.transform.parent = this.transform;
			
			leaderSkillController = obj.GetComponent<GameLeaderSkillController>();
			
			if (leaderSkillController == null) {
				leaderSkillController = obj.AddComponent <GameLeaderSkillController>();
				
			}
			// Unlike the skill and ability controllers, this setup call runs whenever a new object
			// is created, whether the component was found or added.
			leaderSkillController.GenerateLeaderSkillComponent();
		}
		
		return leaderSkillController;
	}
	
	public GameAbilityController GetAbilityController () {
		if (abilityController == null) {
			GameObject obj = new GameObject ("GameAbilityController");
			obj.transform.parent = this.transform;
			
			abilityController = obj.GetComponent<GameAbilityController>();
			
			if (abilityController == null) {
				abilityController = obj.AddComponent <GameAbilityController>();
				abilityController.Generate(GameInGameDataManager.GetTempQuestStatus().hime.Count);
			}
		}
		
		return abilityController;
	}
	
	public GameStatusController GetStatusController () {
		return TalsaRa.MonoBehaviourExtendSingleton<GameStatusController>.Instance;
	}
	
	public GamePlayerAnimationController GetAnimationController() {
		if (playerAnimController == null) {
			playerAnimController = GetComponent<GamePlayerAnimationController>();
	
			if (playerAnimController == null) {
				playerAnimController = gameObject.AddComponent<GamePlayerAnimationController>();
			}
		}
		return playerAnimController;
	}
	
	public void SetRecoverTime (float resultTime) {
		// The new time is applied only while a countdown is running (timer above zero); otherwise
		// the call has no effect.
		if (timer > 0f) {
			timer = resultTime;
		}
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init () {
		// Setting the timer to zero and the mode to TIME_OUT keeps LateUpdate from counting down
		// before the first shot.
		timer = 0;
		GameCommonStatus.SetTimerMode (GameCommonStatus.GameTimerMode.TIME_OUT);
		
		GetSkillController ();
		GetAbilityController ();
		
		// The leader controller is created here only after the tutorial. Later calls such as the
		// log in SetPlayer or SkillOnDamaged still create it on demand.
		if (TutorialManager.IsTutorialEnd) {
			GetLeaderSkillController ();
		}
		
		// OnMoveNearWall and OnMoveDefaultNearWall send messages to this object, so Init must run
		// before the first shot.
		Wall = GameObject.FindWithTag("WallNear");
		
		InGameLogUtility.PrintInitilizeStatusLog ();
	}
	
	/// <summary>
	/// プレイヤーのセット
	/// </summary>
	public void SetPlayer () {
		Debug.Log(InGameLogUtility.Log("========== PlayerController_SetPlayer =========="));
		
		// Zeroing this means every snap-back tween returns the piece to its parent's origin.
		playerFirstLocalPosition = Vector3.zero;
		
		// プレイヤーのGameObjectを取得
		GameObject player = GameCommonReference.PlayerTransform.gameObject;
		
		// 座標を指し示すオブジェクトの座標セット
		GetPlayerFirstPosition();
		
		// 現在のプレイヤーTransformの取得
		currentPlayerTransform = GameCommonReference.PlayerTransform;
		
		// Playerの格納
		if(gamePlayer == null)
		{
			GetWeapon();
		}
		
		// 段階の格納
		GetInGamePlayerData().HimeRarelity();
			
		// 攻撃時間算出
		GetInGamePlayerData().SetupAttackTime();
		
	 	// 移動速度算出
		GetInGamePlayerData().SetupSpeed();
			
		// The thresholds are checked from the top, so 200 or more always picks level 3 even if the
		// ratio thresholds are higher. The FX name is the attribute name plus a digit. For
		// example, love 250 gives suffix "3", and love below PrincessLoveMin removes the effect.
		int love = GetInGamePlayerData().GetHimeStatus().love;
		
		if (love >= 200) {
			GetWeapon().ChangeFX(GameCommonReference.NowAttributeType + "3");
		} else if (love >= GetInGameDataRatio().PrincessLoveMid) {
			GetWeapon().ChangeFX(GameCommonReference.NowAttributeType + "2");
		} else if (love >= GetInGameDataRatio().PrincessLoveMin) {
			GetWeapon().ChangeFX(GameCommonReference.NowAttributeType + "1");
		} else {
			GetWeapon().DeleteFx();
		}
		
		GameNGUIManager.SetAttribute(GameCommonReference.NowAttributeType);
		
		//主の弾に渡すパラメータ 
		SetPlayerLine(GetInGamePlayerData().GetHimeStatus().loveMax, GetInGamePlayerData().GetRarelityRank());
		
		// アクションステートの初期化
		GameCommonStatus.SetPlayerActionState(GameCommonStatus.GamePlayerActionState.IDLE);
		
		// These Get calls also create any controller that does not exist yet, including the leader
		// skill controller during the tutorial.
		InGameLogUtility.PrintPlayerTurnLog (GetLeaderSkillController (), GetSkillController (), GetAbilityController ());
	}
	
	/// <summary>
	/// 1度目の跳ね返りフラグを立てる
	/// </summary>
	public void SetFirstReflection () {
		gamePlayer.IsFirstReflection = true;
	}

	private void SetPlayerLine(int loveMax, int rankNo) {
		gamePlayer.PlayerLine(loveMax, rankNo);
	}
	
	/// <summary>
	/// 主の弾に渡すカウントをリセットをする
	/// </summary>
	public void ResetPlayerLine() {
		gamePlayer.ResetPlayerLine();
	}
	
	/// <summary>
	/// 姫スキルの、リザルト開始を知らせる
	/// </summary>
	public void SkillOnResult () {
		GetSkillController().OnResultAll();
		// 主スキルのリザルト開始を知らせる
		LeaderSkillOnResult();
	}
	
	/// <summary>
	/// 姫スキルの、ダメージ開始を知らせる
	/// </summary>
	public void SkillOnDamaged () {
		// Damage notifications go out first, while this attack's modifiers still hold. ResetAttack
		// then clears them before the leader skill run and the ability check prepare the next
		// turn.
		GetSkillController().OnDamagedAll();
		// 主スキルの開始を知らせる
		LeaderSkillOnDamaged();
		// 特性の開始を知らせる
		AbilityOnDamaged();
		
		ResetAttack();
		// 主スキルのRUN開始を知らせる
		LeaderSkillOnRun();
		// 姫特性のCheck処理
		PrincessAbilityCheck();
	}
	
	/// <summary>
	/// 攻撃情報のリセット
	/// </summary>
	public void ResetAttack () {
 		Debug.Log(InGameLogUtility.UpdateValue(" Reset Value "));
		
		// Clears every per-attack flag and ratio, so each turn starts from neutral multipliers of
		// 1 and cleared flags.
		GameCommonStatus.IsAntiNeedle = false;
		GameCommonStatus.NeedleRecover        = 0f;
		GameCommonStatus.IsAntiSlip = false;
		
		GameCommonStatus.IsSTRUpByObstacle = false;
		
		GameInGameDataManager.ResetPlayerAttackTime();
		
		 // 主スキルの時間補正リセット
		GameInGameDataManager.GetInGameDataRatio().AttackTimeLeaderRatio = 1f;
		GameInGameDataManager.GetInGameDataRatio().STRLeaderSkillRatio = 1f;
		
		// 主攻撃補正のリセット
		GameInGameDataManager.GetInGameDataRatio().ResetLSAttackRatio();
		// STR表示を更新する
		GameNGUIManager.RefreshAllSTRLabel();
		// クリティック補正のリセット
		GameInGameDataManager.GetInGameDataRatio().ResetCriticalRatio();
		// コンボ補正のリセット
		GameInGameDataManager.GetInGameDataRatio().ResetAddComboBonus();
		// クリティック回数のリセット
		GameInGameDataManager.GetInGameDataRatio().ResetCriticalTimes();
		// クリティックフラグのリセット
		GameInGameDataManager.GetInGameComboManager().ResetCriticalFlag();
		// 障害物フラグのリセット
		GameCommonStatus.SetObstacleDirChange(false);
		GameCommonStatus.SetObstacleSpeedChange(false);
		GameCommonStatus.SetObstacleSkill(false);
		GameCommonStatus.SetObstacleKinoko(false);
		// かじりつくのフラグリセット
		GameCommonStatus.SetBranchEater(false);
		// 跳ね返り数のリセット
		GameCommonReference.PlayerContainer.GetPlayerCatapult().targetLine.ReflectCount = Mathf.CeilToInt (1);
		// 回復補正のリセット
		GameInGameDataManager.GetInGameDataRatio().ResetRecoverUpRatio ();
		GameInGameDataManager.GetPlayerData().ResetIsHoldOnIfHp();
		GameInGameDataManager.GetInGameComboManager().ResetRecoverFlag();
	}

	/// <summary>
	///  姫スキル選択処理
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public void SelectSkill (int index) {
		// The leader skill controller is told about each princess skill selection, and is created
		// if it does not exist yet.
		GetSkillController().SelectedSkill(index);
		
		GetLeaderSkillController().OnRunPrincessSkill ();
	}
	
	// Leader Skill
	/// <summary>
	///  主スキル開始を知らせる
	/// </summary>
	public void LeaderSkillOnRun () {
		GetLeaderSkillController().OnRun ();
	}

	/// <summary>
	/// Leaders the skill on run wait.
	/// </summary>
	public void LeaderSkillOnRunWait() {
		GetLeaderSkillController().OnRunWait ();
	}
	
	/// <summary>
	/// Leaders the skill on shot.
	/// </summary>
	private void LeaderSkillOnShot () {
		GetLeaderSkillController().OnShot ();
	}
	
	/// <summary>
	/// Leaders the skill on shot comp.
	/// </summary>
	private void LeaderSkillOnShotComp () {
		GetLeaderSkillController().OnShotComp ();
	}

	/// <summary>
	/// 主スキルのResult開始時の処理
	/// </summary>
	private void LeaderSkillOnResult () {
		GetLeaderSkillController().OnResult ();
	}
	
	/// <summary>
	/// 主スキルのダメージ時の処理
	/// </summary>
	private void LeaderSkillOnDamaged () {
		GetLeaderSkillController().OnDamaged ();
	}
	
	/// <summary>
	/// 姫スキルのRun待機を告知する
	/// </summary>
	public void SkillOnRunWait () {
		GetSkillController().OnRunWaitAll();
	}
	
	// Princess Ability
	/// <summary>
	/// 姫特性の毎フレームCheck処理
	/// </summary>
	private void PrincessAbilityCheck () {
		// Only SkillOnDamaged calls this in this class. The abilities are applied once per damage
		// phase, and then the battle objects continue their ability handling.
		GetAbilityController().SetPrincessAbilities();
		GameCommonReference.BattleObjectController.AbilityContinue();
	}
	
	/// <summary>
	/// The ability on shot comp.
	/// </summary>
	private void AbilityShotComp () {
		GetAbilityController().OnShotCompAbility();
	}
	
	/// <summary>
	/// 特性のDamaged
	/// </summary>
	private void AbilityOnDamaged () {
		GetAbilityController().OnDamagedAbility();
	}
	
	public void SetMaxDistance (float max) {
		// This must be set before dragging, because it is the clamp limit in TempPositionOutPut.
		maxDistance = max;
	}
	
	// プレイヤータップ検知
	private void LateUpdate () {
		// 時間切れのチェック
		if (GameCommonStatus.TimerMode == GameCommonStatus.GameTimerMode.COUNT_UP) {
			// The countdown runs before the input checks, so a time-out on this frame is already
			// in effect before any tap is read.
			TimeUpTimer();
		}
		
		if (IsControlEnable ()) {
			OnControlEnable ();
		} else {
			// TapCancel returns at once unless a drag is in progress, so a drag that loses control
			// because of a state change snaps back.
			OnControlDisable ();
		}
		
		// アクション用操作
		if (GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_SLASH) {
			// While the shot is in flight, a mouse-button press on any frame triggers the player
			// action chosen by the current action type; NORMAL does nothing.
			switch(GameCommonStatus.PlayerActionType) {
			case GameCommonStatus.GamePlayerActionType.NORMAL:			// 変更なし
			default:
				break;
			
			case GameCommonStatus.GamePlayerActionType.BACK_WARD:		// バックステップ
				GenericTap(gamePlayer.OnBackWard);
				break;
			
			case GameCommonStatus.GamePlayerActionType.JUMP:				// ジャンプ
				GenericTap(gamePlayer.OnJump);
				break;
			
			case GameCommonStatus.GamePlayerActionType.DROP_BOMB:			// 爆弾
				GenericTap(gamePlayer.OnDropBomb);
				break;
			}
		}
	}
	
	private void GenericTap (System.Action action) {
		bool tap = Input.GetMouseButtonDown(0);
		
		if (tap) {	
			action ();
		}
	}
	
	private bool IsControlEnable () {
		// All four must hold: no ALL_HIT attack, tap state GAME, sequence PLAYER_TURN, and a
		// current player transform.
		return GameCommonStatus.AttackPattern != GameCommonStatus.GameAttackPattern.ALL_HIT &&
			GameCommonStatus.TapState == GameCommonStatus.GameTapState.GAME &&
			GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN &&
			currentPlayerTransform != null;
	}
	
	/// <summary>
	///  操作可能な時の処理
	/// </summary>
	private void OnControlEnable () {
		TapCheck ();
	}
	
	/// <summary>
	/// 操作不可の時の処理
	/// </summary>
	private void OnControlDisable () {
		TapCancel ();
	}
	
	// GameingDataManagerの管理プレイヤーデータの取得
	private GamePlayerData GetInGamePlayerData () {
		return GameInGameDataManager.GetPlayerData ();
	}
	
	// 倍率取得
	private GameInGameDataRatio GetInGameDataRatio () {
		return GameInGameDataManager.GetInGameDataRatio ();
	}
	
	// プレイヤータップ検知
	private bool TapPlayerCheck () {
		// 触っている位置からRay発射
		Ray ray = GameCommonReference.QuestUnitManager.CameraContainer.GetQuestCamera().ScreenPointToRay(Input.mousePosition);
		
		bool isTap = false;
		
		// Looks at every hit within 30 units, so the tap counts even when another collider lies in
		// front of the piece.
		foreach(RaycastHit hit in Physics.RaycastAll(ray, 30f)) {
			if(hit.transform == currentPlayerTransform) {
				isTap = true;
				break;
			}
		}
		
		return isTap;
	}
	
	private Vector3 TempPositionOutPut () {
		// 移動HorizontalMove
		float depth = 10 + 16; //EventUIのCamera位置+カメラのフィールド位置
		Vector2 touchPos = Input.mousePosition;
		Vector3 pp = new Vector3(touchPos.x, touchPos.y, depth);
		Vector3 cameraTouchPosition = Camera.main.ScreenToWorldPoint (pp);
		// The touch point is flattened to the start height. Its z is kept at or below the start z,
		// so the piece can only be pulled backward.
		cameraTouchPosition.y = playerFirstPosition.y;
		cameraTouchPosition.z = Mathf.Min(cameraTouchPosition.z, playerFirstPosition.z);
		
		Vector3 direction = (playerFirstPosition - cameraTouchPosition).normalized;
		float playerDistance = Vector3.Distance (playerFirstPosition,  cameraTouchPosition);
		
		// Moves along the line from the start toward the touch, with the length clamped. For
		// example, start (0,0,0), touch (0,0,-8) and maxDistance 5 give direction (0,0,1),
		// distance 8, and a result of (0,0,-5).
		Vector3 ret = playerFirstPosition - direction * Mathf.Clamp (playerDistance, 0, maxDistance);
		ret.y = playerFirstPosition.y;
		
		// PullClamp gets the unclamped distance, so it can reach 1 even when maxDistance limits
		// the position.
		PullClamp(playerDistance);
		return ret;
	}

    /// <summary>
    /// Defaults to 1. For BACK_WARD or JUMP actions it scales the pull into 0..1. For example, with
    /// MAX_CUR_POS 6, a distance of 3 gives 0.5 and a distance of 9 gives 1.
    /// </summary>
    private void PullClamp(float playerDistance)
    {
        //走行中のクランプが、1だと感覚が長いので短い感覚のクランプを作る
        clampPlayerPullPos = 1;

        if (GameCommonStatus.PlayerActionType == GameCommonStatus.GamePlayerActionType.BACK_WARD
            || GameCommonStatus.PlayerActionType == GameCommonStatus.GamePlayerActionType.JUMP)
        {
            
            float _ClampTest = Mathf.Clamp(playerDistance, 0, MAX_CUR_POS);
            clampPlayerPullPos = Mathf.Clamp01(_ClampTest / MAX_CUR_POS);
            
        }
        
        
    }

	
	// タップ検知
	private void TapCheck () {
		// A release takes priority. A press on this frame goes to OnTapDown, a held button goes to
		// OnTap, and a frame with no button does nothing.
		bool tapDown = Input.GetMouseButtonDown(0);
		bool tapUp = Input.GetMouseButtonUp (0);
		bool tap = Input.GetMouseButton(0);

		if (tapUp) {
			InGameTapManager.OnTapUp (this);
			
		} else if (tap) {
			if (tapDown) {
				InGameTapManager.OnTapDown (this);
			} else {
				InGameTapManager.OnTap (this);
			}
		}
	}
	
	/// <summary>
	/// タップダウン時
	/// </summary>
	public void OnTapDown () {
		// The camera switches before the hit test, so even a tap that misses the piece changes the
		// camera.
		cameraContainer.SetPlayerTapCamera();
		
		// プレイヤーがタップされていることが条件
		if (!TapPlayerCheck()) {
			TapCancel ();
			return;
		}
		
		GameCommonAnimation.ClosePlayerPTBarrier();
		// Kills any running snap-back tween on the piece so it does not fight the drag.
		HOTween.Kill(currentPlayerTransform);
		
		GameCommonStatus.IsPlayerTapDown = true;
		GameCommonReference.QuestUnitManager.BgContainer.ShowRange ();
		
		// 敵のパラメーターUIを表示
		GameCommonReference.BattleObjectController.ShowEnemy3DUI ("Enemy3DUI");
		GameNGUIManager.GetAttackInfo().Play (true);
		
		// プレイヤータップ中に敵の移動開始
		GameCommonReference.BattleObjectController.ObjectTriggerCheck ();
	}
	
	/// <summary>
	/// 触れている間
	/// </summary>
	public void OnTap () {
		// Dragging works only when the press started on the piece; otherwise the flag stays false
		// and nothing moves.
		if (GameCommonStatus.IsPlayerTapDown) {
			currentPlayerTransform.position = TempPositionOutPut ();
			GameCommonStatus.IsPlayerTapDown = true;
			
			GetAnimationController().AnimationPlay("ready");

			// The piece faces from its dragged spot back toward the start, which is the direction
			// it will fire.
			currentPlayerTransform.localRotation = GetPlayerRotation ();
			GameNGUIManager.GetEnemyParameterUIController().SetDisable();
		}
	}
	
	/// <summary>
	/// タッチを離した時
	/// </summary>
	public void OnTapUp () {
		if (!GameCommonStatus.IsPlayerTapDown) {
			return;
		}
		
		// 敵のパラメーターUIをフェードアウト
		GameNGUIManager.GetEnemyParameterUIController().SetActive();
		GameCommonReference.BattleObjectController.HideEnemy3DUI ();		
		GameNGUIManager.GetAttackInfo().Skip();

		// チャージ作る
		float distance = GetPlayerDifference().magnitude;
		float fx = 0.0f;
		if (distance > limitDistance) {
			Vector3 position = currentPlayerTransform.localPosition;
			if (position.z < MIN_Z) {
				// 打つ
				if (GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.NORMAL) {
					// NORMAL mode fires the piece itself and starts the countdown. Every other
					// mode launches a separate slash object below.
					Slash ();
					CountStart ();
				} else if(GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL){
                    GameObject fxGameObject = null;
                    playerRot = GetPlayerRotation();
                    
                    // CANNON and any unlisted mode spawn the effect after fx seconds (1.0), placed
                    // 1 up and 5 back from the piece and turned by playerRot. fx then becomes 1.2,
                    // so the slash object launches 0.2 s after the effect. LASER and OTHER keep fx
                    // at 0.
                    switch (GameCommonStatus.SlashMode)
                    {
                        case GameCommonStatus.GameSlashMode.CANNON:
                        default:
                            fx = 1.0f;
                            playerRot = GetPlayerRotation();
                            Debug.LogWarning("1 " + playerRot);

                            Delayed.Execute(() => {
                                Vector3 v = GameCommonReference.PlayerTransform.localPosition;
                                v.y += 1;
                                v.z -= 5;

                               var fx2 = GameCommonAnimation.GetEffectPool(slashEffectName, GameCommonReference.FxStagePath, this.gameObject).PlayEffect(v);
                               fxGameObject = ((GameEffectObjectBase)fx2).gameObject;
                               fxGameObject.transform.localRotation = playerRot;
                            }, fx);


                            //エフェクトの発生時間 0.2秒 
                            fx += 0.2f;

                        break;

                        case GameCommonStatus.GameSlashMode.LASER:

                            break;

					    case GameCommonStatus.GameSlashMode.FLAME:
						    // This overwrites the field, so later CANNON shots also use this name
						    // until SetSlashEffectName is called again.
						    slashEffectName = "FxEnemy_Attack_C_LIGHT";
						    fxGameObject = GameCommonReference.PlayerTransform.gameObject;


						    // FLAME turns the piece itself toward the shot and plays the effect
						    // along its forward axis, scaled to 30 units.
						    fxGameObject.transform.localRotation = GetPlayerRotation ();
						    Vector3 forthVecFlame = fxGameObject.transform.forward * 30;
						    GameCommonAnimation.PlayerEffect(GameCommonReference.FxEnemyAttackPath + slashEffectName, gameObject, forthVecFlame, 0.20f, 0.2f);
						    fx = 0.20f;

						    break;

					    case GameCommonStatus.GameSlashMode.OTHER:

						    break;
				    }


				    SlashObject(GetPlayerDifference().normalized, fx);
				    ReleaseSlash ();
				}
				// After any shot, drag is set to zero so the player bodies move freely. The
				// coroutine loops only while the timer mode is COUNT_UP, which CountStart sets in
				// the NORMAL branch.
				GameCommonStatus.IsPlayerTapDown = false;
				GameCommonReference.QuestUnitManager.BgContainer.HideRange ();
				PlayerFriction (0.0f);
				StartCoroutine ("EnemyZeroCheck");
				return;
			}
		}
		// Every release that does not pass both the distance and depth checks returns the piece to
		// its start.
		TapCancel ();
	}
	
	/// <summary>
	/// プレイヤーをタップするのを止めたとき
	/// </summary>
	private void TapCancel () {
		// Without an active drag there is nothing to undo, so repeated calls from OnControlDisable
		// do nothing.
		if (!GameCommonStatus.IsPlayerTapDown) {
			return;
		}
		
		GameCommonAnimation.PlayerPTBarrier();
		Release ();
		GameCommonStatus.IsPlayerTapDown = false;
		GetAnimationController().AnimationIdle("idle");
		
		GameCommonReference.QuestUnitManager.BgContainer.ShowCircle ();
	}
	
	/// <summary>
	/// 離したときプレイヤーを戻す
	/// </summary>
	private void Release () {
		// Tweens the local position back to the start over 0.25 s; OnTapDown kills this tween if a
		// new drag begins.
		HOTween.To (currentPlayerTransform, 0.25f, new TweenParms().Prop ("localPosition", playerFirstLocalPosition));
	}
	
	/// <summary>
	/// 離したときプレイヤーを戻す SLASH_MODEが切り替えられるまでの間は必ずここを通る
	/// </summary>
	private void ReleaseSlash () {
		// The timeline stops the animation, starts the ready rotation, plays the sound, and tweens
		// back over 0.15 s. It then plays cannon_ready, waits 1.0 s, plays cannon_shot, waits 1.4
		// s, and returns to idle, roughly 2.55 s in total.
		Sequence sq = new Sequence (new SequenceParms ().OnStart (()=> {
			GetAnimationController().AnimationStop();
		}));

		float start = 0.15f;
		float cannonDuration = 0f;
		sq.AppendCallback (()=>{
			GetAnimationController().AnimationPlayRotation("ready");
		});
		
		sq.AppendCallback (()=>{
			// The light sound is the default; only OTHER switches to the fire sound, and FLAME,
			// which is not listed, keeps the default.
			string se = "skill_all_hit_C_LIGHT";
			switch(GameCommonStatus.SlashMode) {
			case GameCommonStatus.GameSlashMode.BULLET:
				break;
			
			case GameCommonStatus.GameSlashMode.CANNON:
				se = "skill_all_hit_C_LIGHT";
				break;
				
			case GameCommonStatus.GameSlashMode.LASER:
				break;
			case GameCommonStatus.GameSlashMode.NORMAL:
				break;
			case GameCommonStatus.GameSlashMode.OTHER:
				se = "skill_all_hit_C_FIRE";
				break;
			}
			SoundManager.PlaySE("Game", se, false);
		});
		
		sq.Append (HOTween.To (currentPlayerTransform, start, new TweenParms().Prop ("localPosition", playerFirstLocalPosition)));
		
		sq.AppendCallback (()=>{
			cannonDuration = GetAnimationController().AnimationPlayRotation("cannon_ready");
            Debug.LogWarning("cannonDuration:  " + cannonDuration);
		});
		
		sq.AppendInterval (1.0f);
		
		sq.AppendCallback (()=>{
				GetAnimationController().AnimationPlayRotation("cannon_shot");
		});
		sq.AppendInterval (1.4f);
		
		sq.AppendCallback (()=>{
			GetAnimationController().AnimationStopRotation("cannon_shot");
			GetAnimationController().AnimationIdle("idle");
		});
		
		sq.Play ();
	}
	
	/// <summary>
	/// 射撃
	/// </summary>
	private void Slash () {
		// Skills see the direction and the speed clamp is applied before Shot, so both affect this
		// launch. Clearing the transform turns control off until SetPlayer runs again.
		Vector3 direction = GetPlayerDifference ().normalized;
		skillController.OnShotAll(direction);
		gamePlayer.SetShotSpeedClamp(clampPlayerPullPos);
		gamePlayer.Shot (direction, gameObject);

		// 主スキルのShot開始を知らせる
		LeaderSkillOnShot ();
		GameCommonStatus.SetIsPlayerSlash (true);
		
		currentPlayerTransform = null;
		
		cameraContainer.SetEaseType (EaseType.EaseInOutQuart);
		// IsPlayerSlashAfter becomes true only when the 0.5 s camera move finishes, not right
		// away.
		cameraContainer.CameraMove (GameCameraContainer.CameraMode.PLAYER_SLASH, 0.5f, 0.0f, ()=> {
			GameCommonStatus.IsPlayerSlashAfter = true;
		});
		
		OnMoveNearWall ();

		GameCommonStatus.SetAttackPattern (GameCommonStatus.GameAttackPattern.NORMAL_HIT);
		// Entering PLAYER_SLASH lets LateUpdate read action taps during the flight.
		GameCommonStatus.SetSequenceState (GameCommonStatus.GameSequenceState.PLAYER_SLASH, 0.0f);
		
		InGameLogUtility.PrintShotLog (GameCommonStatus.AttackPattern, direction, GetLeaderSkillController (), GetSkillController (), GetAbilityController ());
	}
	
	/// <summary>
	/// 弾を作る
	/// </summary>
	/// <returns>
	/// The slash.
	/// </returns>
	private void SlashObject (Vector3 direction, float delayTime) {
		// Only the x scale follows slashRadius; for example, a radius of 1.5 gives (1.5,1,1).
		GamePlayerSlash slash = GameCommonReference.PlayerContainer.GenerateSlash(0);//ここの引数ごめんなさい
		
		//弾のサイズの変更
        //横のサイズだけ変更する

        Vector3 changeScaleVector = Vector3.one;
        changeScaleVector.x *= slashRadius;
		slash.transform.localScale = changeScaleVector;
		
		// CANNON, FLAME and any unlisted mode such as LASER make the collider a trigger; BULLET,
		// NORMAL and OTHER keep a solid collider.
		switch(GameCommonStatus.SlashMode){
        case GameCommonStatus.GameSlashMode.BULLET:
        case GameCommonStatus.GameSlashMode.NORMAL:
			break;
        case GameCommonStatus.GameSlashMode.CANNON:
			slash.collider.isTrigger = true;
			break;
		case GameCommonStatus.GameSlashMode.FLAME:
			slash.collider.isTrigger = true;
			break;
		case GameCommonStatus.GameSlashMode.OTHER:
			break;
		default:
			slash.collider.isTrigger = true;
			break;
		}
		
		//エフェクト関係のアニメータを参照して回転させて、射撃を行う
		//斬撃のTrail位置を考えて、アニメーションの表示タイミングを考える
		Delayed.Execute (() => {
			// Runs after delayTime, so the rotation and direction come from the moment of release,
			// not from where the piece is when the callback fires.
			slash.transform.localRotation = playerRot;
			slash.Shot (direction, gameObject);
			skillController.OnShotAll (direction);
			GameCommonStatus.SetIsPlayerSlash (true);
		}, delayTime);
		
		//ここまで

		OnMoveNearWall ();
		// Unlike Slash, the after-slash flag is set at once, and the attack pattern is SLASH_HIT
		// instead of NORMAL_HIT.
		GameCommonStatus.IsPlayerSlashAfter = true;
		
		GameCommonStatus.SetSequenceState (GameCommonStatus.GameSequenceState.PLAYER_SLASH, 0.0f);
		GameCommonStatus.SetAttackPattern (GameCommonStatus.GameAttackPattern.SLASH_HIT);
		
	}
	
	/// <summary>
	/// Shots the comp.
	/// </summary>
	private void ShotComp () {
		// Every controller is told the shot is complete, the player line resets and the wall goes
		// back, and then the attack sequence completion is chosen by mode.
		GetSkillController().OnShotCompAll();
	 
		LeaderSkillOnShotComp ();
		AbilityShotComp ();
		// 主の弾に渡すカウントをリセットをする
		ResetPlayerLine();
		
		GameCommonReference.BattleObjectController.HideEnemy3DUI ();
		GameNGUIManager.GetAttackInfo().Skip();

		OnMoveDefaultNearWall ();
		
		switch (GameCommonStatus.ModeState) {
		case GameCommonStatus.GameModeState.NORMAL:
			GetPlayerAttackSequence().NormalComp();
			break;
		
		case GameCommonStatus.GameModeState.BOSS:
		case GameCommonStatus.GameModeState.RARE_BOSS:
			// ザコ敵を全滅させているかどうかのチェック
			if (GameCommonReference.BattleObjectController.EnemyZeroCheck()) {
			
				// スラッシュモードが切り替わっていなかったらCook
				if (GameCommonStatus.SlashMode == GameCommonStatus.GameSlashMode.NORMAL) {	
					GetPlayerAttackSequence().BossComp();
				} else {
					GetPlayerAttackSequence().NormalComp();
				}
			} else {
				GetPlayerAttackSequence().NormalComp();
			}
			
			break;
		
		// RAID and VS run no completion here.
		case GameCommonStatus.GameModeState.RAID:
			break;
		
		case GameCommonStatus.GameModeState.VS:
			break;

		default:
			GetPlayerAttackSequence().NormalComp();
			break;
		}
	}
	
	/// <summary>
	/// 撃つときに前にある壁を近づける
	/// </summary>
	private void OnMoveNearWall () {
		float time = 0.5f;
		// DontRequireReceiver means the call is silent if no component on the wall handles OnMove.
		Wall.SendMessage("OnMove", time, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// 撃った後に壁を戻す
	/// </summary>
	private void OnMoveDefaultNearWall () {
		Wall.SendMessage("OnMoveDefault", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// 敵全滅時間切れターン終了カウント開始
	/// </summary>
	private void CountStart () {
		// The attack time becomes the countdown, and COUNT_UP makes LateUpdate call TimeUpTimer
		// every frame.
		timer = GetInGamePlayerData().GetPlayerAttackTime();
		
		Debug.Log(InGameLogUtility.UpdateValue("Final PlayerAttackTime : " + timer));
		
		GameCommonStatus.SetTimerMode(GameCommonStatus.GameTimerMode.COUNT_UP);
		GameNGUIManager.LimitTimeIsCount (true);
	}
	
	/// <summary>
	/// ターンを終了しなかったら
	/// </summary>
	private void TimeUpTimer () {
		// Example: timer 0.01 and deltaTime 0.016 leave -0.006, which is clamped to 0. Switching
		// to TIME_OUT makes this branch fire only once.
		timer -= Time.deltaTime;
		
		if (timer <= 0) {
			timer = 0;
			GameCommonStatus.SetTimerMode(GameCommonStatus.GameTimerMode.TIME_OUT);

			// プレイヤーのスポアノートを送る
			GameCommonReference.PlayerTransform.SendMessage ("OnTimeOut");
			
			// Parameterの文字色を白に戻し、表示を止める
			GameNGUIManager.LimitTimeIsCount (false);
			
			// 強制ターン終了
			PlayerFriction (8f);
		}
	}
	
	/// <summary>
	/// 敵が0の時を判定する
	/// </summary>
	/// <returns>
	/// The zero check.
	/// </returns>
	private IEnumerator EnemyZeroCheck() {
		// Polls every 0.1 s while COUNT_UP. Setting TIME_OUT after all enemies are gone ends the
		// loop and stops TimeUpTimer.
		while (GameCommonStatus.TimerMode == GameCommonStatus.GameTimerMode.COUNT_UP) {
            yield return new WaitForSeconds(0.1f);
			if (GameCommonReference.QuestUnitManager.BattleObjectController.EnemyZeroCheck()) {
				
				StopPlayer (8f);
				GameCommonReference.PlayerTransform.SendMessage ("OnTimeOut");
				GameCommonStatus.SetTimerMode(GameCommonStatus.GameTimerMode.TIME_OUT);
			}
		}
	}
	
	/// <summary>
	/// 一番手前の敵を倒したときは項目を停止させ、タブ無効
	/// </summary>
	private void StopPlayer (float dragPoint) {
		// The name-based stop matches the name-based StartCoroutine in OnTapUp.
		StopCoroutine ("EnemyZeroCheck");
		
		GameNGUIManager.LimitLastObject ();
		// A zeroed timer also means SetRecoverTime can no longer extend the turn.
		timer = 0;
		
		PlayerFriction (dragPoint);
	}
	
	public void PlayerFriction (float dragPoint) {
		List<GameObject> playerGameObjects = new List<GameObject>();
		
		// Player and PlayerBranch objects are handled together. A drag of 0 after a shot lets them
		// slide, and 8 brings them to a stop.
		playerGameObjects.AddRange (GameObject.FindGameObjectsWithTag("Player"));
		playerGameObjects.AddRange (GameObject.FindGameObjectsWithTag("PlayerBranch"));
		playerGameObjects.RemoveAll (obj => obj == null);
		
		foreach(GameObject obj in playerGameObjects) {
			obj.rigidbody.drag = dragPoint;
		}
	}
	
#region Test Method
	
	/// <summary>
	/// ゲーム開始時に色をテスト
	/// </summary>
	void TestAttribute () {
		// Range with int bounds excludes 4, so the index is 0 to 3. WATER fills two of the four
		// slots, so it comes up half the time.
		int randomNum = UnityEngine.Random.Range(0,4);
		List<GameDefine.AttributeType> attributeTypes = new List<GameDefine.AttributeType>();

		attributeTypes.Add(GameDefine.AttributeType.WATER);
		attributeTypes.Add(GameDefine.AttributeType.WATER);
		attributeTypes.Add(GameDefine.AttributeType.WIND);
		attributeTypes.Add(GameDefine.AttributeType.FIRE);
		
				
		GameNGUIManager.SetAttribute(attributeTypes[randomNum]);
		
		Debug.LogWarning("!!! TEST !!!" + "attributeTypes[randomNum] --- " + attributeTypes[randomNum]);
	}
#endregion
}
