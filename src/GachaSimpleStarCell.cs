using UnityEngine;

/// <summary>
/// スター召喚ガチャセル
/// </summary>
public class GachaSimpleStarCell : CommonCellBase
{
	/// <summary>
	/// Unity calls this once before the first frame; nothing runs here.
	/// </summary>
	void Start()
	{
	}
}
