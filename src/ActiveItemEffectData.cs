/// <summary>
/// 効果中のアイテム
/// </summary>
public class ActiveItemEffectData
{
	public int itemId { get; set; }

	/// <summary>
	/// 効果の終了日時(UNIXTIME ミリ秒).
	/// </summary>
	public ulong endTime { get; set; }
}
