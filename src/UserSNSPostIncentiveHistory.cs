/// <summary>
/// シェアの履歴
/// </summary>
public class UserSNSPostIncentiveHistory
{
	public int id { get; set; }

	/// <summary>
	/// シェアした日時(UNIXTIME ミリ秒).
	/// </summary>
	public ulong date { get; set; }
}
