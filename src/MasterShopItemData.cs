/// <summary>
/// ショップ販売アイテム
/// </summary>
public class MasterShopItemData
{
	/// <summary>アイテムID</summary>
	public int id;
	/// <summary>個数</summary>
	public int num;
}
