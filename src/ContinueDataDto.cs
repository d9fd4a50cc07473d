using System.Collections.Generic;

/// <summary>
/// コンティニュー情報DTO.<br />
/// クエスト中断した場合、再開するときに必要な情報を保有します.
/// </summary>
public class ContinueDataDto
{
	/// <summary>
	/// クエストエリア、ステージの基本情報.
	/// </summary>
	public QuestBaseAreaStageInfo areaStageInfo;  

	/// <summary>
	/// クエスト状態情報.
	/// </summary>
	public TempQuestStatus quest; 

	/// <summary>
	/// ターン状態情報.
	/// </summary>
	public TempTurnStatus turn;

	/// <summary>
	/// リザルト前状態情報.
	/// </summary>
	public QuestResultStatus result;

	/// <summary>
	/// 保存日時. (yyyy/MM/dd HH:mm:ss)
	/// </summary>
	public string updateDateTime;

	/// <summary>
	/// オープニングノベル.
	/// </summary>
	public QuestNovelStatus startNovel;

	/// <summary>
	/// エンディングノベル.
	/// </summary>
	public QuestNovelStatus endNovel;

	/// <summary>
	/// ポーズ情報.
	/// </summary>
	public bool pause;

	/// <summary>
	/// リーグ開始情報
	/// </summary>
	public LeagueStartDto leagueStartData;

	/// <summary>
	/// 試合相手リーグ姫データ
	/// </summary>
	public List<GuestHimeStatus> leagueRivals;

	/// <summary>
	/// リーグ結果情報
	/// </summary>
	public LeagueResultDto leagueResult;
}
