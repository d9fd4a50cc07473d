/*
 * Shows a featured character's evolution stages one at a time inside a clip panel.
 * InitChangeHimeAnimation stores the data and must run before StartFirstHimeAnimation, which the
 * caller starts as a coroutine to slide the first stage in and then turn the loop on. Update then
 * moves to the next stage every showTime seconds with a fade-in, and reports each stage shown
 * through onChange. HiddenHimeAnimation stops the loop, slides the image out and destroys the
 * whole object.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// ガチャトップの募集姫の表示 (進化段階を一定時間ごとに切り替える)
/// </summary>
public class GachaHimeChangeAnimation : MonoBehaviour
{
	// 左右にスライドする距離
	private const float SLIDE_X = 640f;

	public UIPanel clipPanel;

	private DailyGachaHimeInfo _info;
	private float _showTime;
	private float _fadeTime;
	private Vector3 _baseCenterOffset;
	private Action<DailyGachaHimeEvolutionInfo> _onChange;
	private int _index;
	private float _timer;
	private bool _isLoop;
	private PrincessFullController _full;

	public void InitChangeHimeAnimation(GameObject parent, DailyGachaHimeInfo info, float showTime, float fadeTime, Vector3 baseCenterOffset, Vector2 showSize, Action<DailyGachaHimeEvolutionInfo> onChange)
	{
		_info = info;
		_showTime = showTime;
		_fadeTime = fadeTime;
		_baseCenterOffset = baseCenterOffset;
		_onChange = onChange;
		_index = 0;
	}

	/// <summary>
	/// 最初の姫を横から出し、その後は進化段階を切り替え続ける
	/// </summary>
	public IEnumerator StartFirstHimeAnimation(Action onEnd, bool isGoLeft)
	{
		ShowHime();
		// Starts SLIDE_X off centre on the side opposite the direction of travel, so isGoLeft
		// enters from the right.
		_full.localPosition = _baseCenterOffset + new Vector3(isGoLeft ? SLIDE_X : -SLIDE_X, 0f, 0f);
		Tweener tw = HOTween.To(_full, _fadeTime, new TweenParms().Prop("localPosition", _baseCenterOffset).Ease(EaseType.EaseOutQuad));
		yield return StartCoroutine(tw.WaitForCompletion());
		if (onEnd != null)
		{
			onEnd();
		}
		_isLoop = true;
		_timer = 0f;
	}

	void Update()
	{
		// With one stage or none there is nothing to cycle, so the timer is never advanced.
		if (!_isLoop || _info.evolutions.Count <= 1)
		{
			return;
		}
		_timer += Time.deltaTime;
		if (_timer >= _showTime)
		{
			ChangHimeImmediately();
		}
	}

	/// <summary>
	/// 次の進化段階の姫にすぐ切り替える
	/// </summary>
	public void ChangHimeImmediately()
	{
		// Wraps around, e.g. with 3 stages the index runs 0, 1, 2, 0; resetting the timer means a
		// manual change also restarts the interval.
		_index = (_index + 1) % _info.evolutions.Count;
		_timer = 0f;
		ShowHime();
		_full.localPosition = _baseCenterOffset;
		// The new image starts transparent and fades to opaque white over fadeTime, without
		// sliding.
		_full.color = new Color(1f, 1f, 1f, 0f);
		HOTween.To(_full, _fadeTime, new TweenParms().Prop("color", Color.white));
	}

	/// <summary>
	/// 姫を横へ出して消す
	/// </summary>
	public IEnumerator HiddenHimeAnimation(bool isGoLeft)
	{
		_isLoop = false;
		Tweener tw = HOTween.To(_full, _fadeTime, new TweenParms().Prop("localPosition", _baseCenterOffset + new Vector3(isGoLeft ? -SLIDE_X : SLIDE_X, 0f, 0f)).Ease(EaseType.EaseInQuad));
		yield return StartCoroutine(tw.WaitForCompletion());
		Destroy(gameObject);
	}

	private void ShowHime()
	{
		if (_full != null)
		{
			// The previous image's full texture is unloaded before its object is destroyed.
			_full.UnLoadFullImage();
			Destroy(_full.gameObject);
		}
		DailyGachaHimeEvolutionInfo evo = _info.evolutions[_index];
		_full = PrincessFullController.Create(new HimeWork(evo.id, HimeWork.IdType.HIME, null), clipPanel.gameObject, null);
		if (_onChange != null)
		{
			_onChange(evo);
		}
	}
}
