/// <summary>
/// 姫アビリティ強化の結果
/// </summary>
public class HimeAbilityStrengthDto
{
	/// <summary>
	/// 強化結果の種別
	/// </summary>
	public enum SuccessType
	{
		/// <summary>
		/// SUCCESS is the first member, so it is both default(SuccessType) and the parse fallback.
		/// </summary>
		SUCCESS,
		/// <summary>同じグループのアビリティがある</summary>
		GROUP_DUPLICATION,
		/// <summary>コストが足りない</summary>
		COST_OVER,
		/// <summary>スロットが足りない</summary>
		SLOT_OVER,
		/// <summary>覚えられないアビリティ</summary>
		SKILL_PERMISSION,
	}

	/// <summary>結果（SuccessType の名前）</summary>
	public string success;
	/// <summary>成功率</summary>
	public float ratio;
	/// <summary>強化後の姫</summary>
	public UserHimeStatus hime;
	/// <summary>GROUP_DUPLICATION のとき重なったアビリティID</summary>
	public int ngAbilityId;

	/// <summary>
	/// Enum.Parse matches names case-sensitively and throws on null or unknown text; the catch logs
	/// that text and returns SUCCESS, so callers cannot tell an unparsed result from a real
	/// success.
	/// </summary>
	public static SuccessType SuccessTypeWithString(string type)
	{
		try
		{
			return (SuccessType)System.Enum.Parse(typeof(SuccessType), type);
		}
		catch
		{
			UnityEngine.Debug.LogError("HimeAbilityStrengthDto.SuccessType Enum.Parse Error : " + type);
			return SuccessType.SUCCESS;
		}
	}
}
