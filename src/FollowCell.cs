/// <summary>
/// フレンド一覧のセル (表示はクエストのフレンドセルと同じ)
/// </summary>
public class FollowCell : FriendInfoCell
{
}
