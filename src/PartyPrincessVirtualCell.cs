/*
 * Keeps a princess's data, flag set and icon mode for a list entry, so flags can be tested and
 * changed without a live cell.
 */
using UnityEngine;
using TalsaRa;
using System;

// System.Collectionsの後にInteger64を再定義している.
using Int64 = System.Int64;

public class PartyPrincessVirtualCell : ListVirtualCellBase {
	public HimeWork Work { get; set; }
	public PartyPrincessCell.CellType Type { get; set; }
	public PrincessIconController.IconMode Mode { get; set; }

	public PartyPrincessVirtualCell(HimeWork work, PartyPrincessCell.CellType type, PrincessIconController.IconMode mode) {
		Work = work;
		Type = type;
		Mode = mode;
	}

	public bool IsCellTypeFlag(PartyPrincessCell.CellType type) {
		return (Type & type) == type;
	}

	/// <summary>
	/// Clears only the given bits, for example PARTY | GRAY minus GRAY leaves PARTY.
	/// </summary>
	public void RemoveCellType(PartyPrincessCell.CellType type) {
		Type = Type & ~type;
	}
}
