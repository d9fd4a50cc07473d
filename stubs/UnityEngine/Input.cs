// Stand-in for Unity 4's UnityEngine (Input, Touch, KeyCode): written from how src/ calls it.
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Menu = 319,
	}

	/// <summary>No device: touches and the mouse are what the host sets (SetTouches, SetMouse); a key is what the host presses (PressKey).</summary>
	public static class Input
	{
		static Touch[] s_touches = new Touch[0];
		static Vector3 s_mouse;
		static bool s_mouseDown;
		static int s_mouseChangedFrame = -1;
		static KeyCode s_key;
		static int s_keyDownFrame = -1;

		public static Touch[] touches => s_touches;
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition => s_mouse;

		public static bool GetKeyDown(KeyCode key) => key == s_key && Time.frameCount == s_keyDownFrame;
		public static bool GetKeyUp(KeyCode key) => key == s_key && Time.frameCount == s_keyDownFrame + 1;
		public static bool GetMouseButton(int button) => button == 0 && s_mouseDown;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_mouseDown && Time.frameCount == s_mouseChangedFrame;
		public static bool GetMouseButtonUp(int button) => button == 0 && !s_mouseDown && Time.frameCount == s_mouseChangedFrame;

		/// <summary>Host: mouse position and left button; a press or release shows as Down/Up during the next frame.</summary>
		public static void SetMouse(Vector3 position, bool leftButton)
		{
			s_mouse = position;
			if (leftButton != s_mouseDown) { s_mouseDown = leftButton; s_mouseChangedFrame = Time.frameCount + 1; }
		}

		/// <summary>Host: a key press: Down during the next frame, Up during the one after.</summary>
		public static void PressKey(KeyCode key)
		{
			s_key = key;
			s_keyDownFrame = Time.frameCount + 1;
		}

		internal static void Reset()
		{
			s_touches = new Touch[0];
			s_mouse = Vector3.zero;
			s_mouseDown = false;
			s_mouseChangedFrame = -1;
			s_key = KeyCode.None;
			s_keyDownFrame = -1;
		}
	}
}
