/*
 * Moves one scattered UI piece along a cubic Bézier curve from start to end. It waits for the
 * given delay, travels for the given duration, and destroys its GameObject on arrival. Create must
 * be called before the first Update.
 */
using UnityEngine;

/// <summary>
/// ばらまき演出の1個（ベジェ曲線で終点へ飛んで消える）
/// </summary>
public class GameEffectUIObject : MonoBehaviour
{
	private Vector3 startPos;
	private Vector3 control1Pos;
	private Vector3 control2Pos;
	private Vector3 endPos;
	private float duration;
	private float time;

	public void Create(Vector3 start, Vector3 control1, Vector3 control2, Vector3 end, float duration, float delay)
	{
		startPos = start;
		control1Pos = control1;
		control2Pos = control2;
		endPos = end;
		// The 0.01 s floor keeps the division in Update away from zero, even when the duration is
		// zero or negative.
		this.duration = Mathf.Max(0.01f, duration);
		// Time starts negative and counts up through the delay; for example, a 0.2 delay holds the
		// piece at start for 0.2 s.
		time = -delay;
		transform.localPosition = start;
	}

	void Update()
	{
		time += Time.deltaTime;
		if (time < 0f)
		{
			return;
		}
		float t = Mathf.Clamp01(time / duration);
		float u = 1f - t;
		// Cubic Bézier blend: at t = 0.5 the four points weigh 1/8, 3/8, 3/8 and 1/8.
		transform.localPosition = u * u * u * startPos + 3f * u * u * t * control1Pos + 3f * u * t * t * control2Pos + t * t * t * endPos;
		// Clamping t to 1 places the piece exactly on the end point in the frame before it is
		// destroyed.
		if (t >= 1f)
		{
			Destroy(gameObject);
		}
	}
}
