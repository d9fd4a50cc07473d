using JsonFx.Json;

/// <summary>
/// ユーザ所持姫情報のインターフェース
/// </summary>
public interface IUserHimeStatus
{
	/// <summary>
	/// 姫マスタID.
	/// </summary>
	int orgId { get; }

	/// <summary>
	/// 姫ステータスData.
	/// </summary>
	HimeStatus status { get; }

	/// <summary>
	/// お気に入りフラグ.
	/// </summary>
	bool fav { get; }

	/// <summary>
	/// 経験値.
	/// </summary>
	int exp { get; }

	/// <summary>
	/// 現在のレベルから次のレベルアップに必要な経験値数.
	/// </summary>
	int levelupExp { get; }

	/// <summary>
	/// このレベルになるのに必要だった総経験値数.
	/// </summary>
	int totalExp { get; }

	/// <summary>
	/// 手に入れた時刻.
	/// </summary>
	[JsonName("time")]
	ulong getTime { get; }

	/// <summary>
	/// 素材情報.
	/// </summary>
	[JsonName("material")]
	SyntheticMaterialInfo syntheticMaterial { get; }

	/// <summary>
	/// ChangeStatus takes the concrete UserHimeStatus, not this interface.
	/// </summary>
	void ChangeStatus(UserHimeStatus changeData);

	/// <summary>
	/// fav is get-only on the interface, so through this type SetFav is the only way to change it.
	/// </summary>
	void SetFav(bool fav);

	int GetId();
	int GetEvolutionMoney();
	int GetLvUpMoney();
	int GetSell();
	int GetMaterialExp();
	bool IsBirthDay();
}
