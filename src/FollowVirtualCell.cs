/*
 * Holds one guest's status and a HimeWork built from it as data for a virtual list cell.
 */
using UnityEngine;

public class FollowVirtualCell : TalsaRa.ListVirtualCellBase
{
    public FollowVirtualCell( IGuestHimeStatus status )
    {
		Work = new HimeWork( status );
        Status = status;
    }

	public HimeWork Work{ set; get; }
    public IGuestHimeStatus Status{ set; get; }
}
