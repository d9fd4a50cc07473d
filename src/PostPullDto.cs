using System.Collections.Generic;

/// <summary>
/// プレゼント受け取り情報.
/// </summary>
public class PostPullDto
{
	/// <summary>
	/// Both members stay null until assigned; the constructor creates neither of them.
	/// </summary>
	public PostPullDto ()
	{
	}

	/// <summary>
	/// 受け取ったBP情報(バトルポイント).
	/// </summary>
	/// <value>The gift item.</value>
	public ItemData giftItem {get; set;}

	/// <summary>
	/// 受け取った姫情報.
	/// </summary>
	/// <value>The gift hime.</value>
	public List<UserHimeStatus> giftHimeList {get; set;}
}
