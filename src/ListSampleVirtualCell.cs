/*
 * A sample list entry whose Number decides its order; smaller numbers sort first.
 */
using UnityEngine;
using TalsaRa;

public class ListSampleVirtualCell : ListVirtualCellBase
{
	public int Number{get;set;}

	public override int Compare(ListVirtualCellBase rightCell)
	{
		var right = rightCell as ListSampleVirtualCell;
		return Number - right.Number;
	}
}
