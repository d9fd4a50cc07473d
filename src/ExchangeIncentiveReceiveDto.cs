using System.Collections.Generic;

/// <summary>
/// アイテム交換の結果
/// </summary>
public class ExchangeIncentiveReceiveDto
{
	/// <summary>交換後の所持アイテム</summary>
	public List<UserItemData> items;
	/// <summary>交換履歴</summary>
	public List<UserExchangeHistory> itemExchangeHistory;
}
