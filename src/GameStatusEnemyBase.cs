/*
 * Holds one status effect on an enemy as a component on its GameObject. Init stores the battle
 * object, type, turn count and value, then applies the effect through SetStatus, marks the type on
 * the temporary battle place status and starts the condition action named after the type. OnResult
 * counts one turn down at each turn end and calls Release once the count reaches zero or below.
 * Release undoes the effect, removes the entry from GameStatusController and destroys this
 * component. Subclasses replace SetStatus to apply a different effect.
 */
using UnityEngine;

/// <summary>
/// 敵に付いた状態異常（残りターンが 0 になると解除される）
/// </summary>
public class GameStatusEnemyBase : MonoBehaviour
{
	protected GameBattleObjectBase battleObject;

	protected float value;

	public GameDefine.AbilityType StatusType { get; private set; }

	/// <summary> 残りターン </summary>
	public int KeepTurn { get; private set; }

	/// <summary>
	/// Must run before any other member, since SetStatus and Release read battleObject, which is
	/// only assigned here.
	/// </summary>
	public void Init(GameBattleObjectBase obj, GameDefine.AbilityType type, int turn, float statusValue)
	{
		battleObject = obj;
		StatusType = type;
		KeepTurn = turn;
		value = statusValue;

		SetStatus(true);
		battleObject.GetTempBattlePlaceStatus().SetUnusualStatus(StatusType, true);
		battleObject.ConditionAction(StatusType.ToString());
	}

	/// <summary>
	/// 残りターンを延ばす
	/// </summary>
	public void UpdateKeepTurn(int turn, int addTurn)
	{
		// Keeps the longer of the current and given turns, then adds addTurn; e.g. KeepTurn 2,
		// turn 3, addTurn 1 gives 4.
		KeepTurn = Mathf.Max(KeepTurn, turn) + addTurn;
	}

	/// <summary>
	/// ターン終了時
	/// </summary>
	public void OnResult()
	{
		// A status set up with 0 turns drops to -1 here and is released on its first turn end.
		KeepTurn--;
		if (KeepTurn <= 0)
		{
			Release();
		}
	}

	/// <summary>
	/// 状態を解除する
	/// </summary>
	public void Release()
	{
		// If Init never ran, the enemy-side undo is skipped, but the controller entry is still
		// removed and the component still destroyed.
		if (battleObject != null)
		{
			SetStatus(false);
			battleObject.GetTempBattlePlaceStatus().SetUnusualStatus(StatusType, false);
			battleObject.RemoveCondition(StatusType.ToString());
		}
		GameStatusController.Instance.RemoveStatus(gameObject, StatusType);
		Destroy(this);
	}

	/// <summary>
	/// 状態の効果を敵に反映する
	/// </summary>
	protected virtual void SetStatus(bool isOn)
	{
		switch (StatusType)
		{
		case GameDefine.AbilityType.Sleep:
		case GameDefine.AbilityType.SleepPlus:
			// Sleep passes the inverse of isOn, so the sub-turn flag is false while asleep and
			// true again on release.
			battleObject.SetSubTurnFlag(!isOn);
			break;
		case GameDefine.AbilityType.Palsy:
		case GameDefine.AbilityType.PalsyPlus:
			battleObject.SetPalsyFlag(isOn);
			break;
		case GameDefine.AbilityType.Blind:
		case GameDefine.AbilityType.BlindPlus:
			battleObject.isBlind = isOn;
			battleObject.blindValue = isOn ? value : 0f;
			break;
		case GameDefine.AbilityType.DefenceDown:
		case GameDefine.AbilityType.DefenceDownPlus:
			battleObject.isDefenceDown = isOn;
			battleObject.defenceDownValue = isOn ? value : 0f;
			break;
		case GameDefine.AbilityType.STRDown:
		case GameDefine.AbilityType.STRDownPlus:
			battleObject.isSTRDown = isOn;
			// STR down resets its value to 1f on release, where blind and defence down reset to
			// 0f.
			battleObject.STRDownValue = isOn ? value : 1f;
			break;
		case GameDefine.AbilityType.Fascinate:
		case GameDefine.AbilityType.FascinatePlus:
			battleObject.isFascinate = isOn;
			break;
		}
	}
}
