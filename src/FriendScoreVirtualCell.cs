/*
 * Holds the data for one friend score ranking row. The parameterless constructor leaves Work null,
 * which FriendScoreRealCell treats as a row to hide.
 */
using UnityEngine;
using System;

public class FriendScoreVirtualCell : TalsaRa.ListVirtualCellBase
{
    public FriendScoreVirtualCell()
    {
		Work = null;
	}

	public FriendScoreVirtualCell( HimeWork work, UInt64 openId, string name, int rank, int point, int lv, bool isPlayer )
    {
		OpenID = openId;
		Work = work;
		Name = name;
		Ranking = rank;
		Point = point;
		Lv = lv;
		IsPlayer = isPlayer;
    }

	public HimeWork Work{ get; private set; }
	public UInt64 OpenID{get; private set;}
	public string Name { get; private set; }
	public int Ranking { get; private set; }
	public int Point { get; private set; }
	public int Lv { get; private set; }
	public bool IsPlayer { get; private set; }
}
