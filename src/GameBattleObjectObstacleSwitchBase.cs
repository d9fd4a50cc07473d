/*
 * A switch obstacle. A player hit asks the battle controller to push the switches, and OnSwitch
 * and OffSwitch set the Switch status and flip the model. After each shot, a switch that is on
 * asks the controller to pull them back. The coloured subclasses override only SwitchAttribute.
 */
using UnityEngine;

/// <summary>
/// スイッチの障害物（当たると全スイッチが入り、ショットの結果で戻る）
/// </summary>
public class GameBattleObjectObstacleSwitchBase : GameBattleObjectObstacle
{
	/// <summary>押せるおひめちゃんの属性（NORMALは全属性）</summary>
	protected virtual GameDefine.AttributeType SwitchAttribute
	{
		get { return GameDefine.AttributeType.NORMAL; }
	}

	protected override void OnBattleCollisionEnter(Collision collision)
	{
		Push(collision.gameObject);
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
		Push(collider.gameObject);
	}

	private void Push(GameObject hitObject)
	{
		if (!hitObject.CompareTag("Player"))
		{
			return;
		}
		// A coloured switch ignores hits from players of other attributes; NORMAL accepts any
		// attribute.
		if (SwitchAttribute != GameDefine.AttributeType.NORMAL && SwitchAttribute != GameCommonReference.NowAttributeType)
		{
			return;
		}
		GetBattleObjectController().SwitchPush();
	}

	public override void OnShotResult()
	{
		if (GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Switch))
		{
			GetBattleObjectController().SwitchPull();
		}
	}

	/// <summary>スイッチを入れる (SendMessage)</summary>
	protected virtual void OnSwitch()
	{
		GetTempBattlePlaceStatus().SetStatus(TempBattlePlaceStatus.StateType.Switch, true);
		// Turns the model upside down, 180° on z, to show it is pressed.
		target.localEulerAngles = new Vector3(0f, 0f, 180f);
	}

	/// <summary>スイッチを戻す (SendMessage)</summary>
	protected virtual void OffSwitch()
	{
		GetTempBattlePlaceStatus().SetStatus(TempBattlePlaceStatus.StateType.Switch, false);
		target.localEulerAngles = Vector3.zero;
	}
}
