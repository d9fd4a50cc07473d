/*
 * Persistent singleton that owns a shared top-level UI root and drives the screen-wide overlays on
 * it: an alpha fade, a loading/connecting indicator, a tips window, a download marker and a
 * progress bar. The static methods go through Instance, which creates the manager on first use.
 * Awake instantiates the TopUIRoot prefab, keeps it across scene loads and caches the child
 * objects that the other methods toggle. Fades are timed in Update and finish by sending the end
 * method name stored when they started. Loading, connecting and shop-connecting each set their own
 * flag, and the overlay stays up until all three are cleared.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ScreenManager : MonoBehaviour
{

	#region Fields

	/// <summary>
	/// インスタンス化したかどうかのフラグ
	/// </summary>
	protected bool _awake = false;

	/// <summary>
	/// UIパネルゲームオブジェクト
	/// </summary>
	private GameObject _uiPanelObject;

	/// <summary>
	/// フェード用ゲームオブジェクト
	/// </summary>
	public UnityEngine.GameObject _fadeObject;

	/// <summary>
	/// フェード用テクスチャ
	/// </summary>
	private UITexture _fadeTexture;

	/// <summary>
	/// フェード用テクスチャのカラー
	/// 初期色は黒
	/// </summary>
	public Color _fadeColor = Color.black;

	/// <summary>
	/// フェード用boxコライダー
	/// </summary>
	private BoxCollider _fadeCollider;

	/// <summary>
	/// UIダメ用boxコライダー
	/// </summary>
	private BoxCollider _uiDammyCollider;

	/// <summary>
	/// フェードタイム基準値
	/// </summary>
	public float _baseFadeTime = 0.5f;

	/// <summary>
	/// フェード開始値
	/// </summary>
	private float _startFade;

	/// <summary>
	/// フェード終了値
	/// </summary>
	private float _endFade;

	/// <summary>
	/// フェード開始時間
	/// </summary>
	private float _startFadeTime;

	/// <summary>
	/// フェード終了時の関数
	/// </summary>
	private string _fadeEndFunction;

	/// <summary>
	/// スクリーンカメラ
	/// </summary>
	private Camera _screenCamera;

	/// <summary>
	/// フェード中かどうか判定する
	/// </summary>
	protected bool _fadePlay = false;

	/// <summary>
	/// Tipsウィンドウ
	/// </summary>
	private TipsWindow _tipsWindow;

	/// <summary>
	/// ダウンロード中のスプライト
	/// </summary>
	private GameObject _downloadSprite;

	/// <summary>
	/// プログレスゲージのオブジェクト
	/// </summary>
	private GameObject _progressObject;

	/// <summary>
	/// プログレスバーのクラス
	/// </summary>
	private CommonBarControll _progressBar;

	/// <summary>
	/// デバッグ用のオブジェクト
	/// </summary>
	public GameObject _debugObject;

	/// <summary>
	/// UIRootのトランスフォーム
	/// </summary>
	private UIRoot _root;

	/// <summary>
	/// ローディングのオブジェクト
	/// </summary>
	private GameObject _loadingObject;

	/// <summary>
	/// ローディング用のコライダー
	/// </summary>
	private Collider _loadingHitArea;

	/// <summary>
	/// ローディング中かどうか
	/// </summary>
	private bool _isLoading;

	/// <summary>
	/// コネクティング中かどうか
	/// </summary>
	private bool _isConnecting;

	/// <summary>
	/// コネクティング中かどうか
	/// </summary>
	private bool _isShopConnecting;

	/// <summary>
	/// プロセスディスプレイ
	/// </summary>
	public ProcessDisplay processDisplay;

	/// <summary>
	/// 次へ進めるかどうか
	/// </summary>
	private bool _tipsNextEnable = false;

	/// <summary>
	/// 次へ進めるかどうか
	/// </summary>
	public static bool TipsNextEnable
	{
		// Reads the per-instance flag through Instance, so the first read also creates the
		// manager.
		get
		{
			return Instance._tipsNextEnable;
		}
		set
		{
			// Besides storing the flag, the setter recolours the open tips window's button so it
			// shows whether the player may advance.
			Instance._tipsNextEnable = value;
			if(Instance._tipsWindow != null)
			{
				Instance._tipsWindow.SetButtonColor(value);
			}
		}
	}

	/// <summary>
	/// Tipsが終了したかどうか
	/// </summary>
	public static bool TipsEnd
	{
		get;
		set;
	}

	/// <summary>
	/// Chosen by ShowLoading and passed to processDisplay in ShowProcessing; HideProcessing puts it
	/// back to Load_Common after every hide.
	/// </summary>
	private LoadingType loadingType = LoadingType.Load_Common;
	#endregion

	#region Instance

	/// <summary>
	/// インスタンス
	/// </summary>
	protected static ScreenManager _instance = null;

	/// <summary>
	/// インスタンスを取得する
	/// </summary>
	public static ScreenManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// Lazy creation for code that calls before any ScreenManager exists in the scene.
				GameObject obj = new GameObject("ScreenManager");
				_instance = obj.AddComponent<ScreenManager>();
				// If Unity already ran Awake inside AddComponent, the _awake flag turns this
				// explicit call into an immediate return.
				_instance.Awake();
			}
			return _instance;
		}
	}

	#endregion

	#region Method(Static)

	/// <summary>
	/// フェード中かどうか返す
	/// </summary>
	/// <returns><c>true</c>, if fade was ised, <c>false</c> otherwise.</returns>
	public static bool IsFade()
	{
		return Instance._fadePlay;
	}

	/// <summary>
	/// UIRootのActiveの高さを返す
	/// </summary>
	/// <returns>The active height.</returns>
	public static int GetActiveHeight()
	{
		return Instance._root.activeHeight;
	}

	/// <summary>
	/// UIRootのActiveの幅を返す
	/// </summary>
	/// <returns>The active width.</returns>
	public static int GetActiveWidth()
	{
		// The width is derived from the root's active height and the screen aspect, truncated,
		// plus one; for example, height 640 on a 1136x640 screen gives aspect 1.775, 640*1.775 =
		// 1136, and the method returns 1137.
		float aspect = ((float)Screen.width / (float)Screen.height);
		return (int)(Instance._root.activeHeight * aspect) + 1;
	}

	/// <summary>
	/// UIRootのトランスフォームを返す
	/// </summary>
	/// <returns>The root object.</returns>
	public static UIRoot GetRootObject()
	{
		return Instance._root;
	}

	/// <summary>
	/// UIダメコライダーの判定を設定する
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public static void SetUIDammyHitArea(bool enable)
	{
		// Default depth for the blocking collider when the caller gives none.
		SetUIDammyHitArea(enable, -500f);
	}

	/// <summary>
	/// UIダメコライダーの判定を設定する
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public static void SetUIDammyHitArea(bool enable, float zPos)
	{
		Instance._uiDammyCollider.enabled = enable;

		// The collider is only moved when enabling; disabling leaves its last position.
		if(enable)
		{
			Instance._uiDammyCollider.transform.localPosition = new Vector3(0f, 0f, zPos);
		}
	}

	/// <summary>
	/// FadeIn演出を開始する
	/// </summary>
	public static void FadeInStart()
	{
		DebugLog("FadeIn Start");
		// The fade collider is enabled for the whole fade and turned off again by FadeInEnd or
		// FadeOutEnd.
		Instance._fadeCollider.enabled = true;
		Instance._fadeEndFunction = "FadeInEnd";
		// Alpha runs from 1 to 0, clearing the screen; FadeInEnd then deactivates the fade object.
		Instance.StartFade(1f, 0f, Instance._baseFadeTime);
	}

	/// <summary>
	/// FadeOut演出を開始する
	/// </summary>
	public static void FadeOutStart()
	{
		DebugLog("FadeOut Start");
		
		// The fade object must be active before its alpha starts rising, because FadeInEnd leaves
		// it inactive.
		Instance._fadeObject.SetActive(true);
		
		Instance._fadeCollider.enabled = true;
		Instance._fadeEndFunction = "FadeOutEnd";
		// Alpha runs from 0 to 1; FadeOutEnd leaves the object visible, so the screen stays
		// covered until the next FadeInStart.
		Instance.StartFade(0f, 1f, Instance._baseFadeTime);
	}


	/// <summary>
	/// ローディング演出を開始する
	/// </summary>
	public static void ShowLoading()
	{
		ShowLoading(LoadingType.Load_Common);
	}
	
	public static void ShowLoading(LoadingType pLoadingType)
	{
		// The type must be stored before ShowProcessing, which reads it.
		Instance.loadingType = pLoadingType;
		DebugLog("Show loading");
		Instance._isLoading = true;
		Instance.ShowProcessing();
	}

	/// <summary>
	/// ローディング演出を終了する
	/// </summary>
	public static void HideLoading()
	{	
		// HideProcessing passes None itself when it hides the overlay and then resets this field
		// to Load_Common anyway.
		Instance.loadingType = LoadingType.None;
		DebugLog("Hide loading");
		Instance._isLoading = false;
		Instance.HideProcessing();
	}

	/// <summary>
	/// ロード演出を開始する
	/// </summary>
	public static void ShowConnecting()
	{
		Instance._isConnecting = true;
		DebugLog("Show Connecting");
		Instance.ShowProcessing();
	}

	/// <summary>
	/// ロード演出を終了する
	/// </summary>
	public static void HideConnecting()
	{
		Instance._isConnecting = false;
		DebugLog("Hide Connecting");
		Instance.HideProcessing();
	}

	/// <summary>
	/// ロード演出を開始する
	/// </summary>
	public static void ShowShopConnecting()
	{
		Instance._isShopConnecting = true;
		DebugLog("Show Shop Connecting");
		Instance.ShowProcessing();
	}
	
	/// <summary>
	/// ロード演出を終了する
	/// </summary>
	public static void HideShopConnecting()
	{
		Instance._isShopConnecting = false;
		DebugLog("Hide Shop Connecting");
		Instance.HideProcessing();
	}

	public IEnumerator LoadTipsHimeImage()
	{
		// Coroutine; callers must start it to wait until processDisplay has finished showing the
		// image.
		yield return StartCoroutine(processDisplay.ShowTipsHime (true));
	}

	/// <summary>
	/// ローディング演出を表示する
	/// </summary>
	private void ShowProcessing()
	{

		Instance.SetScreenCameraEnabled(true);
		// The second argument is true while either connection flag is set.
		processDisplay.UpdateByLoadingType(loadingType, _isConnecting || _isShopConnecting);
		Instance._loadingObject.SetActive(true);
		Instance._loadingHitArea.enabled = true;
	}

	/// <summary>
	/// ローディング演出を非表示にする
	/// </summary>
	private void HideProcessing()
	{
		// The overlay is hidden only after the last of the three requests has ended; for example,
		// ShowLoading then ShowConnecting then HideLoading keeps it up until HideConnecting.
		if(!_isLoading && !_isConnecting && !_isShopConnecting)
		{

			processDisplay.UpdateByLoadingType(LoadingType.None, true);
			Instance._loadingObject.SetActive(false);
			Instance._loadingHitArea.enabled = false;
			Instance.SetScreenCameraEnabled(false);
		}
		Instance.loadingType = LoadingType.Load_Common;
	}

	/// <summary>
	/// Tipsを非表示
	/// </summary>
	public static void HideTips()
	{
		Instance._HideTips();
	}

	/// <summary>
	/// Tipsを表示
	/// </summary>
	/// <param name="type">Type.</param>
	public static bool ShowTips(GameDefine.TipsType type, System.Action endAction, bool autoSkip = false, bool foeceCenter = false, bool autoReposition = true)
	{
		return Instance._ShowTips(type, endAction, autoSkip, foeceCenter, autoReposition);
	}

	public void HideTipsHime()
	{
		// Started without waiting, so the hide runs on after this method returns.
		StartCoroutine (Instance.processDisplay.ShowTipsHime (false));
	}

	/// <summary>
	/// tips表示終了まで待つ
	/// </summary>
	public static IEnumerator TipsProgress()
	{
		// Polled once per frame; it ends only when TipsEnd is set and GetTipsWaitTime reports the
		// minimum display time has passed.
		while(!TipsEnd || ScreenManager.GetTipsWaitTime() > 0f)
		{
			yield return 0;
		}
		Debug.LogWarning("====== Tips End =====");
	}
	#endregion



	#region Method

	/// <summary>
	/// Tipsの表示処理
	/// </summary>
	/// <returns><c>true</c>, if tips was shown, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	private bool _ShowTips(GameDefine.TipsType type, System.Action endAction, bool autoSkip, bool forceCenter = false, bool autoRepositionText = true)
	{
		//既に表示されていたら非表示に
		if(_tipsWindow != null)
		{
			// A running tween is killed before the window is destroyed, so it does not keep
			// targeting the destroyed transform.
			if(HOTween.IsTweening(_tipsWindow.transform))
			{
				HOTween.Kill(_tipsWindow.transform);
			}
			_tipsWindow.gameObject.SetActive(false);
			GameObject.Destroy(_tipsWindow.gameObject);
		}

		// With autoSkip the player can advance at once; otherwise the close button does nothing
		// until TipsNextEnable is set elsewhere.
		TipsNextEnable = autoSkip;

		//Tipsの情報取得
		TipsOneInfo info = DataManager.GetTips(type);

		// With no tip data for the type, the state is set to "finished and skippable" so waiters
		// in TipsProgress are released by TipsEnd.
		if(info == null)
		{
			TipsNextEnable = true;
			TipsEnd = true;
			return false;
		}

		//Tips開始時間セット
		TipsEnd = false;
		// Read by GetTipsWaitTime to enforce the minimum display time.
		Instance._tipsStartTime = Time.time;

		//tips表示
		_tipsWindow = CommonWindowBase.Create<TipsWindow>(GameUtility.GetTopUIRootObject());
		_tipsWindow.gameObject.layer = 15;
		_tipsWindow.TitleText = info.title;
		_tipsWindow.MainText = info.text;
		_tipsWindow.forceCenter = forceCenter;
		_tipsWindow.autoRepositionText = autoRepositionText;

		// Manual mode: a close button whose callback checks TipsNextEnable each time it fires.
		if(!TipsNextEnable)
		{
			_tipsWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN
			                         , (ConfirmWindow cw)=>
			{
				// Presses made before advancing is allowed are ignored; after that, a press ends
				// the tip, disables the button collider, closes the window, runs endAction and
				// hides the image.
				if(TipsNextEnable)
				{
					TipsEnd = true;
					if(_tipsWindow != null)
					{
						_tipsWindow.SetButtonColor(true);
						_tipsWindow.SetButtonColliderEnable(false);
						_tipsWindow.Close();
					}
					if(endAction != null)
					{
						endAction();
					}
					HideTipsHime();
				}
			}
			                         , 0f);
		}
		else
		{
			// Auto-skip mode: endAction is handed to the window itself, and TipsEnd is set
			// immediately.
			_tipsWindow.endAction = () =>
			{
				if(endAction != null)
				{
					endAction();
				}
			};
			TipsEnd = true;
		}
		_tipsWindow.Open();

		return true;
	}

	/// <summary>
	/// Tipsを非表示にする
	/// </summary>
	private void _HideTips()
	{
		TipsEnd = true;
		_startFadeTime = -1f;
		if(_tipsWindow != null)
		{
			_tipsWindow.Close();
		}
	}

	/// <summary>
	/// tipsの最低表示時間
	/// </summary>
	/// <returns>The tips wait time.</returns>
	public static float GetTipsWaitTime()
	{
		// The start time is negative until a tip has been shown; that case reports no wait.
		if(Instance._tipsStartTime < 0f)
		{
			return 0f;
		}

		// Remaining time is the minimum minus the time since the tip opened, floored at zero; for
		// example, a 3-second minimum with 1.2 seconds elapsed returns 1.8.
		float waitTime = GameDefine.TIPS_DISPLAY_MIN_TIME - (Time.time - Instance._tipsStartTime);

		return (waitTime < 0)? 0f : waitTime;
	}

	/// <summary>
	/// tipsの開始時間
	/// </summary>
	private float _tipsStartTime = -1f;

	/// <summary>
	/// ダウンロードマークを表示する
	/// </summary>
	public static void ShowDownloading()
	{
		Instance._downloadSprite.SetActive(true);

		// Slides the marker in from its hidden x of 520 (set in Awake) to 320 over 0.2 seconds.
		HOTween.To(Instance._downloadSprite.transform,
		           0.2f,
		           new TweenParms()
		           .Prop("localPosition", new Vector3(320f, -15f, 0f))
		           .Ease(EaseType.EaseInOutCirc)
		           .OnComplete(() =>
		{
			Instance._downloadSprite.SetActive(true);
		})
		           );
	}

	/// <summary>
	/// ダウンロードマークを非表示にする
	/// </summary>
	public static void HideDownloading()
	{
		Instance._downloadSprite.SetActive(true);

		// Kept active during the slide back to x 520, then deactivated when the tween completes.
		HOTween.To(Instance._downloadSprite.transform,
		           0.2f,
		           new TweenParms()
		           .Prop("localPosition", new Vector3(520f, -15f, 0f))
		           .Ease(EaseType.EaseInOutCirc)
		           .OnComplete(() =>
		{
			Instance._downloadSprite.SetActive(false);
		})
		           );
	}

	/// <summary>
	/// ProgressBarを表示する
	/// </summary>
	public static void ShowProgress()
	{
		// Resets the bar to 0 without smoothing, so it does not animate down from the last value
		// shown.
		Instance._progressBar.SetTarget(0, false);
		Instance._progressObject.SetActive(true);
	}

	/// <summary>
	/// ProgressBarを更新する
	/// </summary>
	/// <param name="progress">0～100のパーセント</param>
	public static void UpdateProgress(float progress, bool isSmooth)
	{
		// The null check lets updates arrive before Awake has cached the bar.
		if(Instance._progressBar != null)
		{
			Instance._progressBar.SetTarget(progress, isSmooth);
		}
	}

	/// <summary>
	/// ProgressBarを非表示にする
	/// </summary>
	public static void HideProgress()
	{
		Instance._progressObject.SetActive(false);
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake()
	{
		// Guards against the second Awake when the Instance getter calls it explicitly.
		if (_awake)
		{
			return;
		}
		_awake = true;

		// A second ScreenManager destroys its own GameObject, leaving the first as the only
		// instance.
		if (_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}

		_instance = this;

		// Both the manager and the UI root survive scene changes; the cached child references stay
		// valid across scenes.
		DontDestroyOnLoad(this.gameObject);

		//全体で使うオブジェクトをInstantiate
		GameObject obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/TopUIRoot"));

		// The child lookups below depend on the prefab's hierarchy paths; a renamed child makes
		// Find return null and throws here.
		_root = obj.GetComponent<UIRoot>();

		DontDestroyOnLoad(obj);

		//UIパネル
		_uiPanelObject = obj.transform.Find("Camera/Panel/Anchor-Center").gameObject;

		//フェードオブジェクト
		_fadeObject = _uiPanelObject.transform.Find("FadeObject").gameObject;
		_fadeTexture = _fadeObject.GetComponent<UITexture>();
		_fadeCollider = _fadeObject.GetComponent<BoxCollider>();

		//UIダメ
		_uiDammyCollider = _uiPanelObject.transform.Find("HitArea").GetComponent<BoxCollider>();

		//ローディング
		_loadingObject = _uiPanelObject.transform.Find("Loading").gameObject;
		// Starts disabled; only ShowProcessing and HideProcessing toggle it.
		_loadingHitArea = _uiPanelObject.transform.Find("LoadingHitArea").collider;
		_loadingHitArea.enabled = false;

		//デバッグオブジェクト
		_debugObject = _uiPanelObject.transform.Find("DebugObject").gameObject;
		DebugManager.Instance.ParentDirectoryObject = _debugObject;

		//ダウンロード中の共通処理
		_downloadSprite = obj.transform.Find("Camera/Panel/Anchor-Top/DownloadSprite").gameObject;
		// Parks the marker at the hidden position that HideDownloading tweens back to.
		_downloadSprite.transform.localPosition = new Vector3(520f, -15f, 0f);
		_downloadSprite.SetActive(false);

		// The progress bar sits under the Loading object, so it is only visible while the loading
		// overlay is active.
		_progressObject = obj.transform.Find("Camera/Panel/Anchor-Center/Loading/Offset/Progress").gameObject;
		_progressBar = _progressObject.transform.Find("Bar").GetComponent<CommonBarControll>();
		_progressBar.SetTarget(0f, false);
		_progressObject.SetActive(false);

		_screenCamera = obj.transform.Find("Camera").GetComponent<Camera>();
		SetScreenCameraEnabled(false);

		processDisplay = obj.transform.Find("Camera/Panel").GetComponent<ProcessDisplay>();
	}

	/// <summary>
	/// 開始時の初期化処理
	/// </summary>
	private void Start()
	{

	}

	/// <summary>
	/// リセット
	/// </summary>
	private void Reset()
	{

	}

	/// <summary>
	/// Fadeをスタートする
	/// </summary>
	/// <param name="startFade">Start fade.</param>
	/// <param name="endFade">End fade.</param>
	/// <param name="time">Time.</param>
	private void StartFade(float startFade, float endFade, float time)
	{
		// Update only advances the fade while this flag is set; the end handlers clear it.
		_fadePlay = true;
		_startFade = startFade;
		_endFade = endFade;
		// Update measures elapsed time from this and uses _baseFadeTime as the duration.
		_startFadeTime = Time.time;
		SetScreenCameraEnabled(true);
	}

	/// <summary>
	/// 毎フレーム実行の更新
	/// </summary>
	private void Update()
	{
		// Alpha is Lerp(start, end, elapsed / _baseFadeTime); for example, 0.25 s into a 0.5 s
		// fade-in gives Lerp(1, 0, 0.5) = 0.5.
		if (_fadePlay)
		{
			//フェード中
			if ((Time.time - _startFadeTime) > _baseFadeTime)
			{
				//フェード終了
				float fadevalue = Mathf.Lerp(_startFade, _endFade, (float)(Time.time - _startFadeTime) / _baseFadeTime);
				
				// Once the duration has passed, Lerp clamps t to 1, so alpha lands exactly on the
				// end value before SendMessage calls the stored end method on this GameObject.
				_fadeTexture.color = new Color(_fadeColor.r, _fadeColor.g, _fadeColor.b,
				                                 fadevalue);
				
				//フェード処理
				SendMessage(_fadeEndFunction);

			}
			else
			{
				float fadevalue = Mathf.Lerp(_startFade, _endFade, (float)(Time.time - _startFadeTime) / _baseFadeTime);
				
				_fadeTexture.color = new Color(_fadeColor.r, _fadeColor.g, _fadeColor.b,
				                                 fadevalue);
			}
		}
	}

	/// <summary>
	/// アプリケーションの終了時
	/// </summary>
	private void OnApplicationQuit()
	{
	}

	/// <summary>
	/// FadeOut演出の終了時の処理
	/// </summary>
	public void FadeOutEnd()
	{
		// The fade object stays active and opaque; only input blocking and the fade loop stop.
		_fadeCollider.enabled = false;
		_fadePlay = false;
	}
	
	/// <summary>
	/// FadeIn演出の終了時の処理
	/// </summary>
	public void FadeInEnd()
	{
		// Ends the fade-in by releasing input, stopping the fade loop and deactivating the fade
		// object.
		_fadeCollider.enabled = false;
		
		SetScreenCameraEnabled(false);
		
		_fadePlay = false;

		_fadeObject.SetActive(false);
	}

	#endregion

	#region Util

	/// <summary>
	/// ScreenCameraのEnable設定
	/// </summary>
	/// <param name="isEnable"></param>
	private void SetScreenCameraEnabled(bool isEnable)
	{
		_screenCamera.enabled = true;
	}

	#endregion

	#region Log Method

	/// <summary>
	/// DebugのLogを表示
	/// </summary>
	/// <param name="mesg">Mesg.</param>
	private static void DebugLog(string mesg)
	{
	}

	/// <summary>
	/// DebugのLogを表示
	/// </summary>
	/// <param name="mesg">Mesg.</param>
	private static void DebugLogError(string mesg)
	{
	}

	#endregion
}
