/*
 * Flattens one DailyGachaInfo and one of its step conditions into the properties the gacha screen
 * reads, converting the server's type-name strings to GameDefine enums. The constructor takes the
 * gacha-wide fields from the daily info and the price and draw counts from the chosen step.
 * GachaInfoTutorial builds a fixed instance for when there is no daily data.
 */
using System.Collections.Generic;

/// <summary>
/// ガチャ情報（デイリーのガチャ情報から今回のステップ分を取り出したもの）
/// </summary>
public class GachaInfo : IGachaInfo
{
	/// <summary>チュートリアルガチャのID</summary>
	const int TUTORIAL_GACHA_ID = 5;

	public int id { get; set; }
	public GameDefine.DailyGachaType gachaType { get; set; }
	public GameDefine.DailyGachaConditionType gachaConditionType { get; set; }
	public GameDefine.DailyGachaSheetConditionType gachaSheetConditionType { get; set; }
	public string gachaText { get; set; }
	public int backColor { get; set; }
	public List<string> bannerList { get; set; }
	public int displayOrder { get; set; }
	public int drawCount { get; set; }
	public int drawLimitCount { get; set; }
	public ulong endTime { get; set; }
	public int onePrice { get; set; }
	public int onePriceMoonPiece { get; set; }
	public GameDefine.ItemType priceType { get; set; }
	public int oneStepDrawNum { get; set; }
	public int stepNumber { get; set; }
	public int totalStepNumber { get; set; }
	public int squareNumber { get; set; }
	public List<DailyGachaSheetCondition> sheetCondition { get; set; }
	public UserSheetGachaHistory sheetGachaHistory { get; set; }

	public GachaInfo()
	{
	}

	/// <summary>
	/// デイリーのガチャ情報と今回のステップから作る
	/// </summary>
	public GachaInfo(DailyGachaInfo info, DailyGachaStepUpCondition step, int stepCount, int loopCount, UserSheetGachaHistory sheetGachaHistory)
	{
		id = info.id;
		gachaType = GameDefine.DailyGachaTypeWithString(info.gachaType);
		gachaConditionType = GameDefine.DailyGachaConditionTypeWithString(info.gachaConditionType);
		gachaSheetConditionType = GameDefine.DailyGachaSheetConditionTypeWithString(info.gachaSheetConditionType);
		gachaText = info.gachaText;
		backColor = info.backColor;
		// Assigning a list shares it rather than copying it, so a change made through either
		// object shows in both.
		bannerList = info.bannerList;
		displayOrder = info.displayOrder;
		drawCount = info.drawCount;
		drawLimitCount = info.drawLimitCount;
		endTime = info.endTime;
		onePrice = step.onePrice;
		onePriceMoonPiece = step.onePriceMoonPiece;
		priceType = GameDefine.ItemTypeWithString(step.priceType);
		oneStepDrawNum = step.oneStepDrawNum;
		squareNumber = step.squareNumber;
		// The step number is the 1-based position of this exact step object in the daily list,
		// e.g. 3 for the third entry; a step that is not in the list gives 0.
		stepNumber = info.defaultPlayCountCondition.IndexOf(step) + 1;
		// The total comes from the caller's stepCount, not from the length of the list.
		totalStepNumber = stepCount;
		sheetCondition = info.sheetGacha;
		this.sheetGachaHistory = sheetGachaHistory;
	}

	/// <summary>
	/// デイリーデータが無いチュートリアル中のガチャ（無料で1回）
	/// ガチャ画面はどのガチャIDでもこれを読み、値段で割るので値段は1にする
	/// </summary>
	public static GachaInfo GachaInfoTutorial()
	{
		GachaInfo info = new GachaInfo();
		info.id = TUTORIAL_GACHA_ID;
		info.gachaType = GameDefine.DailyGachaType.TUTORIAL;
		info.priceType = GameDefine.ItemType.REAL_MONEY;
		// All other properties keep their defaults, such as null lists and 0 for endTime and the
		// draw counts.
		info.onePrice = 1;
		info.oneStepDrawNum = 1;
		info.stepNumber = 1;
		info.totalStepNumber = 1;
		return info;
	}
}
