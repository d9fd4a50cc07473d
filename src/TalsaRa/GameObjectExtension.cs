/*
 * Lets callers set one axis of a GameObject's local position in a single statement by returning a
 * new wrapper over its Transform. Each setter reads localPosition, changes one component and
 * writes it back, because a Vector3 returned from a property can't be edited in place.
 */
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// GameObjectの拡張
	/// </summary>
	public static class GameObjectExtension
	{
		/// <summary>
		/// ローカル座標を軸ごとに書き換える(go.Get().z = -350f)
		/// </summary>
		public static LocalPosition Get(this GameObject go)
		{
			return new LocalPosition(go.transform);
		}

		public class LocalPosition
		{
			private Transform _transform;

			public LocalPosition(Transform transform)
			{
				_transform = transform;
			}

			public float y
			{
				get { return _transform.localPosition.y; }
				set { Vector3 pos = _transform.localPosition; pos.y = value; _transform.localPosition = pos; }
			}

			public float z
			{
				get { return _transform.localPosition.z; }
				set { Vector3 pos = _transform.localPosition; pos.z = value; _transform.localPosition = pos; }
			}
		}
	}
}
