/// <summary>
/// このクラスはUserItemStatusでUserStatusでUserNetInitStatusで使います。
/// </summary>
public interface IUserItemData
{
	/// <summary>
	/// マスターデータ ID.
	/// </summary>
	int id { get; }

	/// <summary>
	/// 所持件数.
	/// </summary>
	int num { get; }
	
	/// <summary>
	/// イベント ID.
	/// </summary>
	int eventId { get; }

	/// <summary>
	/// イベントType( ShopType or QuestType).
	/// </summary>
	string eventType { get; }

	/// <summary>
	/// Set accepts any implementation of this interface as its source.
	/// </summary>
	void Set(IUserItemData copyClass);

	GameDefine.ItemType GetItemType();
}
