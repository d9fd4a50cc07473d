/*
 * Quest start data from the server: area and stage ids, the quest key, game money, and the
 * guerrilla animation and boss flags. It also holds the normal and guerrilla battle lists, drop
 * counters, and optional name, map and wall overrides.
 */
using System.Collections.Generic;

/// <summary>
/// クエスト進行情報(クエスト開始時にサーバから届く)
/// </summary>
public class TempServerQuestStatus : ITempServerQuestStatus
{
	public int areaId { get; set; }

	public int stageId { get; set; }

	public string questKey { get; set; }

	public int gameMoney { get; set; }

	public bool animationFlg { get; set; }

	public bool encountBossFlg { get; set; }

	public List<TempServerBattleStatus> battle { get; set; }

	public TempServerGuerrillaBattle guerrillaBattle { get; set; }

	public int dropCount { get; set; }

	public int notDropCount { get; set; }

	public int guerrillaDropCount { get; set; }

	public int guerrillaNotDropCount { get; set; }

	/// <summary>
	/// マスタと違う名前・マップ・壁にする時だけ届く.
	/// </summary>
	public string areaName { get; set; }

	public string stageName { get; set; }

	public int mapId { get; set; }

	public int wallId { get; set; }
}
