/*
 * Shows one princess's name, icon and two larger images loaded from asset bundles, with a status
 * label per image and a tap-to-focus animation between the two large images. Load unloads the
 * previous princess's bundles and starts one loader coroutine per image, and each loader records
 * its bundle name so UnloadAll can release it later. Tapping one large image slides it to the
 * origin and fades the other out, and tapping again reverses this; _isTween blocks overlapping
 * animations. Disabling the object, including through the back button, kills the animation,
 * restores the stored positions and unloads the bundles.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

public class AssetsCheckPrincessFullImageController : MonoBehaviour
{
	/// <summary>
	/// Bundle names from the latest Load, kept for UnloadAll. They are not cleared after unloading;
	/// UnloadAll copes with that by checking IsAssetBundleLoaded.
	/// </summary>
	private string					_iconName;
	private string					_image_LName;
	private string					_image_LLName;
	private bool					_isInitialize;
	private Texture2D				_loadingImage;
	/// <summary>
	/// Set when a focus animation starts and cleared only when its position tween completes, so
	/// taps during that time are ignored.
	/// </summary>
	private bool					_isTween;
	/// <summary>
	/// Layout positions captured in Initialize. They serve as the unfocused target and are restored
	/// on disable.
	/// </summary>
	private Vector3					_imageLPos;
	private Vector3					_imageLLPos;
	private Sequence				seq;

	[SerializeField]
	private UILabel					_himeName;

	[SerializeField]
	private GameObject				_image_LLGo;

	[SerializeField]
	private GameObject				_image_LGo;

	[SerializeField]
	private UITexture				_image_LL;

	[SerializeField]
	private UITexture				_image_L;

	[SerializeField]
	private UITexture				_icon;

	[SerializeField]
	private UILabel					_image_LLStatus;
	
	[SerializeField]
	private UILabel					_image_LStatus;
	
	[SerializeField]
	private UILabel					_iconStatus;
	
	[SerializeField]
	private UchihimeButtonBase		_backButton;
	
	[SerializeField]
	private AssetsCheckPrincessImageContainer _iconImageController;

	[SerializeField]
	private UchihimeButtonBase      _image_LButton;

	[SerializeField]
	private UchihimeButtonBase      _image_LLButton;


	/// <summary>
	/// Deactivating this object triggers OnDisable, which unloads the loaded bundles.
	/// </summary>
	private void OnBack()
	{
		_iconImageController.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	private void Awake()
	{
		if(_loadingImage == null)
		{
			_loadingImage = (Texture2D)Resources.Load("Shared/Image/IconBlank");
		}
	}

	private void Start()
	{
		Initialize();
	}

	/// <summary>
	/// Load the specified info.
	/// </summary>
	/// <param name="info">Info.</param>
	public void Load(UH.HimeInfo info)
	{
		// UnloadAll runs before the new names are stored, so it releases the previous princess's
		// bundles. The three loads then run independently and may finish in any order.
		_himeName.text = GetHimeName(info);
		UnloadAll ();
		StartCoroutine(LoadIcon(ResourceManager.FILE_PRINCESS_ICON + info.id));
		StartCoroutine(LoadImageL(ResourceManager.FILE_PRINCESS_FULL + info.id));
		StartCoroutine(LoadImageLL(ResourceManager.FILE_PRINCESS_FULL_SIZE + info.id));
	}

	private void Initialize()
	{
		// Captured before any focus tween can move the images, since both the toggle target and
		// OnDisable rely on these positions.
		_imageLPos  = _image_LGo.transform.localPosition;
		_imageLLPos = _image_LLGo.transform.localPosition;
		_backButton.clickAction = OnBack;
		_image_LButton.clickAction = FocusImageL;
		_image_LLButton.clickAction = FocusImageLL;
		_isInitialize = true;
	}
	
	private IEnumerator LoadIcon(string iconName)
	{
		PrintLogIconLabel ("Loading...", Color.white);
		// The result arrives through this callback, possibly after the coroutine has ended. The
		// coroutine itself only sets the label, issues the request and waits one frame.
		ResourceManager.LoadAssetBundle(iconName, this, success =>{
			// On this early return the status label keeps showing Loading..., and only the shared
			// log records the error.
			if(!MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsDownloaded(iconName)){
				AssetsCheckLogger.Log(iconName + " is not Exist in AssetBundle", AssetsCheckLogger.AssetsCheckLogType.Error);
				return;
			}

			if(success){
				AssetBundle assetBundle = ResourceManager.GetAssetBundle (iconName);
				if(assetBundle != null){
					Texture2D	iconTexture = assetBundle.mainAsset as Texture2D;
					
					if (iconTexture == null){
						PrintLogIconLabel ("IconTexture is null", Color.red);
						return;
					}
					iconTexture.wrapMode = TextureWrapMode.Clamp;
					
					_icon.mainTexture = iconTexture;
					PrintLogIconLabel (String.Empty, Color.white);
				}
				
			}
			else
			{
				PrintLogIconLabel (iconName + " is Load Failed", Color.red);
			}
		});
		
		// Stored whatever the outcome of the request, so UnloadAll also considers this name when
		// the load failed.
		_iconName = iconName;
		yield return null;
	}
	
	
	/// <summary>
	/// Same flow as LoadIcon, reporting through the L status label and filling the L texture.
	/// </summary>
	private IEnumerator LoadImageL(string imageLName)
	{
		PrintLogImageLLabel ("Loading...", Color.white);
		ResourceManager.LoadAssetBundle(imageLName, this, success =>{
			if(!MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsDownloaded(imageLName)){
				AssetsCheckLogger.Log(imageLName + " is not Exist in AssetBundle", AssetsCheckLogger.AssetsCheckLogType.Error);
				return;
			}
			
			if(success){
				AssetBundle assetBundle = ResourceManager.GetAssetBundle (imageLName);
				if(assetBundle != null){
					Texture2D	iconTexture = assetBundle.mainAsset as Texture2D;
					if (iconTexture == null){
						PrintLogImageLLabel ("IconTexture is null", Color.red);
						return;
					}
					iconTexture.wrapMode = TextureWrapMode.Clamp;
					
					_image_L.mainTexture = iconTexture;
					PrintLogImageLLabel (String.Empty, Color.white);
				}
			}
			else
			{
				PrintLogImageLLabel (imageLName + " is Load Failed", Color.red);
			}
		});
		_image_LName = imageLName;
		yield return null;
	}
	
	/// <summary>
	/// Same flow as LoadIcon, reporting through the LL status label and filling the LL texture.
	/// </summary>
	private IEnumerator LoadImageLL(string imageLLName)
	{
		PrintLogImageLLLabel ("Loading...", Color.white);
		ResourceManager.LoadAssetBundle(imageLLName, this, success =>{
			if(!MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsDownloaded(imageLLName)){
				AssetsCheckLogger.Log(imageLLName + " is not Exist in AssetBundle", AssetsCheckLogger.AssetsCheckLogType.Error);
				return;
			}
			
			if(success){
				AssetBundle assetBundle = ResourceManager.GetAssetBundle (imageLLName);
				if(assetBundle != null){
					Texture2D	iconTexture = assetBundle.mainAsset as Texture2D;
					if (iconTexture == null){
						PrintLogImageLLLabel ("IconTexture is null", Color.red);
						return;
					}
					iconTexture.wrapMode = TextureWrapMode.Clamp;
					
					_image_LL.mainTexture = iconTexture;
					PrintLogImageLLLabel (String.Empty, Color.white);
				}
			}
			else
			{
				PrintLogImageLLLabel (imageLLName + " is Load Failed", Color.red);
			}
		});
		_image_LLName = imageLLName;
		yield return null;
	}

	private void UnloadAll()
	{
		if(!String.IsNullOrEmpty (_iconName))
		{
			// Unloads only a bundle that the asset database knows and that is currently loaded, so
			// a repeated call, or a load that never finished, skips the unload.
			if(MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsAssetExist (_iconName) && ResourceManager.IsAssetBundleLoaded(_iconName)){
				ResourceManager.UnLoadAssetBundle(_iconName);
			}
		}
		
		if(!String.IsNullOrEmpty (_image_LName))
		{
			if(MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsAssetExist (_image_LName) && ResourceManager.IsAssetBundleLoaded(_image_LName)){
				ResourceManager.UnLoadAssetBundle(_image_LName);
			}
		}
		
		if(!String.IsNullOrEmpty (_image_LLName))
		{
			if(MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsAssetExist (_image_LLName) && ResourceManager.IsAssetBundleLoaded(_image_LLName))
			{
				ResourceManager.UnLoadAssetBundle(_image_LLName);
			}
		}
		
	}

	private void OnDisable()
	{
		// seq stays null until the first focus tap.
		if(seq != null){
			seq.Kill();
		}
		_image_LGo.transform.localPosition = _imageLPos;
		_image_LLGo.transform.localPosition = _imageLLPos;
		UnloadAll();
	}
	
	private void PrintLogIconLabel(string log , Color labelColor)
	{
		_iconStatus.text = log;
		_iconStatus.color = labelColor;
	}
	
	private void PrintLogImageLLabel(string log , Color labelColor)
	{
		_image_LStatus.text = log;
		_image_LStatus.color = labelColor;
	}
	
	private void PrintLogImageLLLabel(string log , Color labelColor)
	{
		_image_LLStatus.text = log;
		_image_LLStatus.color = labelColor;
	}

	/// <summary>
	/// プリンセス名を取得
	/// </summary>
	/// <returns>The informationmation.</returns>
	/// <param name="info">Info.</param>
	private string GetHimeName(UH.HimeInfo info)
	{
		var ret = "none";
		if (info != null && info.word != null)
		{
			// Takes the first word entry whose type is exactly NAME. If no entry matches, or info
			// or its list is null, the default none is returned.
			var word = info.word.Find(obj => { return string.Equals(obj.type, "NAME"); } );
			if (word != null)
				ret = word.mesg;
		}
		return ret;
	}

	private void FocusImageL()
	{
		if(!_isTween)
		{
			_isTween = true;
			
			// If the L image sits exactly at the origin it returns to its stored position;
			// otherwise it moves to the origin. Exact Equals works because the OnComplete handlers
			// snap position and alpha to their exact targets.
			Vector3 targetPos = _image_LGo.transform.localPosition.Equals(Vector3.zero) ? _imageLPos: Vector3.zero;
			// Example: on the first tap, with L at its layout position and LL opaque, L moves to
			// the origin, LL fades to 0 and its collider is disabled. A second tap moves L back,
			// fades LL to 1 and re-enables the collider.
			float targetAlpha = _image_LL.alpha.Equals(0.0f) ? 1.0f : 0.0f;
			
			// The LL collider flips together with its fade, so a hidden LL image cannot be tapped
			// and a shown one can.
			var image_LLCollider = _image_LLButton.GetComponent<BoxCollider>();
			var targetColliderEnable = !image_LLCollider.enabled;
			
			seq = new Sequence();
			
			// Both tweens start at time zero and run together. The 0.2 s move outlasts the 0.1 s
			// fade, so clearing _isTween in its completion admits the next tap only after both are
			// done.
			seq.Insert(0, HOTween.To( _image_LGo.transform, 0.2f, new TweenParms()
			                     .Prop("localPosition", new PlugVector3(targetPos, EaseType.EaseOutExpo))
			                     .OnComplete(delegate(){
				_image_LGo.transform.localPosition = targetPos;
				_isTween = false;
			})));
			
			seq.Insert(0, HOTween.To(_image_LL, 0.1f, new TweenParms()
			                    .Prop("alpha", targetAlpha)
			                    .OnComplete(() =>
			                                {
				_image_LL.alpha = targetAlpha;
				image_LLCollider.enabled = targetColliderEnable;
			})));
			
			seq.Play();
		}
	}
	
	/// <summary>
	/// Mirror of FocusImageL with the roles swapped: LL moves, while L fades and has its collider
	/// toggled.
	/// </summary>
	private void FocusImageLL()
	{
		if(!_isTween)
		{
			_isTween = true;
			
			Vector3 targetPos = _image_LLGo.transform.localPosition.Equals(Vector3.zero) ? _imageLLPos : Vector3.zero;
			float targetAlpha = _image_L.alpha.Equals(0.0f) ? 1.0f : 0.0f;
			
			var image_LCollider = _image_LButton.GetComponent<BoxCollider>();
			var targetColliderEnable = !image_LCollider.enabled;
			
			seq = new Sequence();
			
			seq.Insert(0, HOTween.To( _image_LLGo.transform, 0.2f, new TweenParms()
			                     .Prop("localPosition", new PlugVector3(targetPos, EaseType.EaseOutExpo))
			                     .OnComplete(delegate(){
				_image_LLGo.transform.localPosition = targetPos;
				_isTween = false;
			})));
			
			seq.Insert(0, HOTween.To(_image_L, 0.1f, new TweenParms()
			                    .Prop("alpha", targetAlpha)
			                    .OnComplete(() =>
			                                {
				_image_L.alpha = targetAlpha;
				image_LCollider.enabled = targetColliderEnable;
			})));
			
			seq.Play();
		}
	}
}
