/// <summary>
/// ユーザー所持アイテム
/// </summary>
public class UserItemData : IUserItemData
{
	public int id { get; set; }

	public int num { get; set; }

	/// <summary>
	/// Stays 0, with a null eventType, for items that UserStatus.SetItem creates without an event.
	/// </summary>
	public int eventId { get; set; }

	public string eventType { get; set; }

	public void Set(IUserItemData copyClass)
	{
		id = copyClass.id;
		num = copyClass.num;
		eventId = copyClass.eventId;
		eventType = copyClass.eventType;
	}

	/// <summary>
	/// アイテムマスタからアイテムの種類を取得
	/// </summary>
	public GameDefine.ItemType GetItemType()
	{
		// Looks up the master on every call; an id missing from the master gives NONE.
		MasterItemData master = DataManager.GetMasterItemData(id);
		return master == null ? GameDefine.ItemType.NONE : master.GetItemType();
	}

	/// <summary>
	/// イベントの種類(指定なしは NONE)
	/// </summary>
	public GameDefine.EventType GetEventType()
	{
		// A null or empty eventType is NONE without any parsing; any other text goes to
		// EventTypeWithString.
		return string.IsNullOrEmpty(eventType) ? GameDefine.EventType.NONE : GameDefine.EventTypeWithString(eventType);
	}
}
