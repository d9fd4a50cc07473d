/// <summary>
/// クエストステージノベル情報のインターフェース.
/// </summary>
public interface IQuestStageNovelInfo
{
	/// <summary>
	/// 戦闘前Key.
	/// </summary>
	string beforeKey { get; }

	/// <summary>
	/// 戦闘後Key.
	/// </summary>
	string afterKey { get; }
}
