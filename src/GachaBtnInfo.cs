using UnityEngine;

/// <summary>
/// Gacha ボタン情報
/// </summary>
[System.Serializable]
public class GachaBtnInfo
{
	/// <summary>
	/// Either label may be unassigned; SetGachaInfo then skips only that one and still updates the
	/// other.
	/// </summary>
	public UILabel	gachaTimesLabel;		// ラベル : ガチャ枚数
	public UILabel	gachaCostLabel;			// ラベル : コスト数
	
	/// <summary>
	/// Sets the gacha info.
	/// </summary>
	/// <param name="gachaTimes">Gacha times.</param>
	/// <param name="gachaCost">Gacha cost.</param>
	public void SetGachaInfo( int gachaTimes, int gachaCost )
	{
		// 枚数ラベル設定
		if( gachaTimesLabel != null )
			gachaTimesLabel.text = string.Empty + gachaTimes;
		// コイン数ラベル設定
		if( gachaCostLabel != null )
			gachaCostLabel.text = string.Empty + gachaCost;
	}
}
