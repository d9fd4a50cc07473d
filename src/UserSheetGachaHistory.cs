/*
 * One entry per sheetId; squareId stays null until it is set.
 */
using System.Collections.Generic;

/// <summary>
/// シートガチャで引いたマス
/// </summary>
public class UserSheetGachaHistory
{
	public int sheetId { get; set; }

	public List<int> squareId { get; set; }
}
