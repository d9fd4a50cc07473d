using System.Collections.Generic;

/// <summary>
/// シートガチャのシート
/// </summary>
public class DailyGachaSheetCondition
{
	/// <summary>シートID</summary>
	public int sheetId;
	/// <summary>タイトル画像ID</summary>
	public int imageId;
	/// <summary>マス</summary>
	public List<DailyGachaSheetSquareInfo> square;
}
