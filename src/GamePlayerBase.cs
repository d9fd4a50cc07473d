/*
 * Drives a launched player ball built on a Rigidbody with a SphereCollider. Init parks it
 * kinematic with an enlarged, pulled-back collider, and Shot makes it dynamic and adds a velocity
 * change along the given direction. A coroutine then records the resulting speed in ShotSpeed, and
 * collision and trigger callbacks rescale velocity back to that speed through FixedSpeed,
 * optionally steering the first hits along the catapult's queued reflections. Each Update checks
 * IsLimit and calls ShotComp, which re-runs Init and notifies the receiver. Jumps tween the body
 * and collider center with HOTween, and OnDropBomb spawns an obstacle at most once per 0.4
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;

public class GamePlayerBase : TalsaRa.MonoBehaviourExtend
{
	/// <summary>
	/// Assigned only in Init and read by FixedUpdate, Shot and OnDropBomb for speed and STR, so
	/// Init must run before any shot.
	/// </summary>
	protected GamePlayerData	gamePlayerData;
	protected Transform			playerBodyTransform;
	protected GameObject		shotReceiver;
	protected Vector3			direction;
	/// <summary>
	/// Set from the prefab collider center in OnAwake; Shot restores it, while pullColliderCenter
	/// is the same vector with z forced to -0.7 for the resting state.
	/// </summary>
	protected Vector3			defaultColliderCenter;
	protected Vector3			pullColliderCenter;
	protected SphereCollider	playerCollider;
	/// <summary>
	/// Copied from the GameObject tag in OnAwake; only the "Player" tag gets line effects, a
	/// LineContainer lookup and the leader-skill hit check.
	/// </summary>
	protected string			playerTag = string.Empty;
	/// <summary>
	/// Zero after Init, then set by SetSpeed to the speed magnitude reached one frame after Shot;
	/// FixedSpeed only acts while it is above zero.
	/// </summary>
	public float				ShotSpeed {
									set;
									get;
								}
	
	/// <summary>
	/// True after SetSpeed's 0.2 second delay, under COUNT_UP, once speed drops below 1;
	/// FixedUpdate then pushes the ball forward again.
	/// </summary>
	public bool					IsDontMove{
									get {
										return this._isStarted && GameCommonStatus.TimerMode == GameCommonStatus.GameTimerMode.COUNT_UP && this.rigidbody.velocity.magnitude < 1.0f;
									}
								}
	protected GameObject		lineContainer = null;
	protected Material[]		playerMaterials = null;
	
	/// <summary>
	/// Multiplies the player speed in Shot and FixedUpdate; OnAwake resets it to 1.
	/// </summary>
	protected float				shotSpeedClamp = 1.0f;

	private bool				_isStarted;
	private bool				_isJump;
	private SphereCollider		_sCollider;
	private bool				_isDropBombEnable = true;

	public void SetShotSpeedClamp(float speed0_1)
	{
		// Only a floor is applied: 0 becomes 0.05, 0.7 stays 0.7 and 1.5 stays 1.5.
		shotSpeedClamp = Mathf.Max (0.05f, speed0_1);
	}

	protected GamePlayerController playerController{ 
		get {
			return TalsaRa.MonoBehaviourExtendSingleton<GamePlayerController>.Instance;
		} 
	}
	protected GamePlayerAnimationController animController{ 
		get {
			return TalsaRa.MonoBehaviourExtendSingleton<GamePlayerController>.Instance.GetAnimationController( );
		} 
	}
	
	/// <summary>
	/// While true, each collision consumes one entry from the catapult's reflection queue; a
	/// mismatch or an empty queue clears it for the rest of the shot.
	/// </summary>
	public bool IsFirstReflection{ get; set; }
	//---------------------------------------------------------------------------
	// Event Function
	//---------------------------------------------------------------------------
	private void Awake () {
		OnAwake( );
	}
	
	private void Update () {
		// Runs before the virtual OnUpdate, so subclasses see the state after any ShotComp this
		// frame.
		OnUpdatePlayer( );
		OnUpdate( );
	}
	
	private void OnDestroy() {
		if( playerMaterials != null ){
			playerMaterials = null;
		}
	}
	
	private void FixedUpdate(){
		// A kinematic body is resting, not shot, so no push is applied.
		if( this.rigidbody.isKinematic ) return;
		
		if( IsDontMove ) {
			Vector3 velo =	this.transform.forward;
			velo.y = 0;
			velo = velo.normalized;
			float speed = gamePlayerData.GetPlayerSpeed( ) * shotSpeedClamp;
			// VelocityChange ignores mass: with player speed 20 and clamp 0.5 it adds 10 units per
			// second of horizontal forward velocity, then a short hop follows unless a jump is
			// running.
			this.rigidbody.AddForce( velo * speed, ForceMode.VelocityChange );
		
			OnJumpShort( );
		}
	}
	
	private void OnTriggerEnter (Collider collider)
	{
		OnPlayerTriggerEnter(collider);
	}

	private void OnCollisionEnter( Collision collision )
	{
		OnPlayerCollisionEnter( collision );
	}
	
	private void OnTriggerExit (Collider collider)
	{
		OnPlayerTriggerExit (collider);
	}

	
	//---------------------------------------------------------------------------
	// Function
	//---------------------------------------------------------------------------
	
	protected virtual Vector3 GetPlayerVelo()
	{
		// Vertical motion is dropped so facing and speed correction work in the horizontal plane
		// only.
		Vector3 velo = this.rigidbody.velocity;
		velo.y = 0;
		return velo;
	}

	protected virtual void OnPlayerCollisionEnter( Collision collision ) 
	{
				
		Vector3 velo = GetPlayerVelo();
		if (!this.rigidbody.isKinematic) 
		{
			if(this.IsFirstReflection)
			{
				GamePlayerCatapult catapult = GameCommonReference.PlayerContainer.GetPlayerCatapult();
				Queue<GameTargetLine.ReflectTarget> targetQue = catapult == null ? null :catapult.GetReflection();

				if(targetQue != null && targetQue.Count > 0)
				{
					// The entry is dequeued before the collider is compared, so a non-matching hit
					// consumes it and then the rest of the queue is cleared.
					GameTargetLine.ReflectTarget retTarget = targetQue.Dequeue();
					if(retTarget != null && collision.collider.gameObject == retTarget.target)
					{
						// Keeps the current speed magnitude but points it along the stored reflect
						// vector; a unit reflect of (0,0,1) at speed 12 gives (0,0,12).
						this.rigidbody.velocity = retTarget.reflect * Vector3.Distance( Vector3.zero, this.rigidbody.velocity);
						velo.y = 0;
						velo =  this.rigidbody.velocity;
					} else
					{
						IsFirstReflection = false;
						targetQue.Clear();
					}
				}else
				{
					IsFirstReflection = false;
					if( targetQue != null ) targetQue.Clear();
				}
			}
			// Applied after any reflection, so the reflected direction is also rescaled to
			// ShotSpeed.
			FixedSpeed( velo );
		}
		// The body turns to face the travel direction on every collision, even when kinematic.
		playerBodyTransform.LookAt( playerBodyTransform.position + velo, Vector3.up );
		
		OnHit(collision.collider.gameObject);
	}
	
	
	protected virtual void OnPlayerTriggerEnter (Collider collider)
	{
		Vector3 velo = GetPlayerVelo( );
		FixedSpeed( velo );

	}
	
	
	protected virtual void OnPlayerTriggerExit (Collider collider)
	{
		
	}
	
	/// <summary>
	/// The checks run in order: slipping skips everything; when TimerMode equals its enum's zero
	/// value, ShotSpeed is zeroed and the collider disabled; otherwise velocity is rescaled only
	/// under COUNT_UP or zero drag.
	/// </summary>
	protected void FixedSpeed( Vector3 velo ) 
	{
		//スロー状態のときは何もしない
		if (GameCommonStatus.IsPlayerSlip) {
			return;
		}
		//ドラッグが最大値ならば停止可能な状態
		if (ShotSpeed > 0 && GameCommonStatus.TimerMode == 0 && this.rigidbody.drag >= 8 ) {
			ShotSpeed = 0;
			this.collider.enabled = false;
			return;
		}

		if( ShotSpeed > 0 && GameCommonStatus.TimerMode == 0)
		{
			ShotSpeed = 0;
			this.collider.enabled = false;	
			return;
		}
			
		if( ShotSpeed > 0 )
		{
			if( GameCommonStatus.TimerMode == GameCommonStatus.GameTimerMode.COUNT_UP || this.rigidbody.drag == 0 )
			{
				Vector3 normalizeVelo = velo.normalized;
				// The input has y = 0, so velo (3,0,4) with ShotSpeed 20 becomes (12,0,16) and
				// vertical speed is removed.
				this.rigidbody.velocity = normalizeVelo * ShotSpeed;
			}
		}
	}

	//障害物に当たった際に、防御UPを判定する
	protected virtual void OnHit( GameObject obj )
	{
		//=====================================================
		//防御UP　‐判定
		//=====================================================
		if (GameCommonStatus.IsSTRUpByObstacle && playerTag == "Player") 
		{
			if( obj.GetComponent<GameBattleObjectBase>() != null)
			{
				GameBattleObjectBase battleObj = obj.GetComponent<GameBattleObjectBase>();

				// Types are matched exactly, so subclasses of the listed obstacles do not count;
				// only the Toggle check uses is and accepts subclasses.
				if (
						battleObj.GetType() == typeof(GameBattleObjectObstacle) ||
						battleObj.GetType() == typeof(GameBattleObjectObstacleAttribute) ||
						battleObj.GetType() == typeof(GameBattleObjectObstacleMove) ||
						battleObj.GetType() == typeof(GameBattleObjectObstacleRotation) ||
						battleObj.GetType() == typeof(GameBattleObjectObstacleDamage) ||
						battleObj.GetType() == typeof(GameBattleObjectObstacleWall) ||
						battleObj is GameBattleObjectObstacleToggle
					) 
				{
						GameCommonReference.PlayerController.GetLeaderSkillController().OnHit();
				}
					
			} else if(obj.GetComponent<GameBGWall>() != null)
			{
				GameCommonReference.PlayerController.GetLeaderSkillController().OnHit();
			}
		}
	}
	
	

	protected virtual void OnAwake() {
		transform.localPosition = Vector3.zero;
		playerCollider = this.GetComponent<SphereCollider>();
		// The returned materials are later reset by ResetTextureScale and released in OnDestroy.
		playerMaterials = InGameUtility.InitTextureScale( gameObject );

		defaultColliderCenter = pullColliderCenter = playerCollider.center;
		playerTag = this.tag;

		shotSpeedClamp = 1.0f;
	}

	protected void ResetTextureScale(){
		if (playerMaterials != null) {
			foreach( Material material in playerMaterials ){
				material.mainTextureScale = Vector2.one;
			}
		}
	}

	public virtual void Init( GamePlayerData data ) {
		this._isStarted = false;
		
		this.gamePlayerData =	data;
		// Zero drag lets FixedSpeed rescale velocity outside COUNT_UP.
		this.rigidbody.drag	= 	0;
		
		this.ShotSpeed 				= 0;
		
		// Kinematic makes FixedUpdate, OnUpdatePlayer and ShotComp do nothing until the next Shot.
		this.rigidbody.isKinematic = true;
		
		// Must precede the LineContainer lookup, because InitCollider is where playerBodyTransform
		// is first found.
		InitCollider( );
		
		if (this.lineContainer == null && playerTag == "Player") {
			this.lineContainer = playerBodyTransform.FindChild( "LineContainer" ).gameObject;
		}
		
		/// キャラクターの回転
		playerBodyTransform.localRotation = Quaternion.identity;
	}

	
	protected virtual void InitCollider() {
		// Resting collider: radius 1.6 with center pulled back to z -0.7; Shot switches back to
		// radius 0.5 and the default center.
		pullColliderCenter.z = -0.7f;
		playerCollider.radius			= 1.6f;
		playerCollider.center			= pullColliderCenter;
		
		if( playerBodyTransform == null )
		{
			playerBodyTransform				= transform.FindChild("kaeru");
		}
		
	}
	
	public virtual void Shot(Vector3 direction, GameObject receiver) {
		// The body must be dynamic before AddForce or the velocity change has no effect.
		this.rigidbody.isKinematic = false;
		this.shotReceiver = receiver;
		this.direction = direction;			
		playerCollider.radius			= 0.5f;
		playerCollider.center			= defaultColliderCenter;	
		
		SetPlayerRotation( );
		
		//----------------
		// 速度計算
		float speed = this.gamePlayerData.GetPlayerSpeed( ) * shotSpeedClamp;
		// The direction is not normalized here, so its length also scales the launch speed.
		this.rigidbody.AddForce( this.direction * speed, ForceMode.VelocityChange);
		
		// Notifies other components on this GameObject; DontRequireReceiver avoids an error when
		// none handles OnShot.
		this.SendMessage("OnShot", this.direction, SendMessageOptions.DontRequireReceiver );
		
		GameCommonReference.BattleObjectController.ShotStart();
		
		SoundManager.PlaySE( "Game", "player_slash", false );
		SoundManager.SetBGMVolume( GameDefine.INGAME_BGM_REDUCE_AMOUNT, 1.0f );
		
		GameCommonStatus.SetPlayerActionState( GameCommonStatus.GamePlayerActionState.ATTACK );
		StartCoroutine( SetSpeed() );
	}
	
	private IEnumerator SetSpeed() {
		// Gives physics a frame to apply the velocity change before its magnitude is read.
		yield return 0;
		ShotSpeed = Vector3.Distance( Vector3.zero, this.rigidbody.velocity );
		
		// The 0.2 second delay keeps IsDontMove false while the ball is still getting up to speed.
		yield return new WaitForSeconds(0.2f);
		this._isStarted = true;
	}

	protected virtual void SetPlayerRotation( )
	{
		/// プレイヤーの角度
		playerBodyTransform.localRotation = playerController.GetPlayerRotation();
	}
	
	public virtual void PlayerLine( int loveMax, int rankNo)
	{

		if( playerTag != "Player" ) {
			return;
		}
		
		ResetPlayerLine();

		// Below 200 no line is shown; ranks 1 to 4 load the D, C, B and A prefabs with the current
		// attribute appended, and any other rank shows nothing.
		if (loveMax < 200 ) {
			return;
		}

		switch (rankNo) {
		case 1:
			InGameUtility.InstantiateAddChild( lineContainer, Resources.Load("Game/Prefabs/Fx/Player/FxLine_D_" + GameCommonReference.NowAttributeType ) as GameObject, transform.position, transform.rotation );
			break;
		case 2:
			InGameUtility.InstantiateAddChild( lineContainer, Resources.Load("Game/Prefabs/Fx/Player/FxLine_C_" + GameCommonReference.NowAttributeType ) as GameObject, transform.position, transform.rotation );
			break;
		case 3:
			InGameUtility.InstantiateAddChild( lineContainer, Resources.Load("Game/Prefabs/Fx/Player/FxLine_B_" + GameCommonReference.NowAttributeType ) as GameObject, transform.position, transform.rotation );
			break;
		case 4:
			InGameUtility.InstantiateAddChild( lineContainer, Resources.Load("Game/Prefabs/Fx/Player/FxLine_A_" + GameCommonReference.NowAttributeType ) as GameObject, transform.position, transform.rotation );
			break;
		default:
			break;
		}
	}

	public virtual void ResetPlayerLine( )
	{
		if (lineContainer == null) {
			return;
		}

		// Destroy is deferred to the end of the frame, so removing children while iterating them
		// is allowed.
		foreach (Transform t in lineContainer.transform) {
			if (t != null) {
				Destroy (t.gameObject);
			}
		}
	}

	
	#region UpdateProcess
	
	private float _stopDurationTime = 0.0f;
	private void OnUpdatePlayer () {
		if (this.rigidbody.isKinematic) return;
		
		if (IsLimit( )) {
			ShotComp( );
		}
	}
	
	protected virtual void OnUpdate()
	{
	}
	
	protected virtual bool IsLimit() {
		if (this.playerController == null || (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)) {
			return false;
		}
		
		// Ending a shot needs both near-zero speed and the TIME_OUT timer mode.
		return this.rigidbody.velocity.magnitude < 1.0f && GameCommonStatus.TimerMode == GameCommonStatus.GameTimerMode.TIME_OUT;
	}
	
	public void OnTimeOut( ) {
		// Maps speed from SPEED_MIN to SPEED_MAX onto 0.05 to 1, clamped at both ends; a speed
		// halfway between gives 0.525.
		_stopDurationTime = 
			Mathf.Lerp( 0.05f, 1.0f, Mathf.InverseLerp(
				GamePlayerController.SPEED_MIN,
				GamePlayerController.SPEED_MAX,
				this.rigidbody.velocity.magnitude));
		
	}
	public virtual void ShotComp() {
		
		// Init sets kinematic again, so only the first call per shot does the work.
		if (this.rigidbody.isKinematic) {
			return;
		}

		/// プレイヤーを初期位置へ戻す
		Init( gamePlayerData );
		
		SoundManager.SetBGMVolume( 1.0f, 1.0f);
		
		GameCommonStatus.SetPlayerActionState( GameCommonStatus.GamePlayerActionState.BACK );
		GameCommonReference.BattleObjectController.ShotComp();
		
		if (shotReceiver == null) return;
		// The receiver is told once and then cleared, so later calls skip it.
		shotReceiver.SendMessage("ShotComp", this.gameObject);
		shotReceiver = null;
	}
	#endregion
	#region AttackStop
	/// <summary>
	/// 後ろ方向へ飛ばす（味方用）
	/// </summary>
	public virtual void OnBackWard( )
	{
		if (GameCommonStatus.TimerMode == GameCommonStatus.GameTimerMode.COUNT_UP) 
		{
			Vector3 vel = GetPlayerVelo( );
			Vector3 nolVec = vel.normalized;
			// Reverses horizontal travel at ShotSpeed: velocity (0,0,5) with ShotSpeed 20 becomes
			// (0,0,-20).
			this.rigidbody.velocity = nolVec * ShotSpeed * -1.0f;
			playerBodyTransform.LookAt( playerBodyTransform.position + this.rigidbody.velocity, Vector3.up );
			
			Vector3 pos = GameCommonReference.PlayerTransform.position;
			GameCommonAnimation.GetEffectPool( "FxSmoke" , GameCommonReference.FxStagePath ).PlayEffect( pos );
			
			SoundManager.PlaySE( "Game", "player_land", false );
		}
	}
	#endregion
	
	#region Jump Rock
	public virtual void OnJump( )
	{
		// A full jump rises 6 units in 0.2 seconds and lands in 0.1; OnJumpShort uses 1 unit,
		// 0.025 and 0.01.
		float	up			= 6.0f;
		float	jumpTime	= 0.2f;
		float	landTime	= 0.1f;
		
		JumpBase( up, jumpTime, landTime );
		
	}
	
	public virtual void OnJumpShort( )
	{
		float	up			= 1.0f;
		float	jumpTime	= 0.025f;
		float	landTime	= 0.01f;
		
		JumpBase( up, jumpTime, landTime );
		
	}

	private void JumpBase(float up, float jumpTime, float landTime ) 
	{
		// A running jump or the zero-value timer mode blocks new jumps; _isJump is cleared only in
		// the landing OnComplete.
		if (_isJump || GameCommonStatus.TimerMode == 0)
		{
			return;
		}
		_isJump = true;
		
		GameCommonStatus.SetPlayerActionState( GameCommonStatus.GamePlayerActionState.JUMP );
		if( _sCollider == null )
		{
			_sCollider = this.GetComponent<SphereCollider>();
		}
		
		SoundManager.PlaySE( "Game", "obstacle_jump", false );
		
		Vector3	defCenter = _sCollider.center;
		
		Vector3 vec = defCenter;
		vec.y += _sCollider.radius;
		
		// With up 6 and localScale.y 2, the body rises 3 local units and the collider center goes
		// to its y plus radius plus 3.
		up /= transform.localScale.y;
		vec.y += up;
		
		Sequence seq = new Sequence();
		// Relative tweens: the body rises by up and the appended landing descends by the same
		// amount, for no net offset.
		seq.Append( HOTween.To( playerBodyTransform, jumpTime, new TweenParms().Prop("localPosition", new Vector3(0,up ,0), true).Ease( EaseType.EaseOutSine ) ) );
		
		// Inserted at time 0 so the collider rises alongside the body.
		seq.Insert( 0, HOTween.To( _sCollider, jumpTime, new TweenParms().Prop( "center", vec ) ) );
		
		seq.Append( HOTween.To( playerBodyTransform, landTime, new TweenParms().Prop("localPosition", new Vector3(0,-up,0), true).Ease( EaseType.EaseInSine ).OnStart( 
			() => 
			{
				
				// The collider's return to defCenter runs as its own tween, started when the
				// landing begins.
				HOTween.To( _sCollider, landTime, new TweenParms().Prop( "center", defCenter ).Ease( EaseType.EaseInSine ) );
			}
		).OnComplete( () => 
			{
				_isJump = false;
				GameCommonStatus.SetPlayerActionState( GameCommonStatus.GamePlayerActionState.ATTACK );
			} ) ) );
		
		seq.Play();
	}
	#endregion
	
	public virtual void OnDropBomb()
	{
		// Dropping is throttled: the flag is restored 0.4 seconds later by Delayed.
		if (!_isDropBombEnable) return;
		
		int num = GameInGameDataManager.GetTempQuestStatus().GetDropBombNum();
		if (num <= 0) return;
		
		float dropBombInterval = 0.4f;
		_isDropBombEnable = false;
		Delayed.Execute( () => 
		{
			_isDropBombEnable = true;
		}, dropBombInterval );
		
		
		GameBattleObjectContainer o_container = GameCommonReference.BattleObjectContainer;
		// The obstacle is placed at the player's x and z rounded to whole units, e.g. 3.6 becomes
		// 4, with the current princess STR.
		GameBattleObjectBase o = o_container.GenerateBattleObject(new TempBattlePlaceStatus(
			GameDefine.BattleObjType.OBSTACLE, 	//type, 
			2305, 								// imageId, 
			GameDefine.AttributeType.NORMAL,	//attributeType, 
			0, 			// exchangePlaceOrgId, 
			Mathf.RoundToInt( transform.position.x ), 									// x, 
			Mathf.RoundToInt( transform.position.z ), 									// z, 
			1, 			// guardFlag, 
			gamePlayerData.GetCurrentPrincessSTR(),									// str
			0, 			// hp, 
			0,			// point, 
			0,			// rank, 
			0,			// magic_A, 
			null,		// items, 
			0, 			// itemFreqMin, 
			0, 			// itemFreqMax, 
			0, 			// rageDegree, 
			GameDefine.TrajectoryType.PASS,// trajectory,
			null,		//vsAttackInfo
			null,		//vsDamageInfo
			null,		//vsGuardInfo
			null,		//vsHealInfo	
			null));
		
		GameCommonAnimation.GetEffectPool( "FxSmoke" , GameCommonReference.FxStagePath ).PlayEffect( o.transform.position );
		
		o.ChangeActionPattern( GameBattleObjectBase.ActionPattern.DISPLAY );
		// The remaining bomb count is decremented only after the spawn succeeds.
		GameInGameDataManager.GetTempQuestStatus().SetDropBombNum( num - 1 );
		
		
	}
}
