/*
 * Runs a spike obstacle that shows once and stays raised, solid and harmful, with no hide and show
 * loop. isDamage is set before the hp check.
 */
using UnityEngine;

public class GameBattleObjectObstacleDamageStop : GameBattleObjectObstacleDamage
{
	protected override void ActionDisplay()
	{
		isDamage = true;
		SetPenetration(isPenetration: false);
		if (GameInGameDataManager.GetTempQuestStatus().IsOkawari() && GetTempBattlePlaceStatus().hp <= 0)
		{
			OkawariObstacle();
		}
		else if (GetTempBattlePlaceStatus().hp <= 0)
		{
			ColliderEnable = false;
			return;
		}
		base.gameObject.SetActive(value: true);
		target.animation.Play("show");
	}
}
