/// <summary>
/// Reply to a user search, wrapping the found user's guest status.
/// </summary>
public class UserSearchDto
{
    // 検索されたユーザー
    public GuestHimeStatus searchUser { get; set; }
}
