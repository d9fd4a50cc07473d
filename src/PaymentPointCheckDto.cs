/// <summary>
/// ポイント残高確認 or 決済キャンセル or 決済完了. 
/// POST : api/pay/point/check or point/cancel or point/settle
/// </summary>
public class PaymentPointCheckDto
{
	/// <summary>
	/// クレジットID.
	/// </summary>
	public string creditId;

	/// <summary>
	/// プロビジョニングデータ(int trade_no).
	/// </summary>
	private string _provisionId;
	/// <summary>
	/// Never yields null: a null backing value or a null assignment reads back as an empty string.
	/// </summary>
	public string provisionId {
		get {return (_provisionId == null) ? string.Empty : _provisionId;}
		set {_provisionId = (value == null) ? string.Empty : value;}
	}
}
