using UnityEngine;

/// <summary>
/// リザルトのポイント表示一行
/// </summary>
public class RankingGetPointItem : MonoBehaviour
{
	/// <summary>行のルート（表示アニメーション用）</summary>
	public Transform parent;
	/// <summary>ポイント</summary>
	public UILabel lbl_point;

	/// <summary>
	/// ポイント表示を更新する
	/// </summary>
	public void UpdateRankingGetItem(int basePoint, int addPoint)
	{
		lbl_point.text = "" + (basePoint + addPoint);
	}
}
