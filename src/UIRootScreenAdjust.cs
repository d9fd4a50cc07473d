/*
 * Works out a virtual screen that is always 640 wide and whose height follows the device aspect
 * ratio, then writes that height into the sibling UIRoot's manualHeight at Start. The results are
 * cached in static fields, and each static property fills the cache on first access if Start has
 * not run. The values are only recomputed when CalcHeight is called again. The conversion helpers
 * map points between device pixels and this virtual space.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Extend/Root Screen Adjust")]
[RequireComponent(typeof(UIRoot))]
public class UIRootScreenAdjust : MonoBehaviour
{
	//基準のサイズを定数に登録
	public const float BASE_SCREEN_WIDTH = 640;
	public const float BASE_SCREEN_HEIGHT = 960;

	//キャッシュ用変数
	private static Vector2 _screenSize;
	private static Vector2 _screenHalfSize;
	private static float _sideScale;
	private static bool _init = false;

	private UIRoot _root;

	private static int _manualHeight = 0;

	public static Vector2 ScreenSize
	{
		get
		{
			if (_init == false)
			{
				_manualHeight = CalcHeight();
				_init = true;
			}

			return _screenSize;
		}
	}

	public static Vector2 ScreenHalfSize
	{
		get
		{
			if (_init == false)
			{
				_manualHeight = CalcHeight();
				_init = true;
			}

			return _screenHalfSize;
		}
	}

	public static int ManualHeight
	{
		get
		{
			if (_init == false)
			{
				_manualHeight = CalcHeight();
				_init = true;
			}

			return _manualHeight;
		}
	}

	//デバイスサイズから、広く中央に配置させた場合の基準のサイズに変更する
	public static Vector2 ConvertScreenToBase(Vector2 v2)
	{
		// Needs the cache filled first, because the x term reads _sideScale before ManualHeight is
		// evaluated.
		return new Vector2( v2.x / Screen.width * BASE_SCREEN_WIDTH / _sideScale, v2.y / Screen.height * ManualHeight );
	}

	//基準のサイズから、デバイスサイズに変更する
	public static Vector2 ConvertBaseToScreen(Vector2 v2)
	{
		return new Vector2( v2.x * Screen.width / BASE_SCREEN_WIDTH * _sideScale, v2.y * Screen.height / ManualHeight );
	}

	void Awake()
	{
		_root = GetComponent<UIRoot>();
		if (_root == null)
		{
			Debug.LogError("ScreenAdjust : not found UIRoot.");
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	void Start()
	{
		_manualHeight = CalcHeight();

		_root.manualHeight = _manualHeight;
		_init = true;
	}

	void Update()
	{
	}

	/// <summary>
	/// アスペクト比から適切なmanualHeightを計算
	/// </summary>
	/// <returns>manualHeight</returns>
	public static int CalcHeight()
	{
		//比較アスペクト比
		float viewBaseAspect = BASE_SCREEN_WIDTH / BASE_SCREEN_HEIGHT;

		//デバイスのアスペクト比
		float deviceAspect = (float)Screen.width / (float)Screen.height;

		//調整用ローカルスケールを求める
		if (viewBaseAspect > deviceAspect)
		{
			// This branch is for devices narrower than 2:3, and it scales by width. For example,
			// 1080x2340 gives 640/1080 ≈ 0.593 and a height of 2340·0.593 + 0.5 ≈ 1387.
			float adjustSize = BASE_SCREEN_WIDTH / Screen.width;

			// Adding 0.5 before the int cast in the return makes the height round to the nearest
			// whole number.
			_screenSize = new Vector2(BASE_SCREEN_WIDTH, Screen.height * adjustSize + 0.5f);
			_screenHalfSize = _screenSize / 2.0f;
		}
		else
		{
			// Covers devices at 2:3 or wider, scaling by height; e.g. 1536x2048 gives 960/2048 =
			// 0.46875 and a height of 960.5, which becomes 960.
			float adjustSize = BASE_SCREEN_HEIGHT / Screen.height;

			_screenSize = new Vector2(BASE_SCREEN_WIDTH, Screen.height * adjustSize + 0.5f);
			_screenHalfSize = _screenSize / 2.0f;
		}
		
		// This is the share of the device width that the 640-wide base covers. For 1536x2048 it is
		// 2048·(640/960.5)/1536 ≈ 0.888, and in the narrow branch it is about 1.
		_sideScale = Screen.height * (_screenSize.x / _screenSize.y) / Screen.width;

		return (int)_screenSize.y;
	}
}
