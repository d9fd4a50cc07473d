/*
 * Enemy moved by real physics. Its collider is never a trigger, and it turns non-kinematic when
 * hit or shot. OnShotComp makes it kinematic again and tweens it back to defaultPosition in a
 * spinning hop. The first Player contact of a shot records the enemy's speed and loops the dead
 * clip; later contacts keep that speed.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameBattleObjectEnemyRigid : GameBattleObjectEnemy
{
	private Vector3 _childRollingAngle;
	/// <summary>
	/// A negative value means no speed has been recorded for the current shot. OnShotComp sets it
	/// back to -1.
	/// </summary>
	private float _firstSpeed = -1f;
	
	public override void TriggerCheck ()
	{
		ColliderIsTrigger = false;
	}
	
	public override void Generate (GameBattleObjectData data)
	{
		base.Generate (data);
		_childRollingAngle = target.localEulerAngles;
	}
	
	protected override void OnBattleCollisionEnter (Collision collision)
	{
		if ( collision.gameObject.tag.Contains("Player") )
		{
			base.OnBattleCollisionEnter(collision);			
			if ( _firstSpeed < 0f )
			{
				RollingPlay();
				_firstSpeed = rigidbody.velocity.magnitude;
				Debug.LogError("FirstSpeed : " + _firstSpeed);
			}
			else
			{
				// This keeps the direction but restores the first recorded speed, so bounces
				// neither slow the enemy down nor speed it up.
				rigidbody.velocity = rigidbody.velocity.normalized * _firstSpeed;
			}
		}
	}

	protected override void OnBattleTriggerEnter (Collider collider)
	{
		if ( collider.gameObject.tag.Contains("Player") ) 
		{
			base.OnBattleTriggerEnter (collider);
			rigidbody.isKinematic = false;
			if ( _firstSpeed < 0f )
			{
				RollingPlay();
				_firstSpeed = rigidbody.velocity.magnitude;
			}
			else
			{
				rigidbody.velocity = rigidbody.velocity.normalized * _firstSpeed;
			}
		}
	}
	
	public override void OnShotStart()
	{
		base.OnShotStart ();
		rigidbody.isKinematic = false;
	}
	
	public override void OnShotComp()
	{
		if ( !IsAlive || GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape) )
		{
			return;
		}
		
		base.OnShotComp();
		rigidbody.isKinematic = true;
		_firstSpeed = -1f;
		if (transform.localPosition == defaultPosition || !gameObject.activeInHierarchy)
		{
			return;
		}
		
		float time = 0f;
		Vector3 endPosition = target.localPosition;
		float distance = Vector3.Distance(defaultPosition, transform.localPosition);
		Debug.LogError("Distance : " + distance);
		// Hop height, time and spin all grow with distance. At 17.5 units, the 5-30 ramp gives
		// 0.5, which means 10 units up over 1.025 seconds. The 3-30 ramp gives about 0.54, so
		// floor(5.69) = 5 turns.
		endPosition.y += Mathf.Lerp(5f, 15f, Mathf.InverseLerp(5f, 30f, distance));
		time = Mathf.Lerp(0.8f, 1.25f, Mathf.InverseLerp(5f, 30f, distance));
		int rollingCount = Mathf.FloorToInt(Mathf.Lerp(3f, 8f, Mathf.InverseLerp(3f, 30f, distance)));
		Rolling(rollingCount, time);
		target.localRotation = Quaternion.identity;
		transform.localRotation = Quaternion.identity;
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate
		{
			IdlePlay();
		}));
		sequence.Append(HOTween.To(transform, time, new TweenParms().Prop("localPosition", defaultPosition)));
		Sequence targetTween = new Sequence();
		targetTween.Append(HOTween.To(target, (time * 0.45f), new TweenParms().Prop("localPosition", endPosition).Ease(EaseType.EaseOutSine)));
		// The relative drop by endPosition.y runs after the rise. Together the two halves take 90%
		// of time, so the target lands before the body's return tween ends.
		targetTween.Append(HOTween.To(target, time * 0.45f, new TweenParms().Prop("localPosition", new Vector3(0f, -endPosition.y, 0f), true).Ease(EaseType.EaseInSine)));
		sequence.Insert(0f, targetTween);
		sequence.Play();
	}
	
	private void Rolling(int count, float duration)
	{
		RollingPlay();
		target.rotation = Quaternion.identity;
		transform.rotation = Quaternion.identity;
		// Each count is one full backward turn about x; the other axes keep the values recorded in
		// Generate.
		float rollingAngle = -360f * count;
		_childRollingAngle.x = rollingAngle;
		HOTween.To(target, duration, new TweenParms().Prop("localEulerAngles", _childRollingAngle));
	}
	
	private void RollingPlay()
	{
		string animName = "dead";
		if ( target.animation != null && target.animation[animName] != null )
		{
			target.animation[animName].wrapMode = WrapMode.Loop;
			target.animation.Play(animName);
		}
	}
}
