/// <summary>
/// リーグランクのマスターデータ
/// </summary>
public class MasterLeagueRankDto
{
	/// <summary>リーグランクID</summary>
	public int leagueRankId;
	/// <summary>リーグランク名</summary>
	public string leagueRankName;
	/// <summary>ロゴのスプライト名</summary>
	public string logoSpriteName;
	/// <summary>リーグのクエストエリアID</summary>
	public int areaId;
}
