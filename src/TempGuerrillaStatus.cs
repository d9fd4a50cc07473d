/*
 * Carries a guerrilla battle's server status together with its battle places, boss and reward,
 * adding a battle number and encounter timing to the base battle status. Both the server-status
 * constructor and the copy constructor turn BOSS and RARE_BOSS into RARE_BOSS.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class TempGuerrillaStatus : TempBattleStatus
{
	public int BattleNo { get; set; }

	public GameDefine.EncountTiming encountTiming { get; set; }

	public TempGuerrillaStatus()
	{
	}

	public TempGuerrillaStatus(ITemoServerGuerrillaBattleStatus status, List<TempBattlePlaceStatus> battlePlace, TempBattlePlaceStatus boss)
	{
		SetTempServerGuerrillaBattleStatus(status);
		this.battlePlace = battlePlace;
		this.boss = boss;
		reward = new TempQuestReward();
	}

	/// <summary>
	/// Places and boss are deep-copied through TempBattlePlaceStatus's copy constructor. When the
	/// source has no places, battlePlace is left at the value TempBattleStatus gives it. reward is
	/// never null: it is cloned when present and created fresh when absent.
	/// </summary>
	public TempGuerrillaStatus(TempGuerrillaStatus copyClass)
	{
		id = copyClass.id;
		if (copyClass.battleType == GameDefine.BattleType.BOSS || copyClass.battleType == GameDefine.BattleType.RARE_BOSS)
		{
			battleType = GameDefine.BattleType.RARE_BOSS;
		}
		else
		{
			battleType = copyClass.battleType;
		}
		perfectGameMoney = copyClass.perfectGameMoney;
		perfectTowerItem = copyClass.perfectTowerItem;
		greatTowerItem = copyClass.greatTowerItem;
		perfectTowerScore = copyClass.perfectTowerScore;
		greatTowerScore = copyClass.greatTowerScore;
		towerScore = copyClass.towerScore;
		leagueMessages = copyClass.leagueMessages;
		leagueRivals = copyClass.leagueRivals;
		depth = copyClass.depth;
		BattleNo = copyClass.BattleNo;
		encountTiming = copyClass.encountTiming;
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
			reward = new TempQuestReward();
		}
	}

	/// <summary>
	/// SetTempServerBattleStatus runs first, so the boss normalisation here overrides the
	/// battleType it set.
	/// </summary>
	public void SetTempServerGuerrillaBattleStatus(ITemoServerGuerrillaBattleStatus status)
	{
		SetTempServerBattleStatus(status);
		if (status.battleType == GameDefine.BattleType.BOSS || status.battleType == GameDefine.BattleType.RARE_BOSS)
		{
			battleType = GameDefine.BattleType.RARE_BOSS;
		}
		BattleNo = status.battleNo;
		encountTiming = status.encountTiming;
	}
}
