/// <summary>
/// Simba に送るイベントID
/// </summary>
public static class SimbaConstants
{
	/// <summary>アイテム使用</summary>
	public const string ITEM_USE = "item_use";
	/// <summary>デッキ更新（攻撃力）</summary>
	public const string DECK_UPDATED_ATTACK = "deck_updated_attack";
	/// <summary>外部への招待</summary>
	public const string INVITE_OUTSIDE = "invite_outside";
	/// <summary>フレンド数</summary>
	public const string SOCIAL_ACTION_COUNT_FRIENDS = "social_action_count_friends";
}
