/// <summary>
/// シートガチャのマス
/// </summary>
public class DailyGachaSheetSquareInfo
{
	/// <summary>マスID</summary>
	public int squareId;
	/// <summary>画像ID</summary>
	public int imageId;
	/// <summary>当たりのマスか</summary>
	public bool jackpotFlag;
}
