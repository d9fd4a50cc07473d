/// <summary>
/// Authentication values for a user: access token, ids and expire string.
/// </summary>
public interface IUserAuthentication
{
	string accessToken { get; }
	string asId { get; }
	string asUserId { get; }
	string expire { get; }
}
