using System.Collections.Generic;

/// <summary>
/// デイリーデータDTO（daily/get の応答）
/// </summary>
public class DailyDataDto
{
	/// <summary>
	/// Tipsに出す姫
	/// </summary>
	public class TipsPrincess
	{
		/// <summary>姫ID</summary>
		public int id;
		/// <summary>開始UNIXTIME</summary>
		public ulong start;
		/// <summary>終了UNIXTIME（0は無期限）</summary>
		public ulong end;
	}

	/// <summary>サーバー時刻</summary>
	public ulong time;
	/// <summary>期間限定クエストエリア</summary>
	public List<QuestAreaInfoDto> questArea;
	/// <summary>期間限定クエストステージ</summary>
	public List<QuestStageInfoDto> questStage;
	/// <summary>ランキングクエストエリア</summary>
	public List<QuestRankingAreaInfoDto> questAreaRanking;
	/// <summary>ランキングクエストステージ</summary>
	public List<QuestStageInfoDto> questStageRanking;
	/// <summary>タワークエストエリア</summary>
	public List<QuestTowerAreaInfoDto> questAreaTower;
	/// <summary>タワークエストステージ</summary>
	public List<QuestStageInfoDto> questStageTower;
	/// <summary>リーグイベントクエストエリア</summary>
	public List<LeagueEventAreaInfoDto> questAreaLeagueEvent;
	/// <summary>リーグイベントの個人報酬</summary>
	public List<LeagueEventPointIncentiveDto> leagueEventPointIncentives;
	/// <summary>エリアボーナス</summary>
	public List<DailyAreaBonusInfo> questAreaBonus;
	/// <summary>追加のエリア開放条件</summary>
	public List<QuestAreaExtraConditionDto> questAreaExtraConditionList;
	/// <summary>ガチャ</summary>
	public List<DailyGachaInfo> gacha;
	/// <summary>バナー</summary>
	public List<BannerInfo> banners;
	/// <summary>アイテム交換</summary>
	public List<ExchangeInfoDto> itemExchange;
	/// <summary>ボーナス係数</summary>
	public List<BonusCoefficientDto> bonusCoefficient;
	/// <summary>課金キャンペーン</summary>
	public List<InAppBonusDto> inAppBonus;
	/// <summary>課金アイテム</summary>
	public List<InAppProductsDto> inAppProducts;
	/// <summary>デイリーミッション</summary>
	public List<MissionInfoDto> dailyMission;
	/// <summary>スペシャルミッション</summary>
	public List<MissionInfoDto> specialMission;
	/// <summary>インセンティブウォール</summary>
	public IncentiveWallDto incentiveWall;
	/// <summary>お知らせ</summary>
	public List<DailyPowerInfoDto> info;
	/// <summary>友達招待</summary>
	public UserInviteFriendDto inviteFriend;
	/// <summary>誕生日の姫</summary>
	public List<DailyPrincessesBirthdayDto> princessesBirthday;
	/// <summary>Tipsに出す姫</summary>
	public List<TipsPrincess> tipsPrincess;
	/// <summary>ログインボーナス (受け取りが無い日は null)</summary>
	public DailyLoginBonusDto loginBonus;
}
