/// <summary>
/// 課金トランザクション情報（購入が完了するまで端末に保存しておく）.
/// </summary>
public class ShopTransactionData
{
	public ShopTransactionData ()
	{
	}

	public ShopTransactionData (ShopTransactionData copyClass)
	{
		this.Set (copyClass);
	}

	/// <summary>
	/// 購入したユーザー.
	/// </summary>
	public ulong openId {get; set;}

	/// <summary>
	/// 課金アイテムのマスターID.
	/// </summary>
	public int masterId {get; set;}

	/// <summary>
	/// ストアのプロダクトID.
	/// </summary>
	public string productId {get; set;}

	/// <summary>
	/// 価格.
	/// </summary>
	public double price {get; set;}

	/// <summary>
	/// 購入を識別するID.
	/// </summary>
	public string provisionId {get; set;}

	/// <summary>
	/// 付与されるポイント.
	/// </summary>
	public int point {get; set;}

	/// <summary>
	/// 記録した日時.
	/// </summary>
	public string time {get; set;}

	/// <summary>
	/// ストアのレシート.
	/// </summary>
	public string receiptData {get; set;}

	/// <summary>
	/// 決済ID.
	/// </summary>
	public string creditId {get; set;}

	/// <summary>
	/// 内容をコピーする.
	/// </summary>
	public void Set (ShopTransactionData copyClass)
	{
		this.openId = copyClass.openId;
		this.masterId = copyClass.masterId;
		this.productId = copyClass.productId;
		this.price = copyClass.price;
		this.provisionId = copyClass.provisionId;
		this.point = copyClass.point;
		this.time = copyClass.time;
		this.receiptData = copyClass.receiptData;
		this.creditId = copyClass.creditId;
	}
}
