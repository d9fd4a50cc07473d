/*
 * Detects when a tagged object enters this object's sphere trigger and passes it to the parent's
 * GameBattleObjectEnemyBranch, and holds serializable snapshots of a battle object's transform,
 * collider shape and extra parameters. ColliderDataSet copies collider settings both ways: Set
 * reads them from a box, sphere or capsule collider, and Get writes them back onto a collider of
 * the same kind.
 */
using UnityEngine;
using System;
using System.Collections;

public class BranchEater : MonoBehaviour
{
	public GameBattleObjectBase _parent;
	public string _animName;
	public string _seName;
	public float _seDelay;
	public string _targetTag = "PlayerBranch";

	// Use this for initialization
	void Start()
	{
		// The as-cast yields null both when there is no collider and when it is not a sphere, and
		// either case removes the object.
		var col = collider as SphereCollider;
		if (col == null)
		{
			// Deactivating first stops trigger events at once, because Destroy only takes effect
			// at the end of the frame.
			this.gameObject.SetActive(false);
			Destroy(this.gameObject);
			return;
		}
		col.isTrigger = true;
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Only colliders tagged with _targetTag (default "PlayerBranch") are forwarded, and the hit is
	/// dropped if _parent is null or has no GameBattleObjectEnemyBranch.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag(_targetTag))
		{
			if (_parent != null)
			{
				var bdo = _parent.GetComponent<GameBattleObjectEnemyBranch>();
				if (bdo != null)
				{
					bdo.OnBranchEnter(collider);
				}
			}
		}
	}
}

[System.Serializable]
public class BattleObjectDataSet
{
	public TransformDataSet transform;
	public ColliderDataSet collider;
	public Hashtable param;

	public BattleObjectDataSet()
	{
		transform = new TransformDataSet();
		collider = new ColliderDataSet();
	}
}

[System.Serializable]
public class ColliderDataSet
{
	public bool isTrigger;

	public float cx;

	public float cy;

	public float cz;

	public float r;

	public float h;

	public float sx;

	public float sy;

	public float sz;

	/// <summary>
	/// Writes into the given collider and returns that same instance, so the call can be chained.
	/// </summary>
	public BoxCollider Get(BoxCollider col)
	{
		col.isTrigger = isTrigger;
		col.center = new Vector3(cx, cy, cz);
		col.size = new Vector3(sx, sy, sz);
		return col;
	}
	public SphereCollider Get(SphereCollider col)
	{
		col.isTrigger = isTrigger;
		col.center = new Vector3(cx, cy, cz);
		col.radius = r;
		return col;
	}
	public CapsuleCollider Get(CapsuleCollider col)
	{
		col.isTrigger = isTrigger;
		col.center = new Vector3(cx, cy, cz);
		col.radius = r;
		col.height = h;
		return col;
	}

	/// <summary>
	/// Picks the overload by runtime type, and any other collider type comes back unchanged.
	/// </summary>
	public Collider Get(Collider col)
	{
		var bCol = col as BoxCollider;
		var sCol = col as SphereCollider;
		var cCol = col as CapsuleCollider;

		if (bCol != null)
		{
			return Get(bCol);
		}
		else if (sCol != null)
		{
			return Get(sCol);
		}
		else if (cCol != null)
		{
			return Get(cCol);
		}

		return col;
	}
	/// <summary>
	/// Fields that do not belong to the shape keep their old values; reading a sphere, for example,
	/// leaves sx, sy, sz and h as they were.
	/// </summary>
	public void Set(Collider col)
	{
		var bCol = col as BoxCollider;
		var sCol = col as SphereCollider;
		var cCol = col as CapsuleCollider;

		if (bCol != null)
		{
			isTrigger = bCol.isTrigger;
			cx = bCol.center.x;
			cy = bCol.center.y;
			cz = bCol.center.z;
			sx = bCol.size.x;
			sy = bCol.size.y;
			sz = bCol.size.z;
		}
		else if (sCol != null)
		{
			isTrigger = sCol.isTrigger;
			cx = sCol.center.x;
			cy = sCol.center.y;
			cz = sCol.center.z;
			r = sCol.radius;
		}
		else if (cCol != null)
		{
			isTrigger = cCol.isTrigger;
			cx = cCol.center.x;
			cy = cCol.center.y;
			cz = cCol.center.z;
			r = cCol.radius;
			h = cCol.height;
		}
	}
}
