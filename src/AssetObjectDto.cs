/// <summary>
/// アセット一つの情報
/// </summary>
public class AssetObjectDto
{
	/// <summary>バージョン</summary>
	public int ver;
	/// <summary>アセット名</summary>
	public string name;
	/// <summary>ファイル内の開始位置</summary>
	public int start;
	/// <summary>長さ</summary>
	public int length;
	/// <summary>チェックサム</summary>
	public string checksum;
	/// <summary>必須アセットか</summary>
	public int need;
}
