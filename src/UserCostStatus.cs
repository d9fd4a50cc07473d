/// <summary>
/// ユーザークエストコスト情報(基準時刻の値から時間で回復する)
/// </summary>
public class UserCostStatus : IUserCostStatus
{
	/// <summary>
	/// 基準時刻のクエストコスト.
	/// </summary>
	public short questCost { get; set; }

	/// <summary>
	/// 基準時刻(UNIXTIME ミリ秒).
	/// </summary>
	public ulong costTime { get; set; }

	public void ChangeStatus(UserCostStatus copyClass)
	{
		questCost = copyClass.questCost;
		costTime = copyClass.costTime;
	}
}
