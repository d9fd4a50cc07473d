/// <summary>
/// シートガチャのシート変更結果
/// </summary>
public class GachaSheetChangeResultDto
{
	/// <summary>変更後のシートID</summary>
	public int sheetId;
}
