/// <summary>
/// プレゼント一件の情報.
/// </summary>
public class PostItemInfo
{
	/// <summary>
	/// プレゼントID.
	/// </summary>
	public long postId {get; set;}

	/// <summary>
	/// タイトル.
	/// </summary>
	public string title {get; set;}

	/// <summary>
	/// プレゼントアイテム.
	/// </summary>
	public ItemData giftItem {get; set;}

	/// <summary>
	/// 受け取り開始UNIXTIME.
	/// </summary>
	public ulong startTime {get; set;}

	/// <summary>
	/// 受け取り期限UNIXTIME（0は無期限）.
	/// </summary>
	public ulong endTime {get; set;}

	/// <summary>
	/// メッセージ.
	/// </summary>
	public string mesg {get; set;}
}
