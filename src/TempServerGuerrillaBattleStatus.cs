/// <summary>
/// 乱入戦闘情報(BattleNo 番目の通常戦闘の前・後に入る)
/// </summary>
public class TempServerGuerrillaBattleStatus : TempServerBattleStatus, ITemoServerGuerrillaBattleStatus
{
	/// <summary>
	/// The normal battle this one is placed beside, with encountTiming choosing before or after.
	/// </summary>
	public int battleNo { get; set; }

	public GameDefine.EncountTiming encountTiming { get; set; }
}
