using System.Collections.Generic;

/// <summary>
/// SNS投稿報酬のマスターデータ
/// </summary>
public class MasterSNSPostIncentiveDto
{
	/// <summary>シェアID</summary>
	public int shareId;
	/// <summary>シェアタイプ（0:報酬なし）</summary>
	public int shareType;
	/// <summary>一回限りの報酬か</summary>
	public bool ontimeFlg;
	/// <summary>報酬アイテム</summary>
	public List<SNSPostIncentiveItemData> shareItem;
}
