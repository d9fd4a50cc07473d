/*
 * Shows a rotating carousel of home-screen banners on two UITexture slots that take turns as the
 * visible and the incoming image. SetBanner rewrites asset-bundle URLs, and UpdateDisplay filters
 * them by start and end time. When the visible list changed or the last load failed, LoadBanner
 * starts the LoadBannerImages coroutine, which fills _banners from the HomeSceneManager cache or
 * by downloading with retries. After loading, Update slides automatically every few seconds
 * through PlayBannerAnimation, press-drag gestures slide manually, and a click opens the screen
 * named by the current banner's link type. SlideEnable gates sliding and clicking and is cleared
 * while a slide tween runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalsaRa;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class HomeTopBannerCell : CommonCellBase
{

	private const float BANNER_DISP_CHK_INTERVAL = 2f;
	// バナー間の最小間隔
	private const float BANNER_INTERVAL = 400f;
	// バナーが止まった状態で待つ時間
	private const float BANNER_SLIDE_WAIT_TIME = 5f;
	// バナーが動く時間
	private const float BANNER_ANIMATION_TIME = 0.5f;

	#region SerializeField

	[SerializeField]
	private UITexture[] _bannerTexture;

	/// <summary>
	/// Horizontal offset between the visible slot and the incoming slot; PlayBannerAnimation and
	/// Resize may overwrite it at runtime with a texture width or the panel clip width.
	/// </summary>
	[SerializeField]
	private float bannerInterval = BANNER_INTERVAL;

	[SerializeField]
	private UILabel _loadingLabel;

	[SerializeField]
	private GameObject _frontPanel;

	[SerializeField]
	private UIPanel _bannerPanel;

	[SerializeField]
	private UISprite _base;

	/// <summary>
	/// When true, the SlideEnable setter forces false, which stops automatic and manual slides and
	/// also makes OnClick return early.
	/// </summary>
	public bool dontSlide = false;
	#endregion

	#region Field
	/// <summary>
	/// Z used for both slots whenever they are repositioned; LoadBannerImages raises it to 1 on the
	/// ranking top screen.
	/// </summary>
	private float _bannerDepth = -5f;

	// 表示対象のバナーアドレスリスト
	private List<BannerInfo> _bannerAddressList = null;
	// 現在表示中のバナーアドレスリスト
	private List<BannerInfo> _bannerDisplayList = null;

	// ロード済みのバナーリスト
	private List<Texture2D> _banners = null;

	// バナースライド中かどうか
	private bool _slideEnable = false;
	/// <summary>
	/// Every write goes through this setter, so dontSlide overrides any attempt to enable sliding.
	/// </summary>
	private bool SlideEnable
	{
		get
		{
			return _slideEnable;
		}
		set
		{
			_slideEnable = dontSlide ? false : value;
		}
	}

	// バナーのロード状況
	private bool IsLoaded { get; set; }

	// 現在表示中のテクスチャがどちらのUITextureか
	private int _currentActiveUITexture = 0;

	// 現在進行中のバナースライド動作の完了を受け取るためのDelegate
	private Action<int> onChangeAnimCompleteAction = null;
	/// <summary>
	/// Invoked at the end of each LoadBannerImages run, including runs where downloads failed.
	/// </summary>
	private Action onLoadCompleteAction = null;
    /// <summary>
    /// When set, Resize scales the slot and the box collider to the texture's pixel size and
    /// reports the texture through onTextureResize.
    /// </summary>
    public bool resizeTexture = false;
    /// <summary>
    /// When set, Resize shrinks textures larger than the box collider so that they fit it.
    /// </summary>
    public bool keepWidthHeightRate = false;
    private Action<Texture2D> onTextureResize = null;

	// 表示中のバナーのインデックス
	private int _bannerIndex = 0;

	// バナーを手動でスライドさせた最後の時間
	private float _lastSlideTime = 0f;

	// バナーの最大ロードリトライ数
	private int LoadRetryCountMax = 3;

	/// <summary>
	/// Pointer position in base coordinates at press time, compared on release to detect a swipe.
	/// </summary>
	private Vector2 _prevPos = Vector2.zero;

	private Vector2 _delta = Vector2.zero;

	/// <summary>
	/// True between press and release; OnClick returns while it is set.
	/// </summary>
	private bool _isSwipe = false;

	#endregion


    /// <summary>
    /// Returns 0 when no slot array is assigned.
    /// </summary>
    public int GetBannerTextureCount() {
        if (_bannerTexture != null) {
            return _bannerTexture.Length;
        }
        return 0;
    }

	#region SetCallback

	/// <summary>
	/// Sets the change anim complete action.
	/// </summary>
	/// <param name="pOnChangeAnimCompleteAction">P on change anim complete action.</param>
	public void SetChangeAnimCompleteAction( Action<int> pOnChangeAnimCompleteAction )
	{
		onChangeAnimCompleteAction = pOnChangeAnimCompleteAction;
	}

    public void SetOnTextureResize(Action<Texture2D> callback) {
        onTextureResize = callback;
    }

	#endregion

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// Restarting the timer gives a full wait before the first automatic slide after
		// activation, and clearing _disabled lets LoadBannerImages continue past finished requests
		// instead of stopping.
		_lastSlideTime = Time.time;
		SlideEnable = true;
		_disabled = false;
	}

	// Use this for initialization
	private void Start()
	{
		Ready = true;
		// All slots start hidden with the loading label shown until LoadBannerImages or LoadBanner
		// changes them.
		foreach (var tex in _bannerTexture) {
			
			tex.enabled = false;
		}
		_loadingLabel.enabled = true;
		if (_base != null) _base.enabled = true;
		if (_frontPanel != null) _frontPanel.SetActive(true);

	}

	/// <summary>
	/// Set by DisableBanner; LoadBannerImages checks it after each request finishes and ends the
	/// coroutine when it is set.
	/// </summary>
	private bool _disabled = false;


	#region Update

	// Update is called once per frame
	private void Update()
	{
		if (SlideEnable) {
			// PlayBannerAnimation resets _lastSlideTime, so this fires once per
			// BANNER_SLIDE_WAIT_TIME period.
			if (Time.time - _lastSlideTime > BANNER_SLIDE_WAIT_TIME) {
				PlayBannerAnimation( true );
			}
		}
	}

	private void OnPress(bool isPress)
	{
		Debug.Log("OnPress " + isPress );
		// The mouse position is shifted so the screen centre is the origin, then converted by
		// UIRootScreenAdjust, so the thresholds below are in those base units.
		Vector2 v2 = UIRootScreenAdjust.ConvertScreenToBase( new Vector2( Input.mousePosition.x - (Screen.width * 0.5f), Input.mousePosition.y - (Screen.height * 0.5f) ));
		if (isPress) {
			_isSwipe = true;
			_prevPos = v2;
			Debug.LogWarning ("##### press!!!!!");
		} else {
			_delta = v2 - _prevPos;
			Debug.Log(_delta);
			// Dragging left by more than 150 units shows the next banner, dragging right by more
			// than 150 shows the previous one. For example, a press at x=100 and a release at
			// x=-80 give a delta of -180 and call OnNext. Only an exactly zero horizontal delta
			// counts as a tap, which opens the recommended page through a parent GachaDisplay2
			// when one exists.
			if ( _delta.x < -150f ) {				
				OnNext ();
			} else if ( _delta.x > 150f ) {               
				OnBack ();
			} else if (_delta.x == 0f) {
				var gd2 = NGUITools.FindInParents<GachaDisplay2> (gameObject);
                if (gd2 != null) {
                    gd2.GoRecommandedHimePage ();
                }
			}
			_delta = Vector2.zero;
			_isSwipe = false;
			Debug.LogWarning ("##### not press!!!!!");
		}
	}

	#endregion		


	/// <summary>
	/// Gets the new display list.
	/// </summary>
	/// <value>The new display list.</value>
	public List<BannerInfo> newDisplayList{ get; private set; }

	//取得している広告バナーリストを確認し、表示いたすバナーリストを作成する
	private void UpdateDisplay() {
		// Without a list from SetBanner nothing is loaded.
		if(this._bannerAddressList == null) {	return;	}

		// Keeps only the banners whose time window contains now, in their original order.
		newDisplayList = new List<BannerInfo>();
		foreach (var banner in _bannerAddressList)
		{
			if (isEnable(banner))
			{
				newDisplayList.Add(banner);
			}
		}
		// Reloads on the first call, when the URL sequence changed (which also restarts from the
		// first banner), or when the last load did not complete; otherwise the loaded textures
		// stay as they are.
		if (_bannerDisplayList != null)
		{
			if (isBanaerInfoChanged(newDisplayList))
			{
				_bannerIndex = 0;
				LoadBanner( newDisplayList );
			}
			else if (!IsLoaded)
			{
				LoadBanner( newDisplayList );
			}
		}
		else
		{
			LoadBanner( newDisplayList );
		}
	}

	/// <summary>
	/// Compares by position and URL only: the same count and the same URL at every index mean
	/// unchanged, so a reordering counts as a change and other BannerInfo fields are ignored.
	/// </summary>
	private bool isBanaerInfoChanged(List<BannerInfo> newInfos )
	{
		if (newInfos != null && _bannerDisplayList != null)
		{
			if (newInfos.Count != _bannerDisplayList.Count)
			{
				return true;
			}

			for (int i = 0; i < _bannerDisplayList.Count; i++)
			{
				if (_bannerDisplayList[i].url.CompareTo(newInfos[i].url) != 0)
				{
					return true;
				}
			}
			return false;
		}
		else if(newInfos != null && _bannerDisplayList == null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sets the banner.
	/// </summary>
	/// <param name="bannerAddressList">Banner address list.</param>
	/// <param name="pOnLoadComplete">P on load complete.</param>
	public void SetBanner( List<BannerInfo> bannerAddressList, Action pOnLoadComplete ) {
		onLoadCompleteAction = pOnLoadComplete;
		SetBanner( bannerAddressList );
	}

	/// <summary>
	/// URLs containing .unity3d get the _a suffix, for example banner.unity3d becomes
	/// banner_a.unity3d, while URLs already containing _a.unity3d are left alone. The BannerInfo
	/// objects are changed in place, so the caller's list also sees the rewritten URLs.
	/// </summary>
	public void SetBanner( List<BannerInfo> bannerAddressList ) {
		List<BannerInfo> newBannerAddrList = new List<BannerInfo> ();
		foreach (var info in bannerAddressList) {
			if (info.url.Contains(".unity3d") && !info.url.Contains("_a.unity3d")) {
				info.url = info.url.Replace(".unity3d","_a.unity3d");
			}
			newBannerAddrList.Add(info);
		}
		_bannerAddressList = newBannerAddrList;
		UpdateDisplay();
	}

	#region LoadBanner

	//バナーイメージを読み込んで表示する
	private void LoadBanner( List<BannerInfo> bannerAddressList )
	{
		// IsLoaded is cleared so LoadBannerImages actually loads, and the list becomes
		// _bannerDisplayList, which OnClick and the slide code index into.
		IsLoaded = false;
		_bannerDisplayList = bannerAddressList;
		
		if (bannerAddressList != null &&  bannerAddressList.Count != 0 )
		{
			if (_frontPanel != null) {
				_frontPanel.SetActive (true);
			}
			if (_base != null) {
				_base.enabled = true;
			}
			StartCoroutine( LoadBannerImages() );
		}
		else
		{
			// An empty list hides the slots, label, base and front panel and marks loading as
			// done, so UpdateDisplay does not reload the same empty list.
			foreach (var tex in _bannerTexture)			
			{
				tex.enabled = false;
			}
			IsLoaded = true;
			if (_base != null) {
				_base.enabled = false;
			}
			_loadingLabel.enabled = false;
			if (_frontPanel != null) {
				_frontPanel.SetActive (false);
			}
		}


	}

	/// <summary>
	/// Finishes any running slide tweens so both slots jump to their final positions, then hides
	/// the slot that is not showing.
	/// </summary>
	public void DisableBanner() {
		_disabled = true;
		SlideEnable = false;
		Holoville.HOTween.HOTween.Complete(_bannerTexture[0]);
		Holoville.HOTween.HOTween.Complete(_bannerTexture[1]);
		// XOR with 1 flips 0 and 1, which selects the slot that is not currently active.
		_bannerTexture[_currentActiveUITexture^1].enabled = false;
	}


	//バナーリストからイメージをロードする
	//2014/10/20 作成
	//2014/10/21 AssetBundleの読み込み
	IEnumerator LoadBannerImages()
	{
		var manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);

		//HomeScene上に配置している場合は表示順を特殊対応する
		if (manager.currentState == HomeSceneManager.DisplayState.QUEST_RANKING_TOP) {
			//ランキングトップではバナー下のクエスト情報を隠すためにデプスを上げる

			_bannerDepth = 1f;
			for (var i = 0; i < _bannerTexture.Length; i++) {
				var pos = _bannerTexture[i].transform.localPosition;
				_bannerTexture[i].transform.localPosition = new Vector3(pos.x, pos.y, 1f);
			}
		}

		//表示しているバナーをリセットする
		if (_banners != null && _bannerTexture.Length > 0)
		{
			for (var i = 0; i < _bannerTexture.Length; i++) {
				_bannerTexture[i].enabled = false;
				_bannerTexture[i].mainTexture = null;
			}
		}
		_banners = new List<Texture2D>();

		if( this._bannerDisplayList == null )	//	バナーのデータが存在するかどうか
		{
			yield return null;
		}

		//取得している情報でバナーを表示する
		if(!IsLoaded)
		{
			yield return 0;
			_loadingLabel.enabled = true;
			// リクエスト失敗時にバナーの表示を切り替えるフラグ
			bool isLoadfaied = false;
			//取得している数だけダウンロードする
			for( int i = 0; i < this._bannerDisplayList.Count; i++ ) {
				Debug.Log("Display : " + this._bannerDisplayList[i].url);
				// Textures cached in the manager are reused without a request. Only the first
				// _bannerTexture.Length banners are put into slots directly; the others are only
				// stored in _banners for PlayBannerAnimation.
				if(manager.IsBannerTextureExist(_bannerDisplayList[i].url))
				{
					Texture2D tex = manager.GetBannerTexture(_bannerDisplayList[i].url);
					if (_banners != null ) _banners.Add( tex );
					if( _bannerTexture.Length > i )
					{
						_bannerTexture[i].enabled = true;
						_bannerTexture[i].mainTexture = tex;
						_loadingLabel.enabled = false;
						Resize(tex, _bannerTexture[i]);
					}
				}
				else
				{
					// Each banner gets up to LoadRetryCountMax attempts. An attempt whose URL the
					// manager already reports as requested makes no download, but the count still
					// advances.
					var retryTime = 0;
					while (retryTime < LoadRetryCountMax)
					{
						var reqeustURL = this._bannerDisplayList[i].url;

						// 拡張子を取得して配信済みのバナーかどうか
						string ex = System.IO.Path.GetExtension(reqeustURL).ToLower();
						if (!manager.IsAssetBundleURLReuqested( reqeustURL ))
						{
							using( WWW www = new WWW( reqeustURL ) ){
								yield return www;
								if( string.IsNullOrEmpty( www.error ) ) {
									Texture2D tex = null;
									if (ex.Equals(".png")
										||ex.Equals(".jpg")
										||ex.Equals(".jpeg"))
									{
										if (www.texture != null)
										{
											tex = www.texture;
											manager.AddBannerTexture(_bannerDisplayList[i].url, tex);
										}
									}
									else if(ex.Equals(".unity3d"))
									{
										// The URL stays registered with its bundle until
										// RemoveAssetBundleReuqestURL below, so
										// IsAssetBundleURLReuqested reports it as requested
										// meanwhile.
										manager.AddAssetBundleReuqestURL( reqeustURL,www.assetBundle );
										AssetBundle asset = www.assetBundle;
										if (asset != null && asset.mainAsset != null)
										{
											tex = (Texture2D)asset.mainAsset;
											manager.AddBannerTexture(_bannerDisplayList[i].url, tex);                                            
										}
									}
									// Adding even a null texture keeps _banners[i] aligned with
									// _bannerDisplayList[i].
									if (_banners != null) {
										_banners.Add (tex);
									}
									if (_bannerTexture.Length > i) {
										_bannerTexture [i].enabled = true;
										_bannerTexture [i].mainTexture = tex;
										_loadingLabel.enabled = false;
										Resize(tex, _bannerTexture[i]);
									}

									while( !( www.isDone ) ) yield return null;
									manager.RemoveAssetBundleReuqestURL( reqeustURL );
									if( _disabled ) yield break;
									// A successful load leaves the retry loop.
									break;		//	読み込みが成功したのでループを抜ける

								} else {
									manager.AddAssetBundleReuqestURL( reqeustURL,www.assetBundle );
									Debug.LogError( www.error + "load " + _bannerDisplayList[i].url + "Failded. Times =" + retryTime );
									// Only a failure on the last attempt marks the load as failed.
									if (retryTime == LoadRetryCountMax - 1) {
										isLoadfaied = true;
									}
									yield return null;
									while( !www.isDone ) yield return null;
									manager.RemoveAssetBundleReuqestURL( reqeustURL );
									if( _disabled ) yield break;
								}

							}
						}
						retryTime++;
					}
					// After every attempt has failed or been skipped, a null placeholder keeps the
					// indices aligned; the count check avoids a second entry when a success
					// already added one.
					if (_banners != null && _banners.Count <= i) {
						_banners.Add(null);
						isLoadfaied = true;
					}
				}
			}

			// IsLoaded stays false after any failure, so the next UpdateDisplay with the same list
			// loads again.
			if (!isLoadfaied) {
				IsLoaded = true;
			}
			_loadingLabel.enabled = false;

		}

		// The callback runs and the timer restarts, so the first automatic slide comes one full
		// wait after loading.
		if (onLoadCompleteAction != null) onLoadCompleteAction();
		_lastSlideTime = Time.time;
		SlideEnable = true;

	}
	#endregion

	void OnDestroy() {
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	void OnClick() {

		//画面遷移している最中ならリターン
		if (!SlideEnable || _isSwipe) { 
			return;
		}
		
		
		var manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		if ( manager == null || _bannerDisplayList == null || _bannerDisplayList.Count <= _bannerIndex ) { 
			return;
		}

		var type = _bannerDisplayList[_bannerIndex].linkType;

		var manageType = GameDefine.BannerLinkType.NONE;
		var manageDispType = HomeSceneManager.DisplayState.NONE;

		//BannerLinkType列挙定義に一致するならば、ハードコードされたイベント
		if (Enum.IsDefined(typeof(GameDefine.BannerLinkType), type))
		{
			try
			{

				manageType = (GameDefine.BannerLinkType)Enum.Parse(typeof(GameDefine.BannerLinkType), type);
				if (manageType == GameDefine.BannerLinkType.NOTICE) {

					//ログインシーンからお知らせを表示されることが多いのでここで再生する
         			SoundManager.PlaySE("Common", "tap", false );

					WebViewWindow webViewWindow = WebViewWindow.Create(gameObject, GameDefine.DAILY_NOTICE_URL, Localize.Get("web_view_title_daily_notice"));
					webViewWindow.Open();
				}
				else 
				{
					// Other link types act only when the draw type is QUEST_STAGE_SELECT, opening
					// the event quest page for optParam.
					if(GameDefine.BannerDrawWithString(this._bannerDisplayList[_bannerIndex].drawType) == GameDefine.BannerDrawType.QUEST_STAGE_SELECT)
                    {
                        SoundManager.PlaySE("Common", "tap", false );
                        var questStageDisplay = NGUITools.FindInParents<QuestStageDisplay>(gameObject);
                        WebViewWindow webViewWindow = WebViewWindow.Create(questStageDisplay.gameObject , GameDefine.GetEventQuestURL(this._bannerDisplayList[_bannerIndex].optParam), Localize.Get("web_view_title_event"));
						webViewWindow.Open();
					}
				}
			}
			catch
			{
				manageType = GameDefine.BannerLinkType.NONE;
			}
		}
		else
		{
			try
			{
				manageDispType = (HomeSceneManager.DisplayState)Enum.Parse(typeof(HomeSceneManager.DisplayState), type);
				Debug.Log( "##### bannerType : " + manageDispType.ToString());

				//指定されたバナーのIDが無効値か現在表示中ならスキップ
				if (manageDispType == HomeSceneManager.DisplayState.NONE ||
				    manager.currentState == manageDispType ||
				    manager.targetState == manageDispType) {
					return;
				}

				// ここで SE を鳴らしておかないと後でディスプレイIDを NGUITools.SetActive(_displays[displayID], true); とかやってるところで
				// オブジェクトがDisableなタイミングがあるらしく SE が再生されないらしいので、ここで ssf からファイルを読み出しておく
				SoundManager.PlaySE("Common", "tap", false );

				switch(manageDispType)
				{
				case HomeSceneManager.DisplayState.QUEST_RANKING_TOP:
					manager.SwitchRankingTop(-1f, HomeSceneManager.DisplayState.NONE,false);
					break;
				case HomeSceneManager.DisplayState.QUEST_TOWER_TOP:
					manager.SwitchTowerTop(-1f,HomeSceneManager.DisplayState.NONE);
					break;
				case HomeSceneManager.DisplayState.MENU_POST:
					manager.SwitchMenuPost(-1f,HomeSceneManager.DisplayState.NONE);
					break;
				case HomeSceneManager.DisplayState.GACHA_TOP:
					// For the gacha screen, optParam is handed to the gacha display as its initial
					// id before the switch.
					var gachaId = this._bannerDisplayList[_bannerIndex].optParam;
					var gacha = manager.GetDisplay(HomeSceneManager.DisplayState.GACHA_TOP) as GachaDisplay2;
					gacha.InitGachaId = gachaId;
					manager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_TOP, -1f);
				break;
				default:
					manager.SwitchDisplay(manageDispType,-1f);
					break;
				}

			}
			catch
			{
				manageDispType = HomeSceneManager.DisplayState.NONE;
			}
			
			
		}
		
	}

	/// <summary>
	/// Raises the back event.
	/// </summary>
	public void OnBack() {
		PlayBannerAnimation( false );
	}

	/// <summary>
	/// Raises the next event.
	/// </summary>
	public void OnNext() {
		PlayBannerAnimation( true );
	}

	public void ResetBaner () {
		UpdateBannerByIndex (0);
	}

	/// <summary>
	/// Puts slot 0 at the centre with the given banner and parks slot 1 hidden to the left, making
	/// slot 0 the active one; with a single banner or no loaded list it only resets the timer.
	/// </summary>
	private void UpdateBannerByIndex (int pBannerIndex) {
		
		_lastSlideTime = Time.time;
		if ( _banners == null || _banners.Count == 1 || _bannerDisplayList == null || _bannerDisplayList.Count == 0 || _banners.Count <= _bannerIndex ) {
			return;
		}
		
		var fromUITexture = _bannerTexture[0];
		fromUITexture.transform.localPosition = new Vector3( 0f, 0f, _bannerDepth );
		
		var toUITexture = _bannerTexture[1];
		toUITexture.transform.localPosition = new Vector3( -bannerInterval, 0f, _bannerDepth );

		_currentActiveUITexture = 0;
		_bannerIndex = pBannerIndex;
		
		if (IsLoaded)
		{
			fromUITexture.mainTexture = _banners[pBannerIndex];
			if (_banners.Count > 2) {
				toUITexture.mainTexture = _banners[(pBannerIndex + 1)%_banners.Count];
			}
			fromUITexture.enabled = true;
			toUITexture.enabled = false;
			SlideEnable = true;
		}
		else
		{
			fromUITexture.enabled = false;
			toUITexture.enabled = false;
		}
	}

	#region BannerAnimation

	// バナーをフリックした、または自動でスライドさせる
	private void PlayBannerAnimation( bool next ) {
		// SlideEnable stays false until the outgoing tween completes, so swipes and automatic
		// slides during a slide are dropped.
		if(!SlideEnable) { return; }
		
		_lastSlideTime = Time.time;
		// A single banner never slides, though the timer is still reset before this check.
		if ( _banners == null || _banners.Count == 1 || _bannerDisplayList == null || _bannerDisplayList.Count == 0 || _banners.Count <= _bannerIndex )
		{ 	
			return;	
		}
		
		var fromUITexture = _bannerTexture[_currentActiveUITexture];
		var toUITexture = _bannerTexture[_currentActiveUITexture ^ 1];
		
		fromUITexture.enabled = true;
		toUITexture.enabled = true;
		fromUITexture.transform.localPosition = new Vector3( 0f, 0f, _bannerDepth );
		
		_loadingLabel.enabled = false;
		
		//バナーの表示間隔を算出
		//fromUITEXTUREのサイズから表示間隔を決める
		//バナーパネルがあればそのクリップレンジの大きさから間隔を決める
		var interval = 0;
		if (fromUITexture.mainTexture != null) {
			interval = fromUITexture.mainTexture.width;
		}
		if (_bannerPanel != null) {
			interval = (int)_bannerPanel.clipRange.z;
		}
		// A null entry from a failed download leaves that slot hidden during the slide.
		if (_banners[_bannerIndex] != null)
		{
			fromUITexture.enabled = true;
			fromUITexture.mainTexture = _banners[_bannerIndex];
            Resize(_banners[_bannerIndex], fromUITexture);
			bannerInterval = interval;
		}
		else
		{
			fromUITexture.enabled = false;
		}

		if( next )	//	次のバナー表示
		{
			toUITexture.transform.localPosition = new Vector3( bannerInterval, 0f, _bannerDepth );
			// The index wraps both ways: with 3 banners, next from 2 gives 0, and back from 0
			// gives (0+3-1)%3 = 2.
			_bannerIndex = (_bannerIndex+1)%_banners.Count;
		}
		else		//	前のバナー表示
		{
			toUITexture.transform.localPosition = new Vector3( -bannerInterval, 0f, _bannerDepth );
			_bannerIndex = (_bannerIndex+_banners.Count-1)%_banners.Count;
		}
        
		if (_banners[_bannerIndex] != null)
		{
			toUITexture.enabled = true;
			toUITexture.mainTexture = _banners[_bannerIndex];
            Resize(_banners[_bannerIndex], toUITexture);
			bannerInterval = interval;
		}
		else
		{
			toUITexture.enabled = false;
		}
		
		
		// The incoming slot becomes the active one, so the next slide uses the other slot as the
		// incoming image.
		_currentActiveUITexture = _currentActiveUITexture ^ 1;
		SlideEnable = false;
		
		//バナーアニメーション
		var nextPos = next ? -bannerInterval : bannerInterval;
		// Only the outgoing tween's completion reports the new index and re-enables sliding; both
		// tweens share the same duration and easing.
		Holoville.HOTween.HOTween.To( fromUITexture.transform, BANNER_ANIMATION_TIME, new TweenParms()
		                             .Prop(  "localPosition", new PlugVector3X( nextPos, EaseType.EaseInOutCirc ) )
		                             .OnComplete(()=>{
			if (onChangeAnimCompleteAction != null)
			{
				onChangeAnimCompleteAction(_bannerIndex);
			}
			SlideEnable = true;
		}) );
		Holoville.HOTween.HOTween.To( toUITexture.transform, BANNER_ANIMATION_TIME, new TweenParms()
		                             .Prop(  "localPosition", new PlugVector3X( 0f, EaseType.EaseInOutCirc ) ) );
	}

	#endregion

	private bool isEnable(BannerInfo info)
	{
		// start and end are compared with Unix time; both zero means always shown and an end of
		// zero means no end. For example, start 100 and end 200 show the banner for 100 <= now <
		// 200.
		if(info.end == 0UL && info.start == 0UL) return true;
		
		ulong time = DataManager.GetNowUnixTime();
		if(info.end > 0UL && info.end <= time) return false;
		if(time < info.start) return false;
		return true;
	}

    /// <summary>
    /// With keepWidthHeightRate, a texture that already fits inside the collider keeps its scale. A
    /// texture wider in proportion than the collider fits by width: 800x200 (rate 4) in a 400x200
    /// collider (rate 2) gets scale 400x100. Otherwise the height fits and the width uses the fixed
    /// 640/BANNER_INTERVAL ratio, so a height of 200 gives a width of 320.
    /// </summary>
    private void Resize(Texture2D tex, UITexture currentTex) {
        if (keepWidthHeightRate) {
            var boxCollider = collider as BoxCollider;
            if (boxCollider != null && tex.height != 0) {
                if (boxCollider.size.y != 0) {
                    float texRate = (float)tex.width / (float)tex.height;    // 画像の幅高さ
                    float colRate = boxCollider.size.x / boxCollider.size.y; // boxColliderの幅高さ
                    if (tex.width <= boxCollider.size.x && tex.height <= boxCollider.size.y) {
                        // 何もしない
                    } else if (texRate > colRate) {
                        Debug.LogError(currentTex.transform.localScale);
                        currentTex.transform.localScale = new Vector3(boxCollider.size.x, boxCollider.size.x / texRate);
                        Debug.LogError("new " + currentTex.transform.localScale);
                    } else {
                        Debug.LogError(currentTex.transform.localScale);
                        currentTex.transform.localScale = new Vector3(boxCollider.size.y * 640f / BANNER_INTERVAL, boxCollider.size.y);
                        Debug.LogError("new " + currentTex.transform.localScale);
                    }
                }
            }
        }
        // resizeTexture then sets the scale to the texture's pixel size, makes that width the
        // slide distance, resizes the box collider to match and calls onTextureResize.
        if (resizeTexture) {
            currentTex.transform.localScale = new Vector3(tex.width, tex.height);
            bannerInterval = tex.width;
            var boxCollider = collider as BoxCollider;
            if (boxCollider != null) {
                boxCollider.size = new Vector3(tex.width, tex.height);
            }
            if (onTextureResize != null) {
                onTextureResize(tex);
            }
        }
    }
}
