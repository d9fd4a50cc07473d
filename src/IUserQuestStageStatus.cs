using JsonFx.Json;

/// <summary>
/// JsonFx reads and writes questState under the JSON key "state".
/// </summary>
public interface IUserQuestStageStatus
{
	/// <summary>
	/// ID.
	/// </summary>
	int id { get; }

	/// <summary>
	/// 状態.
	/// </summary>
	[JsonName("state")]
	GameDefine.QuestBaseState questState { get; }

	/// <summary>
	/// 未ドロップ回数.
	/// </summary>
	int dropCt { get; }

	/// <summary>
	/// 最終クリア日時.
	/// </summary>
	ulong lastClearDate { get; }

	/// <summary>
	/// ハイランク.
	/// </summary>
	string highRank { get; }

	/// <summary>
	/// ハイスコア.
	/// </summary>
	int highScore { get; }
}
