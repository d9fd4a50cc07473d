/*
 * Trigger and collision contacts both report a Player-tagged hitter, with the damage ratio, to
 * onWeakPoint.
 */
using System;
using UnityEngine;

/// <summary>
/// 弱点（プレイヤーが当たると本体にダメージ倍率を伝える）
/// </summary>
public class WeakPointBase : MonoBehaviour
{
	[SerializeField]
	private float _damageRatio = 2f;

	public Action<GameObject, float> onWeakPoint;

	private void OnTriggerEnter(Collider other)
	{
		OnHitPlayer(other.gameObject);
	}

	private void OnCollisionEnter(Collision collision)
	{
		OnHitPlayer(collision.gameObject);
	}

	private void OnHitPlayer(GameObject hitObj)
	{
		// Hits with no handler or from untagged objects are dropped.
		if (onWeakPoint != null && hitObj.CompareTag("Player"))
		{
			onWeakPoint(hitObj, _damageRatio);
		}
	}
}
