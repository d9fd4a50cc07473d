/// <summary>
/// ボーナス係数の期間設定
/// </summary>
public class BonusCoefficientDto
{
	/// <summary>ボーナス係数タイプ（GameDefine.BonusCoefficientType の名前）</summary>
	public string type;
	/// <summary>開始UNIXTIME</summary>
	public ulong startTime;
	/// <summary>終了UNIXTIME（0は無期限）</summary>
	public ulong endTime;
}
