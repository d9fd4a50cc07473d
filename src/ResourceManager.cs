/*
 * Keeps one persistent manager object that loads asset bundles asynchronously, shares them between
 * callers and releases them when unused. Static entry points forward to the singleton Instance and
 * return defaults once the application is quitting. A request either joins an existing
 * AssetBundleData record, adding a reference and a callback, or creates one that is stored in
 * _assetList and queued in _loadList. Update starts at most one queued load per frame while fewer
 * than MAX_LOAD_COUNT coroutines run. Once nothing is loading, it frees at most one unreferenced
 * bundle per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour
{
#region Define
	public static readonly string FILE_PRINCESS_FULL = "pri_l_";
	public static readonly string FILE_PRINCESS_FULL_SIZE = "pri_ll_";
	public static readonly string FILE_PRINCESS_ICON = "pri_s_";
	public static readonly string FILE_PRINCESS_CV = "pri_cv_";

	public static readonly string FILE_MAP = "map_";
	public static readonly string FILE_MONSTER = "mon_";
	public static readonly string FILE_TREASURE = "obj_box_";
	public static readonly string FILE_OBSTACLE = "obj_obs_";
	public static readonly string FILE_RECOVER = "obj_rec_";

	public static readonly string FILE_BGM = "bgm_";
	public static readonly string FILE_SE = "se_";

	public static readonly string FILE_NOVEL_BG = "novel_bg_";
	public static readonly string FILE_NOVEL_PRINCESS = "pri_novel_";

	public static readonly string FILE_EFFECT = "efx_";

	/// <summary>
	/// Upper bound on LoadAssetGroupASync coroutines running at once, counted by _loadCount; Update
	/// checks it before starting another.
	/// </summary>
	private const int MAX_LOAD_COUNT = 5;
	/// <summary>
	/// The retry loop tests retryCount++ &lt;= 2, so its body runs at most three times: the counter
	/// is compared as 0, 1 and 2 and stops at 3.
	/// </summary>
	private const int MAX_RETRY_COUNT = 2;

	public delegate void LoadedEventCallback( bool isSuccess );

	/// <summary>
	/// Pairs a completion callback with the object that asked for it; CallActionList skips the
	/// callback when Target compares equal to null, which with Unity's overloaded comparison also
	/// covers a destroyed target.
	/// </summary>
	public class LoadedActionData
	{
		public LoadedActionData( LoadedActionData data )
		{
			this.LoadedEvent = data.LoadedEvent;
			this.Target = data.Target;
		}

		public LoadedActionData( MonoBehaviour target, LoadedEventCallback loadedEvent )
		{
			this.Target = target;
			this.LoadedEvent = loadedEvent;
		}

		public MonoBehaviour Target
		{
			get;set;
		}

		public LoadedEventCallback LoadedEvent
		{
			get;set;
		}
	}

	//バンドルごとの情報
	public class AssetBundleData
	{
		private string				_assetName;
		private float				_progress;
		private float				_loadStartTime;
		/// <summary>
		/// _loadState is 0 while a pass is in progress, 1 on success and -1 on failure, set and
		/// tested through the SetLoad and IsLoad helpers below.
		/// </summary>
		private int					_loadState;

		// load済みassetbundle.
		private AssetBundle			_asset;

		// 参照カウンタ
		private int					_referCount;

		// コールバックリスト
		private LinkedList<LoadedActionData> _actionList;

		/// <summary>
		/// A new record starts with one reference and a copy of the first requester's callback;
		/// IsLoaded stays false until the load coroutine finishes.
		/// </summary>
		public AssetBundleData( string assetName, LoadedActionData action )
		{
			this._assetName = assetName;
			this._progress = 0.0f;
			this._actionList = new LinkedList<LoadedActionData>();
			this._actionList.AddLast( new LinkedListNode<LoadedActionData>( new LoadedActionData( action ) ) );
			this._referCount = 1;
			this.IsLoaded = false;
			this.AutoUnLoad = true;
		}

		public int ReferenceCount
		{
			get { return this._referCount; }
		}

		public string AssetName
		{
			get { return this._assetName; }
		}

		public float Progress
		{
			get { return this._progress; }
			set { this._progress = value; }
		}

		public float LoadStartTime
		{
			get { return this._loadStartTime; }
			set { this._loadStartTime = value; }
		}

		public int LoadState
		{
			get { return this._loadState; }
			set { this._loadState = value; }
		}

		public void SetLoadSuccess()
		{
			this._loadState = 1;
		}

		public void SetLoadFail()
		{
			this._loadState = -1;
		}

		public void SetLoadInit()
		{
			this._loadState = 0;
		}

		public bool IsLoadInit()
		{
			return ( this._loadState == 0 );
		}

		public bool IsLoadSuccess()
		{
			return ( this._loadState == 1 );
		}

		public bool IsLoadFail()
		{
			return ( this._loadState == -1 );
		}

		/// <summary>
		/// Set true when the load coroutine ends whether it succeeded or not, so it marks a
		/// finished attempt; success is read through IsLoadSuccess.
		/// </summary>
		public bool IsLoaded
		{
			get;set;
		}

		/// <summary>
		/// Defaults to true; Update only frees records with this flag set.
		/// </summary>
		public bool AutoUnLoad
		{
			get;set;
		}

		public void SetAssetBundle( AssetBundle asset )
		{
			this._asset = asset;
		}

		public AssetBundle GetAssetBundle()
		{
			return this._asset;
		}

		public IEnumerable<LoadedActionData> GetActionList()
		{
			return this._actionList;
		}

		public void CallActionList( bool success )
		{
			foreach ( LoadedActionData a in _actionList )
			{
				if( a.Target == null ) {
					continue;
				}

				if ( a.LoadedEvent != null ) {
					a.LoadedEvent.Invoke ( success );
				}
			}
		}

		/// <summary>
		/// Each further requester adds one reference and one callback, which fires when the queued
		/// or running load finishes.
		/// </summary>
		public void AddReference( LoadedActionData data )
		{
			++this._referCount;
			this._actionList.AddLast( new LinkedListNode<LoadedActionData>( data ) );
		}

		/// <summary>
		/// Only counts down; nothing is unloaded here, Update frees the record once the count is
		/// zero or below and all loading is done.
		/// </summary>
		public bool RemoveReference()
		{
			--this._referCount;
			if ( this._referCount <= 0 )
			{
				return true;
			}
			return false;
		}

		public void UnLoadAsset()
		{
			if ( _asset == null )
			{
				// ロード中に削除したら発生するので注意
				Debug.LogWarning( "Unload : asset is null " + _assetName );
				return;
			}
			// Unload(true) also destroys objects already loaded from the bundle.
			_asset.Unload( true );
		}
	}

	/// <summary>
	/// Cached for the life of the process by GetWhiteTexture.
	/// </summary>
	private static Texture2D _whiteTexture = null;

	private int _loadCount = 0;

	// バンドル辞書
	private SortedDictionary<string, AssetBundleData> _assetList = null;

	// 読み込みリスト
	private LinkedList<AssetBundleData> _loadList = null;

	/// <summary>
	/// Set in OnApplicationQuit; the static entry points then return early or with default values,
	/// and OnDestroy skips unloading.
	/// </summary>
	private static bool isShuttingDown = false;

	public static Texture2D GetWhiteTexture()
	{
		if( _whiteTexture == null ) {
			// 色見本で使った後手動 unload はしない想定。
			_whiteTexture = (Texture2D) Resources.Load( "Shared/Materials/White", typeof( Texture2D ) );
		}
		return _whiteTexture;
	}

	/// <summary>アセットがないときに使うアプリ内のマップ</summary>
	public static GameObject defaultMapPrefab { get; private set; }

	/// <summary>
	/// アプリ内のマップ(map_1000)を読み込む
	/// </summary>
	public static void LoadDefaultMap( LoadedEventCallback loadedEvent )
	{
		// The name is built by concatenation, so the path ends in map_1000; the callback runs
		// synchronously, with true only when Resources found the prefab.
		defaultMapPrefab = (GameObject) Resources.Load( GameCommonReference.PrefabRootPath + GameCommonReference.BackgroundPath + FILE_MAP + 1000 );
		loadedEvent( defaultMapPrefab != null );
	}
#endregion Define

#region property

	public int LoadCount
	{
		get { return this._loadCount; }
	}
#endregion property

#region MonoBehaviour
	void Awake()
	{
		// A second instance destroys its own object and leaves the first in place; the first
		// survives scene changes through DontDestroyOnLoad.
		if ( _instance != null )
		{
			// 一応、Destroyしないどころではない。
			// 初期に作られて終了直前に破棄する。
			Debug.LogError ( "ResourceManager is Already Exist Scene!!" );
			GameObject.Destroy ( this.gameObject );
			return;
		}

		_instance = this;
		DontDestroyOnLoad ( this.gameObject );
		this._assetList = new SortedDictionary<string, AssetBundleData>();
		this._loadList = new LinkedList<AssetBundleData>();
		AssetBundleUtil.Initialize();
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Nothing is started or freed while a scene is loading.
		if ( Application.isLoadingLevel )
		{
			return;
		}

		// 未使用アセットを開放
		if ( this.IsAllAssetLoaded() && this._loadList.Count == 0)
		{
			foreach ( AssetBundleData a in this._assetList.Values )
			{
				if ( a.AutoUnLoad && a.ReferenceCount <= 0 && a.IsLoaded )
				{
					a.UnLoadAsset();
					this._assetList.Remove( a.AssetName );
					// Only one record is freed per frame: removing from _assetList inside the
					// foreach would make the enumerator throw on its next step, so the loop stops
					// right after the removal.
					break;
				}
			}
		}

		// 読い込みリストが残っているかつ、同時読み込み対象の数以下の場合ロード
		if ( this._loadList.Count > 0 && this._loadCount < MAX_LOAD_COUNT )
		{
			// One queued record is started per frame; with five already running, it waits until a
			// finishing coroutine decrements _loadCount.
			AssetBundleData data = this._loadList.First.Value;
			this._loadList.RemoveFirst();
			StartCoroutine( this.LoadAssetGroupASync( data ) );
		}
	}

	//終了直前
	private void OnApplicationQuit()
	{
		isShuttingDown = true;
	}

	// すべての管理情報を削除
	private void OnDestroy()
	{
		if( isShuttingDown ) {
			return;
		}

		if( this._assetList != null )
		{
			// Coroutines are stopped before each bundle is unloaded; a record still loading has no
			// bundle yet and only logs a warning in UnLoadAsset.
			StopAllCoroutines();

			foreach (var v in this._assetList)
			{
				v.Value.UnLoadAsset();
			}
		}
	}
#endregion MonoBehaviour

#region Public
	// すべてのAssetBundleがロードしているか
	private bool IsAllAssetLoaded()
	{
		// Creates the dictionary when absent, so this returns true for an empty list.
		if ( this._assetList == null )
		{
			this._assetList = new SortedDictionary<string, AssetBundleData>();
		}

		foreach ( AssetBundleData a in this._assetList.Values )
		{
			if ( !a.IsLoaded ) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// バンドル読み込みコルーチン.
	/// </summary>
	private IEnumerator LoadAssetGroupASync( AssetBundleData data )
	{
		// ロード中数カウント
		this._loadCount++;
		DebugManager.DrawDebugMessageBox( "LoadASyncStart : "+data.AssetName, 3.0f );

		string filePath = AssetBundleUtil.GetFileProtocolName( data.AssetName );
		AssetBundle assetBundle = null;

		int retryCount = 0;

		data.LoadStartTime = Time.time;
		// Each pass resets the state to 0; the pass ends with break unless a download succeeded
		// but reading the file afterwards failed, which continues to the next pass.
		while ( retryCount++ <= MAX_RETRY_COUNT )
		{
			data.SetLoadInit();

			// A bundle already on disk is read through WWW with the file protocol path; Progress
			// is only updated on this path.
			if ( MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsDownloaded( data.AssetName ) )
			{
				using ( var www = new WWW( filePath ) )
				{
					// 完了まで待機
					while ( !www.isDone )
					{
						data.Progress = www.progress;
						yield return 0;
					}

					if (!string.IsNullOrEmpty(www.error))
					{
						Debug.LogWarning("WWW error:" + www.error);
					}
					else
					{
						assetBundle = www.assetBundle;

						// A file that reads without error but yields no bundle leaves the state at
						// 0, so the download branch below runs.
						if (assetBundle != null) {
							data.SetLoadSuccess ();
						}
					}
				}
			}

			if ( !data.IsLoadSuccess() )
			{
				Debug.LogWarning( "File not found");
				// The download callback sets the state to 1 or -1; the loop below waits one frame
				// at a time until that happens.
				AssetDownloadManager.Instance.RequestDownload( data.AssetName, (bool isSuccess) => {
					Debug.LogWarning( "download:"+ isSuccess);
					if ( isSuccess )
					{
						data.SetLoadSuccess();
					}
					else
					{
						data.SetLoadFail();
					}
				});

				while ( data.IsLoadInit() )
				{
					yield return 0;
				}

				if ( data.IsLoadSuccess() )
				{
					using ( var www = new WWW ( filePath ) )
					{
						// 完了まで待機
						while ( !www.isDone )
						{
							yield return 0;
						}

						if (!string.IsNullOrEmpty(www.error))
						{
							Debug.LogWarning("WWW error:" + www.error);
							data.SetLoadFail();
						}
						else
						{
							assetBundle = www.assetBundle;

							data.SetLoadSuccess();
						}
					}
				}
				else
				{
					// ダウンロード失敗
					Debug.LogError( "Download failed!" );
					// A failed download leaves the retry loop at once, with no further passes.
					break;
				}

				if ( data.IsLoadFail() )
				{
					continue;
				}
			}
			break;
		}

		// error
		if ( assetBundle != null )
		{
			data.SetAssetBundle( assetBundle );
		}
		else
		{
			// When the passes ended without a bundle, AssetBundleUtil.DeleteAssetBundle is called
			// for the name and the record keeps a null bundle.
			AssetBundleUtil.DeleteAssetBundle( data.AssetName );
		}

		// 終了イベント作動
		yield return 0;
		// Callbacks run one frame later with the final success state; afterwards the counter drops
		// and IsLoaded turns true even on failure, which lets the freeing step in Update proceed.
		if ( data.ReferenceCount >= 0 )
		{
			data.CallActionList( data.IsLoadSuccess() );
		}
		this._loadCount--;
		data.IsLoaded = true;
	}

	/// <summary>
	/// バンドルのロード予約
	/// </summary>
	/// <param name="assetName">バンドル名</param>
	/// <param name="target">close時に呼ばれるDataの解放を任せたかったので.</param>
	/// <param name="loadedEvent">ロード完了時に呼ばれる.</param>
	public static void LoadAssetBundle( string assetName, MonoBehaviour target = null, LoadedEventCallback loadedEvent = null )
	{
		if ( isShuttingDown )
		{
			return;	// シャットダウン時
		}
		LoadedActionData loadedData = new LoadedActionData( target, loadedEvent );
		ResourceManager.Instance._LoadAssetBundle( assetName, loadedData );
	}

	private void _LoadAssetBundle( string assetName, LoadedActionData loadedData )
	{
		// needLoad stays true only for a name with no record; tempNeedLoad marks a record whose
		// coroutine has started but not finished, since such a record is no longer in _loadList.
		bool needLoad = true;
		bool tempNeedLoad = false;
		AssetBundleData ab = null;

		// リソースマネージャにすでに登録されているか
		if( this._assetList.TryGetValue( assetName, out ab ) )
		{
			// An already finished record runs the new callback at once with true and joins the
			// reference count.
			if ( ab.IsLoaded )
			{
				// ロード済み
				if ( loadedData.LoadedEvent != null ) {
					loadedData.LoadedEvent( true );
				}
				ab.AddReference( loadedData );
				needLoad = false;
			}
			else
			{
				// ロード中断中
				tempNeedLoad = true;
			}
		}

		// ロードリストにある
		foreach( AssetBundleData v in this._loadList )
		{
			// A queued record is the same object as the one in _assetList, so the reference is
			// added once, here, and the in-flight branch below is skipped.
			if ( v.AssetName.Equals( assetName ) )
			{
				v.AddReference( loadedData );
				needLoad = false;
			}
		}

		// ロード中断中なのでアセットリストに追加
		if ( needLoad && tempNeedLoad )
		{
			// The running coroutine calls CallActionList over this list when it ends, so the added
			// callback fires then.
			ab.AddReference( loadedData );
			needLoad = false;
		}

		if ( needLoad )
		{
			// ロードリストに追加
			ab = new AssetBundleData ( assetName, loadedData );
			// Add throws on an existing key, but a name only reaches here when TryGetValue found
			// no record.
			this._assetList.Add( assetName, ab );
			this._loadList.AddLast( new LinkedListNode<AssetBundleData>( ab ) );
		}
	}

	public static bool IsAssetBundleLoaded( string assetName )
	{
		if ( isShuttingDown )
		{
			return false;	// シャットダウン時
		}
		return ResourceManager.Instance._IsAssetBundleLoaded( assetName );
	}

	private bool _IsAssetBundleLoaded( string assetName )
	{
		AssetBundleData ab = null;
		if ( !this._assetList.TryGetValue( assetName, out ab ) )
		{
			return false;
		}
		return ab.IsLoaded;
	}

	public static float LoadAssetBundleProgress( string assetName )
	{
		if ( isShuttingDown )
		{
			return 0.0f;	// シャットダウン時
		}
		return ResourceManager.Instance._LoadAssetBundleProgress( assetName );
	}

	private float _LoadAssetBundleProgress( string assetName )
	{
		// Gives 1 for a finished record, the current Progress while loading, and -1 for a name
		// never requested.
		if ( this._IsAssetBundleLoaded ( assetName ) )
		{
			return 1.0f;
		}

		AssetBundleData ab = null;
		if( this._assetList.TryGetValue( assetName, out ab ) )
		{
			return ab.Progress;
		}
		return -1.0f;
	}

	/// <summary>
	/// ロード完了済みバンドルの取得.
	/// </summary>
	public static AssetBundle GetAssetBundle( string assetName )
	{
		if ( isShuttingDown )
		{
			return null;	// シャットダウン時
		}
		return ResourceManager.Instance._GetAssetBundle( assetName );
	}

	private AssetBundle _GetAssetBundle( string assetName )
	{
		AssetBundleData ab = null;
		if( !this._assetList.TryGetValue( assetName, out ab ) )
		{
			Debug.LogError( "GetAssetBundle : AssetGroup not found. " + assetName );
			return null;
		}
		// Can be null while the bundle is still loading or after loading failed.
		return ab.GetAssetBundle();
	}

	public static void UnLoadAssetBundle( string assetName )
	{
		if( isShuttingDown )
		{
			return;	// シャットダウン時
		}
		ResourceManager.Instance._UnLoadAssetBundle( assetName );
	}

	private void _UnLoadAssetBundle( string assetName )
	{
		if ( string.IsNullOrEmpty( assetName ) )
		{
			return;
		}
		AssetBundleData ab = null;
		if( !this._assetList.TryGetValue( assetName, out ab ) )
		{
			Debug.LogError( "UnLoadAssetBundle : not found " + assetName );
			return;
		}

		// The returned flag is not used; the release itself happens in Update.
		ab.RemoveReference();
	}

	// 強制的にpriorityを最大にする
	public static void SetTopPrioriry( string assetName )
	{
		// Moves a queued record to the head of _loadList so the next Update starts it; a name
		// already running or not queued is left where it is.
		if ( isShuttingDown )
		{
			return;	// シャットダウン時
		}
		ResourceManager instance = ResourceManager.Instance;
		// ロードリストの先頭へ移動
		for ( LinkedListNode<AssetBundleData> ptr = instance._loadList.First; ptr != null; ptr = ptr.Next )
		{
			if ( ptr.Value.AssetName.Equals( assetName ) )
			{
				AssetBundleData data = ptr.Value;
				instance._loadList.Remove( ptr );
				instance._loadList.AddFirst( data );
				break;
			}
		}
	}
#endregion Public

#region correspondence Tool

	// 存在するアセットを参照
	public IEnumerable<AssetBundleData> GetAssetList()
	{
		// Both accessors return the live collections, not copies, so later changes by the manager
		// show through.
		return _assetList.Values;
	}

	// 読み込みリストを参照
	public IEnumerable<AssetBundleData> GetLoadList()
	{
		return _loadList;
	}

#endregion correspondence Tool

#region singleton
	private static ResourceManager _instance = null;
	public static ResourceManager Instance
	{
		get
		{
			// AddComponent runs Awake before returning, which registers _instance and marks the
			// new object to survive scene changes.
			if( _instance == null )
			{
				GameObject go = new GameObject( "ResourceManager" );
				_instance = go.AddComponent<ResourceManager>();
			}
			return _instance;
		}
	}
#endregion singleton
}
