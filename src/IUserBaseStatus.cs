using System.Collections.Generic;

/// <summary>
/// level, maxQuestCost, maxPartyCost, maxHimeCt and maxFollowCt are short, so values above 32767 do
/// not fit.
/// </summary>
public interface IUserBaseStatus
{
	/// <summary>
	/// レベル.
	/// </summary>
	short level { get; }

	/// <summary>
	/// 経験値.
	/// </summary>
	int exp { get; }

	/// <summary>
	/// 現在のレベルから次のレベルに上がるために必要な経験値.
	/// </summary>
	int levelupExp { get; }

	/// <summary>
	/// 最大クエストコスト.
	/// </summary>
	short maxQuestCost { get; }

	/// <summary>
	/// 最大編成コスト.
	/// </summary>
	short maxPartyCost { get; }

	/// <summary>
	/// ゲーム内マネー.
	/// </summary>
	int gameMoney { get; }

	/// <summary>
	/// プレミアムポイント.
	/// </summary>
	int point { get; }

	/// <summary>
	/// 最大姫数.
	/// </summary>
	short maxHimeCt { get; }

	/// <summary>
	/// 最大フォロー数.
	/// </summary>
	short maxFollowCt { get; }

	/// <summary>
	/// 最後にボーナスを受け取った日時.
	/// </summary>
	ulong lastBonusDay { get; }

	/// <summary>
	/// 連続ログイン日数.
	/// </summary>
	int continueLoginDays { get; }

	/// <summary>
	/// クエストコスト情報.
	/// </summary>
	UserCostStatus cost { get; }

	/// <summary>
	/// ユーザーレベルアップ情報.
	/// </summary>
	List<UserLevelupStatus> userLevelupStatus { get; }

	/// <summary>
	/// Returns UserCostData, a different type from the UserCostStatus exposed by cost.
	/// </summary>
	UserCostData GetCostData();
}
