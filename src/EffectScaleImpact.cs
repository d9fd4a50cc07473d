/*
 * On Start, shrinks the object from three times its scale to its original scale over 0.2 seconds
 * (twice the size at 0.1 s). It then restores the exact scale and removes only this component.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 大きく現れて元の大きさに叩きつける演出。終わると自身を外す
/// </summary>
public class EffectScaleImpact : MonoBehaviour
{
	private const float IMPACT_TIME = 0.2f;
	private const float START_SCALE = 3.0f;

	IEnumerator Start()
	{
		Vector3 scale = transform.localScale;
		for (float t = 0f; t < IMPACT_TIME; t += Time.deltaTime)
		{
			transform.localScale = scale * Mathf.Lerp(START_SCALE, 1f, t / IMPACT_TIME);
			yield return null;
		}
		transform.localScale = scale;
		Destroy(this);
	}
}
