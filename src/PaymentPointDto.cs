/// <summary>
/// GREEポイント購入or使用 POST : api/pay/point/purchase or decrease.<br/>
/// EDIT POINT RESULT CODE<br/>
///<table border="1">
///	<tr><td>成功</td><td bgcolor="#00ff33">10</td><td></td></tr>
///	<tr><td>認可操作エラー。認可失敗。内部エラー。</td><td bgcolor="#ff0000" rowspan="7">E102～E107</td><td rowspan="7">クレジットID再取得へ</td></tr>
///	<tr><td>認可操作タイムアウト。プロビジョニングID再取得。</td></tr>
///	<tr><td>他にクレジットカードと残高のどちらでもない支払い方法により、決済が処理されている項目が存在する。</td></tr>
///	<tr><td>決済処理失敗。内部エラー。</td></tr>
///	<tr><td>決済操作エラー。プロビジョニングID再取得 。</td></tr>
///	<tr><td>決済操作タイムアウト。プロビジョニングID再取得。</td></tr>
///	<tr><td>ログインユーザ指定では決済できない。新規ユーザでお試しください。</td></tr>
///	<tr><td colspan="3">以下、クレジットで決済した場合で、同じ認可IDで同じ項目が存在する場合は、そちらを優先します。<br/>
///	      それ以外は上記となります。</td></tr>
///	<tr><td>ゴールド、OpenID(player_id)、クレジットID、プロビジョニングID、すべて完全に一致している場合</td><td bgcolor="#0000ff">11</td><td></td></tr>
///</table>
/// </summary>
public class PaymentPointDto
{
	/// <summary>
	/// The purchased.
	/// </summary>
	public int purchased;
	
	/// <summary>
	/// The grant.
	/// </summary>
	public int grant;
	
	/// <summary>
	/// The IDentifier.
	/// </summary>
	public int id;
	
	/// <summary>
	/// Edit point OK:10, OK, but already:11, ERROR: 500番台 etc.
	/// </summary>
	public int exchangeCount;
}
