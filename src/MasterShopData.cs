using System.Collections.Generic;

/// <summary>
/// ショップマスターデータ（販売期間・価格・販売アイテム）
/// </summary>
public class MasterShopData
{
	/// <summary>ショップID</summary>
	public int id;
	/// <summary>販売開始UNIXTIME</summary>
	public ulong start;
	/// <summary>販売終了UNIXTIME（0は無期限）</summary>
	public ulong end;
	/// <summary>価格</summary>
	public int price;
	/// <summary>販売アイテム</summary>
	public List<MasterShopItemData> items;
}
