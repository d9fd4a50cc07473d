/*
 * Recovers life over time from a base value and base time. For example, cost 2, max 5, recovery
 * 60000 ms and 150000 ms elapsed gives 2 + 2 = 4, and the result never exceeds maxCost.
 */
using System;

/// <summary>
/// リーグのライフ（時間で回復する）
/// </summary>
public class LeagueCostDto
{
	/// <summary>基準時刻のライフ</summary>
	public int cost;
	/// <summary>最大ライフ</summary>
	public int maxCost;
	/// <summary>基準時刻（UNIXTIME ミリ秒）</summary>
	public ulong costTime;
	/// <summary>ライフ一つが回復する時間（ミリ秒）</summary>
	public ulong recoveryTime;

	/// <summary>
	/// 現在のライフ
	/// </summary>
	public int GetLeagueCostNow()
	{
		ulong now = DataManager.GetNowUnixTime();
		// A full bar, a zero recovery time (which would divide by zero) or a clock not past the
		// base time all return the stored cost unchanged.
		if (cost >= maxCost || recoveryTime == 0 || now <= costTime)
		{
			return cost;
		}
		return (int)Math.Min((ulong)maxCost, (ulong)cost + (now - costTime) / recoveryTime);
	}
}
