/// <summary>
/// インセンティブウォール情報
/// </summary>
public class IncentiveWallDto
{
	/// <summary>コラボページURL</summary>
	public string collaboPageUrl;
	/// <summary>新しいゲームがあるか</summary>
	public bool isNewGame;
	/// <summary>もらえるアイテム名</summary>
	public string itemName;
	/// <summary>新しいゲームの数</summary>
	public int newGameCount;
}
