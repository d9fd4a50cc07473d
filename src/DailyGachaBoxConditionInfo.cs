using System.Collections.Generic;

/// <summary>
/// 期間ごとの募集姫
/// </summary>
public class DailyGachaBoxConditionInfo
{
	/// <summary>開始UNIXTIME</summary>
	public ulong startTime;
	/// <summary>終了UNIXTIME（0は無期限）</summary>
	public ulong endTime;
	/// <summary>募集姫</summary>
	public List<DailyGachaHimeInfo> himeList;
}
