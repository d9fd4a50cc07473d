/// <summary>
/// エリアボーナス情報
/// </summary>
public class DailyAreaBonusInfo
{
	/// <summary>エリアID</summary>
	public int id;
	/// <summary>開始UNIXTIME</summary>
	public ulong startTime;
	/// <summary>終了UNIXTIME（0は無期限）</summary>
	public ulong endTime;
	/// <summary>ボーナスタイプ</summary>
	public GameDefine.QuestAreaBonusType type;
}
