/*
 * Plain data for one battle as sent by the server: id, type, objects, boss, and the perfect and
 * great bonuses. It also carries league messages and rivals, and the depth that places the wall
 * when there is no boss.
 */
using System.Collections.Generic;

/// <summary>
/// 通常戦闘情報(クエスト開始時にサーバから届く)
/// </summary>
public class TempServerBattleStatus : ITempServerBattleStatus
{
	public int id { get; set; }

	public GameDefine.BattleType battleType { get; set; }

	public List<BattleObjectData> battleObject { get; set; }

	public BattleObjectData boss { get; set; }

	/// <summary>
	/// Money has only a perfect bonus, while tower items and scores have separate perfect and great
	/// values.
	/// </summary>
	public int perfectGameMoney { get; set; }

	public int perfectTowerItem { get; set; }

	public int greatTowerItem { get; set; }

	public int perfectTowerScore { get; set; }

	public int greatTowerScore { get; set; }

	public int towerScore { get; set; }

	public List<List<LeagueMessageDto>> leagueMessages { get; set; }

	public List<LeagueRivalDto> leagueRivals { get; set; }

	/// <summary>
	/// 奥行き(ボスがいない時はこの奥に壁を置く).
	/// </summary>
	public int depth { get; set; }
}
