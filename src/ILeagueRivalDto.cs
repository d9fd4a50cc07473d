/// <summary>
/// リーグライバルのインターフェース
/// </summary>
public interface ILeagueRivalDto
{
	/// <summary>
	/// 勝者のopenId.
	/// </summary>
	ulong openId { get; }

	/// <summary>
	/// 結果スコア.
	/// </summary>
	int resultScore { get; }

	/// <summary>
	/// フルコンボ達成かどうか.
	/// </summary>
	bool isPerfect { get; }
}
