/*
 * Shows or hides a chain sprite per princess, looking up child "Bind" plus index on every call.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 封印された姫の枠に出す鎖（子の "Bind0".. を姫ごとに使う）
/// </summary>
public class GamePrincessBindDisplay : MonoBehaviour
{
	/// <summary>
	/// 鎖を用意する（強い封印は別の絵）
	/// </summary>
	public void Init(int count, bool isStrong)
	{
		for (int i = 0; i < count; i++)
		{
			UISprite bind = GetBind(i);
			bind.spriteName = isStrong ? "bind_strong" : "bind";
			bind.gameObject.SetActive(false);
		}
	}

	public void OnDisplay(int index)
	{
		UISprite bind = GetBind(index);
		bind.gameObject.SetActive(true);
		// Alpha is restored because an earlier smooth hide leaves it at zero.
		bind.alpha = 1f;
	}

	public void OffDisplay(int index, bool isSmooth)
	{
		UISprite bind = GetBind(index);
		// Non-smooth calls and already hidden chains hide at once; otherwise alpha fades over 0.3
		// seconds and the object is disabled when the tween ends.
		if (!isSmooth || !bind.gameObject.activeSelf)
		{
			bind.gameObject.SetActive(false);
			return;
		}
		HOTween.To(bind, 0.3f, new TweenParms().Prop("alpha", 0f).OnComplete(() => bind.gameObject.SetActive(false)));
	}

	private UISprite GetBind(int index)
	{
		return transform.FindChild("Bind" + index).GetComponent<UISprite>();
	}
}
