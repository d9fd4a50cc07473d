/*
 * Holds one battle's reward limits and progress and turns a battle result into a TempQuestReward.
 * The server-status constructor copies the scalar fields through SetTempServerBattleStatus and
 * keeps the given place list and boss as they are. The copy constructor makes new place, boss and
 * reward objects. During play, AddMinusMoney accumulates minusGameMoney. SetRewards then resets
 * the reward, adds a defeat reward for each defeated place and the boss, and sets money, tower
 * item and tower score. GetObjectIds lists the distinct place and boss ids.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class TempBattleStatus : ITempBattleStatus
{
	public int id { get; set; }

	[JsonName("battleType")]
	public GameDefine.BattleType battleType { get; set; }

	public int perfectGameMoney { get; set; }

	public int perfectTowerItem { get; set; }

	public int greatTowerItem { get; set; }

	public int perfectTowerScore { get; set; }

	public int greatTowerScore { get; set; }

	public int towerScore { get; set; }

	public List<List<LeagueMessageDto>> leagueMessages { get; set; }

	public List<LeagueRivalDto> leagueRivals { get; set; }

	public int depth { get; set; }

	public int minusGameMoney { get; set; }

	[JsonName("battlePlace")]
	public List<TempBattlePlaceStatus> battlePlace { get; set; }

	public TempBattlePlaceStatus boss { get; set; }

	public TempQuestReward reward { get; set; }

	public TempBattleStatus()
	{
	}

	public TempBattleStatus(ITempServerBattleStatus status, List<TempBattlePlaceStatus> battlePlace, TempBattlePlaceStatus boss)
	{
		SetTempServerBattleStatus(status);
		this.battlePlace = battlePlace;
		this.boss = boss;
		reward = new TempQuestReward();
	}

	public TempBattleStatus(TempBattleStatus copyClass)
	{
		id = copyClass.id;
		battleType = copyClass.battleType;
		perfectGameMoney = copyClass.perfectGameMoney;
		perfectTowerItem = copyClass.perfectTowerItem;
		greatTowerItem = copyClass.greatTowerItem;
		perfectTowerScore = copyClass.perfectTowerScore;
		greatTowerScore = copyClass.greatTowerScore;
		towerScore = copyClass.towerScore;
		// The league lists are assigned by reference, so the copy and the source share them.
		leagueMessages = copyClass.leagueMessages;
		leagueRivals = copyClass.leagueRivals;
		depth = copyClass.depth;
		minusGameMoney = copyClass.minusGameMoney;
		// A null or empty source list leaves battlePlace null here rather than an empty list.
		if (copyClass.battlePlace != null && copyClass.battlePlace.Count > 0)
		{
			battlePlace = new List<TempBattlePlaceStatus>();
			foreach (TempBattlePlaceStatus item in copyClass.battlePlace)
			{
				battlePlace.Add(new TempBattlePlaceStatus(item));
			}
		}
		if (copyClass.boss != null)
		{
			boss = new TempBattlePlaceStatus(copyClass.boss);
		}
		if (copyClass.reward != null)
		{
			reward = new TempQuestReward(copyClass.reward);
		}
		else
		{
			// A missing source reward becomes a fresh one, because SetRewards calls reward.Reset
			// without a null check.
			reward = new TempQuestReward();
		}
	}

	public void SetTempServerBattleStatus(ITempServerBattleStatus status)
	{
		id = status.id;
		battleType = status.battleType;
		perfectGameMoney = status.perfectGameMoney;
		perfectTowerItem = status.perfectTowerItem;
		greatTowerItem = status.greatTowerItem;
		perfectTowerScore = status.perfectTowerScore;
		greatTowerScore = status.greatTowerScore;
		towerScore = status.towerScore;
		leagueMessages = status.leagueMessages;
		leagueRivals = status.leagueRivals;
		depth = status.depth;
		// Reloading a server status discards any amount added through AddMinusMoney.
		minusGameMoney = 0;
	}

	public void SetRewards(int rewardsGameMoney, GameCommonStatus.GameBattleResultState state, bool timelineCheck = false)
	{
		reward.Reset();
		// Clamps into 0..perfectGameMoney; for example, 150 with perfectGameMoney 100 becomes 100,
		// and -5 becomes 0.
		if (rewardsGameMoney > perfectGameMoney)
		{
			Debug.LogWarning("Warining! rewardsGameMoney > perfectGameMoney");
			rewardsGameMoney = perfectGameMoney;
		}
		else if (rewardsGameMoney < 0)
		{
			Debug.LogWarning("Warining! rewardsGameMoney < 0");
			rewardsGameMoney = 0;
		}
		int gotTowerItem = 0;
		int num = 0;
		// With timelineCheck set, tower item and score stay 0, while defeat rewards and money
		// still apply.
		if (!timelineCheck)
		{
			if (state == GameCommonStatus.GameBattleResultState.PERFECT)
			{
				// Boss and rare-boss battles give no tower item but still earn tower score.
				if (battleType != GameDefine.BattleType.BOSS && battleType != GameDefine.BattleType.RARE_BOSS)
				{
					gotTowerItem = perfectTowerItem;
				}
			}
			else if (state == GameCommonStatus.GameBattleResultState.GREAT && battleType != GameDefine.BattleType.BOSS && battleType != GameDefine.BattleType.RARE_BOSS)
			{
				gotTowerItem = greatTowerItem;
			}
			if (state == GameCommonStatus.GameBattleResultState.PERFECT)
			{
				// For example, towerScore 10 and perfectTowerScore 5 give 15; a result that is
				// neither PERFECT nor GREAT gives just 10.
				num = towerScore + perfectTowerScore;
			}
			else if (state == GameCommonStatus.GameBattleResultState.GREAT)
			{
				num = towerScore + greatTowerScore;
			}
			else
			{
				num = towerScore;
			}
		}
		if (battlePlace != null)
		{
			foreach (TempBattlePlaceStatus item in battlePlace)
			{
				if (item.IsDefeat())
				{
					reward.GetRewardDefeat(item);
				}
			}
		}
		if (boss != null && boss.IsDefeat())
		{
			reward.GetRewardDefeat(boss);
		}
		reward.gameMoney += rewardsGameMoney;
		// Added after clamping, so the total can exceed perfectGameMoney.
		reward.gameMoney += minusGameMoney;
		reward.resultGetTowerItem = gotTowerItem;
		reward.resultGetTowerScore = num;
	}

	public void AddMinusMoney(int addValue)
	{
		minusGameMoney += addValue;
	}

	public List<int> GetObjectIds()
	{
		List<int> list = new List<int>();
		if (battlePlace != null)
		{
			foreach (TempBattlePlaceStatus item in battlePlace)
			{
				// Keeps ids in first-seen order without duplicates, so a boss sharing a place's id
				// is listed once.
				if (!list.Contains(item.id))
				{
					list.Add(item.id);
				}
			}
		}
		if (boss != null && !list.Contains(boss.id))
		{
			list.Add(boss.id);
		}
		return list;
	}
}
