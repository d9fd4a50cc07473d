/// <summary>
/// ダウンロード画像のマスターデータ
/// </summary>
public class DownloadImageDto
{
	/// <summary>画像ID</summary>
	public int imageId;
}
