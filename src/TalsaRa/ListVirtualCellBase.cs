/*
 * Gives virtual list items an Index and an ascending order by it; CellCompare has the shape of a
 * Comparison delegate, so it can be passed to a sort.
 */
using UnityEngine;

namespace TalsaRa
{
public class ListVirtualCellBase
{
    public static int CellCompare(ListVirtualCellBase left, ListVirtualCellBase right)
	{
		return left.Compare(right);
	}
	public int Index{get;set;}
	// 昇順 左が大きいならプラス
	public virtual int Compare(ListVirtualCellBase rightCell)
	{
		return Index - rightCell.Index;
	}
}
}
