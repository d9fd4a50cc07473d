using System.Collections.Generic;

/// <summary>
/// プレゼント一括受け取り情報.
/// </summary>
public class PostPullsDto
{
	/// <summary>
	/// 詳細リスト.
	/// </summary>
	public List<PostPullDto> userPresentInfoList;
}
