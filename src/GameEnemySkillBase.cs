/*
 * The base component for enemy skills. Unity lifecycle calls are forwarded to virtual hooks, and
 * AttackExecute plays the shared timed skill presentation around a virtual Exe. Each instance
 * reads the enemy on its own GameObject and the GameEnemySkillData linked through
 * SetEnemySkillData, whose use count the attack lowers.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameEnemySkillBase : MonoBehaviour {

	protected GameBattleObjectEnemy _target;

	protected Action callBack;

	protected GameBattleObjectController.EnemyAppealType appealType;

	protected GameBattleObjectController objController;

	// カメラの移動時間
	protected float CAMERA_DURATION = 0.5f;

	#region プロパティ

	public bool IsRun { get; protected set; }

	public GameEnemySkillData EnemySkillData { get; private set; }
	public void SetEnemySkillData( GameEnemySkillData ESData )
	{
		EnemySkillData = ESData;
	}
	#endregion

	#region ライフサイクルメソッド

	void Awake()
	{
		OnAwake();
	}

	// Use this for initialization
	void Start ()
	{
		OnStart();
	}

	// Update is called once per frame
	void Update ()
	{
		OnUpdate();
	}
	
	protected virtual void OnAwake()
	{
		// _target comes from the same GameObject, so the attack methods do nothing when it is
		// absent.
		_target = GetComponent<GameBattleObjectEnemy>();
		objController = GameCommonReference.BattleObjectController;
	}
	
	protected virtual void OnStart()
	{
	}
	
	protected virtual void OnUpdate()
	{
	}
	
	#endregion

	public virtual void OnInitialize () {
		// Until this runs, appealType holds its enum's default value.
		appealType = GameBattleObjectController.EnemyAppealType.APPEAL2;
	}
	
	/// <summary>
	/// アニメーションと演出を実行
	/// </summary>
	public virtual void AttackExecute(float wait = 0f, string txt = "", Action callBack = null){
		
		if( _target == null )
		{
			return;
		}
		
		if( _target.IsHidden == true )
		{
			return;
		}

		//使用前処理（初めて使用した際などのみ）
		ExeFirst ();
		
		// Timeline with wait = 1: the text banner at 1.2 s, the appeal at 1.8 s, and the plus
		// effects, Exe and the save at 2.2 s, followed by the use-count step.
		Sequence seq = new Sequence ();
		
		if ( wait > 0) {
			seq.AppendInterval(wait);
		}
		seq.AppendInterval (0.2f);
		seq.AppendCallback(new TweenDelegate.TweenCallback(() => {
			Debug.LogWarning("txt " + txt);
			GameNGUIManager.GetReactionObjectContainer().CommonTextBGLine( txt );
		}));
		seq.AppendInterval (0.6f);
		seq.AppendCallback(new TweenDelegate.TweenCallback(() => {
			_target.AppealPlay(appealType);
		}));
		seq.AppendInterval (0.4f);

		seq.AppendCallback(new TweenDelegate.TweenCallback(() => {
			// Three effects are spread left to right and rising: x at -2, 0, 2 and y at 2, 3, 4.
			PlusEffect( new Vector3( -2.0f, 2, -8.0f) );
			PlusEffect( new Vector3( 0.0f, 3, -8.0f) );
			PlusEffect( new Vector3( 2.0f, 4, -8.0f) );
			
			SoundManager.PlaySE("Game","skill_plus",13,false);
			Exe();
			
			if( GameInGameDataManager.GetInGameChecker().IsBossObject(_target) ) {
				//ボスキャラのみ
				AddAppealType (appealType);	
			}
			DataManager.QuestGenericSave();
		}));

		seq.AppendCallback (new TweenDelegate.TweenCallback (() => {
			if (_target == null) {
				return;	
			}
			
			// Needs EnemySkillData to be set already; callBack runs only after the count has been
			// lowered.
			EnemySkillData.SubUseCount (this);		// 使用カウントを減らす
			
			if (callBack != null) {			
				callBack();
			}
			
		}));
		
		seq.Play();
	}	

	/* ここには1回だけ使用する処理を書ける使用前処理 */
	virtual protected void ExeFirst (){

	}

	/// <summary>
	/// アニメーションと演出を実行
	/// </summary>
	virtual protected void Exe(){
		
	}
	
	protected void PlusEffect( Vector3 pos ) {
		GameObject instObj = InGameUtility.InstantiateAddChild(gameObject, (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxSkillPath + "FxPlus_Skill_LIGHT"));
		Vector3 plusPos = instObj.transform.localPosition;
		plusPos.x = pos.x;
		plusPos.y = pos.y;
		plusPos.z = pos.z;
		instObj.transform.localPosition = plusPos;
		// Each spawned effect is destroyed 2 seconds after it appears.
		GameObject.Destroy( instObj, 2 );
	}
	
	protected void MotionEnd(){

	}
	
	/// <summary>
	/// Only CHARGE and GUARD are added to the enemy's list. Other types, or a null list, leave it
	/// unchanged.
	/// </summary>
	virtual protected void AddAppealType(GameBattleObjectController.EnemyAppealType appealType){
		if (_target.GetEnemyAppealType() == null) {
			return;
		}

		switch (appealType) {
		case GameBattleObjectController.EnemyAppealType.CHARGE:
			_target.GetEnemyAppealType().Add(appealType);
			break;
		case GameBattleObjectController.EnemyAppealType.GUARD:
			_target.GetEnemyAppealType().Add(appealType);
			break;
		}
	}

	virtual protected void EffectPlay(Action action = null){
		if (action != null) {
			// A null action keeps whatever callBack was already stored.
			callBack = action;
		}
	}

	/// <summary>
	///  スキルの実行可能状態をリセットする
	/// </summary>
	public virtual void Reset() {
		
	}
	
	#region 便利メソッド
	protected GameBattleObjectController GetBattleObjectController()
	{
		return GameCommonReference.QuestUnitManager.BattleObjectContainer.BattleController;
	}
	#endregion

}
