/*
 * Records a quest's log: the talks list, the current battleSerialNo, the list of battles, and
 * counters such as turn, maxCombo, perfect and great. The default constructor starts from Reset's
 * empty state. Set and the copy constructor build new lists and a new TempQuestLogBattle for each
 * battle, so changes to the copy's lists do not reach the source.
 */
using System.Collections.Generic;

/// <summary>
/// クエストログデータ
/// </summary>
public class TempQuestLog : ITempQuestLog
{
	public List<int> talks { get; set; }

	public int battleSerialNo { get; set; }

	public List<TempQuestLogBattle> battles { get; set; }

	public int turn { get; set; }

	public int maxCombo { get; set; }

	public int perfect { get; set; }

	public int perfectCombo { get; set; }

	public int great { get; set; }

	public int allAttackComboCount { get; set; }

	public TempQuestLog()
	{
		Reset();
	}

	public TempQuestLog(ITempQuestLog copyClass)
	{
		Set(copyClass);
	}

	public void Set(ITempQuestLog copyClass)
	{
		// copyClass.talks and copyClass.battles must not be null, since the list constructor and
		// foreach both throw on null.
		talks = new List<int>(copyClass.talks);
		battleSerialNo = copyClass.battleSerialNo;
		battles = new List<TempQuestLogBattle>();
		foreach (TempQuestLogBattle one in copyClass.battles)
		{
			battles.Add(new TempQuestLogBattle(one));
		}
		turn = copyClass.turn;
		maxCombo = copyClass.maxCombo;
		perfect = copyClass.perfect;
		perfectCombo = copyClass.perfectCombo;
		great = copyClass.great;
		allAttackComboCount = copyClass.allAttackComboCount;
	}

	public void Reset()
	{
		// Gives new empty lists rather than clearing the old ones, so any other reference to the
		// previous lists keeps its contents.
		talks = new List<int>();
		battleSerialNo = 0;
		battles = new List<TempQuestLogBattle>();
		turn = 0;
		maxCombo = 0;
		perfect = 0;
		perfectCombo = 0;
		great = 0;
		allAttackComboCount = 0;
	}
}
