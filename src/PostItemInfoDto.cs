using System.Collections.Generic;

/// <summary>
/// 贈り物情報用.
/// </summary>
public class PostItemInfoDto
{
	/// <summary>
	/// Empty constructor; id is a long and num an int, both zero until assigned, and date is kept
	/// as a string with no parsing.
	/// </summary>
	public PostItemInfoDto ()
	{
	}

	/// <summary>
	/// Gets or sets the type of the item.
	/// </summary>
	/// <value>The type of the item.</value>
	public GameDefine.ItemType itemType {get; set;}

	/// <summary>
	/// Ids of gift.
	/// </summary>
	/// <value>The identifier.</value>
	public long id {get; set;}

	/// <summary>
	/// プレゼントの種類.
	/// </summary>
	/// <value>The type of the post.</value>
	public GameDefine.PostType postType {get; set;}

	/// <summary>
	/// メッセージアイテムID.
	/// </summary>
	/// <value>The mesg.</value>
	public string mesg {get; set;}

	/// <summary>
	/// ログイン,引き継ぎ連携の自動配布で使用される報酬のタイプ.
	/// </summary>
	/// <value>The attach.</value>
	public int attach {get; set;}

	/// <summary>
	/// ログイン,引き継ぎ連携の自動配布で使用される報酬のメッセージ..
	/// </summary>
	/// <value>The attach mesg.</value>
	public string attachMesg {get; set;}

	/// <summary>
	/// Gets or sets the number.
	/// </summary>
	/// <value>The number.</value>
	public int num {get; set;}

	/// <summary>
	/// Gets or sets the date.
	/// </summary>
	/// <value>The date.</value>
	public string date {get; set;}
}

/// <summary>
/// 贈り物リスト用.
/// </summary>
public class PostListDto
{
	/// <summary>
	/// post stays null until assigned; the constructor does not create the list, so callers should
	/// check it before iterating.
	/// </summary>
	public PostListDto ()
	{
	}
	
	/// <summary>
	/// Gets or sets the post.
	/// </summary>
	/// <value>The post.</value>
	public List<PostItemInfo>	post {get; set;}
}
