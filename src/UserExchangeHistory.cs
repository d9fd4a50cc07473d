/// <summary>
/// アイテム交換の履歴
/// </summary>
public class UserExchangeHistory
{
	public int exchangeId { get; set; }

	/// <summary>
	/// 交換した回数.
	/// </summary>
	public int count { get; set; }
}
