/*
 * Shows a princess's full-body image from an asset bundle inside its own UIPanel, and lets callers
 * tween it and react to touches. Loading is deferred. Create, UpdateFull and RequestFullResolution
 * only set _loadName, and Update starts the Load coroutine once the object is active in the
 * hierarchy. Load waits for the bundle and discards it if the wanted asset changed in the
 * meantime. Otherwise it swaps in the texture, unloads the previous bundle, and fires LoadedAction
 * only on the first load since IsLoaded was last cleared. Touch handling works only after
 * SetDraggable(true).
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 姫の立ち絵。読み込み後に通知し、色・位置・大きさをトゥイーンできる。ドラッグやタッチに反応させられる
/// </summary>
public class PrincessFullController : MonoBehaviour
{
	private const string PREFAB_NAME = "PrincessFull";
	// ドラッグとみなす移動量
	private const float DRAG_LENGTH = 10f;
	// 詳細画面で顔に寄るときの位置(x, y)と拡大率(z, w)
	private static readonly Vector4 ZOOM_DATA = new Vector4(0f, -300f, 1.5f, 1.5f);

	private UIPanel _panel;
	private UITexture _image;
	private string _assetName;
	private string _loadName;
	private bool _isHighRes;

	private bool _draggable;
	private bool _isPress;
	private bool _isDrag;
	private Vector3 _pressPos;
	private Vector3 _dragPos;
	private Action _angryAction;
	private Action _releaseAction;

	public HimeWork Work { get; private set; }
	public bool IsLoaded { get; private set; }
	/// <summary>立ち絵を読み込んだとき</summary>
	public Action LoadedAction { get; set; }
	/// <summary>
	/// Exposes the constant to callers; nothing in this class applies it.
	/// </summary>
	public Vector4 ZoomData { get { return ZOOM_DATA; } }

	public Color color
	{
		get { return _image.color; }
		set { _image.color = value; }
	}

	public Vector3 localPosition
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public Vector3 localScale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	/// <summary>画像そのものの位置 (全体の位置とは別に寄せる)</summary>
	public Vector3 fixedPosition
	{
		get { return _image.transform.localPosition; }
		set { _image.transform.localPosition = value; }
	}

	public Vector3 fixedScale
	{
		get { return _image.transform.localScale; }
		set { _image.transform.localScale = value; }
	}

	/// <summary>スクロールパネルに切り取られないようにする</summary>
	public bool IsAntiScrollCut
	{
		set { _panel.clipping = value ? UIDrawCall.Clipping.None : UIDrawCall.Clipping.SoftClip; }
	}

	void Awake()
	{
		_panel = GetComponent<UIPanel>();
		// Requires a child named "Image" with a UITexture; without one, Awake throws.
		_image = transform.Find("Image").GetComponent<UITexture>();
	}

	/// <summary>
	/// 立ち絵のプレハブをparentの下に作り読み込みを始める。immediateHighResなら最初から高解像度
	/// </summary>
	public static PrincessFullController Create(HimeWork work, GameObject parent, Action onLoaded, bool immediateHighRes = false)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(HomeSceneDefine.COMMON_PREFAB_DIRECTORY + PREFAB_NAME));
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		// Copying the parent's layer makes cameras that cull by layer treat the image like its
		// parent.
		obj.layer = parent.layer;
		PrincessFullController full = obj.GetComponent<PrincessFullController>();
		full.LoadedAction = onLoaded;
		// Must be set before UpdateFull, which picks the asset name from it.
		full._isHighRes = immediateHighRes;
		full.UpdateFull(work);
		return full;
	}

	/// <summary>
	/// 別の姫の立ち絵に替える
	/// </summary>
	public void UpdateFull(HimeWork work)
	{
		Work = work;
		IsLoaded = false;
		// Only records the wanted name for Update to load. The current texture stays visible until
		// Load replaces it. Clearing IsLoaded lets LoadedAction fire again for the new princess.
		_loadName = GetAssetName(_isHighRes);
	}

	/// <summary>
	/// 高解像度の立ち絵に差し替える
	/// </summary>
	public void RequestFullResolution()
	{
		_isHighRes = true;
		// If the high-resolution bundle is already shown, nothing is queued. A low-resolution load
		// still in flight is discarded by the check in Load, because the wanted name has changed.
		if (_assetName != GetAssetName(true))
		{
			_loadName = GetAssetName(true);
		}
	}

	public void SetDepth(int renderQueue, int depth)
	{
		// StartAt mode makes the panel draw from the given render queue, so callers can order it
		// against other panels.
		_panel.renderQueue = UIPanel.RenderQueue.StartAt;
		_panel.startingRenderQueue = renderQueue;
		_image.depth = depth;
	}

	/// <summary>
	/// 立ち絵を外してアセットバンドルを解放する
	/// </summary>
	public void UnLoadFullImage()
	{
		if (!string.IsNullOrEmpty(_assetName))
		{
			ResourceManager.UnLoadAssetBundle(_assetName);
			_assetName = null;
		}
		_image.mainTexture = null;
		IsLoaded = false;
	}

	private string GetAssetName(bool highRes)
	{
		if (Work == null)
		{
			return null;
		}
		// For example, HimeId 12 with highRes gives FILE_PRINCESS_FULL_SIZE + "12". A null Work
		// gives null, which Update never loads.
		return (highRes ? ResourceManager.FILE_PRINCESS_FULL_SIZE : ResourceManager.FILE_PRINCESS_FULL) + Work.HimeId;
	}

	private IEnumerator Load(string assetName)
	{
		bool loading = true;
		// The success flag is not checked. A missing bundle is handled by the null check below,
		// which leaves the current texture in place while IsLoaded is still set.
		ResourceManager.LoadAssetBundle(assetName, this, (success) => { loading = false; });
		while (loading)
		{
			yield return null;
		}
		// A stale result leaves IsLoaded and LoadedAction untouched; the newer request's load
		// handles them.
		if (assetName != GetAssetName(_isHighRes))
		{
			// 読み込み中に差し替えを頼まれた
			ResourceManager.UnLoadAssetBundle(assetName);
			yield break;
		}
		AssetBundle bundle = ResourceManager.GetAssetBundle(assetName);
		if (bundle != null)
		{
			string prevName = _assetName;
			_image.mainTexture = bundle.mainAsset as Texture2D;
			// MakePixelPerfect resizes the widget to the new texture's pixel size.
			_image.MakePixelPerfect();
			_assetName = assetName;
			// The previous bundle is released only after the new texture is in place, and not at
			// all when the same name was loaded again.
			if (!string.IsNullOrEmpty(prevName) && prevName != assetName)
			{
				ResourceManager.UnLoadAssetBundle(prevName);
			}
		}
		// Only the first completed load since IsLoaded was cleared fires LoadedAction. A later
		// swap to high resolution does not fire it again.
		bool first = !IsLoaded;
		IsLoaded = true;
		if (first && LoadedAction != null)
		{
			LoadedAction();
		}
	}

	#region タッチ
	public void SetDraggable(bool draggable)
	{
		_draggable = draggable;
	}

	/// <summary>タッチした (ドラッグせずに離した) とき</summary>
	public void SetAngryAction(Action action)
	{
		_angryAction = action;
	}

	/// <summary>ドラッグして離したとき</summary>
	public void SetReleaseAction(Action action)
	{
		_releaseAction = action;
	}

	/// <summary>ドラッグ中か</summary>
	public bool GetAnimEnable()
	{
		return _isDrag;
	}

	/// <summary>押した位置からのドラッグ量</summary>
	public Vector3 GetDragPos()
	{
		return _dragPos;
	}

	void Update()
	{
		// A coroutine cannot start on an inactive object, so the request waits until the object is
		// active in the hierarchy.
		if (_loadName != null && gameObject.activeInHierarchy)
		{
			StartCoroutine(Load(_loadName));
			// Cleared right after starting, so each request starts exactly one Load.
			_loadName = null;
		}
		if (_isPress)
		{
			_dragPos = Input.mousePosition - _pressPos;
			// The drag flag latches. Once the pointer is 10 units or more from the press point, it
			// stays true until release, even if the pointer moves back.
			_isDrag = _isDrag || _dragPos.magnitude >= DRAG_LENGTH;
		}
	}

	void OnPress(bool isPress)
	{
		if (!_draggable)
		{
			return;
		}
		_isPress = isPress;
		if (isPress)
		{
			_pressPos = Input.mousePosition;
			return;
		}
		// The action is chosen before the flags reset, so inside the callback GetAnimEnable is
		// false and GetDragPos is zero.
		Action action = _isDrag ? _releaseAction : _angryAction;
		_isDrag = false;
		_dragPos = Vector3.zero;
		if (action != null)
		{
			action();
		}
	}
	#endregion
}
