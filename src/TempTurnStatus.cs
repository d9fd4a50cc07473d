/// <summary>
/// ターンごとの記録
/// </summary>
public class TempTurnStatus : ITempTurnStatus
{
	public int turnNo { get; set; }

	/// <summary>
	/// バナナを踏んだか.
	/// </summary>
	public bool bananaFlg { get; set; }

	/// <summary>
	/// 瀕死になったか.
	/// </summary>
	public bool dyingFlg { get; set; }

	public TempTurnStatus()
	{
	}

	public TempTurnStatus(ITempTurnStatus copyClass)
	{
		turnNo = copyClass.turnNo;
		bananaFlg = copyClass.bananaFlg;
		dyingFlg = copyClass.dyingFlg;
	}
}
