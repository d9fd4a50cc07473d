using System.Collections.Generic;

/// <summary>
/// 乱入戦闘の一覧
/// </summary>
public class TempServerGuerrillaBattle : ITempServerGuerrillaBattle
{
	/// <summary>
	/// 乱入の前触れの演出をするか.
	/// </summary>
	public bool animationFlg { get; set; }

	/// <summary>
	/// ボスが先に乱入するか.
	/// </summary>
	public bool encountBossFlg { get; set; }

	public List<TempServerGuerrillaBattleStatus> battles { get; set; }
}
