using System.Collections.Generic;

/// <summary>
/// ガチャ情報のインターフェース（デイリーのガチャ情報から今回のステップ分を取り出したもの）
/// </summary>
public interface IGachaInfo
{
	/// <summary>ガチャID</summary>
	int id { get; }
	/// <summary>ガチャの種別</summary>
	GameDefine.DailyGachaType gachaType { get; }
	/// <summary>ステップの進み方</summary>
	GameDefine.DailyGachaConditionType gachaConditionType { get; }
	/// <summary>シートの進み方</summary>
	GameDefine.DailyGachaSheetConditionType gachaSheetConditionType { get; }
	/// <summary>説明文</summary>
	string gachaText { get; }
	/// <summary>背景色</summary>
	int backColor { get; }
	/// <summary>バナー画像URL</summary>
	List<string> bannerList { get; }
	/// <summary>表示順</summary>
	int displayOrder { get; }
	/// <summary>引いた回数</summary>
	int drawCount { get; }
	/// <summary>引ける回数（0は無制限）</summary>
	int drawLimitCount { get; }
	/// <summary>終了UNIXTIME（0は無期限）</summary>
	ulong endTime { get; }
	/// <summary>一回の価格</summary>
	int onePrice { get; }
	/// <summary>ムーンピースで払う場合の価格（0は不可）</summary>
	int onePriceMoonPiece { get; }
	/// <summary>支払うアイテム</summary>
	GameDefine.ItemType priceType { get; }
	/// <summary>一回で出る姫の数</summary>
	int oneStepDrawNum { get; }
	/// <summary>今のステップ（1から）</summary>
	int stepNumber { get; }
	/// <summary>ステップの数</summary>
	int totalStepNumber { get; }
	/// <summary>シートガチャで一回に開くマスの数</summary>
	int squareNumber { get; }
	/// <summary>シートガチャのシート</summary>
	List<DailyGachaSheetCondition> sheetCondition { get; }
	/// <summary>シートガチャの履歴</summary>
	UserSheetGachaHistory sheetGachaHistory { get; }
}
