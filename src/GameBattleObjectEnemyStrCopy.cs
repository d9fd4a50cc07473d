/*
 * On CopySTR this enemy sets its own STR to the player's current STR, at least 1. It then plays a
 * plus effect one unit lower on z, followed by its appeal.
 */
using UnityEngine;

/// <summary>
/// 出現時におひめちゃんの攻撃力を写し取る敵
/// </summary>
public class GameBattleObjectEnemyStrCopy : GameBattleObjectEnemy
{
	public void CopySTR()
	{
		TempBattlePlaceStatus placeStatus = GetBattleObjectData().BattlePlaceStatus;
		placeStatus.str = Mathf.Max(1, GameInGameDataManager.GetPlayerSTR());
		Vector3 effectPos = transform.position;
		effectPos.z--;
		ShowEffectPool("FxPlus_M_Once", GameCommonReference.FxCommonPath, effectPos);
		AppealPlay(GameBattleObjectController.EnemyAppealType.APPEAL);
	}
}
