/*
 * An enemy that circles a pivot near its rest position. ActionDisplay picks the pivot and speed
 * and sets looping animation. OnUpdate orbits around transform.up each frame, keeps follow and
 * meter updated, and does all of this only while isRotation is set. The pause, appeal, dead,
 * escape and stop overrides clear that flag before calling base; IdlePlay and ActionFree set it
 * again.
 */
using UnityEngine;


public class GameBattleObjectEnemyRound : GameBattleObjectEnemy
{
	private float speed;
	private bool isRotation;
	private Animation anim;
	private Vector3 offsetPos;



	protected override void OnUpdate ()
	{
		if ( isRotation == true )
		{
			InGameUtility.Follow(target);
			AdjustMeter();
			if ( GetActionPattern() != GameBattleObjectBase.ActionPattern.STOP )
			{
				// The STOP pattern freezes the orbit but still follows and updates the meter.
				transform.RotateAround( offsetPos, transform.up, speed * UnityEngine.Time.deltaTime );
			}
		}
	}

	protected override void ActionDisplay()
	{
		base.ActionDisplay();
		Rotation();
		Loop();
	}


	protected override void ActionStop()
	{
		base.ActionStop();
		StopRotation();
	}

	protected override void ActionFree()
	{
		base.ActionFree();
		isRotation = true;
	}

	private void Rotation()
	{
		isRotation = true;
		offsetPos = defaultPosition;
		// Pivot lies 0.35 to 0.6 ahead in z; speed is 75 to 110 degrees per second, negated left
		// of x = 0, e.g. 90 becomes -90, mirroring the direction.
		offsetPos.z += UnityEngine.Random.Range( 0.35f, 0.6f );
		speed = UnityEngine.Random.Range( 75f, 110f );
		if ( transform.position.x < 0 )
		{
			speed *= -1f;
		}
	}

	private void Loop()
	{
		anim = target.animation;
		anim.wrapMode = WrapMode.Loop;
	}

	private void StopRotation()
	{
		isRotation = false;
	}

	protected override float EscapePlay()
	{
		StopRotation();
		return base.EscapePlay();
	}

	protected override void IdlePlay()
	{
		RemoveIdleSequence();
		// Dead or escaped enemies return here without resuming rotation.
		if (!IsAlive || GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
		{
			return;
		}
		isRotation = true;
		base.IdlePlay();
	}

	protected override void IdlePause()
	{
		StopRotation();
		base.IdlePause();
	}

	public override void AppealPlay(GameBattleObjectController.EnemyAppealType type)
	{
		StopRotation();
		base.AppealPlay (type);
	}

	public override void AppealPause()
	{
		StopRotation();
		base.AppealPause();
	}

	public override void DeadPlay()
	{
		StopRotation();
		base.DeadPlay();
	}

	public override void DeadPause()
	{
		StopRotation();
		base.DeadPause();
	}

}
