/*
 * Builds a full-screen UITexture on its own UIPanel at depth 1000 and runs one cycle. It fades
 * alpha to 1, calls onFadeIn, waits, fades back to 0, calls onEnd, then destroys its GameObject.
 * The coroutine lives on that object, so destroying the parent early ends the cycle without the
 * remaining callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 画面全体を単色で覆うフェード。覆い切ったところと明け切ったところで通知する
/// </summary>
public class CommonFadePanel : MonoBehaviour
{
	private UITexture _texture;

	/// <summary>覆う色 (既定は白)</summary>
	public Color panelColor
	{
		get { return _texture.color; }
		set
		{
			Color c = value;
			// Keeps the current alpha so that changing the colour mid-fade does not make the
			// opacity jump.
			c.a = _texture.alpha;
			_texture.color = c;
		}
	}

	/// <summary>
	/// fadeTimeで覆い、onFadeIn、waitTime待って、fadeTimeで明けてonEnd
	/// </summary>
	public static CommonFadePanel Create(GameObject parent, float z, float fadeTime, float waitTime, Action onFadeIn, Action onEnd)
	{
		GameObject obj = new GameObject("CommonFadePanel");
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = new Vector3(0f, 0f, z);
		obj.transform.localScale = Vector3.one;
		obj.layer = parent.layer;
		obj.AddComponent<UIPanel>();
		CommonFadePanel fade = obj.AddComponent<CommonFadePanel>();
		fade._texture = obj.AddComponent<UITexture>();
		fade._texture.width = (int)UIRootScreenAdjust.ScreenSize.x;
		fade._texture.height = (int)UIRootScreenAdjust.ScreenSize.y;
		fade._texture.depth = 1000;
		fade._texture.alpha = 0f;
		// The whole cycle takes fadeTime twice plus waitTime; e.g. 0.5 and 1 call onFadeIn after
		// about 0.5 s and onEnd after about 2 s.
		fade.StartCoroutine(fade.FadeCoroutine(fadeTime, waitTime, onFadeIn, onEnd));
		return fade;
	}

	private IEnumerator FadeCoroutine(float fadeTime, float waitTime, Action onFadeIn, Action onEnd)
	{
		yield return StartCoroutine(Fade(1f, fadeTime));
		if (onFadeIn != null)
		{
			onFadeIn();
		}
		yield return new WaitForSeconds(waitTime);
		yield return StartCoroutine(Fade(0f, fadeTime));
		if (onEnd != null)
		{
			onEnd();
		}
		Destroy(gameObject);
	}

	private IEnumerator Fade(float to, float time)
	{
		// Interpolates from the current alpha; a time of 0 or less skips the loop and sets alpha
		// straight to the target.
		float from = _texture.alpha;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			_texture.alpha = Mathf.Lerp(from, to, t / time);
			yield return null;
		}
		_texture.alpha = to;
	}
}
