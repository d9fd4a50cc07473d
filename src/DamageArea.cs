/*
 * A directional fire hazard. Setup stores the damage settings and sizes the BoxCollider for one of
 * four directions, SetEffect spawns the fire effect under the child named effect, and
 * ShowAnimation then sweeps the effect and the collider outward together. The physics callbacks
 * filter by flag and tag and send every hit through OnDamage, which lowers the player's HP. Call
 * Setup before SetEffect, because SetEffect reads range, and call both before ShowAnimation.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class DamageArea : MonoBehaviour
{

	[SerializeField] private GameBattleObjectBase	_parent;

	public int damagePoint;
	public float range;
	public bool isHoldDamage;
	public bool isTriggerDamage;
	public bool isCollisionDamage;
	public float holdDamageInterval;
	public List<string> targetTagList;

	private Transform _effect;

	private Sequence	_fireSequence;
	private Sequence	_colliderSequence;
	private Vector3		_startFxPosition;
	private Vector3		_toFirePosition;
	private Vector3		_defaultColliderCenter;
	private Vector3		_defaultColliderSize;
	private Vector3		_toColliderCenter;
	private Vector3		_toColliderSize;

	private GameObject	_fx;

	public float durationFadeOut = 1.0f;
	/// <summary>
	/// The gap between the origin and the near edge of the area. Setup and SetEffect both add it,
	/// so the collider and the effect line up.
	/// </summary>
	private float FIRE_OFFSET = 2.2f;

	public GameDefine.AttributeType attributeType = GameDefine.AttributeType.FIRE;

	public void Setup ( int damage, float range, int direction, bool isHold, bool isTrigger, bool isCollision, float holdDamageInterval, GameDefine.AttributeType attribute, params string[] targetTags)
	{
		this.damagePoint = damage;
		this.range = range;
		this.isHoldDamage = isHold;
		this.isTriggerDamage = isTrigger;
		this.isCollisionDamage = isCollision;
		this.holdDamageInterval = holdDamageInterval;
		this.attributeType = attribute;


		// When no tags are given, the list already assigned is kept. A null list lets any tag
		// through in the callbacks.
		if (targetTags != null && targetTags.Length > 0) {
			targetTagList = new List<string> (targetTags);
		}

		BoxCollider col = base.collider as BoxCollider;
		if(col != null){
			Vector3 scale = new Vector3();
			_toColliderCenter = new Vector3();
			float xsize,zsize;
			// Direction 1 extends along +x, 2 along -z, 3 along -x, and any other value along +z.
			// For range 4 and direction 1, the start center x is 4/2 + 2.2 = 4.2, the end center x
			// is 4 + 2.2 = 6.2, and the size is (4, 1, 1).
			if(direction == 1){
				scale.x = this.range / 2.0f + FIRE_OFFSET;
				_toColliderCenter.x = this.range + FIRE_OFFSET;
				xsize = range;
				zsize = 1.0f;
			}else if(direction == 2){
				scale.z =  -this.range / 2.0f + -FIRE_OFFSET;
				_toColliderCenter.z =  - range + -FIRE_OFFSET;
				xsize = 1.0f;
				zsize = range;
			}else if(direction == 3){
				scale.x =  -this.range / 2.0f + -FIRE_OFFSET;
				_toColliderCenter.x = -range + -FIRE_OFFSET;
				xsize = range;
				zsize = 1.0f;
			}else{
				scale.z = this.range / 2.0f + FIRE_OFFSET;
				_toColliderCenter.z = range + FIRE_OFFSET;
				xsize = 1.0f;
				zsize = range;
			}
			_defaultColliderCenter = scale;
			col.center = _defaultColliderCenter;
			_defaultColliderSize = new Vector3(xsize,1f,zsize);
			col.size = _defaultColliderSize;
			_toColliderSize = Vector3.one;
		}
	}

	public void SetEffect ( string prefabName, int direction )
	{

		_effect = this.transform.FindChild ("effect");

		_startFxPosition = new Vector3 (0, 1.0f, 0);	//描画判定
		_toFirePosition = _startFxPosition;

		// Uses the same direction mapping as Setup, one unit higher. With range 4 and direction 1,
		// the effect starts at (2.2, 1, 0) and travels to (6.2, 1, 0).
		if(direction == 1){
			_startFxPosition.x += FIRE_OFFSET;
			_toFirePosition.x += FIRE_OFFSET + this.range;
		}else if(direction == 2){
			_startFxPosition.z += -FIRE_OFFSET;
			_toFirePosition.z += -FIRE_OFFSET + - this.range;
		}else if(direction == 3){
			_startFxPosition.x += -FIRE_OFFSET;
			_toFirePosition.x += -FIRE_OFFSET + -this.range;
		}else{
			_startFxPosition.z += FIRE_OFFSET;
			_toFirePosition.z += FIRE_OFFSET + this.range;
		}

		_fx = InGameUtility.InstantiateAddChild(_effect.gameObject, (GameObject)Resources.Load("Game/Prefabs/Fx/Obstacle/FxObstacleFire"));
		_fx.transform.localPosition = _startFxPosition;
	}

	public void ShowAnimation ()
	{
		// Snaps the effect to its start at full scale, moves it to the end over durationFadeOut,
		// then shrinks it to 1% in 0.1 s. This takes about 1.11 s with the default value of 1.0.
		_fireSequence = new Sequence();
		_fireSequence.Append (
			HOTween.To(_fx.transform,0.01f,new TweenParms().Prop("localPosition",_startFxPosition).Prop("localScale",Vector3.one))
			);


		_fireSequence.Append (
			HOTween.To (_fx.transform, durationFadeOut, new TweenParms ().Prop ("localPosition", _toFirePosition).Ease (EaseType.EaseOutSine))
			);

		_fireSequence.Append (
			HOTween.To(_fx.transform,0.1f,new TweenParms().Prop("localScale",Vector3.one*0.01f))
			);
		
		_fireSequence.Play ();
		
		BoxCollider b_col = base.collider as BoxCollider;
		b_col.enabled = true;

		// The collider holds at full size for 0.5 s, then moves for durationFadeOut + 0.2 s while
		// shrinking to a unit cube, then shrinks again for 0.1 s. That is about 1.81 s by default,
		// so it outlasts the effect.
		_colliderSequence = new Sequence ();
		_colliderSequence.Append (
			HOTween.To(b_col,0.01f,new TweenParms().Prop("size",_defaultColliderSize).Prop("center",_defaultColliderCenter))
			);

		_colliderSequence.AppendInterval (0.5f);

		_colliderSequence.Append (
			HOTween.To(b_col,durationFadeOut + 0.2f,new TweenParms().Prop("size",_toColliderSize).Prop("center",_toColliderCenter).Ease(EaseType.EaseInQuint))
			);

		_colliderSequence.Append (
			HOTween.To(b_col,0.1f,new TweenParms().Prop("size",_toColliderSize * 0.01f).
			           OnComplete(() => {
				b_col.enabled = false;
			}))
			);
		_colliderSequence.Play ();
	}

	public void StopAnimation()
	{
		if( _fireSequence != null)
		{
			_fireSequence.Pause();
		}

		if( _colliderSequence != null)
		{
			_colliderSequence.Pause();
		}
	}

	/// <summary>
	/// Completing each sequence first makes its tweened values jump to their end state. Nulling the
	/// reference afterward makes later Stop or Clean calls skip it.
	/// </summary>
	public void CleanAnimation ()
	{
		if( _fireSequence != null)
		{
			_fireSequence.Complete();
			_fireSequence.Clear();
			_fireSequence = null;
		}
		
		if( _colliderSequence != null)
		{
			_colliderSequence.Complete();
			_colliderSequence.Clear();
			_colliderSequence = null;
		}
	}

	void OnTriggerEnter (Collider collider)
	{
		if (!this.isTriggerDamage) {
			return;
		}

		if (this.targetTagList != null && !targetTagList.Contains (collider.tag)) {
			return;
		}

		OnDamage ();
	}
	
	void OnCollisionEnter (Collision collision)
	{
		if (!this.isCollisionDamage) {
			return;
		}
		
		if (this.targetTagList != null && !targetTagList.Contains (collision.collider.tag)) {
			return;
		}
		
		OnDamage ();
	}

	/// <summary>
	/// Hold damage applies only while the player is slashing and not slipping. Every physics step
	/// that passes these checks starts another holdDamage coroutine.
	/// </summary>
	void OnTriggerStay (Collider collider)
	{
		if (!this.isHoldDamage) {
			return;
		}
		
		if (this.targetTagList != null && !targetTagList.Contains (collider.tag)) {
			return;
		}

		if (GameCommonStatus.IsPlayerSlash && !GameCommonStatus.IsPlayerSlip) {
			StartCoroutine ("holdDamage", holdDamageInterval);
		}
	}

	/// <summary>
	/// Waits waitTime seconds and applies one hit. StopCoroutine by name then halts any other
	/// holdDamage still waiting on this component.
	/// </summary>
	protected IEnumerator holdDamage (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);

		OnDamage ();

		StopCoroutine ("holdDamage");
	}

	private void OnDamage ()
	{
		// The damage is at least 1 and is passed as a negative change: damagePoint 0 gives -1, and
		// damagePoint 5 gives -5.
		int changeValue = -Mathf.Max(1,damagePoint);

		Color color = Color.red;
		SoundManager.PlaySE("Game", "obstacle_needle", false);
		GameInGameDataManager.PlayerHPFlame (changeValue,color,attributeType);
	}
}
