/*
 * Defines the state and helpers every princess skill shares: the abstract lifecycle, the amount
 * table chosen by AmountIndex, the turn and value overrides, and a duration counter read and
 * written through the player data for this SerialNumber. SetTempSkillDuration starts a duration
 * only when none is running. SubTempSkillDuration lowers it with a floor of zero. StopSkillRun
 * forces it down by the princess's skill gauge. The disable list collects skill groups that
 * DisableSkill and EnableSkill publish as running or released.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Count is used as a turn count, and Amount as a skill-specific value such as a branch count or a
/// STR multiplier.
/// </summary>
public class SkillAmount<T>
{
	public SkillAmount(int count, T amount) {
		this.Count = count;
		this.Amount = amount;
	}
	public int Count {get; private set;}
	public T Amount {get; private set;}
}

/// <summary>
/// Keeps the list reference it is given, so later additions to that list show through.
/// </summary>
public class SkillGroupRunState
{
	public SkillGroupRunState(
		List<GameSkillCommonData.SkillGroupType> groupTypeList,
		bool isRun
		) {
			SkillGroupTypeList = groupTypeList;
			IsRun = isRun;
	}
	public List<GameSkillCommonData.SkillGroupType> SkillGroupTypeList {
		get;
		private set;
	}
	public bool IsRun {
		get;
		private set;
	}
}

public abstract class GameSkillBase : MonoBehaviour
{
	/// <summary>
	/// Set by SetTempSkillDuration: true when a duration was already running, false when a new one
	/// was started.
	/// </summary>
	protected bool	isLaunched;
	/// <summary>
	/// Backing field for AmountIndex; Start resets it to 0 without clamping.
	/// </summary>
	protected int	amountIndex;
	/// <summary>
	/// Duration spent per result; Start sets it to 1.
	/// </summary>
	protected int	subSkillPoint;

	protected GameDefine.AttributeType princessAttribute;
	protected GameDefine.RarelityType princessRarelity;

	public abstract void OnInitialize();
	public abstract void OnRun();
	public abstract void OnShot(Vector3 direction);
	public abstract void OnShotComp();
	public abstract void OnResult();
	public abstract void OnDamaged();
	public abstract void OnRelease();

	public bool	isRun		{ get; protected set; }

	public int	AmountIndex
	{
		get{ return amountIndex; }
		// Values at or above MaxCapacity clamp to the last entry, so MaxCapacity 4 with value 9
		// gives 3; values below that are stored unchanged.
		set{ amountIndex = (MaxCapacity<=value)? MaxCapacity-1: value; }
	}

	public GameDefine.HimeSkillType	SkillType			{ get; set; }

	public int	SerialNumber 		{ get; set; }

	public int	DefaultSerialNumber 		{ get; set; }

	/// <summary>
	/// Filled by OnPrincessData from the selected princess's skill gauge and subtracted by
	/// StopSkillRun.
	/// </summary>
	public int	DefaultdSkillGauge 	{ get; private set; }

	public int	MaxCapacity	{ get; protected set; }

	protected List<SkillAmount<float>> skillAmountList;
	
	protected List<string>	disableSkillList;

	protected List<GameSkillCommonData.SkillGroupType> skillGroupList;

	/// <summary>
	/// Set from outside. Branch skills use turn, value1 and value2 only when they are positive and
	/// fall back to the table otherwise.
	/// </summary>
	protected int	turn;
	protected float	value1;
	protected float	value2;
	protected float	value3;
	
	public void SetTurn( int t ) { turn = t; }
	public void SetValue1( float v ) { value1 = v; }
	public void SetValue2( float v ) { value2 = v; }
	public void SetValue3( float v ) { value3 = v; }

	public void StopSkillRun() {
		
		if (!isRun) {
			return;
		}
		
		// isMustSub is false, so in ALL_HIT mode the duration is not lowered; StopSkillFunc still
		// runs. Otherwise 3 turns left with a gauge of 5 drops to 0.
		SubTempSkillDuration(DefaultdSkillGauge, false);
		
		//実処理
		StopSkillFunc();
	}

	/// <summary>
	/// サブスキルを中断した時の処理
	/// </summary>
	protected virtual void StopSkillFunc() {}

	/// <summary>
	/// Skill Amount List
	/// </summary>
	/// <value>The skill amount list.</value>
	public List<SkillAmount<float>> SkillAmountList {
		get {
			return skillAmountList;
		}
		
	}

#region Unity event method

	void	Awake(){ OnAwake(); }
	/// <summary>
	/// Any isRun or AmountIndex value set before Start runs is reset here.
	/// </summary>
	void	Start(){ 
		isRun			= false;
		isLaunched		= false;
		amountIndex		= 0;
		subSkillPoint	= 1;
		
		OnStart();
	}
	void	Update(){ OnUpdate(); }

	#endregion

#region User select data


	//プリンセスの属性を取得
	public void OnPrincessData() {
		// SerialNumber must be set first, since the attribute, the rarity and the skill gauge are
		// all looked up by it.
		var info = GameInGameDataManager.GetPrincessInfo(SerialNumber);
		princessAttribute = info.attributeType;
		princessRarelity = info.rare;
		DefaultdSkillGauge = GameInGameDataManager.GetPlayerData().GetSelectedPrincess(SerialNumber).himeStatus.skillGauge;
	}
	
	#endregion

#region Virtual method

	protected virtual void	OnAwake(){}
	protected virtual void	OnStart(){}
	protected virtual void	OnUpdate(){}
	public virtual void	OnRunWait(){}

	#endregion

#region Helper method

	//クエリ取得
	protected ITempQuestStatus GetTmpQuestStatus(){
		return GameInGameDataManager.GetTempQuestStatus();
	}

	protected GamePlayerContainer GetPlayerContainer()
	{
		return GameCommonReference.QuestUnitManager.PlayerContainer;
	}

	protected GameBattleObjectController GetBattleObjectController()
	{
		return GameCommonReference.QuestUnitManager.BattleObjectContainer.BattleController;
	}

	protected GameSkillController GetSkillController()
	{
		return GameCommonReference.PlayerController.GetSkillController();
	}

	/// <summary>
	/// Gets the skill duration.
	/// </summary>
	/// <returns>The skill duration.</returns>
	protected int GetTempSkillDuration()
	{
		// The duration is read through the player data by SerialNumber instead of being stored on
		// this component.
		return GameInGameDataManager.GetPlayerData().GetSelectedPrincess(SerialNumber).GetSkillDuration();
	}

	/// <summary>
	/// Sets the skill duration.
	/// </summary>
	/// <param name="setPoint">Set point.</param>
	protected void SetTempSkillDuration( int setPoint ) {

		int amount = setPoint;
		// A running duration is kept and setPoint is ignored, so 2 turns left with setPoint 4
		// shows 2. Only when the duration is 0 or less is setPoint stored.
		if (GetTempSkillDuration() > 0) {
			amount = GetTempSkillDuration();

			//起動済み
			isLaunched = true;
		} else {
			//スキルが減り始める
			GameInGameDataManager.GetPlayerData().GetSelectedPrincess(SerialNumber).SetSkillDuration(amount);

			//未起動
			isLaunched = false;
		}

		// The counter shows whichever value was kept or stored.
		GameNGUIManager.PrincessSetSkillCounter(amount, SerialNumber);
	}

	/// <summary>
	/// Subs the skill duration.
	/// </summary>
	/// <param name="subPoint">Sub point.</param>
	protected void SubTempSkillDuration(int subPoint, bool isMustSub = false) {

		//全選択状態の場合は減らない
		bool isSelectAll = ( GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.ALL_HIT );

		// isMustSub forces the subtraction even in ALL_HIT mode.
		if (isMustSub) {
			isSelectAll = false;
		}

		var temp = GetTempSkillDuration();
		// 3 left with subPoint 1 gives 2, and 1 left with subPoint 5 gives 0. A duration of zero
		// or less is written back unchanged.
		if (temp > 0 && !isSelectAll) {
			temp -= subPoint;
			if (temp < 0) {
				temp = 0;
			}
		}
		GameInGameDataManager.GetPlayerData().GetSelectedPrincess(SerialNumber).SetSkillDuration(temp);
	}


	/// <summary>
	/// Gets the skill group list.
	/// </summary>
	/// <returns>The group list.</returns>
	public List<GameSkillCommonData.SkillGroupType> GetDisableList()
	{
		// Created on first use; SetDisableList appends without checking for duplicates.
		if (skillGroupList == null) {
			skillGroupList = new List<GameSkillCommonData.SkillGroupType>();
		}
		return skillGroupList;
	}

	/// <summary>
	/// Sets the skill group list.
	/// </summary>
	/// <param name="type">Type.</param>
	protected void SetDisableList(GameSkillCommonData.SkillGroupType type)
	{
		GetDisableList().Add(type);
	}

	/// <summary>
	/// Disables the skill.
	/// </summary>
	protected virtual void DisableSkill() {
		_DisableSkill();
	}
	/// <summary>
	/// Enabled the skill.
	/// </summary>
	protected virtual void EnableSkill() {
		_DisableSkill(false);
	}
	/// <summary>
	/// Disables the skill.
	/// </summary>
	protected void _DisableSkill(bool isFlag = true) {
		// Sends the same list instance every time, keyed by SerialNumber, with true from
		// DisableSkill and false from EnableSkill.
		GameCommonStatus.SetSkillGroupStateDic(SerialNumber, new SkillGroupRunState(GetDisableList(), isFlag));
	}

	//DisableSkillListの初期化
	protected virtual void DisableSkillInit (){
	}
	
	#endregion
	
	#region ステータス変更対応

	/// <summary>
	/// 無効化されたスキル効果を保存.
	/// </summary>
	/// <value><c>true</c> if invalidated; otherwise, <c>false</c>.</value>
	protected bool _invalidated = false;
	public bool Invalidated {
		get {
			return _invalidated;
		}
	}

	/// <summary>
	/// スキル効果を無効化.
	/// </summary>
	public virtual void invalidateSkill() {
		_invalidated = true;
	}

	/// <summary>
	/// スキル効果を有効化.
	/// </summary>
	protected virtual void validateSkill() {
		_invalidated = false;
	}

	/// <summary>
	/// スキルの効果を反映させる.
	/// </summary>
	public virtual void AddStatus(GameBattleObjectBase obj){}
	
	#endregion
}
