/*
 * Enemy that uses its turn to revive fallen allies that carry GameBattleObjectEnemyRevive.
 * IsTurnExecute gathers such allies into enemyReviveList. ActionTurn plays a looping appeal and,
 * 0.3 seconds later, resets each listed ally's turn counter and calls its TurnChecker.
 */
using UnityEngine;

using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameBattleObjectEnemyRaise : GameBattleObjectEnemy
{
	private int turnOrder;
	private List<GameBattleObjectBase> enemyReviveList;


	public override int GetTurnExecuteOrder()
	{
		return 1;
	}

	public override float GetTurnExecuteTime ()
	{
		return 1f;
	}

	public override bool IsTurnExecute()
	{
		bool result = false;
		
		if (!CanExecuteSpecialAbility())
		{
			return result;
		}
		
		foreach ( GameBattleObjectBase obj in GetBattleObjectController().BattleObjects )
		{
			GameBattleObjectEnemyRevive enemyRevive = obj.GetComponent<GameBattleObjectEnemyRevive>();
			// Only allies with a revive component and hp at or below 0 qualify. The list is
			// created on first use.
			if ( (enemyRevive != null) && ( obj.GetTempBattlePlaceStatus().hp <= 0 ) )
			{
				if((enemyReviveList) == null)
				{
					enemyReviveList = new List<GameBattleObjectBase>();
				}
				enemyReviveList.Add(obj);
				result = true;
			}
		}
		return result;
	}
	
	protected override void ActionTurn()
	{
		enemyAnim["appeal"].wrapMode = WrapMode.Loop;
		enemyAnim.CrossFade("appeal");
		Delayed.Execute(IdlePlay, appealLength * 2f);
		Delayed.Execute( () => {
			foreach (GameBattleObjectBase obj in enemyReviveList)
			{
				// Allies whose hp is above 0 by this time are skipped.
				if (obj.GetTempBattlePlaceStatus().hp > 0)
					continue;
				
				// This passes -(turn - 1), so a turn of 4 gives -3, the step that would leave the
				// counter at 1.
				obj.GetTempBattlePlaceStatus().AddTurn(-(obj.GetTempBattlePlaceStatus().turn - 1));
				Vector3 effectPos = obj.transform.position;
				effectPos.z--;
				obj.ShowEffectPool("FxPlus_M_Once",GameCommonReference.FxCommonPath,effectPos);
				obj.TurnChecker();
			}
		}, 0.3f);
	}
}
