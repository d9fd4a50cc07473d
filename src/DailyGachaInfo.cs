using System.Collections.Generic;

/// <summary>
/// デイリーのガチャ情報
/// </summary>
public class DailyGachaInfo
{
	/// <summary>ガチャID</summary>
	public int id;
	/// <summary>表示順</summary>
	public int displayOrder;
	/// <summary>開始UNIXTIME</summary>
	public ulong startTime;
	/// <summary>終了UNIXTIME（0は無期限）</summary>
	public ulong endTime;
	/// <summary>引ける回数（0は無制限）</summary>
	public int drawLimitCount;
	/// <summary>引いた回数</summary>
	public int drawCount;
	/// <summary>ガチャの種別（GameDefine.DailyGachaType の名前）</summary>
	public string gachaType;
	/// <summary>ステップの進み方（GameDefine.DailyGachaConditionType の名前）</summary>
	public string gachaConditionType;
	/// <summary>シートの進み方（GameDefine.DailyGachaSheetConditionType の名前）</summary>
	public string gachaSheetConditionType;
	/// <summary>説明文</summary>
	public string gachaText;
	/// <summary>背景色</summary>
	public int backColor;
	/// <summary>バナー画像URL</summary>
	public List<string> bannerList;
	/// <summary>ステップごとの価格と排出数</summary>
	public List<DailyGachaStepUpCondition> defaultPlayCountCondition;
	/// <summary>シートガチャのシート</summary>
	public List<DailyGachaSheetCondition> sheetGacha;
	/// <summary>募集姫の箱</summary>
	public List<DailyGachaBoxConditionInfo> boxs;
}
