/// <summary>
/// 現在のクエストコスト
/// </summary>
public class UserCostData
{
	public int nowCost;

	public int maxCost;

	/// <summary>
	/// 全回復までの時間(ミリ秒).
	/// </summary>
	public ulong restTime;
}
