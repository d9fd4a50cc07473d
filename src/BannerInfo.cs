/// <summary>
/// バナー情報
/// </summary>
public class BannerInfo
{
	/// <summary>画像URL</summary>
	public string url;
	/// <summary>表示開始UNIXTIME</summary>
	public ulong start;
	/// <summary>表示終了UNIXTIME（0は無期限）</summary>
	public ulong end;
	/// <summary>表示場所（GameDefine.BannerDrawType の名前）</summary>
	public string drawType;
	/// <summary>リンク先（GameDefine.BannerLinkType の名前）</summary>
	public string linkType;
	/// <summary>リンク先の引数（エリアID、リーグランクIDなど）</summary>
	public int optParam;
}
