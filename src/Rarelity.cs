/// <summary>
/// 素材にする時に注意を出すレアリティ
/// </summary>
public static class Rarelity
{
	/// <summary>
	/// Only SR1 and SR3 have constants here, and the name SS refers to SR3.
	/// </summary>
	public const GameDefine.RarelityType SR = GameDefine.RarelityType.SR1;
	public const GameDefine.RarelityType SS = GameDefine.RarelityType.SR3;
}
