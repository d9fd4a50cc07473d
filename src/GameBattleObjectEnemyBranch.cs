/*
 * When a player branch touches a living enemy of this kind, it hides the branch, sets the
 * branch-eater flag and plays its appeal.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの分身(枝)を食べてしまう敵 (BranchEaterから呼ばれる)
/// </summary>
public class GameBattleObjectEnemyBranch : GameBattleObjectEnemy
{
	public void OnBranchEnter(Collider collider)
	{
		GamePlayerBranch branch = collider.GetComponent<GamePlayerBranch>();
		if (!IsAlive || branch == null)
		{
			return;
		}
		branch.Hide();
		GameCommonStatus.SetBranchEater(true);
		AppealPlay(GameBattleObjectController.EnemyAppealType.APPEAL);
	}
}
