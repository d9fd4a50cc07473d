public class GachaDefine
{
	public enum AnimationType
	{
		BLUE,			// 青色フラッシュ
		BLUE_GOLD,		// 青→金色フラッシュ
		GOLD,			// 金色フラッシュ
		GOLD_RAINBOW,	// 金→虹色フラッシュ
	}

	public enum RarelityValue
	{
		/// <summary>
		/// OTHER is the zero value, so an unset rarity reads as OTHER.
		/// </summary>
		OTHER,	// その他
		HR,		// ウルトラレア
		SR,		// スーパーレア
	}
}
