/*
 * Holds one ranking row's display values so that real cells can show them. Values are fixed when
 * the cell is built, and only LoadNextListAction can be changed later, through SetLoadListAction.
 */
using System;
using TalsaRa;

/// <summary>
/// ランキングの仮想セル (Actionのみのセルは前後の読み込み用)
/// </summary>
public class LeagueEventRankingVirtualCell : ListVirtualCellBase
{
	/// <summary>
	/// A cell made this way has null Work and default values; the only thing set on it afterwards
	/// is the load action.
	/// </summary>
	public LeagueEventRankingVirtualCell()
	{
		Work = null;
	}

	public LeagueEventRankingVirtualCell(HimeWork work, UInt64 openId, string name, int rank, int point, int lv, GameDefine.FollowHimeState followState, bool isPlayer)
	{
		Work = work;
		Name = name;
		Ranking = rank;
		Point = point;
		Level = lv;
		IsPlayer = isPlayer;
	}

	public HimeWork Work { get; private set; }
	public string Name { get; private set; }
	public int Ranking { get; private set; }
	public int Point { get; private set; }
	public int Level { get; private set; }
	public bool IsPlayer { get; private set; }

	/// <summary>
	/// 表示されたら次のリストを読み込む
	/// </summary>
	public Action LoadNextListAction { get; private set; }

	public void SetLoadListAction(Action action)
	{
		LoadNextListAction = action;
	}
}
