/// <summary>
/// 素材姫情報のインターフェース
/// </summary>
public interface ISyntheticMaterialInfo
{
	/// <summary>
	/// 与えることができる経験値量.
	/// </summary>
	int exp { get; }

	/// <summary>
	/// 進化費用.
	/// </summary>
	int evoMoney { get; }

	/// <summary>
	/// 限界突破費用.
	/// </summary>
	int lvupMoney { get; }

	/// <summary>
	/// 売却ゲーム内マネー.
	/// </summary>
	int sell { get; }
}
