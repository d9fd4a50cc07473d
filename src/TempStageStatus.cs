/*
 * Stage state used during a quest: map id, money, flags and the lists of normal and guerrilla
 * battles. The value constructor keeps the lists it is given. The copy constructor builds new
 * lists of copied battles. GetMapAssetName joins ResourceManager.FILE_MAP and a map id into a
 * resource name.
 */
using System.Collections.Generic;

/// <summary>
/// クエスト中のステージ情報
/// </summary>
public class TempStageStatus : ITempStageStatus
{
	public int mapId { get; set; }

	public int gameMoney { get; set; }

	public bool animationFlg { get; set; }

	public bool encountBossFlg { get; set; }

	public List<TempBattleStatus> battle { get; set; }

	public List<TempGuerrillaStatus> guerrillaBattle { get; set; }

	public TempStageStatus()
	{
	}

	public TempStageStatus(int mapId, int gameMoney, List<TempBattleStatus> battle, List<TempGuerrillaStatus> guerrillaBattle, bool animationFlg, bool encountBossFlg)
	{
		this.mapId = mapId;
		this.gameMoney = gameMoney;
		// Keeps the caller's lists themselves, so later changes to them show up here.
		this.battle = battle;
		this.guerrillaBattle = guerrillaBattle;
		this.animationFlg = animationFlg;
		this.encountBossFlg = encountBossFlg;
	}

	public TempStageStatus(TempStageStatus copyClass)
	{
		mapId = copyClass.mapId;
		gameMoney = copyClass.gameMoney;
		animationFlg = copyClass.animationFlg;
		encountBossFlg = copyClass.encountBossFlg;
		// A null source list becomes an empty one, which GetMergedBattleList treats the same as
		// having no guerrilla battles.
		battle = new List<TempBattleStatus>();
		if (copyClass.battle != null)
		{
			foreach (TempBattleStatus one in copyClass.battle)
			{
				battle.Add(new TempBattleStatus(one));
			}
		}
		guerrillaBattle = new List<TempGuerrillaStatus>();
		if (copyClass.guerrillaBattle != null)
		{
			foreach (TempGuerrillaStatus one in copyClass.guerrillaBattle)
			{
				guerrillaBattle.Add(new TempGuerrillaStatus(one));
			}
		}
	}

	public string GetMapAssetName()
	{
		return GetMapAssetName(mapId);
	}

	public string GetMapAssetName(int mapId)
	{
		// Joins the prefix and the number as text, so map 12 gives FILE_MAP followed by "12".
		return ResourceManager.FILE_MAP + mapId;
	}
}
