/*
 * Builds an enemy's skill tables from its battle-place status and runs those skills each turn.
 * Initialize, called from Start, fills two dictionaries of skill components, one for active and
 * one for passive skills, that the other methods read. Active attacks are picked by weighted
 * roulette or by type, then follow NextSkillID chains, while the "Nobody" buff types are set aside
 * in the status's okawari list for a later OkawariAndActionAttackExe call. Passive skills run by
 * HP-threshold or first/final timing, and per-turn recovery and drain are scheduled with delays
 * whose total is returned. Changes to status are persisted through DataManager.QuestGenericSave.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TalsaRa;

public class GameEnemySkillController : MonoBehaviour {
	public enum EnemySkillType{
		ACTIVE,
		PASSIVE
	};
	
	/// <summary>
	/// Prefix joined with a skill type name to form the component class added by SetSkill, for
	/// example "GameEnemySkill" plus "AttackNormal".
	/// </summary>
	private string commonSkillName = "GameEnemySkill";

	private bool isActiveSkill = false;
	private bool isPassiveSkill = false;
	/// <summary>
	/// Holds the result of the last CheckPassiveSkillList call from either PassiveSkillExe or
	/// HasFinalPassiveSkill.
	/// </summary>
	private List<GameEnemySkillBase> currentPassiveList;
	
	/// <summary>
	/// Both dictionaries are keyed by each skill data's SkillID, the same value
	/// ActionAttackExe(type) looks up again.
	/// </summary>
	private Dictionary<int, GameEnemySkillBase> activeSkillDic;
	private Dictionary<int, GameEnemySkillBase> passiveSkillDic;

	// enemy object
	private GameBattleObjectEnemy enemyObject = null;
	private ITempBattlePlaceStatus tmpBattlePlaceStatus = null;

	/// <summary>
	/// Passed to every SubSkillTurn call; only TurnReset sets it, and nothing in this class sets it
	/// back to false, so later turns keep passing true.
	/// </summary>
	private bool isForcedReset = false;
	
	public Dictionary<int, GameEnemySkillBase> GetActiveSkillDic(){ return activeSkillDic; }
	public Dictionary<int, GameEnemySkillBase> GetPassiveSkillDic(){ return passiveSkillDic; }
	public List<GameEnemySkillBase> GetCurrentPassiveList(){ return currentPassiveList; }
	
	// Use this for initialization
	void Awake () {
		// Created in Awake so callers before Start see empty dictionaries instead of null ones.
		activeSkillDic = new Dictionary<int, GameEnemySkillBase>();
		passiveSkillDic = new Dictionary<int, GameEnemySkillBase>();
	}

	void Start()
	{
		Initialize();
	}

	void Initialize()
	{
		// enemy object
		enemyObject = GetComponent<GameBattleObjectEnemy>();
		// Requires a GameBattleObjectEnemy on the same GameObject; every later status read goes
		// through this reference.
		tmpBattlePlaceStatus = enemyObject.GetTempBattlePlaceStatus();

		isActiveSkill = false;
		if (tmpBattlePlaceStatus.GetActiveRandomSkill() != null && tmpBattlePlaceStatus.GetActiveRandomSkill().Count > 0)
		{
			isActiveSkill = true;
		}

		isPassiveSkill = false;
		if (tmpBattlePlaceStatus.GetPassiveSkill() != null && tmpBattlePlaceStatus.GetPassiveSkill().Count > 0)
		{
			isPassiveSkill = true;
		}

		// 必ず通常攻撃はいれておく
		SetSkill(new GameEnemySkillData(0, 0, 0, -1, 0, GameDefine.MonsterSkillMotionTimingType.ALWAYS, 
		                                GameDefine.MonsterSkillDisplayType.DISPLAY, 0, 100, 
		                                enemyObject), activeSkillDic);

		// The counter continues into the passive loop, so with two active and one passive skill
		// the active entries get 1 and 2 and the passive entry gets 3, after the normal attack's
		// 0.
		int activeCount = 1;
		if (isActiveSkill)
		{
			foreach (EnemySkillInfoDto activeInfoDto in tmpBattlePlaceStatus.GetActiveRandomSkill())
			{
				SetSkill(new GameEnemySkillData(activeCount, activeInfoDto.skillId, 
				                                activeInfoDto.nextSkillId, 
				                                activeInfoDto.count, 
				                                activeInfoDto.motionPercentage,
				                                GameDefine.MonsterSkillMotionTimingTypeWithString(activeInfoDto.motionTimingType),
				                                GameDefine.MonsterSkillDisplayTypeWithString(DataManager.GetEnemySkillMasterData(activeInfoDto.skillId).displayType),
				                                activeInfoDto.turn,
				                                activeInfoDto.value,
				                                enemyObject), 
				         activeSkillDic);
				activeCount++;
			}
		}

		if (isPassiveSkill)
		{
			foreach (EnemySkillInfoDto passiveInfoDto in tmpBattlePlaceStatus.GetPassiveSkill())
			{
				SetSkill(new GameEnemySkillData(activeCount, passiveInfoDto.skillId, 
				                                passiveInfoDto.nextSkillId, 
				                                passiveInfoDto.count, 
				                                100,
				                                GameDefine.MonsterSkillMotionTimingTypeWithString(passiveInfoDto.motionTimingType),
				                                GameDefine.MonsterSkillDisplayTypeWithString(DataManager.GetEnemySkillMasterData(passiveInfoDto.skillId).displayType),
				                                passiveInfoDto.turn,
				                                passiveInfoDto.value,
				                                enemyObject), 
				         	passiveSkillDic);
				activeCount++;
			}
		}
	}

	public int ActionAttackExe()
	{
		if (activeSkillDic == null)
		{
			return 0;
		}
		// RandomSkillType returns 0 when nothing qualifies, so this then tries the entry stored
		// under 0.
		int playSkillId = RandomSkillType(activeSkillDic);
		return ActionAttackExe(playSkillId);
	}

	public int ActionAttackExe(GameDefine.EnemySkillType type)
	{
		int playSkillId = 0;
		// Picks the first non-running skill of the given type in dictionary order; when none
		// matches, id 0 is used.
		foreach(KeyValuePair<int, GameEnemySkillBase> skillDic in activeSkillDic)
		{
			if (skillDic.Value.EnemySkillData.SkillType == type && !skillDic.Value.EnemySkillData.IsRun)
			{
				playSkillId = skillDic.Value.EnemySkillData.SkillID;
				break;
			}
		}
		return ActionAttackExe(playSkillId);
	}
	
	public int ActionAttackExe(int skillId)
	{
		int attackCount = 0;
		int okawariCount = 0;

		// A charging enemy performs only its normal attack inside ChargeCheck, and the requested
		// skill is skipped with a count of 0.
		if (ChargeCheck())
		{
			return attackCount;
		}

		List<int> okawariSkill = new List<int>();
		// The stored okawari list is emptied and saved before anything runs, so a skill that is
		// missing from the dictionary leaves an empty list behind.
		tmpBattlePlaceStatus.SetOkawariSkill(okawariSkill);
		DataManager.QuestGenericSave();

		if (activeSkillDic.ContainsKey(skillId))
		{
			if (enemyObject == null)
			{
				return attackCount;
			}
			enemyObject.ResetAttackPlayerFlag();
			enemyObject.ResetToPlayerDamage();
			enemyObject.SetAttackFlag(false);

			float delay = 0;
			string nickname = activeSkillDic[skillId].EnemySkillData.SkillName;
			// The "Nobody" buff types are not executed here; their ids go into the okawari list
			// for OkawariAndActionAttackExe and are counted separately from attacks.
			switch (activeSkillDic[skillId].EnemySkillData.SkillType)
			{
			case GameDefine.EnemySkillType.NobodySTRUp:
			case GameDefine.EnemySkillType.NobodyQuicklyAttack:
			case GameDefine.EnemySkillType.NobodyDEFUp:
				okawariSkill.Add(skillId);
				okawariCount++;
				break;
			default:
				activeSkillDic[skillId].EnemySkillData.EnemySkill.AttackExecute(0, nickname);
				attackCount = 1;
				break;
			}

			int nextId = activeSkillDic[skillId].EnemySkillData.NextSkillID;
			// The limit is checked before each step, so a chain can reach 11 entries in total: the
			// starting skill plus ten followers.
			while (nextId != 0 && (attackCount + okawariCount) <= 10)
			{
				if (activeSkillDic.ContainsKey(nextId) 
				    && activeSkillDic[nextId].EnemySkillData.UseTimingType == GameDefine.MonsterSkillMotionTimingType.CHAIN 
				    && !activeSkillDic[nextId].IsRun)
				{
					// A follower needs uses left, or -1 for unlimited; an exhausted, running,
					// non-CHAIN or unknown id ends the chain by setting nextId to 0.
					if (activeSkillDic[nextId].EnemySkillData.UseCount > 0 || activeSkillDic[nextId].EnemySkillData.UseCount == -1)
					{
						switch (activeSkillDic[nextId].EnemySkillData.SkillType)
						{
						case GameDefine.EnemySkillType.NobodySTRUp:
						case GameDefine.EnemySkillType.NobodyQuicklyAttack:
						case GameDefine.EnemySkillType.NobodyDEFUp:
							okawariSkill.Add(nextId);
							okawariCount++;
							break;
						default:
							string nickname2 = activeSkillDic[nextId].EnemySkillData.SkillName;
							// Attacks are spaced 1.7 seconds apart by position, so the second
							// attack fires at 1.7 and the third at 3.4.
							delay = 1.7f * attackCount;
							activeSkillDic[nextId].AttackExecute(delay, nickname2);
							attackCount++;
							break;
						}
						nextId = activeSkillDic[nextId].EnemySkillData.NextSkillID;
					}
					else
					{
						nextId = 0;
					}
				}
				else
				{
					nextId = 0;
				}
			}

			// 溜めスキルはないものとする
			if (enemyObject != null && activeSkillDic[skillId].EnemySkillData.SkillType != GameDefine.EnemySkillType.AttackNormal)
			{
				enemyObject.MeterReset();
			}
		}

		tmpBattlePlaceStatus.SetOkawariSkill(okawariSkill);
		DataManager.QuestGenericSave();
		return attackCount;
	}

	public int OkawariAndActionAttackExe()
	{
		int okawariCount = 0;
		// On this early path the list is cleared without a save.
		if (activeSkillDic == null || activeSkillDic.Count == 0
		    || tmpBattlePlaceStatus.GetOkawariSkill() == null
		    || tmpBattlePlaceStatus.GetOkawariSkill().Count == 0)
		{
			tmpBattlePlaceStatus.SetOkawariSkill(new List<int>());
			return okawariCount;
		}

		foreach (int skillId in tmpBattlePlaceStatus.GetOkawariSkill())
		{
			// Every stored id must still be in activeSkillDic, or the indexer throws.
			string nickname = activeSkillDic[skillId].EnemySkillData.SkillName;
			float delay = 1.7f * okawariCount;
			activeSkillDic[skillId].AttackExecute(delay, nickname);
			okawariCount++;
		}

		tmpBattlePlaceStatus.SetOkawariSkill(new List<int>());
		DataManager.QuestGenericSave();
		return okawariCount;
	}

	public int PassiveSkillExe(bool isFirst = false, bool isFinal = false)
	{
		int attackCount = 0;
		if (passiveSkillDic == null)
		{
			return attackCount;
		}

		// The selection is kept in currentPassiveList, where GetCurrentPassiveList exposes it.
		currentPassiveList = CheckPassiveSkillList(passiveSkillDic, isFirst, isFinal);
		if (currentPassiveList.Count <= 0)
		{
			return attackCount;
		}
		
		foreach (GameEnemySkillBase skills in currentPassiveList)
		{
			// Skills are checked again here because executing an earlier skill can use up a count
			// or set the run flag.
			if (skills.EnemySkillData.UseCount <= 0 || skills.EnemySkillData.IsRun)
			{
				continue;
			}
			
			string nickname = skills.EnemySkillData.SkillName;
			float delay = 1.7f * attackCount;
			if (isFinal){
				// Final passives start 1.3 seconds later, so they fire at 1.3, 3.0, 4.7 and so on.
				delay += 1.3f;
			}
			skills.AttackExecute(delay, nickname);
			attackCount++;

			// Chained follow-ups are only followed for regular passive turns; first and final
			// passives run alone.
			if (isFirst || isFinal)
			{
				continue;
			}

			int nextId = skills.EnemySkillData.NextSkillID;
			// Unlike the active chain, this cap counts all passives run in this call, so later
			// passives in the list may get shorter chains or none.
			while (nextId != 0 && attackCount <= 10)
			{
				if (passiveSkillDic.ContainsKey(nextId) 
				    && passiveSkillDic[nextId].EnemySkillData.UseTimingType == GameDefine.MonsterSkillMotionTimingType.CHAIN 
				    && !passiveSkillDic[nextId].IsRun)
				{
					if (passiveSkillDic[nextId].EnemySkillData.UseCount > 0 || passiveSkillDic[nextId].EnemySkillData.UseCount == -1)
					{
						string nickname2 = passiveSkillDic[nextId].EnemySkillData.SkillName;
						delay = 1.7f * attackCount;
						passiveSkillDic[nextId].AttackExecute(delay, nickname2);
						attackCount++;
						nextId = passiveSkillDic[nextId].EnemySkillData.NextSkillID;
					}
					else
					{
						nextId = 0;
					}
				}
				else
				{
					nextId = 0;
				}
			}
		}

		return attackCount;
	}

	// (無い場合はfalse, ある場合はtrue)
	public bool HasFinalPassiveSkill()
	{
		if (passiveSkillDic == null || passiveSkillDic.Count == 0)
		{
			return false;
		}
		
		// Calling this overwrites currentPassiveList with the final-timing candidates.
		currentPassiveList = CheckPassiveSkillList(passiveSkillDic, false, true);
		if (currentPassiveList.Count <= 0)
		{
			return false;
		}
		
		return true;
	}
	
	public int FinalPassiveExe()
	{
		// Only objects that also carry GameBattleObjectBoss can use a final passive; others return
		// 0 with nothing run.
		GameBattleObjectBoss bossObject = GetComponent<GameBattleObjectBoss>();
		if (bossObject == null)
		{
			return 0;
		}
		bossObject.FinalSkillReady();
		return PassiveSkillExe(false, true);
	}

	public float EveryTurnSkillExe()
	{
		float recoveryAllEffectWaitTime = 0;

		// recovery
		int hpRecoveryEveryTurnValue = enemyObject.GetTempBattlePlaceStatus().recoveryHpEveryTurnVal;
		int hpRecoveryEveryTurnCount = enemyObject.GetTempBattlePlaceStatus().recoveryHpEveryTurnSkillTurnCount;
		if (hpRecoveryEveryTurnValue > 0 && hpRecoveryEveryTurnCount > 0)
		{
			int maxHpValue = enemyObject.GetTempBattlePlaceStatus().maxHp;
			// The heal is a percentage of max HP rounded to the nearest integer; maxHp 1234 at 10
			// gives 123.4, which becomes 123.
			int totalHpRecoveryVal = Mathf.RoundToInt(maxHpValue * hpRecoveryEveryTurnValue / 100.0f);
			GameEnemySkillRecoveryHpEveryTurn.Recovery(totalHpRecoveryVal, enemyObject);
			
			enemyObject.GetTempBattlePlaceStatus().SetRecoveryHpEveryTurnSkillTurnCount(hpRecoveryEveryTurnCount - 1);
			
			// recovery effect wait time
			recoveryAllEffectWaitTime = 2.0f;
		}


		// drain
		int _drainVal = enemyObject.GetTempBattlePlaceStatus().drainEveryTurnVal;
		int drainCount = enemyObject.GetTempBattlePlaceStatus().drainEveryTurnSkillTurnCount;
		if (_drainVal > 0 && drainCount > 0)
		{
			// The drain waits for the recovery effect when one ran, and the null check covers an
			// enemy destroyed during the wait.
			Delayed.Execute(() =>
			                {
				if (enemyObject == null)
				{
					return;
				}
				GameEnemySkillDrain.Drain(_drainVal, enemyObject);
			}, recoveryAllEffectWaitTime);
			
			enemyObject.GetTempBattlePlaceStatus().SetDrainEveryTurnSkillTurnCount(drainCount - 1);
			
			// recovery effect wait time
			recoveryAllEffectWaitTime += 2.0f;
		}

		DataManager.QuestGenericSave();
		// The total wait is 0, 2 or 4 seconds, depending on which of recovery and drain ran.
		return recoveryAllEffectWaitTime;
	}

	private bool ChargeCheck()
	{
		// A positive chargeStr means the enemy is charging.
		if (tmpBattlePlaceStatus.chargeStr > 0)
		{
			foreach(KeyValuePair<int, GameEnemySkillBase> skillDic in activeSkillDic)
			{
				if (skillDic.Value.EnemySkillData.SkillType == GameDefine.EnemySkillType.Charge
				    && skillDic.Value.EnemySkillData.IsRun)
				{
					skillDic.Value.EnemySkillData.SetRunFlag(false);
				}
			}

			GameBattleObjectEnemy enemyObj = GetComponent<GameBattleObjectEnemy>();
			if (enemyObj != null)
			{
				enemyObj.ResetAttackPlayerFlag();
				enemyObj.ResetToPlayerDamage();
				enemyObj.SetAttackFlag(false);
				// Normal attacks that are not already running then fire with no delay and no name,
				// and true tells ActionAttackExe to stop.
				enemyObj.DurationAttackTime = 1.0f;
			}

			foreach(KeyValuePair<int, GameEnemySkillBase> skillDic in activeSkillDic)
			{
				if (skillDic.Value.EnemySkillData.SkillType == GameDefine.EnemySkillType.AttackNormal
				    && !skillDic.Value.EnemySkillData.IsRun)
				{
					activeSkillDic[skillDic.Value.EnemySkillData.SkillID].EnemySkillData.EnemySkill.AttackExecute(0, string.Empty, null);
				}
			}

			return true;
		}
		return false;
	}

	public void SetSkill(GameEnemySkillData eSkillData, Dictionary<int, GameEnemySkillBase> skillDic)
	{
		// 未設定はスキップ
		if (eSkillData.SkillType == GameDefine.EnemySkillType.None)
		{
			return;
		}

		GameDefine.EnemySkillType skillType = GameDefine.EnemySkillTypeWithString(eSkillData.SkillType.ToString());
		string script = commonSkillName + skillType.ToString();

		// モンスターの場合は、通常攻撃以外のコンポーネントをつけない
		if (!GameInGameDataManager.GetInGameChecker().IsBossObject(enemyObject)
		    && skillType != GameDefine.EnemySkillType.AttackNormal)
		{
			return;
		}

		// Adding by string name creates the component class named by the type; a result that is
		// not a GameEnemySkillBase is left unregistered.
		GameEnemySkillBase skillBase = gameObject.AddComponent(script) as GameEnemySkillBase;
		if (skillBase == null)
		{
			return;
		}

		eSkillData.SetEnemySkill(skillBase);
		skillBase.OnInitialize();
		// A second skill with the same SkillID replaces the earlier entry.
		skillDic[eSkillData.SkillID] = skillBase;
	}

	public void SubSkillTurn()
	{
		if (activeSkillDic != null)
		{
			foreach(KeyValuePair<int, GameEnemySkillBase> activeSkill in activeSkillDic)
			{
				// Active skills count down only while running, and components on objects inactive
				// in the hierarchy are skipped.
				if (activeSkill.Value.gameObject.activeInHierarchy && activeSkill.Value.EnemySkillData.IsRun)
				{
					activeSkill.Value.EnemySkillData.SubSkillTurn(isForcedReset);
				}
			}
		}

		if (passiveSkillDic != null)
		{
			foreach(KeyValuePair<int, GameEnemySkillBase> passiveSkill in passiveSkillDic)
			{
				// Passive skills count down while their SkillTurn is above zero, not on the run
				// flag.
				if (passiveSkill.Value.gameObject.activeInHierarchy && passiveSkill.Value.EnemySkillData.SkillTurn > 0)
				{
					passiveSkill.Value.EnemySkillData.SubSkillTurn(isForcedReset);
				}
			}
		}
	}

	public void TurnReset()
	{
		isForcedReset = true;
		SubSkillTurn();
		GameNGUIManager.GetPrincessContainer().ForcedReset();
	}

	private int RandomSkillType(Dictionary<int, GameEnemySkillBase> eSkillDic)
	{
		int totalSkillId = 0;
		List<GameEnemySkillBase> checkList = new List<GameEnemySkillBase>();

		// 敵の行動可能な技と可能条件をチェック
		foreach (KeyValuePair<int, GameEnemySkillBase> skill in eSkillDic)
		{
			// すでに使われていたら飛ばす
			if (skill.Value.EnemySkillData.IsRun)
			{
				continue;
			}

			// 繰り返しの場合は、無視する
			if (skill.Value.EnemySkillData.TargetEnemy.GetTempBattlePlaceStatus().isRepeat)
			{
				continue;
			}

			// UseCount -1 means unlimited, and the normal attack qualifies even with no uses left.
			if (skill.Value.EnemySkillData.UseCount > 0 || skill.Value.EnemySkillData.UseCount == -1 || skill.Value.EnemySkillData.SkillType == GameDefine.EnemySkillType.AttackNormal)
			{
				if (IsUseTimingCheck(skill.Value.EnemySkillData.UseTimingType))
				{
					checkList.Add(skill.Value.EnemySkillData.EnemySkill);
					// With one candidate this id is the result; with none, 0 is returned.
					totalSkillId = skill.Value.EnemySkillData.SkillID;
				}
			}
		}

		// 上記で選出された技を再度確率制で選出
		int checkCount = checkList.Count;
		// Weighted roulette: weights 0, 30 and 70 give a total of 100 and a roll from 0 to 99;
		// rolls 0 to 29 pick the 30 skill and 30 to 99 the 70 skill, while the normal attack,
		// created with weight 0, is never picked.
		if (checkCount >= 2)
		{
			// 数字の小さい順にならぶソート
			checkList.Sort( delegate(GameEnemySkillBase skillA, GameEnemySkillBase skillB)
			               {
				return skillA.EnemySkillData.UsePaercentage - skillB.EnemySkillData.UsePaercentage;
			});

			int percentageTotal = 0;
			foreach (GameEnemySkillBase check in checkList)
			{
				percentageTotal += check.EnemySkillData.UsePaercentage;
			}

			int tempTotal = 0;
			// If every weight is 0 the roll is 0 and nothing matches, so the last candidate from
			// the scan is returned.
			int randomData = UnityEngine.Random.Range(0, percentageTotal);
			foreach (GameEnemySkillBase check in checkList)
			{
				tempTotal += check.EnemySkillData.UsePaercentage;
				if (randomData < tempTotal) {
					totalSkillId = check.EnemySkillData.SkillID;
					break;
				}
			}
		}

		return totalSkillId;
	}
	
	private List<GameEnemySkillBase> CheckPassiveSkillList(Dictionary<int, GameEnemySkillBase> pSkillDic, 
	                                                       bool isFirst = false, bool isFinal = false)
	{
		List<GameEnemySkillBase> retureList = new List<GameEnemySkillBase>();

		foreach (KeyValuePair<int, GameEnemySkillBase> skill in pSkillDic)
		{
			// This requires a strictly positive count, so a passive skill with UseCount -1 is
			// never selected here.
			if (skill.Value.EnemySkillData.UseCount > 0 && !skill.Value.EnemySkillData.IsRun)
			{
				if (IsUseTimingCheck(skill.Value.EnemySkillData.UseTimingType, isFirst, isFinal))
				{
					retureList.Add(skill.Value);
				}
			}
		}
		return retureList;
	}



	private bool IsUseTimingCheck(GameDefine.MonsterSkillMotionTimingType tType, 
	                              bool isFirst = false, bool isFinal = false)
	{
		// On a final pass only HP_QUATER_ZERO qualifies, and it never qualifies otherwise.
		if (isFinal)
		{
			if (tType == GameDefine.MonsterSkillMotionTimingType.HP_QUATER_ZERO)
			{
				return true;
			}
			return false;
		}

		float checkValue = 1f;
		switch(tType)
		{
		case GameDefine.MonsterSkillMotionTimingType.HP_QUATER_ZERO:
			return false;
		case GameDefine.MonsterSkillMotionTimingType.HP_ONE_HALF:
			checkValue = 0.5f;
			break;
		case GameDefine.MonsterSkillMotionTimingType.HP_QUARTER:
			checkValue = 0.25f;
			break;
		case GameDefine.MonsterSkillMotionTimingType.HP_THREE_QUARTERS:
			checkValue = 0.75f;
			break;
		case GameDefine.MonsterSkillMotionTimingType.FIRST:
			return isFirst;
		// CHAIN skills are reached only through a NextSkillID link, never picked directly.
		case GameDefine.MonsterSkillMotionTimingType.CHAIN:
			return false;
		case GameDefine.MonsterSkillMotionTimingType.ALWAYS:
			if (isFirst)
			{
				return false;
			}
			return true;
		}

	
		// Threshold check against max HP: with maxHp 1000, HP_ONE_HALF passes at hp 500 or less;
		// types not listed keep 1.0 and pass whenever hp does not exceed max.
		return (enemyObject.GetTempBattlePlaceStatus().hp <= enemyObject.GetTempBattlePlaceStatus().maxHp * checkValue);
	}
	
}
