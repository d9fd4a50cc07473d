/// <summary>
/// リーグライバルDTO.
/// </summary>
public class LeagueRivalDto : ILeagueRivalDto
{
	public LeagueRivalDto ()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LeagueRivalDto"/> class.<br/>
	/// リーグライバル用.
	/// </summary>
	/// <param name="copyClass">Copy class.</param>
	public LeagueRivalDto (ILeagueRivalDto copyClass)
	{
		if (copyClass == null) {
			UnityEngine.Debug.LogWarning ("ILeagueRivalDto Nothing!");
			return;
		}
		this.openId = copyClass.openId;
		this.resultScore = copyClass.resultScore;
		this.isPerfect = copyClass.isPerfect;
	}

	/// <summary>
	/// 勝者のopenId.
	/// </summary>
	/// <value>The open identifier.</value>
	public ulong openId {get; set;}

	/// <summary>
	/// 結果スコア.
	/// </summary>
	/// <value>The result score.</value>
	public int resultScore {get; set;}

	/// <summary>
	/// フルコンボ達成かどうか.
	/// </summary>
	/// <value>The is perfect.</value>
	public bool isPerfect {get; set;}
}
