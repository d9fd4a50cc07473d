using System.Collections.Generic;

/// <summary>
/// ポイント報酬のインターフェース
/// </summary>
public interface IPointIncentiveInfo
{
	/// <summary>
	/// 報酬アイテム.
	/// </summary>
	List<ItemData> item { get; }

	/// <summary>
	/// 必要ポイント.
	/// </summary>
	int point { get; }
}
