/*
 * Caches the left mouse button state and pointer position once per frame. Every getter calls
 * Refresh, which reads Input only on the first call in a frame, so all callers within a frame see
 * the same values.
 */
using UnityEngine;

/// <summary>
/// タッチ(マウス)入力の状態(フレームごとに読み直す)
/// </summary>
public static class InputManager
{
	/// <summary>
	/// -1 never equals Time.frameCount, so the first getter call always reads Input.
	/// </summary>
	private static int _frame = -1;
	private static Vector2 _position;
	private static Vector2 _delta;
	private static bool _isDown;
	private static bool _isFirstDown;
	private static float _downTime;

	public static Vector2 position
	{
		get { Refresh(); return _position; }
	}

	/// <summary>
	/// 前のフレームからの移動量
	/// </summary>
	public static Vector2 delta
	{
		get { Refresh(); return _delta; }
	}

	public static bool isDown
	{
		get { Refresh(); return _isDown; }
	}

	/// <summary>
	/// このフレームで押されたか
	/// </summary>
	public static bool isFirstDown
	{
		get { Refresh(); return _isFirstDown; }
	}

	/// <summary>
	/// 押している時間(秒)
	/// </summary>
	public static float pressTime
	{
		// pressTime is 0 while the button is up, and on the press frame itself it is also 0,
		// because _downTime is set to the same Time.time.
		get { Refresh(); return _isDown ? Time.time - _downTime : 0f; }
	}

	private static void Refresh()
	{
		if (_frame == Time.frameCount)
		{
			return;
		}
		_frame = Time.frameCount;
		Vector2 pos = Input.mousePosition;
		_isFirstDown = Input.GetMouseButtonDown(0);
		_isDown = Input.GetMouseButton(0);
		if (_isFirstDown)
		{
			_downTime = Time.time;
		}
		// delta is zeroed on the press frame so the jump from the last pointer position is not
		// reported. Otherwise it measures movement since the last Refresh, which is earlier than
		// the previous frame if no getter ran then.
		_delta = _isFirstDown ? Vector2.zero : pos - _position;
		_position = pos;
	}
}
