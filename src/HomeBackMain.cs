/// <summary>
/// HomeBackMain 初期背景(自動スクロールセルのみ)
/// </summary>
using UnityEngine;

public class HomeBackMain : DisplayBase
{
	#region Constant
	/// <summary>
	/// Fraction of one scroll cycle advanced per second; at 0.15 a full cycle takes about 6.7
	/// seconds.
	/// </summary>
	private const float SCROLL_PER_SECOND = 0.15f;
	#endregion Constant

	#region Member Variables
	private Transform _imageTrans;
	private float _timer;
	private float _offset;
	#endregion Member Variables

	#region Public Method
	public override void OnStart()
	{
		_imageTrans = transform.Find("Image");
		_offset = 0f;
		GetDisplayAnchor().relativeOffset = Vector2.zero;
	}

	public override void OnUpdate()
	{
		_offset += (SCROLL_PER_SECOND * Time.deltaTime);
		// Wrapping keeps _offset between 0 and 1, for example 1.02 becomes 0.02, so the image
		// moves at most 170 units along each axis before jumping back.
		if (_offset > 1.0f)
		{
			_offset -= 1.0f;
		}
		// X and Y use the same magnitude, so the image moves along a diagonal.
		_imageTrans.localPosition = new Vector3(_offset * 170, -1f * _offset * 170, 0);
	}

	public override void OnEnableStart()
	{
		SetActive(true);
	}

	public override void OnDisableComplete()
	{
		SetActive(false);
	}
	#endregion Public Method
}
