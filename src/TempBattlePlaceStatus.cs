/*
 * Holds the mutable battle state of one object on the field: grid position, HP, strength, defence,
 * turn counters, rewards, status flags and enemy skill lists, serialised through JsonFx. The full
 * constructor seeds each current value and its base or max from one argument, so the reset methods
 * can restore those starting values later. Strength keeps separate charge, add and sub amounts, so
 * each kind of change can be undone on its own, and two int bitfields pack the boolean states.
 * Unusual-status slots sit in a grid that GetStatusTypeList builds lazily, with one row per
 * princess plus one extra row.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class TempBattlePlaceStatus : ITempBattlePlaceStatus
{
	/// <summary>
	/// Each member's value is a bit position in statusFlag, so KnockOut is bit 0 (mask 1) and
	/// SkillSlip is bit 4 (mask 16).
	/// </summary>
	public enum StateType
	{
		KnockOut = 0,
		Escape = 1,
		Okawari = 2,
		Switch = 3,
		SkillSlip = 4
	}

	/// <summary>
	/// JsonFx reads and writes this property under the key "objType" rather than under its C# name.
	/// </summary>
	[JsonName("objType")]
	public GameDefine.BattleObjType type { get; set; }

	public int id { get; set; }

	public GameDefine.AttributeType attributeType { get; set; }

	public int lv { get; set; }

	public int x { get; set; }

	public int z { get; set; }

	public int hp { get; set; }

	public int str { get; set; }

	public int baseStr { get; set; }

	public int addStr { get; set; }

	public int subStr { get; set; }

	public int chargeStr { get; set; }

	public int def { get; set; }

	public int baseDef { get; set; }

	public int turn { get; set; }

	public int escapeTurn { get; set; }

	public int maxHp { get; set; }

	public int maxTurn { get; set; }

	public int maxEscapeTurn { get; set; }

	public ItemData treasure { get; set; }

	public int exp { get; set; }

	public int gameMoney { get; set; }

	public int extraParam { get; set; }

	public GameDefine.TrajectoryType trajectoryType { get; set; }

	public int statusFlag { get; set; }

	public int unusualStatusFlag { get; set; }

	public List<int> statusKeepTurnList { get; set; }

	public List<List<GameDefine.AbilityType>> statusTypeList { get; set; }

	public List<AbilityStatusParam> otherParamList { get; set; }

	public List<int> enemySkillUseCountList { get; set; }

	public List<int> enemySkillKeepTurnList { get; set; }

	public List<bool> skillRunFlagList { get; set; }

	public List<GameBattleObjectController.EnemyAppealType> skillMotionList { get; set; }

	public bool isOkawari { get; set; }

	public bool isRepeat { get; set; }

	public bool isGuard { get; set; }

	public int disableDamageOverVal { get; set; }

	public int disableDamageUnderVal { get; set; }

	public bool isDisableAllAttack { get; set; }

	public int reflectDamageVal { get; set; }

	public int recoveryHpEveryTurnVal { get; set; }

	public int recoveryHpEveryTurnSkillTurnCount { get; set; }

	public int drainEveryTurnVal { get; set; }

	public int drainEveryTurnSkillTurnCount { get; set; }

	public bool isDisableContinue { get; set; }

	public List<EnemySkillInfoDto> activeRandomSkill { get; set; }

	public List<EnemySkillInfoDto> activeAboutSkill { get; set; }

	public List<EnemySkillInfoDto> activeComboSkill { get; set; }

	public List<EnemySkillInfoDto> passiveSkill { get; set; }

	public List<int> okawariSkill { get; set; }

	public TempBattlePlaceStatus()
	{
	}

	/// <summary>
	/// HP, strength and defence each set both the current value and its max or base, and every
	/// modifier, flag and per-turn effect starts at zero, false or null. isOkawari is the one flag
	/// that starts true. skillMotionList is not assigned here and stays null until
	/// SetSkillMotionList is called.
	/// </summary>
	public TempBattlePlaceStatus(GameDefine.BattleObjType type, int id, GameDefine.AttributeType attributeType, int lv, int x, int z, int hp, int str, int def, int turn, int maxTurn, int maxEscapeTurn, ItemData treasure, int exp, int gameMoney, int extraParam, GameDefine.TrajectoryType trajectoryType, List<EnemySkillInfoDto> activeRandomSkill = null, List<EnemySkillInfoDto> activeAboutSkill = null, List<EnemySkillInfoDto> activeComboSkill = null, List<EnemySkillInfoDto> passiveSkill = null, List<int> okawariSkill = null)
	{
		this.type = type;
		this.id = id;
		this.attributeType = attributeType;
		this.lv = lv;
		this.x = x;
		this.z = z;
		int num = hp;
		maxHp = num;
		this.hp = num;
		num = str;
		baseStr = num;
		this.str = num;
		chargeStr = 0;
		addStr = 0;
		subStr = 0;
		num = def;
		baseDef = num;
		this.def = num;
		this.turn = turn;
		escapeTurn = 0;
		this.maxTurn = maxTurn;
		this.maxEscapeTurn = maxEscapeTurn;
		this.treasure = treasure;
		this.exp = exp;
		this.gameMoney = gameMoney;
		this.extraParam = extraParam;
		this.trajectoryType = trajectoryType;
		statusFlag = 0;
		unusualStatusFlag = 0;
		statusKeepTurnList = null;
		statusTypeList = null;
		otherParamList = null;
		enemySkillUseCountList = null;
		enemySkillKeepTurnList = null;
		skillRunFlagList = null;
		// activeAboutSkill is cleared here and then overwritten further down with the constructor
		// argument, so the argument decides its final value.
		this.activeAboutSkill = null;
		isOkawari = true;
		isRepeat = false;
		isGuard = false;
		disableDamageOverVal = 0;
		disableDamageUnderVal = 0;
		isDisableAllAttack = false;
		reflectDamageVal = 0;
		recoveryHpEveryTurnVal = 0;
		recoveryHpEveryTurnSkillTurnCount = 0;
		drainEveryTurnVal = 0;
		drainEveryTurnSkillTurnCount = 0;
		isDisableContinue = false;
		this.activeRandomSkill = activeRandomSkill;
		this.activeAboutSkill = activeAboutSkill;
		this.activeComboSkill = activeComboSkill;
		this.passiveSkill = passiveSkill;
		this.okawariSkill = okawariSkill;
	}

	/// <summary>
	/// A null source only logs a warning and leaves every member at its default. The treasure is
	/// cloned through ItemData's copy constructor, but the lists are assigned by reference, so both
	/// objects share and change the same list instances.
	/// </summary>
	public TempBattlePlaceStatus(TempBattlePlaceStatus copyClass)
	{
		if (copyClass == null)
		{
			Debug.LogWarning("TempBattlePlaceStatus copyClass Nothing!");
			return;
		}
		type = copyClass.type;
		id = copyClass.id;
		attributeType = copyClass.attributeType;
		lv = copyClass.lv;
		x = copyClass.x;
		z = copyClass.z;
		hp = copyClass.hp;
		str = copyClass.str;
		baseStr = copyClass.baseStr;
		chargeStr = copyClass.chargeStr;
		addStr = copyClass.addStr;
		subStr = copyClass.subStr;
		def = copyClass.def;
		baseDef = copyClass.baseDef;
		turn = copyClass.turn;
		escapeTurn = copyClass.escapeTurn;
		maxHp = copyClass.maxHp;
		maxTurn = copyClass.maxTurn;
		maxEscapeTurn = copyClass.maxEscapeTurn;
		if (copyClass.treasure != null)
		{
			treasure = new ItemData(copyClass.treasure);
		}
		exp = copyClass.exp;
		gameMoney = copyClass.gameMoney;
		extraParam = copyClass.extraParam;
		trajectoryType = copyClass.trajectoryType;
		statusFlag = copyClass.statusFlag;
		unusualStatusFlag = copyClass.unusualStatusFlag;
		statusKeepTurnList = copyClass.statusKeepTurnList;
		statusTypeList = copyClass.statusTypeList;
		otherParamList = copyClass.otherParamList;
		enemySkillUseCountList = copyClass.enemySkillUseCountList;
		enemySkillKeepTurnList = copyClass.enemySkillKeepTurnList;
		skillRunFlagList = copyClass.skillRunFlagList;
		skillMotionList = copyClass.skillMotionList;
		isOkawari = copyClass.isOkawari;
		isRepeat = copyClass.isRepeat;
		isGuard = copyClass.isGuard;
		disableDamageOverVal = copyClass.disableDamageOverVal;
		disableDamageUnderVal = copyClass.disableDamageUnderVal;
		isDisableAllAttack = copyClass.isDisableAllAttack;
		reflectDamageVal = copyClass.reflectDamageVal;
		recoveryHpEveryTurnVal = copyClass.recoveryHpEveryTurnVal;
		recoveryHpEveryTurnSkillTurnCount = copyClass.recoveryHpEveryTurnSkillTurnCount;
		drainEveryTurnVal = copyClass.drainEveryTurnVal;
		drainEveryTurnSkillTurnCount = copyClass.drainEveryTurnSkillTurnCount;
		isDisableContinue = copyClass.isDisableContinue;
		activeRandomSkill = copyClass.activeRandomSkill;
		activeAboutSkill = copyClass.activeAboutSkill;
		activeComboSkill = copyClass.activeComboSkill;
		passiveSkill = copyClass.passiveSkill;
		okawariSkill = copyClass.okawariSkill;
	}

	/// <summary>
	/// Clamps the result to the range 0 to maxHp. For example, hp 80, maxHp 100 and AddHp(50) gives
	/// 100, while AddHp(-90) gives 0. Lowering maxHp through SetMaxHp does not clamp hp until the
	/// next AddHp call.
	/// </summary>
	public void AddHp(int addHp)
	{
		hp += addHp;
		if (hp > maxHp)
		{
			hp = maxHp;
		}
		else if (hp < 0)
		{
			hp = 0;
		}
	}

	/// <summary>
	/// Keeps escapeTurn between 0 and maxEscapeTurn, in the same way AddHp keeps hp in range.
	/// </summary>
	public void AddEscapeTurn(int addTurn)
	{
		escapeTurn += addTurn;
		if (escapeTurn > maxEscapeTurn)
		{
			escapeTurn = maxEscapeTurn;
		}
		else if (escapeTurn < 0)
		{
			escapeTurn = 0;
		}
	}

	public void AddTurn(int addTurn)
	{
		turn += addTurn;
		turn = Mathf.Max(0, turn);
	}

	/// <summary>
	/// Mathf.RoundToInt rounds halves to the even integer, so x = 2.5 maps to 2 and 3.5 maps to 4.
	/// The y coordinate is dropped.
	/// </summary>
	public void UpdatePosition(Vector3 pos)
	{
		x = Mathf.RoundToInt(pos.x);
		z = Mathf.RoundToInt(pos.z);
	}

	/// <summary>
	/// Defence is floored at 0, while strength is floored at 1.
	/// </summary>
	public void AddDefence(int def)
	{
		this.def += def;
		this.def = Mathf.Max(0, this.def);
	}

	public void SubDefence(int def)
	{
		this.def -= def;
		this.def = Mathf.Max(0, this.def);
	}

	public void SetDefence(int def)
	{
		this.def = def;
		this.def = Mathf.Max(0, this.def);
	}

	public void SetID(int tempID)
	{
		id = tempID;
	}

	/// <summary>
	/// ResetTurn(maxTurn) leaves turn equal to maxTurn whenever maxTurn is positive.
	/// </summary>
	public void ResetAll()
	{
		ResetHp();
		ResetSTR();
		ResetDefence();
		ResetTurn(maxTurn);
	}

	public void ResetHp()
	{
		hp = maxHp;
	}

	public void ZeroHP()
	{
		hp = 0;
	}

	public void SetMaxHp(int maxhp)
	{
		maxHp = maxhp;
	}

	/// <summary>
	/// The charge replaces the previous chargeStr instead of adding to it, yet str still gains the
	/// full new value. ResetChargeSTR subtracts only the latest charge.
	/// </summary>
	public void ChargeSTR(int charge)
	{
		chargeStr = charge;
		str += chargeStr;
	}

	/// <summary>
	/// Strength never drops below 1 when a charge is removed. For example, str 10 with chargeStr 15
	/// gives -5, which is raised to 1.
	/// </summary>
	public void ResetChargeSTR()
	{
		int num = 1;
		int num2 = (str -= chargeStr);
		str = Mathf.Max(num, num2);
		chargeStr = 0;
	}

	/// <summary>
	/// addStr keeps a running total, so ResetAddSTR removes every AddSTR call made since the last
	/// reset in one step.
	/// </summary>
	public void AddSTR(int up)
	{
		addStr += up;
		str += up;
		Debug.LogWarning("this.str " + str + "   addStr " + addStr);
	}

	public void ResetAddSTR()
	{
		int num = 1;
		int num2 = (str -= addStr);
		str = Mathf.Max(num, num2);
		Debug.LogWarning("this.str " + str + "   /addStr " + addStr);
		addStr = 0;
	}

	/// <summary>
	/// str is floored at 1, but subStr records the full amount asked for. ResetSubSTR adds back
	/// exactly that recorded total.
	/// </summary>
	public void SubSTR(int sub)
	{
		subStr += sub;
		int num = 1;
		int num2 = (str -= sub);
		str = Mathf.Max(num, num2);
	}

	public void ResetSubSTR()
	{
		int num = 1;
		int num2 = (str += subStr);
		str = Mathf.Max(num, num2);
		Debug.LogWarning("this.str " + str + "   /subStr " + subStr);
		subStr = 0;
	}

	/// <summary>
	/// Scales strength by a percentage of its current value. For example, changeValue 20 with str
	/// 150 adds RoundToInt(30) = 30, giving 180. This change is not kept in any of the add, sub or
	/// charge amounts, so only ResetSTR undoes it.
	/// </summary>
	public void ChangeSTR(int changeValue)
	{
		int num = Mathf.RoundToInt((float)changeValue / 100f * (float)str);
		str += num;
	}

	/// <summary>
	/// Sets str back to its base and clears all three modifier amounts together. Any ChangeSTR
	/// effect is lost as well.
	/// </summary>
	public void ResetSTR()
	{
		str = baseStr;
		addStr = 0;
		subStr = 0;
		chargeStr = 0;
	}

	public void ResetDefence()
	{
		def = baseDef;
	}

	/// <summary>
	/// If the argument is 0 or below, turn becomes maxTurn. Otherwise the expression works out to
	/// the argument itself, so ResetTurn(3) with maxTurn 5 gives turn 3.
	/// </summary>
	public void ResetTurn(int turn)
	{
		this.turn = maxTurn;
		if (turn > 0)
		{
			this.turn = maxTurn + turn - maxTurn;
		}
	}

	public void ResetEscapeTurn()
	{
		escapeTurn = 0;
	}

	public void SetOkawariFlag(bool isFlag)
	{
		isOkawari = isFlag;
	}

	public void SetRepeatFlag(bool isFlag)
	{
		isRepeat = isFlag;
	}

	public void SetGuardFlag(bool isFlag)
	{
		isGuard = isFlag;
	}

	public void SetPosX(int posx)
	{
		x = posx;
	}

	public void SetPosZ(int posz)
	{
		z = posz;
	}

	public void SetDisableDamageOverVal(int val)
	{
		disableDamageOverVal = val;
	}

	public void SetDisableDamageUnderVal(int val)
	{
		disableDamageUnderVal = val;
	}

	public void SetIsDisableAllAttack(bool isFlag)
	{
		isDisableAllAttack = isFlag;
	}

	public void SetReflectDamageVal(int val)
	{
		reflectDamageVal = val;
	}

	public void SetRecoveryHpEveryTurnVal(int val)
	{
		recoveryHpEveryTurnVal = val;
	}

	public void SetRecoveryHpEveryTurnSkillTurnCount(int val)
	{
		recoveryHpEveryTurnSkillTurnCount = val;
	}

	public void SetDrainEveryTurnVal(int val)
	{
		drainEveryTurnVal = val;
	}

	public void SetDrainEveryTurnSkillTurnCount(int val)
	{
		drainEveryTurnSkillTurnCount = val;
	}

	public void SetIsDisableContinue(bool isFlag)
	{
		isDisableContinue = isFlag;
	}

	public void SetSkillMotionList(List<GameBattleObjectController.EnemyAppealType> list)
	{
		skillMotionList = list;
	}

	/// <summary>
	/// An index at or beyond the list's Count is ignored silently, and so is a null list.
	/// </summary>
	public void SetSkillMotion(int index, GameBattleObjectController.EnemyAppealType appealType)
	{
		if (skillMotionList != null && skillMotionList.Count > index)
		{
			skillMotionList[index] = appealType;
		}
	}

	public void SetOkawariSkill(List<int> list)
	{
		okawariSkill = list;
	}

	/// <summary>
	/// Tests the single bit whose position is the enum's value. If SetStatus(Escape, true) was
	/// called, bit 1 is set and this returns true for Escape.
	/// </summary>
	public bool GetStatus(StateType type)
	{
		return ((statusFlag >> (int)type) & 1) == 1;
	}

	/// <summary>
	/// The early return makes sure the bit is already set whenever flag is false, so the XOR always
	/// clears it and never sets it. The &amp; 31 keeps the shift in the range that an int shift can
	/// use.
	/// </summary>
	public void SetStatus(StateType type, bool flag)
	{
		if (GetStatus(type) == flag)
		{
			return;
		}
		if (!flag)
		{
			statusFlag ^= 1 << ((int)type & 31);
		}
		else
		{
			statusFlag |= 1 << ((int)type & 31);
		}
	}

	public bool GetUnusualStatus(GameDefine.AbilityType type)
	{
		return ((unusualStatusFlag >> (int)type) & 1) == 1;
	}

	/// <summary>
	/// Works like SetStatus, with the AbilityType value as the bit position in unusualStatusFlag.
	/// </summary>
	public void SetUnusualStatus(GameDefine.AbilityType type, bool flag)
	{
		if (GetUnusualStatus(type) == flag)
		{
			return;
		}
		if (!flag)
		{
			unusualStatusFlag ^= 1 << ((int)type & 31);
		}
		else
		{
			unusualStatusFlag |= 1 << ((int)type & 31);
		}
	}

	/// <summary>
	/// Clears the flags in the order Enum.GetValues returns them. It stops at UnusualStatusLast or
	/// once the loop limit is reached, whichever comes first. Flags for values after that point
	/// stay unchanged.
	/// </summary>
	public void UnusualStatusFree()
	{
		Array values = Enum.GetValues(typeof(GameDefine.AbilityType));
		int num = values.Length - 24;
		for (int i = 0; i < num; i++)
		{
			GameDefine.AbilityType abilityType = (GameDefine.AbilityType)(int)values.GetValue(i);
			if (abilityType == GameDefine.AbilityType.UnusualStatusLast)
			{
				break;
			}
			SetUnusualStatus(abilityType, false);
		}
	}

	/// <summary>
	/// A defeat is reported either when HP is 0 or when the KnockOut bit is set, even if HP is
	/// still above 0.
	/// </summary>
	public bool IsDefeat()
	{
		bool result = true;
		return hp == 0 || IsKnockOut() == result;
	}

	public bool IsKnockOut()
	{
		return GetStatus(StateType.KnockOut);
	}

	public void SetKnockOut(bool flag)
	{
		SetStatus(StateType.KnockOut, flag);
	}

	public void SetStatusKeepTurnList(List<int> list)
	{
		statusKeepTurnList = list;
	}

	public void SetStatusKeepTurn(int index, int turn)
	{
		statusKeepTurnList[index] = turn;
	}

	/// <summary>
	/// Reduces one keep-turn counter by one and stops it at 0. The list must already be set through
	/// SetStatusKeepTurnList, and the index must be in range.
	/// </summary>
	public void SubStatusKeepTurn(int index)
	{
		statusKeepTurnList[index]--;
		if (statusKeepTurnList[index] < 0)
		{
			statusKeepTurnList[index] = 0;
		}
	}

	/// <summary>
	/// On first use, or when the grid is empty, this builds princessCount + 1 rows of 4 slots, each
	/// set to AbilityType.None, and also replaces otherParamList. Because of this, a non-null grid
	/// with at least one row is always returned, and the callers' null and empty checks then always
	/// pass.
	/// </summary>
	private List<List<GameDefine.AbilityType>> GetStatusTypeList()
	{
		if (statusTypeList == null || statusTypeList.Count <= 0)
		{
			int princessCount = GameNGUIManager.GetPrincessCount();
			int num = 4;
			statusTypeList = new List<List<GameDefine.AbilityType>>(princessCount + 1);
			for (int i = 0; i < princessCount + 1; i++)
			{
				List<GameDefine.AbilityType> item = new List<GameDefine.AbilityType>();
				statusTypeList.Add(item);
				for (int j = 0; j < num; j++)
				{
					statusTypeList[i].Add(GameDefine.AbilityType.None);
				}
			}
			for (int k = 0; k < num; k++)
			{
				otherParamList = new List<AbilityStatusParam>(num);
				AbilityStatusParam abilityStatusParam = new AbilityStatusParam();
				abilityStatusParam.Reset();
				otherParamList.Add(abilityStatusParam);
			}
		}
		return statusTypeList;
	}

	/// <summary>
	/// Writes runType into the first None slot of the given row. If every slot in the row is
	/// filled, nothing is stored. Rows at or past the princess count also append param to
	/// otherParamList. An index outside the rows throws.
	/// </summary>
	public void SetUnusualStatusRun(int index, GameDefine.AbilityType runType, AbilityStatusParam param)
	{
		bool flag = false;
		if (GetStatusTypeList() != null)
		{
			flag = GetStatusTypeList().Count > 0;
		}
		if (!flag)
		{
			return;
		}
		int count = GetStatusTypeList()[index].Count;
		for (int i = 0; i < count; i++)
		{
			if (GetStatusTypeList()[index][i] == GameDefine.AbilityType.None)
			{
				GetStatusTypeList()[index][i] = runType;
				if (index >= GameNGUIManager.GetPrincessCount())
				{
					otherParamList.Add(param);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Indexes at or past the princess count are returned unchanged. Otherwise the rows are
	/// searched in order, and the index of the first row holding checkType is returned, or nowNum
	/// if no row holds it. Setting i = count ends the outer loop as soon as a match is found.
	/// </summary>
	public int GetUnusualStatusRunNumber(GameDefine.AbilityType checkType, int nowNum)
	{
		if (nowNum >= GameNGUIManager.GetPrincessCount())
		{
			return nowNum;
		}
		if (GetStatusTypeList() == null || GetStatusTypeList().Count <= 0)
		{
			return nowNum;
		}
		int result = nowNum;
		bool flag = false;
		if (GetStatusTypeList() != null)
		{
			flag = GetStatusTypeList().Count > 0;
		}
		if (flag)
		{
			int count = GetStatusTypeList().Count;
			for (int i = 0; i < count; i++)
			{
				int count2 = GetStatusTypeList()[i].Count;
				for (int j = 0; j < count2; j++)
				{
					if (GetStatusTypeList()[i][j] == checkType)
					{
						result = i;
						i = count;
						break;
					}
				}
			}
		}
		Debug.Log("<color=yellow> === GetUnusualStatusRunNumber resultNum === </color>  " + result);
		return result;
	}

	/// <summary>
	/// Clears only the first slot holding freeType, searching row by row. Later copies stay set.
	/// </summary>
	public void SetUnusualStatusRunFree(GameDefine.AbilityType freeType)
	{
		Debug.Log("<color=yellow> === SetUnusualStatusRunFree === </color>  " + freeType);
		bool flag = GetStatusTypeList().Count > 0 && GetStatusTypeList() != null;
		if (!flag)
		{
			return;
		}
		int count = GetStatusTypeList().Count;
		for (int i = 0; i < count; i++)
		{
			int count2 = GetStatusTypeList()[i].Count;
			for (int j = 0; j < count2; j++)
			{
				if (GetStatusTypeList()[i][j] == freeType)
				{
					GetStatusTypeList()[i][j] = GameDefine.AbilityType.None;
					i = count;
					break;
				}
			}
		}
	}

	public List<EnemySkillInfoDto> GetActiveRandomSkill()
	{
		if (activeRandomSkill == null)
		{
			return null;
		}
		return activeRandomSkill;
	}

	public void SetEnemySkillUseCountList(List<int> list)
	{
		enemySkillUseCountList = list;
	}

	public void SetEnemySkillKeepTurnList(List<int> list)
	{
		enemySkillKeepTurnList = list;
	}

	/// <summary>
	/// The write happens only when activeRandomSkill is non-empty. enemySkillUseCountList must have
	/// been set beforehand, and the index must be inside it.
	/// </summary>
	public void SetEnemySkillUseCount(int index, int count)
	{
		if (GetActiveRandomSkill() == null)
		{
			return;
		}
		int count2 = GetActiveRandomSkill().Count;
		if (count2 > 0)
		{
			enemySkillUseCountList[index] = count;
		}
	}

	public void SetEnemySkillKeepTurn(int index, int count)
	{
		if (GetActiveRandomSkill() == null)
		{
			return;
		}
		int count2 = GetActiveRandomSkill().Count;
		if (count2 > 0)
		{
			enemySkillKeepTurnList[index] = count;
		}
	}

	/// <summary>
	/// The list is stored only when activeRandomSkill holds at least one skill. In every other case
	/// the previous list is kept.
	/// </summary>
	public void SetSkilRunFlagList(List<bool> list)
	{
		if (GetActiveRandomSkill() != null)
		{
			int count = GetActiveRandomSkill().Count;
			if (count > 0)
			{
				skillRunFlagList = list;
			}
		}
	}

	public void SetSkilRunFlag(int index, bool isFlag)
	{
		if (GetActiveRandomSkill() != null)
		{
			int count = GetActiveRandomSkill().Count;
			if (count > 0 && skillRunFlagList != null)
			{
				skillRunFlagList[index] = isFlag;
			}
		}
	}

	public List<EnemySkillInfoDto> GetActiveAboutSkill()
	{
		return activeAboutSkill;
	}

	public List<EnemySkillInfoDto> GetActiveComboSkill()
	{
		return activeComboSkill;
	}

	public List<EnemySkillInfoDto> GetPassiveSkill()
	{
		return passiveSkill;
	}

	/// <summary>
	/// When no list is set, a new empty list is returned, so anything added to it is not kept on
	/// this object.
	/// </summary>
	public List<int> GetOkawariSkill()
	{
		if (okawariSkill == null)
		{
			return new List<int>();
		}
		return okawariSkill;
	}

	public EnemySkillMasterDto GetSkillMaster(EnemySkillInfoDto skillInfo)
	{
		return DataManager.GetEnemySkillMasterData(skillInfo);
	}
}
