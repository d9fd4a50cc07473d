/// <summary>
/// リーグイベントエリア情報.
/// </summary>
public class LeagueEventAreaInfoDto : QuestAreaInfoDto
{
	/// <summary>
	/// Empty constructor; every property starts at zero until assigned, and the three times are
	/// unsigned, so they can never hold a negative value.
	/// </summary>
	public LeagueEventAreaInfoDto ()
	{
	}

	/// <summary>
	/// リーグイベントエリアID.
	/// </summary>
	/// <value>The league event identifier.</value>
	public int leagueEventId {get;set;}
	
	/// <summary>
	/// ランクID.
	/// </summary>
	/// <value>The league rank identifier.</value>
	public int leagueRankId {get;set;}
	
	/// <summary>
	/// 演出開始タイミング.
	/// </summary>
	/// <value>The view start.</value>
	public ulong viewStart {get;set;}
	
	/// <summary>
	/// 演出終了タイミング..
	/// </summary>
	/// <value>The view end.</value>
	public ulong viewEnd {get;set;}
	
	/// <summary>
	/// 次回のリーグ参加抽選までの時間.
	/// </summary>
	/// <value>The counting sec.</value>
	public ulong countingSec {get;set;}
	
	/// <summary>
	/// リーグ開始に必要な初期pt.
	/// </summary>
	/// <value>The ranking unlock point.</value>
	public int rankingUnlockPoint {get;set;}
}
