/*
 * Adds shortcuts to a MonoBehaviour for reparenting and for editing single axes of its local
 * position and scale. The reparent methods save local position, rotation and scale before setting
 * the parent and restore them afterwards, because setting Transform.parent keeps the world
 * transform and would otherwise change those local values. The x, y and scaleY setters copy the
 * vector, change one field and write it back.
 */
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// Transform操作を加えたMonoBehaviour
	/// </summary>
	public class MonoBehaviourExtend : MonoBehaviour
	{
		/// <summary>
		/// ローカルのTransformを保ったまま親を移す
		/// </summary>
		public void MoveParentWithLocalTransform(GameObject parent)
		{
			AddChildWithLocalTransform(gameObject, parent);
		}

		/// <summary>
		/// ローカルのTransformを保ったまま子に加える
		/// </summary>
		public void AddChildWithLocalTransform(GameObject child)
		{
			AddChildWithLocalTransform(child, gameObject);
		}

		/// <summary>
		/// ローカルのTransformを保ったままparentの子に加える
		/// </summary>
		public void AddChildWithLocalTransform(GameObject child, GameObject parent)
		{
			Transform t = child.transform;
			Vector3 pos = t.localPosition;
			Quaternion rot = t.localRotation;
			Vector3 scale = t.localScale;
			t.parent = parent.transform;
			t.localPosition = pos;
			t.localRotation = rot;
			t.localScale = scale;
			// Only the child object's own layer changes; its descendants keep theirs.
			child.layer = parent.layer;
		}

		public void SetLocalPosition(Vector3 pos)
		{
			transform.localPosition = pos;
		}

		public void SetLocalPositionY(float y)
		{
			Vector3 pos = transform.localPosition;
			pos.y = y;
			transform.localPosition = pos;
		}

		public Vector3 localPosition
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		public float x
		{
			get { return transform.localPosition.x; }
			set
			{
				Vector3 pos = transform.localPosition;
				pos.x = value;
				transform.localPosition = pos;
			}
		}

		public float y
		{
			get { return transform.localPosition.y; }
			set { SetLocalPositionY(value); }
		}

		public float scaleY
		{
			get { return transform.localScale.y; }
			set
			{
				Vector3 scale = transform.localScale;
				scale.y = value;
				transform.localScale = scale;
			}
		}
	}
}
