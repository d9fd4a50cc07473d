/*
 * Holds the record of one finished battle: turn count, attacks, continues, skill uses, best combo,
 * rewards earned, which battle it was and how it ended. The copy constructor takes every value
 * from any ITempQuestLogBattle. It gives the copy its own turnHistory list, or null when the
 * source has none.
 */
using System.Collections.Generic;

/// <summary>
/// クエストログバトルデータ
/// </summary>
public class TempQuestLogBattle : ITempQuestLogBattle
{
	public int turn { get; set; }

	public int attack { get; set; }

	public int continueCt { get; set; }

	public int skillCt { get; set; }

	public int maxCombo { get; set; }

	public int exp { get; set; }

	public int gameMoney { get; set; }

	public bool guerrillaFlg { get; set; }

	public int id { get; set; }

	public GameDefine.BattleType battleType { get; set; }

	public GameCommonStatus.GameBattleResultState resultType { get; set; }

	public int battleNo { get; set; }

	public bool bossFlg { get; set; }

	public bool perfectFlg { get; set; }

	public bool greatFlg { get; set; }

	public List<TempTurnStatus> turnHistory { get; set; }

	public TempQuestLogBattle()
	{
	}

	public TempQuestLogBattle(ITempQuestLogBattle copyClass)
	{
		turn = copyClass.turn;
		attack = copyClass.attack;
		continueCt = copyClass.continueCt;
		skillCt = copyClass.skillCt;
		maxCombo = copyClass.maxCombo;
		exp = copyClass.exp;
		gameMoney = copyClass.gameMoney;
		guerrillaFlg = copyClass.guerrillaFlg;
		id = copyClass.id;
		battleType = copyClass.battleType;
		resultType = copyClass.resultType;
		battleNo = copyClass.battleNo;
		bossFlg = copyClass.bossFlg;
		perfectFlg = copyClass.perfectFlg;
		greatFlg = copyClass.greatFlg;
		// The list itself is new but holds the same TempTurnStatus objects, so adding turns to one
		// log does not touch the other, while changing a shared turn's fields shows in both.
		turnHistory = copyClass.turnHistory == null ? null : new List<TempTurnStatus>(copyClass.turnHistory);
	}
}
