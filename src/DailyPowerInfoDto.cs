/// <summary>
/// お知らせ情報
/// </summary>
public class DailyPowerInfoDto
{
	/// <summary>お知らせID</summary>
	public int id;
	/// <summary>表示順</summary>
	public int order;
	/// <summary>種別（PowerInfoGroup.PowerInfoType の名前）</summary>
	public string type;
	/// <summary>タイトル</summary>
	public string title;
	/// <summary>ボタンの文言</summary>
	public string button;
	/// <summary>リンク先</summary>
	public string url;
	/// <summary>表示する最低レベル（0は無制限）</summary>
	public int minLv;
	/// <summary>表示する最高レベル（0は無制限）</summary>
	public int maxLv;
	/// <summary>開始UNIXTIME</summary>
	public ulong start;
	/// <summary>終了UNIXTIME（0は無期限）</summary>
	public ulong end;
	/// <summary>再表示の周期</summary>
	public ulong term;
	/// <summary>見られる回数（0は無制限）</summary>
	public int limit;
	/// <summary>表示場所（PowerInfoGroup.PowerInfoPlace の名前）</summary>
	public string place;
}
