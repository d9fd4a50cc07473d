/// <summary>
/// ガチャ一ステップ分の価格と排出数
/// </summary>
public class DailyGachaStepUpCondition
{
	/// <summary>支払うアイテム（GameDefine.ItemType の名前）</summary>
	public string priceType;
	/// <summary>一回の価格</summary>
	public int onePrice;
	/// <summary>ムーンピースで払う場合の価格（0は不可）</summary>
	public int onePriceMoonPiece;
	/// <summary>一回で出る姫の数</summary>
	public int oneStepDrawNum;
	/// <summary>シートガチャで一回に開くマスの数</summary>
	public int squareNumber;
}
