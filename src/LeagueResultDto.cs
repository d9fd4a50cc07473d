using System.Collections.Generic;

/// <summary>
/// リーグ終了時の結果
/// </summary>
public class LeagueResultDto
{
	/// <summary>
	/// リーグランクの変化
	/// </summary>
	public class LeagueRankUpStatus
	{
		/// <summary>新しいリーグランクID</summary>
		public int leagueRankId;
		/// <summary>ランクダウンか</summary>
		public bool isRankDown;
		/// <summary>ランクアップ報酬</summary>
		public List<ItemData> leagueItems;
	}

	/// <summary>獲得リーグポイント</summary>
	public int leaguePoint;
	/// <summary>次のランクまでに必要なポイント</summary>
	public int necessaryLeaguePoint;
	/// <summary>ライフ</summary>
	public LeagueCostDto leagueCost;
	/// <summary>報酬</summary>
	public List<ItemData> leagueItems;
	/// <summary>リーグランクの変化（変化なしは null）</summary>
	public LeagueRankUpStatus userLeagueRankUpStatus;
	/// <summary>リーグイベントの結果（イベント外は null）</summary>
	public LeagueEventResultDto eventResult;
}
