/// <summary>
/// SNS投稿報酬アイテム
/// </summary>
public class SNSPostIncentiveItemData
{
	/// <summary>アイテムタイプ</summary>
	public GameDefine.ItemType itemType;
	/// <summary>個数</summary>
	public int number;
}
