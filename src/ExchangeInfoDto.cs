using System.Collections.Generic;

/// <summary>
/// アイテム交換情報
/// </summary>
public class ExchangeInfoDto
{
	/// <summary>交換ID</summary>
	public int exchangeId;
	/// <summary>この交換の後に開く交換ID</summary>
	public int releaseExchangeId;
	/// <summary>表示順</summary>
	public int displayOrder;
	/// <summary>交換できる回数（0は無制限）</summary>
	public int exchangeLimitCount;
	/// <summary>開始UNIXTIME</summary>
	public ulong startDate;
	/// <summary>終了UNIXTIME（0は無期限）</summary>
	public ulong endDate;
	/// <summary>交換に使うアイテム（GameDefine.ItemType の名前）</summary>
	public string sourceItemType;
	/// <summary>交換に使うアイテムID</summary>
	public int sourceItemId;
	/// <summary>交換に使うアイテムの数</summary>
	public int sourceItemCount;
	/// <summary>もらえるアイテム</summary>
	public List<ItemData> itemData;
	/// <summary>交換できるリーグランクID</summary>
	public int releaseLeagueRankId;
	/// <summary>イベントID</summary>
	public int eventId;
	/// <summary>イベント種別（GameDefine.EventType の名前）</summary>
	public string eventType;
}
