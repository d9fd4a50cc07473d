/*
 * Predicts a shot's bounce path by casting up to ReflectCount rays, each starting where the last
 * one hit and heading along the reflected direction. Each hit object and its outgoing direction go
 * into a queue that GetReflection hands out directly. UpdateLine refills the queue and shows this
 * GameObject; ResetLine empties it and hides the object unless IsKeepPrevious is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引っ張り中の予測線（跳ね返り先の予測）
/// </summary>
public class GameTargetLine : MonoBehaviour
{
	/// <summary>跳ね返る相手と跳ね返り後の向き</summary>
	public class ReflectTarget
	{
		public GameObject target;
		public Vector3 reflect;
	}

	private const float LINE_LENGTH = 60f;

	private readonly Queue<ReflectTarget> _reflection = new Queue<ReflectTarget>();

	/// <summary>予測する跳ね返り回数</summary>
	public int ReflectCount { get; set; }

	/// <summary>前回の予測線を残す（デバッグ）</summary>
	public bool IsKeepPrevious { get; set; }

	/// <summary>
	/// Returns the live queue, so its contents change on the next UpdateLine or ResetLine.
	/// </summary>
	public Queue<ReflectTarget> GetReflection()
	{
		return _reflection;
	}

	/// <summary>originからdirectionへ撃った時の跳ね返りを予測する</summary>
	public void UpdateLine(Vector3 origin, Vector3 direction)
	{
		_reflection.Clear();
		for (int i = 0; i < ReflectCount; i++)
		{
			RaycastHit hit;
			// Stops at the first ray that hits nothing within 60 units, so the queue can hold
			// fewer than ReflectCount entries; a ReflectCount of 0 leaves it empty.
			if (!Physics.Raycast(origin, direction, out hit, LINE_LENGTH))
			{
				break;
			}
			direction = Vector3.Reflect(direction, hit.normal);
			// Flattens the bounce onto the horizontal plane before normalizing, so every predicted
			// direction lies in XZ.
			direction.y = 0f;
			direction.Normalize();
			_reflection.Enqueue(new ReflectTarget { target = hit.collider.gameObject, reflect = direction });
			origin = hit.point;
		}
		gameObject.SetActive(true);
	}

	public void ResetLine()
	{
		_reflection.Clear();
		// With IsKeepPrevious the line stays visible even though the queue has just been emptied.
		if (IsKeepPrevious)
		{
			return;
		}
		gameObject.SetActive(false);
	}
}
