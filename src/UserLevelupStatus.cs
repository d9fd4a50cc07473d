/// <summary>
/// ユーザーレベルアップ情報
/// </summary>
public class UserLevelupStatus : IUserLevelupStatus
{
	/// <summary>
	/// Pairs a level with its levelupExp; nothing here validates either value.
	/// </summary>
	public int level { get; set; }

	public int levelupExp { get; set; }
}
