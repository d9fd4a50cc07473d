/// <summary>
/// 課金アイテム情報
/// </summary>
public class InAppProductsDto : IInAppProducts
{
	/// <summary>課金アイテムID</summary>
	public int id { get; set; }
	/// <summary>ストアのプロダクトID</summary>
	public string productId { get; set; }
	/// <summary>種別</summary>
	public string type { get; set; }
	/// <summary>画像</summary>
	public string img { get; set; }
	/// <summary>表示順</summary>
	public int order { get; set; }
	/// <summary>販売開始UNIXTIME</summary>
	public ulong start { get; set; }
	/// <summary>販売終了UNIXTIME（0は無期限）</summary>
	public ulong end { get; set; }
	/// <summary>おまけの数</summary>
	public int grant { get; set; }
	/// <summary>購入した回数</summary>
	public int exchangeCount { get; set; }
	/// <summary>購入できる回数</summary>
	public int exchangeMaxCount { get; set; }
}
