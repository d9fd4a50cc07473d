/*
 * Sends the player off along the obstacle's facing while keeping the player's speed. The place
 * status configures the obstacle: def picks whether it turns in 90° or 45° steps, and str sets the
 * seconds between turns. Contact redirects the player and can play a sound and effects, unless the
 * obstacle-redirect status flag is set. In attack mode a trigger contact kills the obstacle
 * instead.
 */
using UnityEngine;

public class GameBattleObjectObstacleDirChange : GameBattleObjectObstacle
{
	public enum ModeState
	{
		NO_CHANGE,
		WAY_4,
		WAY_8
	}

	public string _seName;

	public string _effectName;

	public string _roundPlayerEffectName;

    private ModeState _mode;

    private float _lastChangeTime;

    private float _changeTime = 1f;

	public override void Generate(GameBattleObjectData data)
	{
		base.Generate(data);
		if (GetTempBattlePlaceStatus() != null && GetTempBattlePlaceStatus().def >= 0)
		{
			// def 0, 1 and 2 map to NO_CHANGE, WAY_4 and WAY_8. Any other non-negative value
			// matches no rotation case in OnUpdate.
			_mode = (ModeState)GetTempBattlePlaceStatus().def;
		}
		if (GetTempBattlePlaceStatus() != null && GetTempBattlePlaceStatus().str > 0)
		{
			// str is in tenths of a second, so str 15 gives a 1.5 s interval; zero or negative
			// keeps 1 s.
			_changeTime = (float)GetTempBattlePlaceStatus().str * 0.1f;
		}
	}

	private void DirChange(Transform player)
	{
		if (player.rigidbody != null && !GameCommonReference.PlayerController.IsTimeOut)
		{
			float magnitude = player.rigidbody.velocity.magnitude;
			// The speed is kept but the direction becomes the obstacle's forward, and the player
			// is turned to face the new velocity. Nothing happens without a rigidbody or after the
			// time-out.
			player.rigidbody.velocity = base.transform.forward.normalized * magnitude;
			player.LookAt(player.position + player.rigidbody.velocity, Vector3.up);
		}
	}

	protected override void OnUpdate()
	{
		// Each interval turns the obstacle 90° (four headings) or 45° (eight headings); NO_CHANGE
		// never rotates.
		if (Time.time - _lastChangeTime > _changeTime)
		{
			_lastChangeTime = Time.time;
			switch (_mode)
			{
			case ModeState.WAY_4:
				base.transform.Rotate(0f, 90f, 0f);
				break;
			case ModeState.WAY_8:
				base.transform.Rotate(0f, 45f, 0f);
				break;
			}
		}
	}

	protected override void OnBattleCollisionEnter(Collision collision)
	{
		if (!GameCommonStatus.IsObstacleDirChange)
		{
			base.OnBattleCollisionEnter(collision);
			if (collision.gameObject.name == "Player")
			{
				DirChange(collision.transform);
			}
		}
	}

	protected override void OnBattleTriggerEnter(Collider collider)
	{
		if (GameCommonStatus.IsObstacleDirChange || GameCommonStatus.IsPlayerSlip || !collider.gameObject.CompareTag("Player"))
		{
			return;
		}
		// In attack mode the player destroys the obstacle and is not redirected.
		if (GameCommonStatus.IsAttackObstacle)
		{
			ActionDeath();
			return;
		}
		if (!string.IsNullOrEmpty(_seName))
		{
			DelayPlaySE(_seName, 0.1f);
		}
		if (!string.IsNullOrEmpty(_effectName))
		{
			Vector3 pos = defaultPosition;
			GameCommonAnimation.GetEffectPool(_effectName, GameCommonReference.FxObstaclePath).PlayEffect(pos);
		}
		if (!string.IsNullOrEmpty(_roundPlayerEffectName))
		{
			Vector3 position = GameCommonReference.PlayerTransform.position;
			position.y += 1f;
			GameCommonAnimation.GetEffectPool(_roundPlayerEffectName, GameCommonReference.FxPlayerPath, GameCommonReference.PlayerTransform.gameObject).PlayEffect(position, 0f, 0.1f, 0f, 1);
		}
		// The redirect also requires the object to be named "Player", on top of the tag check.
		if (collider.gameObject.name == "Player")
		{
			DirChange(collider.transform);
		}
	}

	public override void TriggerCheck()
	{
		// The collider is forced into trigger mode so contact reaches OnBattleTriggerEnter.
		ColliderIsTrigger = true;
	}
}
