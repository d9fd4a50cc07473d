/*
 * Virtual cell data for one princess, holding its info, its list position and the icon asset name
 * formed by appending the princess id to the icon prefix.
 */
using TalsaRa;

/// <summary>
/// アセット確認ツールの姫アイコン一覧の仮想セル
/// </summary>
public class AssetsCheckPrincessImageVirtualCell : ListVirtualCellBase
{
	public UH.HimeInfo himeInfo;
	public string assetName;

	public AssetsCheckPrincessImageVirtualCell(UH.HimeInfo info, int index)
	{
		himeInfo = info;
		assetName = ResourceManager.FILE_PRINCESS_ICON + info.id;
		Index = index;
	}
}
