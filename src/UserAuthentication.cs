/// <summary>
/// ユーザー認証情報
/// </summary>
public class UserAuthentication : IUserAuthentication
{
	public string accessToken { get; set; }

	public string asId { get; set; }

	public string asUserId { get; set; }

	/// <summary>
	/// Expiry is kept as a raw string, and this class never parses it.
	/// </summary>
	public string expire { get; set; }
}
