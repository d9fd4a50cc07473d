/*
 * Drives a UISprite fill amount toward a clamped 0–1 target, either at once or, when smooth, in
 * Update at up to 1.0 per second, so a move from empty to full takes one second.
 */
using UnityEngine;

/// <summary>
/// 割合を表すバー。滑らかに動かすときは目標まで少しずつ伸縮する
/// </summary>
public class CommonBarControll : MonoBehaviour
{
	// 滑らかに動かすときの1秒あたりの変化量
	private const float SMOOTH_SPEED = 1.0f;

	[SerializeField]
	private UISprite _bar;

	private float _rate;
	private float _target;

	public void SetTarget(float rate, bool smooth)
	{
		_target = Mathf.Clamp01(rate);
		if (!smooth)
		{
			_rate = _target;
			_bar.fillAmount = _rate;
		}
	}

	void Update()
	{
		if (_rate != _target)
		{
			// MoveTowards lands exactly on _target, so the inequality check stops the updates once
			// the target is reached.
			_rate = Mathf.MoveTowards(_rate, _target, SMOOTH_SPEED * Time.deltaTime);
			_bar.fillAmount = _rate;
		}
	}
}
