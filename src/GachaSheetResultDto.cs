using System.Collections.Generic;

/// <summary>
/// シートガチャで開いたマス
/// </summary>
public class GachaSheetResultDto
{
	/// <summary>シートID</summary>
	public int sheetId;
	/// <summary>マスID</summary>
	public int squareId;
	/// <summary>マスで手に入れた姫</summary>
	public List<UserHimeStatus> princess;
}
