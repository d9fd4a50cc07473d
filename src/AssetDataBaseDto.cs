/// <summary>
/// 端末に保存するアセットデータベース
/// </summary>
public class AssetDataBaseDto
{
	/// <summary>アセットデータベース</summary>
	public AssetDataBaseInfo dbInfo { get; set; }
}
