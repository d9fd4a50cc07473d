/*
 * Pops a miss label in with a 0.2 s overshoot scale tween, then destroys it after SHOW_TIME
 * seconds through Invoke.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 敵の上に出る「ミス」の文字（しばらくして消える）
/// </summary>
public class GameEnemyDrawMissSwing : MonoBehaviour
{
	private const float SHOW_TIME = 1.0f;

	void Start()
	{
		transform.localScale = Vector3.one * 0.001f;
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		// Invoke calls by method name, so renaming DestroyLetter would silently stop the removal.
		Invoke("DestroyLetter", SHOW_TIME);
	}

	/// <summary>
	/// 文字を消す
	/// </summary>
	public void DestroyLetter()
	{
		// Killing the tween first stops HOTween from writing to a transform that is being
		// destroyed.
		HOTween.Kill(transform);
		Destroy(gameObject);
	}
}
