/// <summary>
/// アイテムマスターデータ
/// </summary>
public class MasterItemData
{
	/// <summary>アイテムID</summary>
	public int id;
	/// <summary>名前</summary>
	public string name;
	/// <summary>アイテムタイプ（GameDefine.ItemType の名前）</summary>
	public string itemType;
	/// <summary>効果値</summary>
	public int effectValue;

	/// <summary>
	/// アイテムタイプ取得
	/// </summary>
	public GameDefine.ItemType GetItemType()
	{
		return GameDefine.GetItemType(itemType);
	}
}
