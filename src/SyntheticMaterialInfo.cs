/// <summary>
/// 素材姫情報
/// </summary>
public class SyntheticMaterialInfo : ISyntheticMaterialInfo
{
	public int exp { get; set; }

	public int evoMoney { get; set; }

	public int lvupMoney { get; set; }

	public int sell { get; set; }

	public SyntheticMaterialInfo()
	{
	}

	/// <summary>
	/// Copies the four values from any ISyntheticMaterialInfo; a null copyClass throws.
	/// </summary>
	public SyntheticMaterialInfo(ISyntheticMaterialInfo copyClass)
	{
		exp = copyClass.exp;
		evoMoney = copyClass.evoMoney;
		lvupMoney = copyClass.lvupMoney;
		sell = copyClass.sell;
	}
}
