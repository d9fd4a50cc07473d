/*
 * Carries the server's reply after a quest: tower, ranking and league outcomes, rewards, user and
 * mission state, and the last clear date, rank and score.
 */
using System.Collections.Generic;

/*********************
 * クエスト結果挑戦継続用
 *********************/
public class QuestResultDataDto
{
	// 現在のFPを渡した場合のレスポンス
	public bool              stampGetFlg { get; set; }
	/// <summary>
	/// Like stampGetFlg, this is a property, while the members below are public fields.
	/// </summary>
	public LeagueResultDto   league { get; set; }
	
	// 塔フロア結果
	public TowerQuestResultDto towerEventResult;
	
	// ランキング結果
	public RankingQuestResultDto rankingEventResult;
	
	// ブロンズボス撃破ボーナス(可能性を潰すために、stageBonusをつける)
	public BossClearBonusDto bossClearBonus;
	
	// ヒメさまギフト報酬のゲットヒメ情報
	public List<RewardHimeStatus> rewardHime;
	// ヒメなどの基本データ
	public UserBaseStatus userBase;
	// クエスト出現したStage情報
	public QuestOpenStageInfo openStage;
	// レベルが上がったときにヒメの好感度値に+1された値が返ってくる
	public List<UserHimeStatus> loveUpHime;
	// アプリをレビューしたか
	public bool appReview;
	// ミッション進行状況
	public List<UserMissionHistory> missionHistory;
	// ユーザーがクエストを最後にクリアした日時(ノーマルのみシーズンイベントのみ、又はyyyymmdd以下切り上げ)
	public ulong lastClearDate;
	// ユーザーがクエストを最後にクリアしたランク
	public string rank;
	// ユーザーがクエストを最後にクリアしたスコア
	public int score;
}
