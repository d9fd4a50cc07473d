using System;
/// <summary>
/// Parrot exchange info DTO.<br/>
/// 主に get-exchange-status で利用.
/// </summary>
public class ParrotExchangeDto {
	/// <summary>
	/// Empty constructor; the numbers stay zero and the strings null until filled, so a zero
	/// chargedTime or refundedTime cannot be told apart from an unset one.
	/// </summary>
	public ParrotExchangeDto() {}

	/// <summary>
	/// SGID側で発行したトランザクションID.
	/// </summary>
	/// <value>The tid.</value>
	public string tid;
	
	/// <summary>
	/// 決済ID.
	/// </summary>
	/// <value>The exchange identifier.</value>
	public string exchangeId;

	/// <summary>
	/// check-exchangeでSGID側から通知されたプロダクトコード.
	/// </summary>
	/// <value>The exchange code.</value>
	public string exchangeCode;

	/// <summary>
	/// 支払金額.
	/// </summary>
	/// <value>The paid amount.</value>
	public int paidAmount;

	/// <summary>
	/// ゲーム内貨幣獲得数.
	/// </summary>
	/// <value>The earned amount.</value>
	public int earnedAmount;

	/// <summary>
	/// 決済説明、基本的にはtrial-exchangeで送信するdescriptionが返ってくるようです。.
	/// </summary>
	/// <value>The description.</value>
	public string description;

	/// <summary>
	/// 状態.
	/// </summary>
	/// <value>The status.</value>
	public string status;

	/// <summary>
	/// 決済開始.
	/// </summary>
	/// <value>The initiated time.</value>
	public ulong initiatedTime;

	/// <summary>
	/// 課金完了時間.
	/// </summary>
	/// <value>The charged time.</value>
	public ulong chargedTime;

	/// <summary>
	/// キャンセル時間.
	/// </summary>
	/// <value>The refunded time.</value>
	public ulong refundedTime;

	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="ParrotExchangeDto"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="ParrotExchangeDto"/>.</returns>
	public override string ToString ()
	{
		// Null string fields print as empty, and the three times print as raw unsigned numbers
		// with no conversion to dates.
		return string.Format ("[ParrotExchangeDto: tid={0}, exchangeId={1}, exchangeCode={2}, paidAmount={3}, earnedAmount={4},description={5}, status={6}, initiatedTime={7}, chargedTime={8}, refundedTime={9}]", this.tid, this.exchangeId, this.exchangeCode, this.paidAmount, this.earnedAmount, this.description, this.status, this.initiatedTime, this.chargedTime, this.refundedTime);
	}
}
