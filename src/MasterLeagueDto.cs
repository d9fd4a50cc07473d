/*
 * Finds a league rank's master entry by id, giving the first match, or null when the list is
 * missing or no entry matches.
 */
using System.Collections.Generic;

/// <summary>
/// リーグのマスターデータ
/// </summary>
public class MasterLeagueDto
{
	/// <summary>リーグランク一覧</summary>
	public List<MasterLeagueRankDto> leagueRank;

	/// <summary>
	/// リーグランク取得
	/// </summary>
	public MasterLeagueRankDto GetMasterLeagueRank(int leagueRankId)
	{
		if (leagueRank == null)
		{
			return null;
		}
		return leagueRank.Find((MasterLeagueRankDto obj) => { return obj.leagueRankId == leagueRankId; });
	}
}
