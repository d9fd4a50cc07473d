/*
 * Holds one stage's progress as read from JSON, where questState comes from the "state" key.
 */
using JsonFx.Json;

/// <summary>
/// ユーザーのクエストステージ攻略状況
/// </summary>
public class UserQuestStageStatus : IUserQuestStageStatus
{
	public int id { get; set; }

	[JsonName("state")]
	public GameDefine.QuestBaseState questState { get; set; }

	public int dropCt { get; set; }

	public ulong lastClearDate { get; set; }

	public string highRank { get; set; }

	public int highScore { get; set; }

	public UserQuestStageStatus()
	{
	}

	/// <summary>
	/// まだランクのないステージ
	/// </summary>
	public UserQuestStageStatus(int id, GameDefine.QuestBaseState questState)
	{
		this.id = id;
		this.questState = questState;
		// New stages start with the text form of QuestStageHighRankType.NONE rather than null.
		this.highRank = GameDefine.QuestStageHighRankType.NONE.ToString();
	}

	public UserQuestStageStatus(int id, GameDefine.QuestBaseState questState, int dropCt, ulong lastClearDate)
		: this(id, questState)
	{
		this.dropCt = dropCt;
		this.lastClearDate = lastClearDate;
	}
}
