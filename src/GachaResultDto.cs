using System.Collections.Generic;

/// <summary>
/// ガチャ実行結果（gacha/do の応答）
/// </summary>
public class GachaResultDto
{
	/// <summary>出た姫</summary>
	public List<UserHimeStatus> hime;
	/// <summary>おまけの姫</summary>
	public List<UserHimeStatus> bonusHime;
	/// <summary>賞品を補充した際に、送られるアイテムリスト</summary>
	public List<PostItemInfo> post;
	/// <summary>シートガチャで開いたマス</summary>
	public List<GachaSheetResultDto> sheetGacha;
	/// <summary>シートガチャの履歴</summary>
	public UserSheetGachaHistory sheetGachaHistory;
	/// <summary>初めて手に入れた姫（姫ID → 姫の個体ID）</summary>
	public Dictionary<int, int> newGetHimeIdDict;
}
