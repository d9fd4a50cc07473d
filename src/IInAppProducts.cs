/// <summary>
/// 課金アイテム情報のインターフェース
/// </summary>
public interface IInAppProducts
{
	/// <summary>
	/// 課金アイテムID.
	/// </summary>
	int id { get; }
}
