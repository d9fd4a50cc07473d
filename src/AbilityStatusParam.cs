/// <summary>
/// 発動中の能力の値
/// </summary>
public class AbilityStatusParam
{
	/// <summary>
	/// 発動した姫の番号.
	/// </summary>
	public int SerialNumber { get; set; }

	public int AmountIndex { get; set; }

	/// <summary>
	/// 残りターン.
	/// </summary>
	public int Turn { get; set; }

	public float Value1 { get; set; }

	public float Value2 { get; set; }

	public float Value3 { get; set; }

	/// <summary>
	/// Zeroes all six values so the instance can be reused, and a Turn of 0 then means no turns
	/// remain.
	/// </summary>
	public void Reset()
	{
		SerialNumber = 0;
		AmountIndex = 0;
		Turn = 0;
		Value1 = 0f;
		Value2 = 0f;
		Value3 = 0f;
	}
}
