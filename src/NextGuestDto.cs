/// <summary>
/// 次回ゲスト姫DTO.
/// </summary>
public class NextGuestDto
{
	/// <summary>
	/// Empty constructor; every property starts at zero, false or the enum's zero value until
	/// assigned, and the three times cannot be negative.
	/// </summary>
	public NextGuestDto ()
	{
	}

	/// <summary>
	/// ゲスト姫ポイント.
	/// </summary>
	/// <value>The point.</value>
	public int point {get; set;}

	/// <summary>
	/// ゲスト姫State.
	/// </summary>
	/// <value>The follow state.</value>
	public GameDefine.FollowHimeState followState {get; set;}

	/// <summary>
	/// 生存時間.
	/// </summary>
	/// <value>The alive time.</value>
	public ulong aliveTime {get; set;}

	/// <summary>
	/// 開始時間.
	/// </summary>
	/// <value>The start follow time.</value>
	public ulong startFollowTime {get; set;}

	/// <summary>
	/// 滞在の限界時間.
	/// </summary>
	/// <value>The limit follow time.</value>
	public ulong limitFollowTime {get; set;}

	/// <summary>
	/// スタンプ獲得済みフラグ.
	/// </summary>
	/// <value>The stamp get flg.</value>
	public bool stampGetFlg {get; set;}
}
