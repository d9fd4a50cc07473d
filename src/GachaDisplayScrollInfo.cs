using UnityEngine;

/// <summary>
/// Gacha 引いた時のスクロール情報保持
/// </summary>
[System.Serializable]
public class GachaDisplayScrollInfo
{
	public int		gachaID;		// 引いたガチャID
	public float	areHeight;		// スクロールエリアの高さ
	public float	dragPos;		// ドラッグ場所
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GachaDisplayScrollInfo"/> class.
	/// </summary>
	/// <param name="pGahaID">P gaha I.</param>
	/// <param name="pAreaHeight">P area height.</param>
	/// <param name="pDragPos">P drag position.</param>
	public GachaDisplayScrollInfo( int pGahaID, float pAreaHeight, float pDragPos )
	{
		// Values are stored without checks, so a negative height or drag position is kept as
		// given.
		gachaID		= pGahaID;
		areHeight	= pAreaHeight;
		dragPos		= pDragPos;
	}
}
