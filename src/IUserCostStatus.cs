/// <summary>
/// ユーザークエストコスト情報のインターフェース
/// </summary>
public interface IUserCostStatus
{
	/// <summary>
	/// 現在のクエストコスト数の値.
	/// </summary>
	short questCost { get; }

	/// <summary>
	/// クエストコストが回復する時間.
	/// </summary>
	ulong costTime { get; }
}
