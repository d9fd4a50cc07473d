/*
 * Shows the assigned entry's Number on the label, as "Num:" followed by the value.
 */
using UnityEngine;
using TalsaRa;

public class ListSampleRealCell : ListRealCellBase
{
	[SerializeField]
	private UILabel		_label;

	protected override void UpdateCellView(ListVirtualCellBase newCellData)
	{
		var cell = newCellData as ListSampleVirtualCell;
		_label.text = "Num:" + cell.Number;
	}
}
