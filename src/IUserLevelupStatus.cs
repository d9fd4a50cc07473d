/// <summary>
/// ユーザーレベルアップ情報のインターフェース
/// </summary>
public interface IUserLevelupStatus
{
	/// <summary>
	/// レベル.
	/// </summary>
	int level { get; }

	/// <summary>
	/// 次のレベルのために必要な経験値.
	/// </summary>
	int levelupExp { get; }
}
