/*
 * Common base for ability components. Unity's Awake, Start and Update forward to overridable
 * hooks, and the game calls OnInitialize, OnRun, OnShot, OnShotComp, OnResult, OnDamaged and
 * OnRelease. Subclasses fill skillAmountList and MaxCapacity in OnInitialize, then read it through
 * the clamped AmountIndex. Value(true) applies an effect and Value(false) removes it.
 * SetAbilityInfo supplies the parameters; the Value and Turn properties fall back to 0 when it is
 * absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public abstract class GameStatusBase : MonoBehaviour
{
	protected List<SkillAmount<float>> skillAmountList;
	protected float lotNum;
	protected List<int> keepTurnList;
	protected int amountIndex;
	protected AbilityStatusParam abilityInfo;
	public int AmountIndex
	{
		get
		{
			// This dereferences abilityInfo without a null check, so SetAbilityInfo must have been
			// called first. Indexes of 0 or below read as 0.
			if (this.abilityInfo.AmountIndex <= 0)
			{
				this.amountIndex = 0;
				return this.amountIndex;
			}
			this.amountIndex = this.abilityInfo.AmountIndex;
			// Indexes past the list are clamped to the last entry, with a floor of 0. For example,
			// with MaxCapacity 1 and an info index of 3, the result is 0.
			if (this.MaxCapacity <= this.amountIndex)
			{
				this.amountIndex = UnityEngine.Mathf.Max(0, this.MaxCapacity - 1);
			}
			return this.amountIndex;
		}
		set
		{
			// Only the upper bound is clamped here. The getter recomputes the value from
			// abilityInfo, so a stored value is replaced on the next read.
			if (this.MaxCapacity <= value)
			{
				this.amountIndex = this.MaxCapacity - 1;
			}
			else
			{
				this.amountIndex = value;
			}
		}
	}
	protected int SerialNumber
	{
		get
		{
			// Without ability info, this falls back to the current princess serial number.
			return (this.abilityInfo != null) ? this.abilityInfo.SerialNumber : GameNGUIManager.GetPrincessSerialNumber();
		}
	}
	protected int Turn
	{
		get
		{
			return (this.abilityInfo != null) ? this.abilityInfo.Turn : 0;
		}
	}
	protected float Value1
	{
		get
		{
			return (this.abilityInfo != null) ? this.abilityInfo.Value1 : 0f;
		}
	}
	protected float Value2
	{
		get
		{
			return (this.abilityInfo != null) ? this.abilityInfo.Value2 : 0f;
		}
	}
	protected float Value3
	{
		get
		{
			return (this.abilityInfo != null) ? this.abilityInfo.Value3 : 0f;
		}
	}
	public void SetAbilityInfo(AbilityStatusParam abInfo)
	{
		this.abilityInfo = abInfo;
	}
	public GameDefine.AbilityType StatusType
	{
		get;
		set;
	}
	public int MaxCapacity
	{
		get;
		protected set;
	}
	public bool IsRun
	{
		get;
		protected set;
	}
	public void SetRunFlag(bool isRun)
	{
		this.IsRun = isRun;
	}
	private void Awake()
	{
		this.IsRun = false;
		this.lotNum = 0f;
		// keepTurnList gets one zeroed slot per enum name beyond 24, with at least one. For
		// example, 30 names give 6 slots and 20 names give 1.
		int abilityTypeCount = Enum.GetNames(typeof(GameDefine.AbilityType)).Length;
		int keepTurnCount = UnityEngine.Mathf.Max(1, abilityTypeCount - 24);
		this.keepTurnList = new List<int>();
		for (int i = 0; i < keepTurnCount; i++)
		{
			this.keepTurnList.Add(0);
		}
		this.amountIndex = 0;
		this.OnAwake();
	}
	private void Start()
	{
		this.OnStart();
	}
	private void Update()
	{
		this.OnUpdate();
	}
	protected virtual void OnAwake()
	{
	}
	protected virtual void OnStart()
	{
	}
	protected virtual void OnUpdate()
	{
	}
	public virtual void OnInitialize()
	{
	}
	public virtual void OnRun()
	{
	}
	public virtual void OnShot()
	{
	}
	public virtual void OnShotComp()
	{
	}
	public virtual void OnResult()
	{
	}
	public virtual void OnDamaged()
	{
	}
	public virtual void OnRelease()
	{
	}
	/// <summary>
	/// isSettings true applies the effect and false removes it; the base does nothing.
	/// </summary>
	protected virtual void Value(bool isSettings)
	{
	}
	protected virtual void Reset()
	{
	}
	protected GameBattleObjectController GetBattleObjectController()
	{
		return GameCommonReference.QuestUnitManager.BattleObjectContainer.BattleController;
	}
	protected GameAbilityData AbilityData()
	{
		return GameInGameDataManager.GetAbilityData();
	}
	protected int GetHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerHp();
	}
	protected int GetMaxHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
	}
	protected bool IsPerHPCheck(float targetPer, InGameChecker.UpDown upDown)
	{
		// Float division, so a MaxHP of 0 yields infinity or NaN instead of an exception. For
		// example, 300 / 1000 gives 0.3, which is then compared against targetPer.
		float percentage = (float)this.GetHP() / (float)this.GetMaxHP();
		return GameInGameDataManager.GetInGameChecker().IsPercentageCheck(percentage, targetPer, upDown);
	}
}
