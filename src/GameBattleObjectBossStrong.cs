/*
 * A boss subclass that adds nothing beyond calling the base constructor.
 */
using UnityEngine;

/// <summary>
/// 加强版boss类
/// </summary>
public class GameBattleObjectBossStrong : GameBattleObjectBoss
{
	public GameBattleObjectBossStrong() : base()
	{

	}
}
