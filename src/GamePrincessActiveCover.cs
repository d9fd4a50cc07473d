/*
 * Keeps one cover sprite per princess, found as children "Cover0", "Cover1" and so on, and fades
 * their alpha through one helper. InitCover must run first; its count sets which indexes the other
 * methods accept.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// 姫の枠を暗くするカバー（子の "Cover0".. を姫ごとに使う）
/// </summary>
public class GamePrincessActiveCover : MonoBehaviour
{
	private const float FADE_TIME = 0.2f;

	private List<UISprite> coverList = new List<UISprite>();

	public void InitCover(int count)
	{
		coverList.Clear();
		for (int i = 0; i < count; i++)
		{
			UISprite cover = transform.FindChild("Cover" + i).GetComponent<UISprite>();
			cover.alpha = 0f;
			coverList.Add(cover);
		}
	}

	/// <summary>
	/// index の姫以外を暗くする
	/// </summary>
	public void OnCover(int index, float alp)
	{
		for (int i = 0; i < coverList.Count; i++)
		{
			// The chosen index fades to clear, so it stays lit while the rest dim.
			Fade(i, i == index ? 0f : alp, true);
		}
	}

	public void OffCover(bool isSmooth)
	{
		for (int i = 0; i < coverList.Count; i++)
		{
			Fade(i, 0f, isSmooth);
		}
	}

	/// <summary>
	/// index の姫だけを暗くする
	/// </summary>
	public void OnCoverSingle(int index, float alp)
	{
		Fade(index, alp, true);
	}

	public void OffCoverSingle(int index, bool isSmooth)
	{
		Fade(index, 0f, isSmooth);
	}

	private void Fade(int index, float alpha, bool isSmooth)
	{
		// An index outside 0 to count-1 throws.
		UISprite cover = coverList[index];
		// Ending any running tween first stops an older fade from overriding the new target.
		HOTween.Kill(cover);
		if (isSmooth)
		{
			HOTween.To(cover, FADE_TIME, new TweenParms().Prop("alpha", alpha));
		}
		else
		{
			cover.alpha = alpha;
		}
	}
}
