/*
 * A reusable list cell for the asset check screen that shows a hime's icon from an asset bundle,
 * the hime's id and name, and a coloured log line with the load result. When the list binds new
 * data, UpdateCellView resets the cell to placeholders and stores the virtual cell. It then
 * unloads the bundle of the previous entry and starts loading the new one. The load callback drops
 * results that arrive after the cell has been rebound, so a late load cannot overwrite the current
 * icon. _assetName records the last requested bundle so that the next bind or an UnLoadIcon call
 * can release it.
 */
using UnityEngine;
using System;
using TalsaRa;

public class AssetsCheckPrincessImageCell : TalsaRa.ListRealCellBase
{
	[SerializeField]
	private UILabel						_idNumLabel;

	[SerializeField]
	private UILabel						_logLabel;
	
	[SerializeField]
	private UILabel						_himeNameLabel;

	[SerializeField]
	private AssetsCheckPrincessImageVirtualCell _cell;
	
	[SerializeField]
	private UITexture					_iconImage;

	/// <summary>
	/// Placeholder texture shown while an icon loads and after it is unloaded; it is loaded once in
	/// Awake from Resources.
	/// </summary>
	private Texture2D					_loadingImage;
	private bool						_isLoading;
	
	/// <summary>
	/// アセット名
	/// </summary>
	private string						_assetName = String.Empty;

	/// <summary>
	/// クリックアクション.
	/// </summary>
	/// <param name="action">Action.</param>
	public void CellClickAction( Action<UH.HimeInfo> action )
	{
		// The lambda reads _cell at click time, not at registration, so a reused cell reports the
		// himeInfo it currently shows.
		ClickAction = c =>
		{
			action( _cell.himeInfo );
		};
	}


	/// <summary>
	/// 起動時処理.
	/// </summary>
	void Awake()
	{
		if(_loadingImage == null)
		{
			_loadingImage = (Texture2D)Resources.Load("Shared/Image/IconBlank");
		}
	}

	/// <summary>
	/// 表示前処理.
	/// </summary>
	void Start()
	{
		_iconImage.height = 96;
		_iconImage.width  = 96;
	}
	
	/// <summary>
	/// Cellの更新
	/// </summary>
	/// <param name="newCellData">New cell data.</param>
	protected override void UpdateCellView(ListVirtualCellBase newCellData)	
	{
		// Clears the texture and labels first, so data from the previous entry is not shown while
		// the new icon loads.
		Initialize ();
		
		_cell = newCellData as AssetsCheckPrincessImageVirtualCell;

		Load (_cell.assetName);

		_idNumLabel.text = _cell.himeInfo.id.ToString ();
		
		_himeNameLabel.text = GetHimeName();
		gameObject.SetActive(true);
	}
	
	
	/// <summary>
	/// Load the specified iconName.
	/// </summary>
	/// <param name="iconName">Icon name.</param>
	private void Load (string iconName)
	{
		// The bundle of the previous entry is released before _assetName is overwritten; setting
		// the name first would make UnLoadIcon target the new name instead.
		UnLoadIcon ();
		LoadIcon (iconName);
		_assetName = _cell.assetName;
	}

	/// <summary>
	/// Loads the icon.
	/// </summary>
	/// <param name="iconName">Icon name.</param>
	private void LoadIcon(string iconName)
	{
		// Names unknown to the asset database are reported in red on the log label and never
		// requested.
		if(!MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsAssetExist(iconName)){
			PrintLogLabel (iconName + " is not Exist in AssetDataBase ", Color.red);
			return;
		}
		
		ResourceManager.LoadAssetBundle(iconName, this, success =>{
			if(!MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsDownloaded(iconName)){
				AssetsCheckLogger.Log(iconName + " is not Exist in AssetBundle", AssetsCheckLogger.AssetsCheckLogType.Error);
				return;
			}
			// The cell may have been rebound to another entry while this load was running, and a
			// result for a name that no longer matches _cell.assetName is discarded.
			if(iconName != _cell.assetName){
				return;
			}

			if(success){
				AssetBundle assetBundle = ResourceManager.GetAssetBundle (iconName);
				if(assetBundle != null){
					Texture2D	iconTexture = assetBundle.mainAsset as Texture2D;
					
					if (iconTexture == null){
						PrintLogLabel ("IconTexture is null", Color.red);
						return;
					}
					iconTexture.wrapMode = TextureWrapMode.Clamp;
					
					_iconImage.mainTexture = iconTexture;
					PrintLogLabel (iconName + " is Load Successed", Color.green);
				}
			}
			else
			{
				PrintLogLabel (iconName + " is Load Failed", Color.red);
			}
		});
	}

	/// <summary>
	/// アイコンのアンロード
	/// </summary>
	public void UnLoadIcon ()
	{
		_iconImage.mainTexture = _loadingImage;
		
		// Unloads only when the name is known to the database and its bundle is currently loaded,
		// so asking for a never-loaded name does nothing beyond resetting the texture.
		if(MonoBehaviourSingleton <AssetDataBaseManager>.Instance.IsAssetExist (_assetName) && ResourceManager.IsAssetBundleLoaded(_assetName))
		{
			ResourceManager.UnLoadAssetBundle(_assetName);
		}
	}
	
	private string GetHimeName()
	{
		var ret = "none";
		// Falls back to "none" when no cell is bound; otherwise returns the NAME word through
		// AssetsCheckManager.GetHimeName.
		if (_cell != null && _cell.himeInfo != null)
		{
			ret = AssetsCheckManager.GetHimeName (_cell.himeInfo, "NAME");
		}
		return ret;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize()
	{
		_iconImage.mainTexture = _loadingImage;
		_idNumLabel.text = "----";
		_himeNameLabel.text = "----";
		
		// Starts as white "loading..." and is later replaced by the green or red result from
		// LoadIcon.
		PrintLogLabel ("loading...", Color.white);
	}

	/// <summary>
	/// ダイアログのログを出力
	/// </summary>
	/// <param name="log">Log.</param>
	/// <param name="labelColor">Label color.</param>
	private void PrintLogLabel(string log , Color labelColor)
	{
		_logLabel.text = log;
		_logLabel.color = labelColor;
	}
}
