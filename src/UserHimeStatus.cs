/*
 * Holds one owned hime's state as read from JSON, with a copy constructor and an overwrite method.
 * Its accessors fall back to 0 when status or syntheticMaterial is null.
 */
using JsonFx.Json;

/// <summary>
/// ユーザ所持姫情報
/// </summary>
public class UserHimeStatus : IUserHimeStatus
{
	/// <summary>
	/// 所持姫ID.
	/// </summary>
	public int orgId { get; set; }

	public HimeStatus status { get; set; }

	public bool fav { get; set; }

	/// <summary>
	/// これまでに得た総経験値.
	/// </summary>
	public int exp { get; set; }

	public int levelupExp { get; set; }

	public int totalExp { get; set; }

	/// <summary>
	/// JsonName maps the JSON keys "time" and "material" onto these two properties.
	/// </summary>
	[JsonName("time")]
	public ulong getTime { get; set; }

	[JsonName("material")]
	public SyntheticMaterialInfo syntheticMaterial { get; set; }

	public UserHimeStatus()
	{
	}

	public UserHimeStatus(IUserHimeStatus copyClass)
	{
		orgId = copyClass.orgId;
		// The copy constructor builds new HimeStatus and SyntheticMaterialInfo objects and keeps a
		// null syntheticMaterial null, whereas ChangeStatus below takes both by reference.
		status = new HimeStatus(copyClass.status);
		fav = copyClass.fav;
		exp = copyClass.exp;
		levelupExp = copyClass.levelupExp;
		totalExp = copyClass.totalExp;
		getTime = copyClass.getTime;
		syntheticMaterial = copyClass.syntheticMaterial == null ? null : new SyntheticMaterialInfo(copyClass.syntheticMaterial);
	}

	/// <summary>
	/// 強化・進化などの結果で上書き
	/// </summary>
	public void ChangeStatus(UserHimeStatus changeData)
	{
		orgId = changeData.orgId;
		status = changeData.status;
		fav = changeData.fav;
		exp = changeData.exp;
		levelupExp = changeData.levelupExp;
		totalExp = changeData.totalExp;
		getTime = changeData.getTime;
		syntheticMaterial = changeData.syntheticMaterial;
	}

	public void SetFav(bool fav)
	{
		this.fav = fav;
	}

	/// <summary>
	/// 姫マスタID
	/// </summary>
	public int GetId()
	{
		// Returns 0 when status is unset, and IsBirthDay then passes that 0 to the hime lookup.
		return status == null ? 0 : status.id;
	}

	public int GetEvolutionMoney()
	{
		return syntheticMaterial == null ? 0 : syntheticMaterial.evoMoney;
	}

	public int GetLvUpMoney()
	{
		return syntheticMaterial == null ? 0 : syntheticMaterial.lvupMoney;
	}

	public int GetSell()
	{
		return syntheticMaterial == null ? 0 : syntheticMaterial.sell;
	}

	public int GetMaterialExp()
	{
		return syntheticMaterial == null ? 0 : syntheticMaterial.exp;
	}

	public bool IsBirthDay()
	{
		// False when no HimeInfo exists for the id; otherwise HimeInfo decides.
		HimeInfo info = DataManager.GetHimeInformation(GetId());
		return info != null && info.IsBirthDay();
	}
}
