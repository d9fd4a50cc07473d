/*
 * Holds the whole state of a running quest so it can be saved and resumed: party stats, counters
 * for the current battle, the quest-wide log and the total reward. Battles are addressed by
 * log.battleSerialNo as an index into GetMergedBattleList, which is rebuilt on each call and
 * places guerrilla battles among the normal ones. When a battle ends, SetRewardNextBattle sets its
 * rewards, adds them to reward, appends its record through NowAttackSetLog, clears the per-battle
 * counters and then moves the serial number on. Scores are worked out from log.battles: a clear
 * score less a turn penalty, plus quest-score items, times a ratio from the run of perfect battles
 * before it.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// クエスト中の情報(コンティニュー用に保存される)
/// </summary>
public class TempQuestStatus : ITempQuestStatus
{
	/// <summary>
	/// バトルのクリアスコア(ターンごとに減る)
	/// </summary>
	private const int SCORE_NORMAL = 1000;
	private const int SCORE_BOSS = 3000;
	private const int SCORE_RARE_BOSS = 5000;
	/// <summary>
	/// Taken off once for each turn after the first: a normal battle cleared on turn 4 scores 1000
	/// - 3 * 100 = 700, and from turn 11 on it scores 0.
	/// </summary>
	private const int SCORE_TURN = 100;

	/// <summary>
	/// パーフェクト連続1回ごとのスコア倍率の増加
	/// </summary>
	private const float SCORE_RATIO_PERFECT = 0.1f;

	public GameDefine.QuestResult questResult { get; set; }
	public GameCommonStatus.GameSequenceState sequenceState { get; set; }
	public string questKey { get; set; }

	/// <summary>
	/// 今のバトルのターン数.
	/// </summary>
	public int turnNo { get; set; }
	public int turnHimeSerialNo { get; set; }
	public int str { get; set; }
	public int baseStr { get; set; }
	/// <summary>
	/// Starts at 1.0 in the main constructor and in ResetSTRRatio, and SubSTRRatio lowers it but
	/// never below 0.
	/// </summary>
	public float subStrRatio { get; set; }
	public int hp { get; set; }
	public int maxHp { get; set; }
	public int guardHp { get; set; }
	public int guardMaxHp { get; set; }
	public float speed { get; set; }
	public float baseSpeed { get; set; }
	public float attackTime { get; set; }
	public float baseAttackTime { get; set; }
	public int defeat { get; set; }
	public int comboCount { get; set; }
	public GameCommonStatus.GameBattleResultState awardState { get; set; }

	/// <summary>
	/// 終わったバトルの報酬の合計.
	/// </summary>
	public TempQuestReward reward { get; set; }
	public TempStageStatus stage { get; set; }
	/// <summary>
	/// JsonName fixes the serialized key to "hime", so renaming the property does not change saved
	/// data.
	/// </summary>
	[JsonName("hime")]
	public List<TempHimeStatus> hime { get; set; }
	public List<int> himeBindList { get; set; }
	public List<int> enemySkillCountList { get; set; }
	public GuestHimeStatus guestHime { get; set; }
	public TempQuestLog log { get; set; }

	/// <summary>
	/// 今のバトルの記録(バトルが終わるとログに移す).
	/// </summary>
	public int log_continueCt { get; set; }
	public int log_skillCt { get; set; }
	public int log_maxCombo { get; set; }
	public int log_attack { get; set; }
	public List<GameDefine.EncountEffectLevel> effect_levels { get; set; }

	public bool usedLeaderSkill { get; set; }
	public bool usedFriendSkill { get; set; }

	public bool isEnemyAddTurnLS { get; set; }
	public bool isEnemyAddTurnFS { get; set; }
	public bool isOkawari { get; set; }
	public bool isComboSkill { get; set; }
	public int holdOnCount { get; set; }
	public bool isHoldOnStart { get; set; }
	public bool isHoldOnEnd { get; set; }
	public List<int> maneManeNumList { get; set; }
	public int dropBombNum { get; set; }

	public List<UseItemDataDto> useItem { get; set; }
	public List<ActiveItemEffectData> activeItemEffects { get; set; }
	public List<Dictionary<GameDefine.AbilityType, AbilityStatusParam>> abilityParamList { get; set; }

	public List<TempTurnStatus> turnHistory { get; set; }

	/// <summary>
	/// Creates no reward, log, stage or lists, so the methods that use them fail until those are
	/// assigned.
	/// </summary>
	public TempQuestStatus()
	{
	}

	/// <summary>
	/// Starts in INITIALIZE with an empty reward, log, mane-mane list and turn history, and a
	/// strength ratio of 1.0. himeBindList, enemySkillCountList, effect_levels, useItem,
	/// activeItemEffects and abilityParamList stay null until they are set.
	/// </summary>
	public TempQuestStatus(TempStageStatus stage, List<TempHimeStatus> hime, GuestHimeStatus guestHime)
	{
		this.stage = stage;
		this.guestHime = guestHime;
		sequenceState = GameCommonStatus.GameSequenceState.INITIALIZE;
		reward = new TempQuestReward();
		log = new TempQuestLog();
		maneManeNumList = new List<int>();
		turnHistory = new List<TempTurnStatus>();
		subStrRatio = 1.0f;
		SetHime(hime);
	}

	/// <summary>
	/// reward, stage, hime, guestHime, log and turnHistory are copied element by element. The lists
	/// passed through CopyList become new lists over the same elements, so abilityParamList's
	/// dictionaries are shared with the source. copyClass.reward, stage, hime and turnHistory must
	/// not be null, or this constructor throws.
	/// </summary>
	public TempQuestStatus(TempQuestStatus copyClass)
	{
		questResult = copyClass.questResult;
		sequenceState = copyClass.sequenceState;
		questKey = copyClass.questKey;
		turnNo = copyClass.turnNo;
		turnHimeSerialNo = copyClass.turnHimeSerialNo;
		str = copyClass.str;
		baseStr = copyClass.baseStr;
		subStrRatio = copyClass.subStrRatio;
		hp = copyClass.hp;
		maxHp = copyClass.maxHp;
		guardHp = copyClass.guardHp;
		guardMaxHp = copyClass.guardMaxHp;
		speed = copyClass.speed;
		baseSpeed = copyClass.baseSpeed;
		attackTime = copyClass.attackTime;
		baseAttackTime = copyClass.baseAttackTime;
		defeat = copyClass.defeat;
		comboCount = copyClass.comboCount;
		awardState = copyClass.awardState;
		reward = new TempQuestReward(copyClass.reward);
		stage = new TempStageStatus(copyClass.stage);
		hime = copyClass.hime.ConvertAll(one => new TempHimeStatus(one));
		himeBindList = CopyList(copyClass.himeBindList);
		enemySkillCountList = CopyList(copyClass.enemySkillCountList);
		guestHime = copyClass.guestHime == null ? null : new GuestHimeStatus(copyClass.guestHime);
		log = new TempQuestLog(copyClass.log);
		log_continueCt = copyClass.log_continueCt;
		log_skillCt = copyClass.log_skillCt;
		log_maxCombo = copyClass.log_maxCombo;
		log_attack = copyClass.log_attack;
		effect_levels = CopyList(copyClass.effect_levels);
		usedLeaderSkill = copyClass.usedLeaderSkill;
		usedFriendSkill = copyClass.usedFriendSkill;
		isEnemyAddTurnLS = copyClass.isEnemyAddTurnLS;
		isEnemyAddTurnFS = copyClass.isEnemyAddTurnFS;
		isOkawari = copyClass.isOkawari;
		isComboSkill = copyClass.isComboSkill;
		holdOnCount = copyClass.holdOnCount;
		isHoldOnStart = copyClass.isHoldOnStart;
		isHoldOnEnd = copyClass.isHoldOnEnd;
		maneManeNumList = CopyList(copyClass.maneManeNumList);
		dropBombNum = copyClass.dropBombNum;
		useItem = CopyList(copyClass.useItem);
		activeItemEffects = CopyList(copyClass.activeItemEffects);
		abilityParamList = CopyList(copyClass.abilityParamList);
		turnHistory = copyClass.turnHistory.ConvertAll(one => new TempTurnStatus(one));
	}

	/// <summary>
	/// A null list stays null, and any other list becomes a new list over the same elements.
	/// </summary>
	private static List<T> CopyList<T>(List<T> list)
	{
		return list == null ? null : new List<T>(list);
	}

	/// <summary>
	/// パーティの姫を設定し、HP と STR をパーティの合計にする
	/// </summary>
	private void SetHime(List<TempHimeStatus> hime)
	{
		// Stores the caller's list itself, then makes maxHp and baseStr party totals and refills
		// hp and str. Two hime with hp 100 and 150 give maxHp 250 and hp 250.
		this.hime = hime;
		maxHp = 0;
		baseStr = 0;
		foreach (TempHimeStatus one in hime)
		{
			maxHp += one.hp;
			baseStr += one.str;
		}
		hp = maxHp;
		str = baseStr;
	}

	public void InitTutorialData(TempHimeStatus hime)
	{
		// Replaces the party with a single hime, so HP and STR become that hime's values.
		SetHime(new List<TempHimeStatus> { hime });
	}

	#region ログ
	/// <summary>
	/// 姫の特別な会話を記録
	/// </summary>
	public void AddSpecialTalk(int himeSerialNo)
	{
		// himeSerialNo is an index into hime, and talks keeps each hime id only once.
		int id = hime[himeSerialNo].himeStatus.id;
		if (!log.talks.Contains(id))
		{
			log.talks.Add(id);
		}
	}

	/// <summary>
	/// 今のバトルの記録をログに加える
	/// </summary>
	public void NowAttackSetLog(ITempQuestReward reward, GameCommonStatus.GameBattleResultState state)
	{
		// Must run before ResetBattleLog, because it reads turnNo and the log_ counters that the
		// reset clears. The current battle must be a TempBattleStatus, or battle is null and
		// reading its id throws.
		TempBattleStatus battle = GetNowBattle() as TempBattleStatus;
		TempQuestLogBattle one = new TempQuestLogBattle();
		one.turn = turnNo;
		one.attack = log_attack;
		one.continueCt = log_continueCt;
		one.skillCt = log_skillCt;
		one.maxCombo = log_maxCombo;
		one.exp = reward.exp;
		one.gameMoney = reward.gameMoney;
		one.guerrillaFlg = battle is TempGuerrillaStatus;
		one.id = battle.id;
		one.battleType = battle.battleType;
		one.resultType = state;
		// battleNo is the position in the merged list, so guerrilla battles count too.
		one.battleNo = log.battleSerialNo;
		one.bossFlg = battle.boss != null;
		one.perfectFlg = state == GameCommonStatus.GameBattleResultState.PERFECT;
		one.greatFlg = state == GameCommonStatus.GameBattleResultState.GREAT;
		// The log gets its own list, so turns added to turnHistory afterwards do not appear in
		// this record.
		one.turnHistory = new List<TempTurnStatus>(turnHistory);
		log.battles.Add(one);
	}

	/// <summary>
	/// 今のバトルの記録を消す
	/// </summary>
	public void ResetBattleLog()
	{
		// Clears only the current battle's counters, while log.turn and the other quest-wide
		// counts in log are kept.
		turnNo = 0;
		log_continueCt = 0;
		log_skillCt = 0;
		log_maxCombo = 0;
		log_attack = 0;
		turnHistory = new List<TempTurnStatus>();
	}

	public void AddSkillCt()
	{
		log_skillCt++;
	}

	/// <summary>
	/// 攻撃1回のコンボ数を記録
	/// </summary>
	public void SetComboCt(int combo)
	{
		// Each call counts one attack, and the best combo is kept both for this battle and for the
		// whole quest.
		log_attack++;
		log_maxCombo = Mathf.Max(log_maxCombo, combo);
		log.maxCombo = Mathf.Max(log.maxCombo, combo);
	}

	public void AddPerfectCount()
	{
		log.perfect++;
	}

	public void AddPerfectComboCount()
	{
		log.perfectCombo++;
	}

	public void ResetPerfectComboCount()
	{
		log.perfectCombo = 0;
	}

	public void AddGreatCount()
	{
		log.great++;
	}

	public void AddAllAttackComboCount()
	{
		log.allAttackComboCount++;
	}

	public void ResetAllAttackComboCount()
	{
		log.allAttackComboCount = 0;
	}

	public int GetAllAttackComboCount()
	{
		return log.allAttackComboCount;
	}

	public int GetPerfectCount()
	{
		return log.perfect;
	}

	public int GetPerfectComboCount()
	{
		return log.perfectCombo;
	}

	public int GetGreatCount()
	{
		return log.great;
	}

	/// <summary>
	/// クエスト全体のターン数
	/// </summary>
	public int GetAttackTurn()
	{
		return log.turn;
	}

	public int GetMaxComboCount()
	{
		return log.maxCombo;
	}

	public void AddContinue()
	{
		log_continueCt++;
	}

	/// <summary>
	/// クエスト全体のコンティニュー回数
	/// </summary>
	public int GetContinueCount()
	{
		// Starts from the current battle's continues, which are not logged yet, and adds those of
		// each logged battle.
		int count = log_continueCt;
		foreach (TempQuestLogBattle one in log.battles)
		{
			count += one.continueCt;
		}
		return count;
	}

	public void SetTurnHistory(TempTurnStatus turn)
	{
		// Stores a copy, so the caller can reuse or change its object afterwards.
		turnHistory.Add(new TempTurnStatus(turn));
	}

	public void ResetTurnHistory()
	{
		turnHistory = new List<TempTurnStatus>();
	}
	#endregion

	#region バトル
	/// <summary>
	/// 通常バトルの間に乱入バトルを入れた、実際に戦う順のバトル一覧
	/// (BEFORE は BattleNo 番目の通常バトルの前、THIS と AFTER は後)
	/// </summary>
	public List<TempBattleStatus> GetMergedBattleList()
	{
		// Each insert index is BattleNo, plus i for the guerrilla battles already inserted, plus 1
		// unless the timing is BEFORE. With normal battles N0 N1 N2, guerrilla A (BattleNo 1,
		// AFTER) goes in at 1+0+1 = 2, giving N0 N1 A N2. B (BattleNo 2, BEFORE) then goes in at
		// 2+1+0 = 3, giving N0 N1 A B N2.
		List<TempBattleStatus> list = new List<TempBattleStatus>(stage.battle);
		if (stage.guerrillaBattle == null)
		{
			return list;
		}
		List<TempGuerrillaStatus> guerrilla = new List<TempGuerrillaStatus>(stage.guerrillaBattle);
		// Sorts by BattleNo and then by the encountTiming value, so the running offset i matches
		// the guerrilla battles already placed ahead of each one.
		guerrilla.Sort((a, b) => a.BattleNo != b.BattleNo ? a.BattleNo - b.BattleNo : (int)a.encountTiming - (int)b.encountTiming);
		for (int i = 0; i < guerrilla.Count; i++)
		{
			int index = guerrilla[i].BattleNo + i + (guerrilla[i].encountTiming == GameDefine.EncountTiming.BEFORE ? 0 : 1);
			// Clamping puts a BattleNo beyond either end of the list at that end instead of
			// throwing.
			list.Insert(Mathf.Clamp(index, 0, list.Count), guerrilla[i]);
		}
		return list;
	}

	public int GetBattleSerialNo()
	{
		return log.battleSerialNo;
	}

	/// <summary>
	/// 今のバトルまでに戦った通常バトルの数
	/// </summary>
	public int GetNormalBattleSerialNo()
	{
		List<TempBattleStatus> list = GetMergedBattleList();
		int count = 0;
		// Counts only the normal entries at positions before the current serial number.
		for (int i = 0; i < log.battleSerialNo && i < list.Count; i++)
		{
			if (!(list[i] is TempGuerrillaStatus))
			{
				count++;
			}
		}
		return count;
	}

	public void SetBattleSerialNo(int no)
	{
		log.battleSerialNo = no;
	}

	public void AddBattleSerialNo()
	{
		log.battleSerialNo++;
	}

	public ITempBattleStatus GetNowBattle()
	{
		List<TempBattleStatus> list = GetMergedBattleList();
		// A serial number past the end gives the last battle, and an empty list gives null.
		return list.Count == 0 ? null : list[Mathf.Min(log.battleSerialNo, list.Count - 1)];
	}

	public ITempBattleStatus GetNextBattle()
	{
		List<TempBattleStatus> list = GetMergedBattleList();
		// Returns null when the current battle is the last one.
		return log.battleSerialNo + 1 < list.Count ? list[log.battleSerialNo + 1] : null;
	}

	/// <summary>
	/// クエストの最後のバトル
	/// </summary>
	public ITempBattleStatus GetLastBattle()
	{
		List<TempBattleStatus> list = GetMergedBattleList();
		return list.Count == 0 ? null : list[list.Count - 1];
	}

	public IGuestHimeStatus GetGuestHime()
	{
		return guestHime;
	}

	public int GetBattleMax()
	{
		return GetMergedBattleList().Count;
	}

	/// <summary>
	/// 通常バトルの数(ボスバトルを含む)
	/// </summary>
	public int GetNormalBattleMax()
	{
		return stage.battle.Count;
	}

	/// <summary>
	/// 乱入バトルの数
	/// </summary>
	public int GetRareBattleMax()
	{
		return stage.guerrillaBattle == null ? 0 : stage.guerrillaBattle.Count;
	}

	public int GetBossBattleMax()
	{
		return stage.battle.FindAll(obj => obj.battleType == GameDefine.BattleType.BOSS).Count;
	}

	/// <summary>
	/// 全てのバトルが終わったか
	/// </summary>
	public bool IsBattleEnd()
	{
		// Compares the number of logged battles with the merged total, so guerrilla battles must
		// be logged too before the quest counts as ended.
		return log.battles.Count >= GetBattleMax();
	}
	#endregion

	#region プレイヤー
	public void PlayerTurnCount()
	{
		// Counts the turn both for the current battle and for the whole quest.
		turnNo++;
		log.turn++;
	}

	public void SubSTRRatio(float subRatio)
	{
		subStrRatio = Mathf.Max(0f, subStrRatio - subRatio);
	}

	public void ResetSTRRatio()
	{
		subStrRatio = 1.0f;
	}

	/// <summary>
	/// HP を増減(0 から最大HP+addMaxPoint まで)
	/// </summary>
	public void AddPlayerHP(int addPoint, int addMaxPoint)
	{
		// The upper bound moves with addMaxPoint: with maxHp 250, addMaxPoint 50 and hp 280,
		// adding 40 gives 300. Any result below 0 becomes 0.
		hp = Mathf.Clamp(hp + addPoint, 0, maxHp + addMaxPoint);
	}

	public void SetPlayerHP(int setPoint)
	{
		// Sets hp with no clamping, unlike AddPlayerHP.
		hp = setPoint;
	}

	public void SetPlayerGuardHP(int setPoint)
	{
		guardHp = setPoint;
	}

	public void SetPlayerGuardMaxHP(int setPoint)
	{
		guardMaxHp = setPoint;
	}

	public void ResetHP(int addMaxPoint)
	{
		hp = maxHp + addMaxPoint;
	}

	public void PlayerSpeed(float value)
	{
		speed = value;
	}

	/// <summary>
	/// 初速の最大を記録
	/// </summary>
	public void PlayerMaxSpeed(float maxSpeed)
	{
		// baseSpeed only ever rises, and ResetSpeed returns speed to this highest value.
		baseSpeed = Mathf.Max(baseSpeed, maxSpeed);
	}

	public void ResetSpeed()
	{
		speed = baseSpeed;
	}

	public void AttackTime(float addAT)
	{
		attackTime = addAT;
	}

	public void BaseAttackTime(float baseAT)
	{
		baseAttackTime = baseAT;
	}

	public void ResetAttackTime()
	{
		attackTime = baseAttackTime;
	}

	public void ComboCount()
	{
		comboCount++;
	}

	public void ResetComboCount()
	{
		comboCount = 0;
	}

	public void TurnHimeSerialNo(int serialNo)
	{
		turnHimeSerialNo = serialNo;
	}

	public void SetHoldOnStartFlag()
	{
		isHoldOnStart = true;
	}

	public void SetHoldOnCount(int count)
	{
		holdOnCount = count;
	}

	/// <summary>
	/// 踏みとどまれる回数を減らす(使い切ると終了)
	/// </summary>
	public void SubHoldOnCount(int sunCount)
	{
		// The count never goes below 0, and isHoldOnEnd becomes true only when hold-on was started
		// and the count has reached 0.
		holdOnCount = Mathf.Max(0, holdOnCount - sunCount);
		isHoldOnEnd = isHoldOnStart && holdOnCount == 0;
	}

	public void ResetHoldOnCount()
	{
		holdOnCount = 0;
		isHoldOnStart = false;
		isHoldOnEnd = false;
	}

	public void SetManeManeNum(int num)
	{
		// Keeps the list free of duplicates, so Remove clears a number completely.
		if (!maneManeNumList.Contains(num))
		{
			maneManeNumList.Add(num);
		}
	}

	public bool IsManeManeNum(int num)
	{
		return maneManeNumList.Contains(num);
	}

	public void RemoveManeManeNum(int num)
	{
		maneManeNumList.Remove(num);
	}

	public void SetDropBombNum(int num)
	{
		dropBombNum = num;
	}

	public int GetDropBombNum()
	{
		return dropBombNum;
	}

	public void ResetDropBombNum()
	{
		dropBombNum = 0;
	}

	public bool IsUsedLeaderSkill()
	{
		return usedLeaderSkill;
	}

	public bool IsUsedFriendSkill()
	{
		return usedFriendSkill;
	}

	public void SetUsedLeaderSkillFlag(bool flag)
	{
		usedLeaderSkill = flag;
	}

	public void SetUsedFriendSkillFlag(bool flag)
	{
		usedFriendSkill = flag;
	}

	public void SetEnemyAddTurnLSFlag(bool flag)
	{
		isEnemyAddTurnLS = flag;
	}

	public void SetEnemyAddTurnFSFlag(bool flag)
	{
		isEnemyAddTurnFS = flag;
	}

	public bool IsOkawari()
	{
		return isOkawari;
	}

	public void SetOkawariStatus(bool isFlag)
	{
		isOkawari = isFlag;
	}

	public bool IsComboSkill()
	{
		return isComboSkill;
	}

	public void SetComboSkillStatus(bool isFlag)
	{
		isComboSkill = isFlag;
	}

	/// <summary>
	/// 姫の拘束ターンを設定
	/// </summary>
	public void SetBindList(List<int> list)
	{
		// Keeps the caller's list, so UpdateBindList changes that same list in place.
		himeBindList = list;
	}

	/// <summary>
	/// 姫の拘束ターンを減らして残りを返す
	/// </summary>
	public int UpdateBindList(int index, int sub = 1)
	{
		// Lowers the count but never below 0, and returns what is left. index must be in range.
		himeBindList[index] = Mathf.Max(0, himeBindList[index] - sub);
		return himeBindList[index];
	}

	public void SetEnemySkillCountList(List<int> list)
	{
		// Keeps the caller's list, which UpdateEnemySkillCountList changes in place.
		enemySkillCountList = list;
	}

	public int UpdateEnemySkillCountList(int index, int sub = 1)
	{
		// Lowers the count but never below 0, and returns what is left. index must be in range.
		enemySkillCountList[index] = Mathf.Max(0, enemySkillCountList[index] - sub);
		return enemySkillCountList[index];
	}

	public void InitAbilityList(List<Dictionary<GameDefine.AbilityType, AbilityStatusParam>> paramList)
	{
		abilityParamList = paramList;
	}
	#endregion

	#region アイテム効果
	public bool IsActiveItemEffect(int itemId)
	{
		// A null effect list counts as no active effect.
		return activeItemEffects != null && activeItemEffects.Exists(obj => obj.itemId == itemId);
	}

	public bool IsActiveItemEffect(GameDefine.ItemType type)
	{
		// Looks up the master item for the type, then checks for an active effect with that item's
		// id. Returns false if there is no master item.
		MasterItemData master = DataManager.GetMasterItemData(type);
		return master != null && IsActiveItemEffect(master.id);
	}
	#endregion

	#region 報酬
	public GameCommonStatus.GameBattleResultState GetAwardState()
	{
		return awardState;
	}

	public void SetAwardState(GameCommonStatus.GameBattleResultState awardState)
	{
		this.awardState = awardState;
	}

	public void ResetAwardState()
	{
		awardState = GameCommonStatus.GameBattleResultState.NONE;
	}

	/// <summary>
	/// 今のバトルの報酬を確定してログに記録し、次のバトルへ進む(次がなければ false)
	/// </summary>
	public bool SetRewardNextBattle(int rewardsGameMoney, GameCommonStatus.GameBattleResultState state)
	{
		// If the current battle is already logged, this returns false without adding its rewards
		// again. SetRewards must come before AddReward and NowAttackSetLog, which read
		// battle.reward. With 3 battles, serial 0 logs a first battle, moves to 1 and returns
		// true. Serial 2 logs a third battle and returns false without moving on, because 2+1 >=
		// 3.
		TempBattleStatus battle = GetNowBattle() as TempBattleStatus;
		if (battle == null || log.battles.Count > log.battleSerialNo)
		{
			return false;
		}
		battle.SetRewards(rewardsGameMoney, state);
		reward.AddReward(battle.reward);
		NowAttackSetLog(battle.reward, state);
		ResetBattleLog();
		if (log.battleSerialNo + 1 >= GetBattleMax())
		{
			return false;
		}
		AddBattleSerialNo();
		return true;
	}

	public void SetDecisionResult(GameDefine.QuestResult result)
	{
		questResult = result;
	}

	public ITempQuestReward GetReward()
	{
		return reward;
	}

	/// <summary>
	/// 終わったバトルの報酬と、今のバトルで倒した分の報酬
	/// </summary>
	public ITempQuestReward GetTimelineReward()
	{
		// Works on a copy, so reward itself stays the total of finished battles only.
		TempQuestReward timeline = new TempQuestReward(reward);
		timeline.AddReward(GetNowBattleDefeatReward());
		return timeline;
	}

	/// <summary>
	/// 今のバトルで倒した分の報酬(ログに記録済みなら空)
	/// </summary>
	private TempQuestReward GetNowBattleDefeatReward()
	{
		// Returns an empty reward once the current battle is logged, because its defeats are
		// already in reward and would otherwise be counted twice.
		TempQuestReward now = new TempQuestReward();
		TempBattleStatus battle = GetNowBattle() as TempBattleStatus;
		if (battle == null || log.battles.Count > log.battleSerialNo)
		{
			return now;
		}
		if (battle.battlePlace != null)
		{
			foreach (TempBattlePlaceStatus one in battle.battlePlace)
			{
				if (one.IsDefeat())
				{
					now.GetRewardDefeat(one);
				}
			}
		}
		if (battle.boss != null && battle.boss.IsDefeat())
		{
			now.GetRewardDefeat(battle.boss);
		}
		return now;
	}
	#endregion

	#region スコア
	/// <summary>
	/// スコア倍率(そのバトルの直前まで続いたパーフェクトの数で上がる)
	/// </summary>
	public float GetScoreRatio(int battleNo)
	{
		int count = 0;
		// Walks back from the battle just before battleNo and stops at the first non-perfect one.
		// For logs perfect, miss, perfect, perfect, battleNo 4 counts 2 and returns 1.2. A
		// battleNo past the log is treated as the log's end.
		for (int i = Mathf.Min(battleNo, log.battles.Count) - 1; i >= 0 && log.battles[i].perfectFlg; i--)
		{
			count++;
		}
		return 1.0f + SCORE_RATIO_PERFECT * count;
	}

	public float GetScoreRatio()
	{
		return GetScoreRatio(log.battleSerialNo);
	}

	/// <summary>
	/// 終わったバトルのスコアの合計(isLast なら今のバトルで得たスコアアイテムも加える)
	/// </summary>
	public int GetScore(bool containsItem, bool isLast)
	{
		List<TempBattleStatus> list = GetMergedBattleList();
		int score = 0;
		for (int i = 0; i < log.battles.Count; i++)
		{
			TempQuestLogBattle one = log.battles[i];
			// Reads list[i] for log entry i, which assumes each log entry was written in
			// merged-list order.
			score += GetScore(one.turn, i, GetModeState(one.battleType), GetScoreRatio(i), containsItem ? list[i].reward.getItem : null);
		}
		// For a battle not yet logged, only the quest-score items already dropped are added, times
		// its ratio, with no clear score because it is not finished.
		if (isLast && log.battles.Count <= log.battleSerialNo)
		{
			score += GetItemScore(log.battleSerialNo, GetNowBattleDefeatReward().getItem);
		}
		return score;
	}

	public int GetScore(int battleNo)
	{
		// Any index outside the logged battles scores 0.
		if (battleNo < 0 || battleNo >= log.battles.Count)
		{
			return 0;
		}
		TempQuestLogBattle one = log.battles[battleNo];
		return GetScore(one.turn, battleNo, GetModeState(one.battleType), GetScoreRatio(battleNo), GetMergedBattleList()[battleNo].reward.getItem);
	}

	/// <summary>
	/// バトルのスコア: クリアスコア(1ターン目から SCORE_TURN ずつ減る)とスコアアイテムの合計に倍率を掛ける
	/// </summary>
	public int GetScore(int turn, int battleNo, GameCommonStatus.GameModeState mode, float scoreRatio, List<ItemData> items)
	{
		int score;
		switch (mode)
		{
			case GameCommonStatus.GameModeState.BOSS:
			case GameCommonStatus.GameModeState.MID_BOSS:
				score = SCORE_BOSS;
				break;
			case GameCommonStatus.GameModeState.RARE_BOSS:
				score = SCORE_RARE_BOSS;
				break;
			default:
				score = SCORE_NORMAL;
				break;
		}
		// A normal battle cleared on turn 3 gives 1000 - 2 * 100 = 800, and a QUEST_SCORE item of
		// 50 makes it 850 before the ratio is applied. A turn of 0 or 1 costs nothing, and a large
		// turn count stops at 0.
		score = Mathf.Max(0, score - Mathf.Max(0, turn - 1) * SCORE_TURN);
		if (items != null)
		{
			foreach (ItemData item in items)
			{
				if (item.type == GameDefine.ItemType.QUEST_SCORE)
				{
					score += item.num;
				}
			}
		}
		// Any fractional product is rounded up.
		return Mathf.CeilToInt(score * scoreRatio);
	}

	private int GetItemScore(int battleNo, List<ItemData> items)
	{
		int score = 0;
		foreach (ItemData item in items)
		{
			if (item.type == GameDefine.ItemType.QUEST_SCORE)
			{
				score += item.num;
			}
		}
		return Mathf.CeilToInt(score * GetScoreRatio(battleNo));
	}

	private static GameCommonStatus.GameModeState GetModeState(GameDefine.BattleType type)
	{
		// Any type other than the three bosses is scored as a normal battle.
		switch (type)
		{
			case GameDefine.BattleType.BOSS: return GameCommonStatus.GameModeState.BOSS;
			case GameDefine.BattleType.RARE_BOSS: return GameCommonStatus.GameModeState.RARE_BOSS;
			case GameDefine.BattleType.MID_BOSS: return GameCommonStatus.GameModeState.MID_BOSS;
			default: return GameCommonStatus.GameModeState.NORMAL;
		}
	}

	public int GetTotalScore()
	{
		// Includes items but leaves out the battle still in progress.
		return GetScore(true, false);
	}

	/// <summary>
	/// 今までのスコア(今のバトルで得たスコアアイテムを含む)
	/// </summary>
	public int GetTimelineScore()
	{
		return GetScore(true, true);
	}

	/// <summary>
	/// index 番目より前のバトルのスコアの合計
	/// </summary>
	public int GetTotalScoreSpecified(int index)
	{
		int score = 0;
		// Indexes past the logged battles each add 0.
		for (int i = 0; i < index; i++)
		{
			score += GetScore(i);
		}
		return score;
	}

	public int GetNormalBattleScore()
	{
		return GetBattleTypeScore(GameDefine.BattleType.NORMAL);
	}

	public int GetBossBattleScore()
	{
		return GetBattleTypeScore(GameDefine.BattleType.BOSS);
	}

	public int GetRareBossBattleScore()
	{
		return GetBattleTypeScore(GameDefine.BattleType.RARE_BOSS);
	}

	private int GetBattleTypeScore(GameDefine.BattleType type)
	{
		int score = 0;
		for (int i = 0; i < log.battles.Count; i++)
		{
			// Only exact matches count, so battle types other than NORMAL, BOSS and RARE_BOSS are
			// in none of the three totals that use this method.
			if (log.battles[i].battleType == type)
			{
				score += GetScore(i);
			}
		}
		return score;
	}
	#endregion
}
