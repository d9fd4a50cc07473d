/*
 * Shows damage and heal numbers as pooled UIDrawNumber children placed at a world position
 * converted into NGUI screen space. Every Play method goes through Show, which reuses an inactive
 * child or adds one, resets it and, for BLINK or CRITICAL, starts a white blink. Tweens then move
 * and fade the number, and Hide deactivates it for reuse. Every method except
 * PlayNumberDoubleBounce finishes with Rise, which lifts the number for SHOW_TIME and then fades
 * it over 0.2 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// ダメージ・回復の数字を出すプール（子に prefabObject の UIDrawNumber を持つ）
/// </summary>
public class InGameTextPool : MonoBehaviour
{
	/// <summary>
	/// 数字の出し方
	/// </summary>
	public enum DamagePattern
	{
		NORMAL,
		CRITICAL,
		BLINK,
	}

	private const float SHOW_TIME = 0.8f;
	private const float RISE_HEIGHT = 40.0f;

	public int maxCount = 10;
	public Camera targetCamera;
	public GameObject prefabObject;

	private List<UIDrawNumber> _numberList = new List<UIDrawNumber>();

	public void PlayNumber(int num, Vector3 worldPos, float scale, Color color, DamagePattern pattern)
	{
		UIDrawNumber number = Show(num, worldPos, scale, color, pattern);
		// With a zero move, the number only gets Rise's own lift of RISE_HEIGHT.
		Rise(number, Vector3.zero, 0f);
	}

	public void PlayNumberCritical(int num, Vector3 worldPos, float scale, Color color, DamagePattern pattern)
	{
		// The number appears at 1.5 times its scale and shrinks back in 0.2 seconds with an
		// overshoot. Rise is delayed by the same 0.2 seconds so the lift starts after the shrink;
		// at scale 1, it starts at 1.5.
		UIDrawNumber number = Show(num, worldPos, scale * 1.5f, color, pattern);
		HOTween.To(number.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * scale).Ease(EaseType.EaseOutBack));
		Rise(number, Vector3.zero, 0.2f);
	}

	public void PlayNumberHeal(int num, Vector3 worldPos, float scale, Color color, DamagePattern pattern)
	{
		UIDrawNumber number = Show(num, worldPos, scale, color, pattern);
		// Adding another RISE_HEIGHT to Rise's built-in lift makes heal numbers climb 80 units in
		// total.
		Rise(number, Vector3.up * RISE_HEIGHT, 0f);
	}

	/// <summary>
	/// 属性補正前の数字から補正後の数字へ変えていく
	/// </summary>
	public void PlayNumberCount(int startNumber, int destNumber, Vector3 worldPos, float scale, Color startColor, Color destColor, DamagePattern pattern, float attributeRate)
	{
		UIDrawNumber number = Show(startNumber, worldPos, scale, startColor, pattern);
		// The tween targets the field "_number" by name, so renaming that field silently stops the
		// count. The count runs for 0.4 seconds, then switches to destColor, and Rise waits those
		// same 0.4 seconds.
		HOTween.To(number, SHOW_TIME * 0.5f, new TweenParms().Prop("_number", destNumber).OnComplete(() => {
			number.color = destColor;
		}));
		Rise(number, Vector3.zero, SHOW_TIME * 0.5f);
	}

	/// <summary>
	/// 出した位置から destPos だけずらして落とす
	/// </summary>
	public void PlayNumberDrop(int num, Vector3 worldPos, float scale, Color color, DamagePattern pattern, Vector3 destPos, float delay)
	{
		UIDrawNumber number = Show(num, worldPos, scale, color, pattern);
		// destPos is added to Rise's upward lift. A destPos of (0, -100, 0) ends 60 units below
		// the start.
		Rise(number, destPos, delay);
	}

	/// <summary>
	/// 2回跳ねながら destPos だけずらして消す
	/// </summary>
	public void PlayNumberDoubleBounce(int num, Vector3 worldPos, float scale, Color color, DamagePattern pattern, Vector3 destPos, float delay)
	{
		UIDrawNumber number = Show(num, worldPos, scale, color, pattern);
		// This path skips Rise, so there is no RISE_HEIGHT lift. After the delay, it bounces to
		// half of destPos, then to all of it, and then fades over 0.2 seconds, 1.0 second in
		// total.
		Vector3 start = number.transform.localPosition;
		Sequence seq = new Sequence();
		seq.AppendInterval(delay);
		seq.Append(HOTween.To(number.transform, SHOW_TIME * 0.5f, new TweenParms().Prop("localPosition", start + destPos * 0.5f).Ease(EaseType.EaseOutBounce)));
		seq.Append(HOTween.To(number.transform, SHOW_TIME * 0.5f, new TweenParms().Prop("localPosition", start + destPos).Ease(EaseType.EaseOutBounce)));
		seq.Append(HOTween.To(number, 0.2f, new TweenParms().Prop("alpha", 0f).OnComplete(() => Hide(number))));
		seq.Play();
	}

	/// <summary>
	/// 増えた数字を maxCount 個に戻す
	/// </summary>
	public void CoordinateImages()
	{
		_numberList.RemoveAll(number => number == null);
		// Iterates from the end, as in InGameEffectPool: active numbers above maxCount survive,
		// and only inactive ones are destroyed.
		for (int i = _numberList.Count - 1; i >= maxCount; i--)
		{
			if (_numberList[i].gameObject.activeSelf)
			{
				continue;
			}
			Destroy(_numberList[i].gameObject);
			_numberList.RemoveAt(i);
		}
	}

	private UIDrawNumber Show(int num, Vector3 worldPos, float scale, Color color, DamagePattern pattern)
	{
		_numberList.RemoveAll(item => item == null);
		// Hide only deactivates a number, so an inactive child is one that has finished and can be
		// reused.
		UIDrawNumber number = _numberList.Find(item => !item.gameObject.activeSelf);
		if (number == null)
		{
			GameObject obj = InGameUtility.InstantiateAddChild(gameObject, prefabObject);
			obj.name = prefabObject.name;
			number = obj.GetComponent<UIDrawNumber>();
			_numberList.Add(number);
		}
		number.gameObject.SetActive(true);
		// The position is recomputed with targetCamera on every show, so it follows the camera's
		// current view.
		number.transform.localPosition = GameUtility.ConvertWorldToNGUIScreen(targetCamera, worldPos, true);
		number.transform.localScale = Vector3.one * scale;
		number.Number = num;
		number.color = color;
		// Alpha is reset because the previous use faded this number to 0.
		number.alpha = 1f;
		if (pattern == DamagePattern.BLINK || pattern == DamagePattern.CRITICAL)
		{
			number.BlinkColor(Color.white);
		}
		return number;
	}

	/// <summary>
	/// move だけ動かしながら消す
	/// </summary>
	private void Rise(UIDrawNumber number, Vector3 move, float delay)
	{
		// The destination is computed once, at call time, as the current position plus RISE_HEIGHT
		// up plus move.
		HOTween.To(number.transform, SHOW_TIME, new TweenParms()
			.Prop("localPosition", number.transform.localPosition + Vector3.up * RISE_HEIGHT + move)
			.Delay(delay));
		HOTween.To(number, 0.2f, new TweenParms()
			.Prop("alpha", 0f)
			.Delay(delay + SHOW_TIME)
			.OnComplete(() => Hide(number)));
	}

	private void Hide(UIDrawNumber number)
	{
		if (number != null)
		{
			// Coroutines running on the number are stopped before it is deactivated for reuse.
			number.StopAllCoroutines();
			number.gameObject.SetActive(false);
		}
	}
}
