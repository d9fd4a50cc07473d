/*
 * Runs the home scene. It keeps a registry that maps each DisplayState to a registered DisplayBase
 * view. Awake and Start pick the view the scene opens on, and later view changes go through the
 * three switch methods; each refuses while a DisplayChanger is active and updates prevState and
 * currentState only when the changer's callback fires. After the first view appears, Start begins
 * the daily flow: an optional confirmation, a service call, an optional login bonus view, then
 * DailyExec, which may open a notice web view and returns to MYPAGE_TOP. Banner textures and asset
 * bundles are cached by URL and dropped on daily refresh and on destroy.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameMessage;
using JsonFx.Json;

/// <summary>
/// HomeSceneのマネージャ.
/// </summary>
public class HomeSceneManager : MonoBehaviour
{
	/// <summary>
	/// ステート状態を管理するクラス.
	/// </summary>
	public enum DisplayState
	{
		NONE = 0,			// 無効.
		EMPTY,				// 空.
		LOGIN_BONUS,		// ログインボーナス.
		MYPAGE_TOP,			// マイページトップ.
		/// <summary>
		/// DEFAULT_TOP shares MYPAGE_TOP's value, so parsing "DEFAULT_TOP" yields the same state as
		/// "MYPAGE_TOP". MENU_TOP's numbering continues from that shared value.
		/// </summary>
		DEFAULT_TOP = MYPAGE_TOP,			// デフォルトトップ.
		MENU_TOP,			// メニュートップ.
		MENU_POST,			// メニュー/お知らせ.
		MENU_FRIEND_TOP,	// メニュー/フレンドトップ.
		MENU_FRIEND_FOLLOW,	// メニュー/フレンド/フォロー.
		MENU_FRIEND_FOLLOWER,// メニュー/フレンド/フォロワー.
		MENU_FRIEND_BEST,	// メニュー/フレンド/おススメ.
		MENU_FRIEND_SEARCH_AND_CHANGENAME,	// メニュー/フレンド/検索・名前変更.
		MENU_FRIEND_SEARCH_RESULT,			// メニュー/フレンド/検索結果.
		MENU_MISSIONS,		// メニュー/ミッション.
		CAMPAIGN,			// キャンペーン.
		QUEST_AREA,			// クエストトップ(エリア選択).
		QUEST_AREA_EVENT,	// クエストトップ(エリア選択/イベント).
		QUEST_STAGE,		// クエストトップ(ステージ選択).
		QUEST_FRIEND,		// クエスト/決行方法選択.
		QUEST_CONFIRM,		// クエスト/確認画面.
		QUEST_RANKING_TOP,	// クエスト/ランキングランディング.
		QUEST_RANKING,		// クエスト/ランキング.
		QUEST_RANKING_SELF,	// クエスト/ランキングランディング(自分の順位).
		QUEST_TOWER_TOP,    // クエスト/共闘の塔ランディング.
		QUEST_AREA_RANKING_EVENT,	// クエストトップ(エリア選択/ランキングイベント).
		QUEST_FRIEND_SCORE,	// クエスト/決行方法選択(スコア規定).
		QUEST_LEAGUE_TOP,    // クエスト/リーグバトル.
		QUEST_LEAGUE_EVENT_TOP,	// クエスト/イベントリーグトップ.
		QUEST_LEAGUE_EVENT_RANKING,	// クエスト/リーグイベントランキング一覧.
		QUEST_LEAGUE_EVENT_RANKING_SELF,	// クエスト/リーグイベントランキング自分.
		QUEST_LEAGUE_EVENT_RANKING_SELF_YESTERDAY,	// クエスト/リーグイベントランキング自分(前日).
		SHOP_TOP,			// ショップトップ.
		SHOP_BUY,			// ショップ/購入(未実装).
		SHOP_EXCHANGE_BIDAMA,			// 氷玉交換
		GACHA_TOP,			// ガチャトップ.
		GACHA_RECOMMAND,	// ガチャ/おすすめ(未使用).
		GACHA_EXECUTE,		// ガチャ/実行.
		PARTY_TOP,			// パーティトップ/戦力編成.
		PARTY_EDIT,			// パーティトップ/編成へ移動.
		PARTY_EDIT_SELECT,	// パーティトップ/編成へ移動/基本パーティー選択モード.
		PARTY_ENHANCE_BASE,	// パーティー/強化ベース(未使用).
		PARTY_ENHANCE,		// パーティー/強化.
		PARTY_ENHANCE_EXECUTE,	// パーティー/強化/実行.
		PARTY_ENHANCE_SELECT,	// パーティー/強化/素材姫選択.
		PARTY_EVOLUTION_BASE,	// パーティー/進化ベース(未使用).
		PARTY_EVOLUTION,		// パーティー/進化.
		PARTY_EVOLUTION_EXECUTE,// パーティー/進化/実行.
		PARTY_ABILITY_BASE,	// パーティー/寄憑ベース(未使用).
		PARTY_ABILITY,		// パーティー/寄憑.
		PARTY_ABILITY_SELECT,	// パーティー/寄憑/能力選択.
		PARTY_ABILITY_HIMESELECT,	// パーティー/寄憑/姫選択.
		PARTY_ABILITY_EXECUTE,	// パーティー/寄憑/実行.
		PARTY_PREVIEW,		// パーティー/編成プレビュー.
		PARTY_SELL_BASE,	// パーティー/売却ベース(未使用).
		PARTY_SELL,			// パーティー/売却.
		PARTY_ENCYCLOPEDIA,
		PARTY_PRE_ENCYCLOPEDIA,
		HIME_INFO,			// 姫情報.

		MAINTENANCE,		// メンテナンス.
		
		RESULT,				// リザルト.
		LEAGUE_RESULT,		// リーグ用リザルト.
		LEAGUE_EXCHANGE,	// リーグ用交換.

		FRIEND_INVITE,		// 紹介.

	}

	/// <summary>
	/// When hookChangeAction is set, SwitchDisplay hands its target and delta to this delegate
	/// instead of switching.
	/// </summary>
	public delegate void HookChangeAction(DisplayState targetState, float delta);

	/// <summary>
	/// ホームのディスプレイ切り替え時間.
	/// </summary>
	public const float SLIDE_ANIMATION_TIME = 0.2f;
	

	// 基準となるiPadの画面の横幅
	private const float BASE_SCREEN_WIDTH_IPAD = 768f;
	// 吹き出し更新時間(稼働中の時のみ)
	private const float BALLOON_UPDATE_TIME = 30.0f;

	/// <summary>
	/// A view can be switched to only after it has been registered here. Start waits each frame
	/// until the start state's view has registered itself.
	/// </summary>
	Dictionary<DisplayState, DisplayBase>	_displayList;	//!< ホームで表示するビューのリスト.
	/// <summary>
	/// DailyCheck sets this to false when it launches the daily coroutine. DailyExec sets it back
	/// to true once any notice window has closed, or at once when no notice is shown.
	/// </summary>
	public bool				isDailyExec = true;		//!< デイリー処理の完了.
	/// <summary>
	/// ShowBalloonAGP shows the balloon only while this is true.
	/// </summary>
	public bool				isInitAGP{ set; get; }	//!< AGPが初期化されているかどうか.
	private float			_balloonTime = 0.0f;	//!< 吹き出し更新時間用.
	/// <summary>
	/// Stops a second re-authorisation window from opening on top of one already shown. The
	/// window's close button clears it.
	/// </summary>
	private bool			isOpen;					//!< 認証切れウィンドウを表示中かどうか.



	/// <summary>
	/// ReleaseCheck sets this from the release check's agp flag, or to false when there is no
	/// release check data.
	/// </summary>
	public static bool		isRelease { get; private set; }		//!< 共通ライブラリからのリリースチェックの結果が正しいかどうか.
	
	/// <summary>
	/// Set directly only in Start. After that it changes only inside a switch callback, so while a
	/// slide runs it still holds the outgoing state.
	/// </summary>
	public DisplayState	currentState { get; private set; }		//!< 現在のステート.
	/// <summary>
	/// Written as soon as a switch is accepted, so during a transition it differs from
	/// currentState.
	/// </summary>
	public DisplayState	targetState { get; private set; }		//!< 次のステート.
	public DisplayState	prevState { get; private set; }			//!< 前のステート.
	/// <summary>
	/// Start sets this from the area the player returned from, for example QUEST_RANKING_TOP for
	/// the active ranking area. Otherwise it stays at QUEST_AREA, the value from Awake.
	/// </summary>
	public DisplayState questState { get; set; }				//!< 進行中のステート.	
	/// <summary>
	/// Awake picks this first. Start may replace it from startAreaId and from a forced display.
	/// </summary>
	public DisplayState startState { get; private set; }			//!< このシーン開始時の最初のステート.
	/// <summary>
	/// Non-zero only when Awake saw a recorded quest end area on return from the game scene. Start
	/// then uses it to choose the quest view.
	/// </summary>
	public int startAreaId { get; private set; }					//!< このシーン開始時の最初のエリアID.
	public HookChangeAction hookChangeAction { get; set; }			//!< 切り替え処理の乗っ取り.
	/// <summary>
	/// True from the start of GetDaily until either service callback has run. DailyCheck and
	/// GetDaily both refuse to begin a second run while it is set.
	/// </summary>
	public bool _dailyCheckRunning { get; private set; }			//!< デイリーチェック実行中かどうか.

	/// <summary>
	/// デイリーウィンドウを表示中かどうか.
	/// </summary>
	public bool NoticeWindowOpen
	{
		get {
			// Reflects only the daily notice window. The end action clears the reference, which
			// flips this back to false.
			return _dailyNoticeWindow != null;
		}
	}

	/// <summary>
	/// ユーザー検索結果の一時保存.
	/// </summary>
	public UserSearchDto userSearchDto
	{
		get {
			return _tmpSearchDto;
		}
		set {
			_tmpSearchDto = value;
		}
	}

	/// <summary>
	/// The three switch methods store the changer here. While it is non-null, each of them returns
	/// false without acting.
	/// </summary>
	private DisplayChanger	_changer;		//!< ビューのスイッチングを行うための機能オブジェクト.
	private HomeBackPanel _backGroup;
	private HomeHeaderGroup		_headerGroup;	//!< ヘッダービュー.
	private HomeFooterGroup		_footerGroup;	//!< フッタービュー.

	private HomeHimeInformationDisplay	_himeInfo;		//!< 姫情報開き用.
	private HomeHimeListObject			_himeListObject;//!< 姫リストのオブジェクト.
	private AbilityListObject			_abilityListObject; //!< 託宣リストのオブジェクト

	private QuestManager				_questManager;	//!< クエストのエリア状態とか持っているオブジェクト
	private NewInfoManager				_newInfoManager;	//!< NEWアイコン管理オブジェクト
	private GachaDisplay2				_gachaInfo;		//!< ガチャオブジェクト.

	private PowerInfoGroup				_powerInfoGroup;	//!< 電力確保オブジェクト.

	#region DailyWindow
	/// <summary>
	/// Non-null from the time DailyExec creates the window until its end action runs. DailyCheck
	/// treats a non-null value as a daily flow already in progress.
	/// </summary>
	private WebViewWindow				_dailyNoticeWindow;	//!< デイリーウィンドウ.
	#endregion

	UserSearchDto _tmpSearchDto = null;

	#region BannerTexture

	/// <summary>
	/// Keyed by URL. Adding a texture for a URL already present replaces the stored texture.
	/// </summary>
	private Dictionary<string, Texture2D> _bannerTextureDict;	//!< バナーのテクスチャースロット.

	/// <summary>
	/// Holding a key marks that URL as already requested, even if the stored bundle is null.
	/// </summary>
	private Dictionary<string, AssetBundle> _bannerTextureAssetBundleDict;	//!< request済みURLリスト.

	#endregion

	/// <summary>
	/// Stringからディスプレイのステートに変換します.
	/// </summary>
	/// <returns>对应的display枚举.</returns>
	/// <param name="type">ディースプレー名.</param>
	public static DisplayState DisplayStateTypeWithString( string type )
	{
		try {
			// This overload matches names case-sensitively and also accepts numeric strings; for
			// example "3" gives MYPAGE_TOP. A null, empty or unknown name throws, and the catch
			// turns that into NONE.
			return (DisplayState)Enum.Parse( typeof( DisplayState ), type );
		}
		catch {
			Debug.LogError( "HomeSceneManager.DisplayState Enum.Parse Error : " + type );
			return DisplayState.NONE;
		}
	}

	/// <summary>
	/// ディスプレイを取得します.
	/// </summary>
	/// <returns>コンポーネントObject.</returns>
	/// <param name="state">姫表示種類.</param>
	public DisplayBase GetDisplay(DisplayState state)
	{
		// Returns null for an unregistered state instead of throwing.
		if (_displayList.ContainsKey(state)) {
			return _displayList[ state ];
		}
		return null;
	}


	#region Banner
	
	/// <summary>
	/// バナーAssetBundle　url 存在リスト加除.
	/// </summary>
	/// <param name="url">AssetBundleURL.</param>
	/// <param name="asstetBundle">urlからロードされた　AssetBundleの内容.</param>
	
	public void AddAssetBundleReuqestURL(string url,AssetBundle asstetBundle) {
		// When an entry already exists, the old bundle is unloaded with Unload(false) before being
		// replaced. That frees the bundle but leaves assets already loaded from it, such as cached
		// textures, in memory.
		if(_bannerTextureAssetBundleDict.ContainsKey(url)) {
			// すでにurlベースのアセットバンドルが登録されてるなら、
			// 既存のアセットバンドルをアンロードする
			var result = _bannerTextureAssetBundleDict [url] ;
			if (result != null) {
				result.Unload (false);
				result = null;
			}

			//値を更新する
			_bannerTextureAssetBundleDict [url] = asstetBundle;
		} else {
			// First request for this URL.
			_bannerTextureAssetBundleDict.Add (url, asstetBundle);
		}
	}

	/// <summary>
	/// request済みのURLかどうかの判定
	/// </summary>
	/// <returns><c>true</c>, if asset bundle UR ereuqested was ised, <c>false</c> otherwise.</returns>
	/// <param name="url">URl.</param>
	public bool IsAssetBundleURLReuqested(string url) {
		// True for any URL added above until it is removed or ClearAllBannerTexture runs.
		return _bannerTextureAssetBundleDict.ContainsKey (url);
	}

	/// <summary>
	/// Removes the asset bundle requested UR.
	/// </summary>
	/// <param name="url">URL.</param>
	public void RemoveAssetBundleReuqestURL(string url) {

		// 存在した場合に、アセットバンドルをアンロードする
		if (_bannerTextureAssetBundleDict.ContainsKey (url)) {
			// Unloads the bundle before dropping the key. Unload(false) leaves textures already
			// taken from it usable.
			var result = _bannerTextureAssetBundleDict [url];
			if (result != null) {
				result.Unload (false);
				result = null;
			}
			_bannerTextureAssetBundleDict.Remove (url);
		}

	}

	/// <summary>
	/// バナーのテクスチャー保留.
	/// </summary>
	/// <param name="url">ビュー姫種類.</param>
	/// <param name="tex">ビュー姫種類.</param>
	public void AddBannerTexture( string url, Texture2D tex )
	{
		// Removing and then adding is an overwrite. The previous texture object is not destroyed
		// here.
		if (!_bannerTextureDict.ContainsKey (url)) {
			_bannerTextureDict.Add (url, tex);
		} else {

			// key存在した場合は、値を更新する
			_bannerTextureDict.Remove (url);
			_bannerTextureDict.Add (url, tex);

		}
	}

	public void ClearAllBannerTexture() {
		// Only drops both maps' references. Unlike RemoveAssetBundleReuqestURL, this does not call
		// Unload on the bundles.
		_bannerTextureDict.Clear ();
		_bannerTextureAssetBundleDict.Clear ();
	}

	public bool IsBannerTextureExist( string url )
	{
		return _bannerTextureDict.ContainsKey( url ) ;
	}

	public Texture2D GetBannerTexture( string url )
	{
		if (_bannerTextureDict.ContainsKey (url)) {
			return _bannerTextureDict[url];
		}
		return null;
	}

	#endregion

	/// <summary>
	/// Home画面初期化.
	/// </summary>
	void Awake()
	{
		// Bannerリストを生成
		_bannerTextureDict = new Dictionary<string, Texture2D> ();
		// The maps are created here so that views registering during their own Awake or Start find
		// them ready.
		_bannerTextureAssetBundleDict = new Dictionary<string, AssetBundle> ();

		_displayList = new Dictionary<DisplayState, DisplayBase>();
		// The states start at NONE. The real current state is set only once Start has shown the
		// first view.
		currentState = DisplayState.NONE;
		targetState = DisplayState.NONE;
		prevState = DisplayState.NONE;
		// QUEST_AREA is the default quest state. Start overrides it when returning to a specific
		// area.
		questState = DisplayState.QUEST_AREA;
		startAreaId = 0;

		// A pending quest result takes priority over everything else: the league result view if a
		// league result exists, otherwise the normal result view.
		if( DataManager.GetQuestResultStatus() != null ){
			if (!DataManager.Instance.ExistsLeagueResult) {
				startState = DisplayState.RESULT;
			} else {
				startState = DisplayState.LEAGUE_RESULT;
			}
		} else if( TutorialManager.IsTutorialEnd ){
			if (_newInfoManager != null && _questManager != null) {
				_newInfoManager.UpdateNewInfo (_questManager);			
			}
			// A pending daily check opens on EMPTY as a placeholder. The daily flow later moves to
			// the login bonus view or MYPAGE_TOP.
			if ( DataManager.IsDailyCheck() ) {
				startState = DisplayState.EMPTY;
			}else if( GameManager.Instance.AgoScene == GameManager.Scenes.Game ) {
				int areaId = DataManager.GetQuestEndAreaId();
				if( areaId > 0 ) {
					startAreaId = areaId;
					var areaInfo = DataManager.GetQuestInformation(startAreaId);
					if( areaInfo != null ) {
						if (!areaInfo.IsLeague) {
							startState = DisplayState.QUEST_STAGE;
						} else {
							startState = DisplayState.QUEST_LEAGUE_TOP;
						}
					}
					// Clears the recorded area so that a later entry into the scene does not reuse
					// it.
					DataManager.SetQuestEndAreaId(0);
				}else {
					// Returned from the game scene without a recorded area, so the area list is
					// shown.
					startState = DisplayState.QUEST_AREA;
				}
			}else {
				startState = DisplayState.MYPAGE_TOP;
			}
		}
		else if( TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2 ){
			// This tutorial step starts the scene on the gacha view.
			startState = DisplayState.GACHA_TOP;
		}
		else{
			// チュートリアル開始.
			startState = DisplayState.QUEST_AREA;
		}
	}

	/// <summary>
	/// ホーム削除呼び出し.
	/// </summary>
	private void OnDestroy() {
		// SEの解放.
		SoundManager.UnLoadSEGroup( "Home" );
		// Unloads the same two sound effect groups that Start loaded.
		SoundManager.UnLoadSEGroup( "Gacha" );

		// 通常クエストの際はBGM止める.
		if( _questManager.AreaStatus == null ){
			SoundManager.StopBGMFadeOut( 2.0f );
		}else{
			if( _questManager.AreaStatus.Quest.IsLeague == false ){
				SoundManager.StopBGMFadeOut( 2.0f );
			}
		}

		// クリア
		ClearAllBannerTexture ();
	}

	/// <summary>
	/// AGPの認証切れ通知.
	/// </summary>
	private void AGPCanAuthorizeCallback( string jsonstr )
	{
		// The payload is expected to be a flat JSON object of string values.
		Debug.LogError( "##### AGPCanAuthorizeCallback called :" + jsonstr );
		Dictionary<string, string> dic = JsonReader.Deserialize< Dictionary<string, string> >( jsonstr );
		// 再ログインフラグを取得する
		int reloginFlg = int.Parse(dic["reloginFlg"]); // 0:再認証不要　1:再認証必要
		Debug.LogError( " reloginFlg:" + reloginFlg);

		if( reloginFlg != 0 )
		{
			// Only one error window is shown at a time. Repeated callbacks while it is open do
			// nothing.
			if (isOpen == false) {

				ConfirmWindowError win = CommonWindowBase.Create<ConfirmWindowError>( this.gameObject );
				// Keeps the window's x and y and replaces only its local z.
				win.transform.localPosition = new Vector3( win.transform.localPosition.x, win.transform.localPosition.y, -550f );
				win.MainText = GameDefine.GetLocalString( "API_OTHER_ERROR" );
				win.Title = GameDefine.GetLocalString( "purchase_failed_title" );
				win.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ( cw ) =>
				                  {
					// Closing the window clears isOpen, so a later callback can show it again.
					cw.Close();
					isOpen = false;
				}, 0f);
				win.Open();
				isOpen = true;

			}
		}
	}

	/// <summary>
	/// AGPのエラーハンドリング.
	/// </summary>
	private void AGPErrorCallback( string jsonstr )
	{
		Debug.LogError( "##### AGPErrorCallback called :" + jsonstr );
		Dictionary<string, string> dic = JsonReader.Deserialize< Dictionary<string, string> >( jsonstr );
		// The payload must carry all four keys errorCode, recoveryType, message and funcName; any
		// missing key throws before the scene change.
		string errorCode = dic["errorCode"];
		string recoveryTypeStr = dic["recoveryType"];

		// Network is only a placeholder. Either the parse result or Nothing always overwrites it.
		AGP.RecoveryType recoveryType = AGP.RecoveryType.Network;
		try {
			recoveryType = (AGP.RecoveryType)Enum.Parse( typeof( AGP.RecoveryType ), recoveryTypeStr );
		}
		catch {
			Debug.LogError( "AGP.RecoveryType Enum.Parse Error : " + recoveryTypeStr );
			recoveryType = AGP.RecoveryType.Nothing;
		}

		string message = dic["message"];
		string funcName = dic["funcName"];
		Debug.LogError( "errorCode:" + errorCode + ", recoveryType:" + recoveryType.ToString() + ", message:" + message + ", funcName:" + funcName);
		

		// 強制終了エラー
		DestroyAGP();
		GameManager.KillAndMoveScene( "Title", this, new GameManager.WaitFunction[0] );
		
	}

	/// <summary>
	/// AGP初期化.
	/// </summary>
	public void InitAGP()
	{
		Debug.Log( "##### AGP InitAGP" );
	}

	/// <summary>
	/// AGP吹き出し用ボタンを表示します.
	/// </summary>
	public void ShowAGP()
	{
	}
	/// <summary>
	/// AGP吹き出し用ボタンを消します.
	/// </summary>
	public void HideAGP()
	{
	}
	/// <summary>
	/// AGP吹き出し用ボタンを削除します.
	/// </summary>
	public void DestroyAGP()
	{
	}

	/// <summary>
	/// AGP吹き出し用ボタンをあれば表示します.
	/// </summary>
	public void ShowBalloonAGP()
	{
		// The balloon shows only after isInitAGP has been set and while the AGP UI is not hidden.
		if( isInitAGP && AGP.IsHiddenUI() == false ){
			AGP.ShowBalloon();
		}
	}

	/// <summary>
	/// デイリーのウィンドウが表示できるかどうか.
	/// </summary>
	/// <returns><c>true</c>, if view daily window was caned, <c>false</c> otherwise.</returns>
	private bool CanViewDailyWindow()
	{
		// Returns the release check's camp flag, or false when there is no release check data.
		if (DataManager.GetReleaseCheck () != null) {
			return DataManager.GetReleaseCheck ().camp;
		}
		return false;
	}

	/// <summary>
	/// デイリー処理.
	/// </summary>
	private void DailyExec()
	{
		// The notice is skipped while a notice window is already open, but the header, footer and
		// top switch below still run.
		if (gameObject != null && _dailyNoticeWindow == null) {
			HideAGP();

			// デイリーWebView表示
			if (CanViewDailyWindow ()) {
				// The window is parented to the top UI root, not to this object, so it sits above
				// the home views.
				_dailyNoticeWindow = WebViewWindow.Create (GameUtility.GetTopUIRootObject (), GameDefine.DAILY_NOTICE_URL, Localize.Get ("web_view_title_daily_notice"));
				_dailyNoticeWindow.Open ();
				// When the notice closes, the power info check runs, the daily flow is marked
				// complete, and the reference is cleared so NoticeWindowOpen returns false.
				_dailyNoticeWindow.SetEndAction (() => {
					GetPowerInfoGroup ().CheckPowerInfo (PowerInfoGroup.PowerInfoPlace.HOME);
					ShowAGP ();
					isDailyExec = true;
					_dailyNoticeWindow = null;
				});
			} else {
				// When the notice may not be shown, the daily flow completes at once.
				ShowAGP ();
				isDailyExec = true;
			}
		}
		// These steps run whether or not a notice was opened. The home top is switched in
		// underneath any open web view.
		_questManager.UpdateQuestStatus();
		_headerGroup.SetHeaderState( HomeHeaderGroup.HeaderState.NORMAL );
		_footerGroup.SetFooterState( HomeFooterGroup.FooterState.TAB );
		SwitchDisplay( DisplayState.MYPAGE_TOP, -1f );
	}

    private void ReleaseCheck()
	{
		if (DataManager.GetReleaseCheck () != null) {
			Debug.Log( "##### ReleaseCheck : "+DataManager.GetReleaseCheck ().agp);
			// isRelease follows the release check's agp flag.
			isRelease = DataManager.GetReleaseCheck ().agp;
		} else {
			isRelease = false;
		}
	}

	/// <summary>
	/// 初期化(ディスプレイ登録部分).
	/// </summary>
	private IEnumerator Start()
	{
		// The forced display is read before the start state is worked out, because it overrides
		// that result below.
		DisplayState forcedDisplay = GetForcedDisplay ();

		// SEロード.
		SoundManager.LoadSEGroup("Home");
		SoundManager.LoadSEGroup( "Gacha" );

		// BGM読み込み.
		SoundManager.LoadBGMFile( "home" );

		// BGM設定.
		SoundManager.SetBGMFile( "home" );
		// The home BGM is loaded, set and played before the views are found, so it starts as soon
		// as the scene begins.
		SoundManager.PlayBGM( true );
		

		// 各コンポーネント取得
		_backGroup = GetComponentInChildren<HomeBackPanel>();
		// Most methods below use these cached components, so they are populated only from this
		// point of Start onward.
		_headerGroup = GetComponentInChildren<HomeHeaderGroup>();
		_footerGroup = GetComponentInChildren<HomeFooterGroup>();
		_himeInfo = GetComponentInChildren<HomeHimeInformationDisplay>();
		_gachaInfo = GetComponentInChildren<GachaDisplay2>();
		_himeListObject = GetComponentInChildren<HomeHimeListObject>();
		_abilityListObject = GetComponentInChildren<AbilityListObject>();
		_questManager = GetComponentInChildren<QuestManager>();
		_newInfoManager = GetComponentInChildren<NewInfoManager>();
		_powerInfoGroup = GetComponentInChildren<PowerInfoGroup>();

		// クエスト状態の取得
		_questManager.UpdateQuestStatus();
		// Only a return from the game scene with a recorded area reaches this branch. It can
		// replace the start state that Awake chose.
		if (startAreaId > 0) {
			var playAreaData = GetQuestManager().GetQuestAreaByAreaId( startAreaId );
			// If no area data is found, the scene falls back to the home top.
			if( playAreaData == null ) {
				// エリアデータが取れなかった場合は本来起こらないが、TOPに帰るようにする.
				startState = DisplayState.MYPAGE_TOP;
			}else {
				var rankingArea = DataManager.GetActiveRankingQuest();
				var towerArea = DataManager.GetActiveTowerQuest();
				// The areas are tested in this order: active ranking area, active tower area,
				// league area, then ordinary areas. For example, an area whose id equals the
				// active ranking quest's id, while the ranking area is open, opens its stage view
				// with questState QUEST_RANKING_TOP.
				if (rankingArea != null && playAreaData.Quest.id == rankingArea.id && _questManager.IsRankingAreaOpen()) {
					GetQuestManager().SetAreaData( playAreaData );
					startState = DisplayState.QUEST_STAGE;
					questState = DisplayState.QUEST_RANKING_TOP;
				}else if (towerArea != null && playAreaData.Quest.id == towerArea.id && _questManager.IsTowerAreaView()) {
					GetQuestManager().SetAreaData( playAreaData );
					startState = DisplayState.QUEST_STAGE;
					questState = DisplayState.QUEST_TOWER_TOP;
				}else if (playAreaData.Quest.IsLeague) {
					// リーグイベント開催中ならリーグイベントトップへ.
					var leagueEventArea = DataManager.Instance.GetActiveLeagueEventQuest();
					// A league area opens the league event top while a league event is running,
					// and the plain league top otherwise.
					if (leagueEventArea != null && leagueEventArea.IsOpenLeagueEvent()) {
						startState = DisplayState.QUEST_LEAGUE_EVENT_TOP;
					} else {
						startState = DisplayState.QUEST_LEAGUE_TOP;
					}
				}else {
					// An open area goes to its stage list. A closed event-type area falls back to
					// the event area list, and a closed normal area to the normal area list.
					if (playAreaData.Quest.IsOpen ()) {
						GetQuestManager ().SetAreaData (playAreaData);
						startState = DisplayState.QUEST_STAGE;
						questState = playAreaData.Quest.questType == GameDefine.QuestType.EVENT ? DisplayState.QUEST_AREA_EVENT : DisplayState.QUEST_AREA;
					} else if (playAreaData != null && playAreaData.Quest.questType != GameDefine.QuestType.NORMAL) {
						startState = DisplayState.QUEST_AREA_EVENT;
						questState = DisplayState.QUEST_AREA_EVENT;
					} else {
						startState = DisplayState.QUEST_AREA;
						questState = DisplayState.QUEST_AREA;
					}
				}
			}
		}
		// A forced display replaces whatever was chosen above, unless it is NONE or EMPTY.
		if (forcedDisplay != DisplayState.NONE && forcedDisplay != DisplayState.EMPTY) {
			startState = forcedDisplay;
		}

		// 初期表示.
		DisplayBase disp;
		while( !_displayList.TryGetValue( startState, out disp ) )yield return 0;
		while( !disp.IsStarted )yield return 0;

		// The first view is placed at zero offset and enabled directly, without a DisplayChanger,
		// so _changer stays null and a later switch is not blocked.
		disp.GetDisplayAnchor().relativeOffset = Vector2.zero;
		disp.OnEnableStart();
		disp.OnEnableComplete();
		currentState = startState;

		// Result screens skip the daily check here, so the result is shown without the daily flow
		// starting at once.
		if (startState != DisplayState.RESULT && startState != DisplayState.LEAGUE_RESULT) {
			// デイリー処理
			DailyCheck ( false );
		}

		// New表示の更新.
		UpdateNewInfo ();
	}

	/// <summary>
	/// 強制表示を行うディスプレイを取得します.
	/// </summary>
	/// <returns>強制表示ディスプレイ.</returns>
	private DisplayState GetForcedDisplay()
	{
		// The requested display comes from GameManager.HomeSceneDisplay and is checked against
		// what is currently viewable.
		DisplayState forcedDisplay = GameManager.HomeSceneDisplay;
		
		// All three ranking states are folded into QUEST_RANKING_TOP. For example,
		// QUEST_RANKING_SELF becomes QUEST_RANKING_TOP if the active ranking can be viewed, and
		// NONE otherwise.
		if (forcedDisplay == DisplayState.QUEST_RANKING_TOP || 
		    forcedDisplay == DisplayState.QUEST_RANKING ||
		    forcedDisplay == DisplayState.QUEST_RANKING_SELF) {
			forcedDisplay = DisplayState.QUEST_RANKING_TOP;
			var rankingArea = DataManager.GetActiveRankingQuest ();
			if (rankingArea == null || rankingArea.IsViewRanking () == false) {
				forcedDisplay = DisplayState.NONE;
			}
		}
		if (forcedDisplay == DisplayState.QUEST_TOWER_TOP) {
			forcedDisplay = DisplayState.QUEST_TOWER_TOP;
			var towerArea = DataManager.GetActiveTowerQuest ();
			// The tower request is dropped to NONE when there is no active tower quest or it
			// cannot be viewed.
			if (towerArea == null || towerArea.IsViewTower () == false) {
				forcedDisplay = DisplayState.NONE;
			}
		}

		return forcedDisplay;
	}

	/// <summary>
	/// NEW表示を更新します.
	/// </summary>
	public void UpdateNewInfo()
	{
		// Runs only after the tutorial has ended and once Start has fetched both managers.
		if (TutorialManager.IsTutorialEnd && _newInfoManager != null && _questManager != null) {
			_newInfoManager.UpdateNewInfo (_questManager);			
		}
	}
	
	/// <summary>
	/// デイリーチェックと初回前処理.
	/// </summary>
	public bool DailyCheck( bool tapCheck = true )
	{
		// Returns true without starting anything while a daily run is active, a login bonus view
		// exists under this object, or the notice window is open. For callers, true means the
		// daily flow is active.
		if( _dailyCheckRunning
		|| gameObject.GetComponentInChildren( typeof( LoginBonusDisplay ) ) != null
		|| _dailyNoticeWindow != null ) {
			return true;
		}

		// False means nothing is due: either the tutorial has not ended or no daily check is
		// pending.
		if (( TutorialManager.IsTutorialEnd && DataManager.IsDailyCheck()) == false) {
			return false;
		}

		// Before the first daily initialisation, the confirmation window is skipped.
		if (DataManager.IsDailyCheckInit == false) {
			tapCheck = false;
		}

		// isDailyExec stays false until DailyExec completes the flow.
		isDailyExec = false;
		StartCoroutine (GetDaily (tapCheck));
		return true;			
	}

	protected IEnumerator GetDaily(bool tapCheck)
	{
		// This second guard covers callers that start the coroutine without going through
		// DailyCheck.
		if (_dailyCheckRunning) {
			yield break;
		}
		_dailyCheckRunning = true;

		// ホームシーン開始前
		if (tapCheck) {
			
			// デイリーチェック開始前.
			ConfirmWindow infoWin = CommonWindowBase.Create<ConfirmWindow>( this.gameObject );
			// The endAction lambda captures the tapCheck parameter itself, so setting it to false
			// releases the wait loop below once the window has closed.
			infoWin.MainText = GameDefine.GetLocalString( "daily_change_info" );
			infoWin.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ( ConfirmWindow obj ) =>
			                      {
				infoWin.Close();
			}, 0f );
			infoWin.endAction = () =>
			{
				tapCheck = false;
			};
			infoWin.Open();
		}


		// 押して決定して以降へ
		while (tapCheck)yield return 0;

		bool getdailyEnd = false;

		// デイリー処理へ ※DailyExecを呼んでる箇所には注目しておくこと.
		UchihimeGameService.Instance.GetDaily ((response) => {

			// もしいつのまにかランキング開催中になっていたらそれでランキングバナーをoffにしてしまうことになるので.
			// まあ一回起動しちゃえばそっから先も見れるはずなので…
			_newInfoManager.CreateDailyExec(_questManager);

			if( response != null ){
				GetBonus( response );
			}else{
				DailyExec();
			}
			// Webviewはデイリーコンプリート待ち
			getdailyEnd = true;

			// UnityCacheファイルを削除
			UnityEngine.Caching.CleanCache ();

			// キャッシュした　BannerTexture削除
			ClearAllBannerTexture ();

			DataManager.RemoveRankingData ();

		}, (response) => {
			// On failure the loop is only released. DailyExec is not called, so isDailyExec stays
			// false.
			getdailyEnd = true;
		});

		while( !getdailyEnd )yield return 0;
		// Reset after either callback, so a later DailyCheck can run again.
		_dailyCheckRunning = false;
	}

	private void GetBonus( DailyLoginBonusDto bonus )
	{
		// リストを表示.
		GameObject obj = GameObject.Instantiate( Resources.Load( "Shared/Prefabs/LoginBonusDisplay" ) ) as GameObject;
		GameUtility.InitializeLocalTransform( gameObject, obj );

		LoginBonusDisplay bonusDisplay = obj.GetComponent<LoginBonusDisplay>();
		// DailyExec is the bonus view's completion callback, which continues the daily flow once
		// the bonus is dismissed.
		bonusDisplay.Initialize( bonus, () =>
		{
			DailyExec();
		} );

		RegistDisplay( HomeSceneManager.DisplayState.LOGIN_BONUS, bonusDisplay );

		// ホーム上の吹き出しアイコン解除
		HideAGP();

		// The login bonus view is entered with a 0.5-second black fade.
		SwitchDisplayBlack( DisplayState.LOGIN_BONUS, 0.5f );
	}

	/// <summary>
	/// デバッグ用のログインボーナスメッセージ生成処理.
	/// </summary>
	/// <returns>ログ文字列.</returns>
	/// <param name="bonus">ログインボーナスのデータ.</param>
	private string DebugGetBonusMesg( DailyLoginBonusDto bonus )
	{
		// Returns null when there is no bonus data or the bonus list is empty.
		if( bonus == null || bonus.loginBonus == null || bonus.loginBonus.Count == 0 ){
			return null;
		}
		// A gifted princess takes priority over the day's item. Its message is formatted from the
		// post_princess string with the degree and full name words.
		if( bonus.giftHime != null ){
			HimeInfo hInfo = DataManager.GetHimeInformation( bonus.giftHime.GetId() );
			if( hInfo == null ){
				Debug.LogError( "Login Data HimeInfo Nothing!" );
				return bonus.giftHime.GetId() + " : Error HimeInfo Nothing!";
			}
			return string.Format( Localize.Get( "post_princess" ), hInfo.GetWord( GameDefine.HimeWordType.DEGREE ), hInfo.GetWord( GameDefine.HimeWordType.FULL_NAME ) );
		}
		else if( bonus.loginBonus != null ){
			// Otherwise the entry whose day equals bonusDay is used, and its item name is returned
			// when it has one.
			var data = bonus.loginBonus.Find( (obj) =>
			                                 {
				return obj.day == bonus.bonusDay;
			});
			if( data != null ){
				if( data.giftItem != null ){
					return GameDefine.GetItemName( data.giftItem );
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	private void Update() {
	}

	/// <summary>
	/// アプリケーションのポーズ時.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	private void OnApplicationPause( bool pause )
	{
		//ポーズ時はデイリー処理チェック.
		if( pause == false 
		&& _footerGroup != null && _footerGroup.GetSelectedTab() == HomeFooterTab.TabType.QUEST ){
			// On resume, the daily check runs with confirmation, but only while the footer's quest
			// tab is selected.
			DailyCheck( true );
		}
	}

	/// <summary>
	/// ステートをセットしてディスプレイの切り替えを行う.
	/// </summary>
	/// <returns><c>true</c>, if slide display was switched, <c>false</c> otherwise.</returns>
	/// <param name="targetState">次のステート.</param>
	/// <param name="delta">切替時間.</param>
	public bool SwitchDisplay(DisplayState targetState, float delta = 1f)
	{
		//切り替え処理中は, 再切り替え処理を行わないための判定.
		if( _changer != null )return false;

		// 切り替え処理乗っ取り.
		if( hookChangeAction != null ){
			// A hook takes over the request completely. This returns false even though the hook
			// may perform its own switch.
			hookChangeAction.Invoke( targetState, delta );
			return false;
		}


		// 同じステートの場合、切り替え処理をしない.
		if (currentState == targetState) {
			// Switching to the current state is a no-op that returns false.
			return false;
		}

		// ステートが存在するかどうか確認する.
		DisplayBase d = null;
		// An unregistered target is logged and refused.
		if (_displayList.TryGetValue(targetState, out d) == false) {
			Debug.LogError("Not registered display : " + targetState);
			return false;
		}

		// 次のディスプレイエディタから見やすいように保存.
		this.targetState = targetState;

		// スライドを行うインスタンスを生成. (スライドにかかる時間を引数に入れる).
		// コールバメソッドでステート情報を入れ替える.
		_changer = DisplayChanger.SwitchSlide(
			_displayList[currentState],
			d,
			SLIDE_ANIMATION_TIME,
			delta,
			() =>
			{
				// prevState must be saved before currentState is overwritten. For example, sliding
				// from MYPAGE_TOP to GACHA_TOP leaves prevState = MYPAGE_TOP and currentState =
				// GACHA_TOP once the callback fires.
				prevState = currentState;
				currentState = targetState;
			}
		);


		// True means the transition was started, not that it has finished.
		return true;
	}

	/// <summary>
	/// ステートをセットしてディスプレイの切り替えを行う.
	/// </summary>
	/// <returns><c>true</c>, if slide display was switched, <c>false</c> otherwise.</returns>
	/// <param name="targetState">次のステート.</param>
	public bool SwitchDisplayQuick(DisplayState targetState)
	{
		//切り替え処理中は, 再切り替え処理を行わないための判定.
		if( _changer != null )return false;
		
		
		// 同じステートの場合、切り替え処理をしない.
		if (currentState == targetState)
		{
			return false;
		}
		
		// ステートが存在するかどうか確認する.
		DisplayBase d = null;
		// Unlike SwitchDisplay, hookChangeAction is not consulted here, so a quick switch bypasses
		// any hook.
		if (_displayList.TryGetValue(targetState, out d) == false)
		{
			Debug.LogError("Not registered display : " + targetState);
			return false;
		}
		
		// 次のディスプレイエディタから見やすいように保存.
		this.targetState = targetState;
		
		// スライドを行うインスタンスを生成. (スライドにかかる時間を引数に入れる).
		// コールバメソッドでステート情報を入れ替える.
		_changer = DisplayChanger.SwitchQuick(
			_displayList[currentState],
			d,
			() =>
			{
				// State is committed in the same order as the sliding switch.
				prevState = currentState;
				currentState = targetState;
			}
		);
		
		return true;
	}

	/// <summary>
	/// ステートをセットしてディスプレイの切り替えを行う.
	/// </summary>
	/// <returns><c>true</c>, if slide display was switched, <c>false</c> otherwise.</returns>
	/// <param name="targetState">次のステート.</param>
	public bool SwitchDisplayBlack(DisplayState targetState, float fadeTime)
	{
		//切り替え処理中は, 再切り替え処理を行わないための判定.
		if( _changer != null )return false;
		
		
		// 同じステートの場合、切り替え処理をしない.
		if (currentState == targetState)
		{
			return false;
		}
		
		// ステートが存在するかどうか確認する.
		DisplayBase d = null;
		// This method also ignores hookChangeAction. fadeTime is passed to the changer as the
		// length of the black transition.
		if (_displayList.TryGetValue(targetState, out d) == false)
		{
			Debug.LogError("Not registered display : " + targetState);
			return false;
		}
		
		// 次のディスプレイエディタから見やすいように保存.
		this.targetState = targetState;
		
		// スライドを行うインスタンスを生成. (スライドにかかる時間を引数に入れる).
		// コールバメソッドでステート情報を入れ替える.
		_changer = DisplayChanger.SwitchBlack(
			_displayList[currentState],
			d,
			fadeTime,
			() =>
			{
				prevState = currentState;
				currentState = targetState;
			}
		);

		return true;
	}

	/// <summary>
	/// 姫詳細画面を表示します.
	/// </summary>
	/// <param name="infoData">表示情報.</param>
	public void SwitchHimeInformation(HimeInformationData infoData)
	{
		// The info view is filled in and the header and footer are hidden before SwitchDisplay
		// runs. These steps take effect even if SwitchDisplay then declines.
		_himeInfo.OpenInfo(infoData);
		_headerGroup.SetHeaderState( HomeHeaderGroup.HeaderState.HIDE );
		_footerGroup.SetFooterState( HomeFooterGroup.FooterState.HIDE );
		SwitchDisplay( DisplayState.HIME_INFO, -1f );
	}

	/// <summary>
	/// 姫詳細画面を表示します.
	/// </summary>
	/// <param name="himeWork">表示した対象の.</param>
	public void SwitchHimeInformation( HimeWork himeWork )
	{
		// The back display is the state that is current when the call is made.
		HimeInformationData infoData = new HimeInformationData(himeWork, this.currentState);

		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// 姫詳細画面を表示します.
	/// </summary>
	/// <param name="himeWork">表示した対象の.</param>
	/// <param name="backDisplay">戻り先のディスプレイ.</param>
	public void SwitchHimeInformation( HimeWork himeWork, DisplayState backDisplay )
	{
		HimeInformationData infoData = new HimeInformationData(himeWork, backDisplay);

		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// 姫詳細画面を表示します.
	/// </summary>
	/// <param name="himeWork">表示した対象の.</param>
	/// <param name="viewType">情報描画タイプ.</param>
	public void SwitchHimeInformation( HimeWork himeWork, HomeHimeInformationDisplay.ViewType viewType )
	{
		HimeInformationData infoData = new HimeInformationData(himeWork, currentState);

		infoData.infoViewType = viewType;

		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// 姫詳細画面を表示します.
	/// </summary>
	/// <param name="himeWork">表示した対象の.</param>
	/// <param name="viewType">情報描画タイプ.</param>
	public void SwitchHimeInformation( HimeWork himeWork, HomeHimeInformationDisplay.ViewType viewType, bool Encyclopedia)
	{
		// Same as the view-type overload, plus the encyclopedia flag passed to the data
		// constructor.
		HimeInformationData infoData = new HimeInformationData(himeWork, currentState, Encyclopedia);
		
		infoData.infoViewType = viewType;
		
		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// ランキングトップへ切り替えを行います.
	/// </summary>
	/// <param name="delta">切替時間.</param>
	public bool SwitchRankingTop(float delta, DisplayState onFailDisplay = DisplayState.NONE, bool switchBlack = false) 
	{
		// When the ranking area cannot be viewed, this switches to the fallback if one was given.
		// A black fade uses delta, while a slide always uses 1f.
		if (_questManager.IsRankingAreaView() == false) {

			if( onFailDisplay != DisplayState.NONE ){
				if( switchBlack ){
					SwitchDisplayBlack ( onFailDisplay, delta );
				}else {
					SwitchDisplay ( onFailDisplay, 1f );
				}
			}
			return false;
		}

		// ランキング自分の順位情報を取っていない場合次に動かないでこの場で取得する.✩
		if (DataManager.GetRankingSelfData () == null) {
			var rankingArea = DataManager.GetActiveRankingQuest ();

			// Requests the self-ranking around the player's position, using the id of the active
			// ranking or 0 when there is none. The window size is RANKING_LENGTH / 2 with integer
			// division.
			var rankingId = (rankingArea == null || rankingArea.ranking == null) ? 0 : rankingArea.ranking.rankingId;
			// The switch happens in the success callback. On error nothing switches, yet this
			// method has already returned true.
			UchihimeGameService.Instance.GetRankingSelf (
				rankingId, 
				GameDefine.RANKING_LENGTH / 2, 
				(RankingSelfDataDto dto) => {
					if( switchBlack ){
						SwitchDisplayBlack (DisplayState.QUEST_RANKING_TOP, delta);
					}else {
						SwitchDisplay (DisplayState.QUEST_RANKING_TOP, delta);
					}
				}, 
				(SgApiErrorInfo info) => {
				}
			);
		} else {
			if( switchBlack ){
				SwitchDisplayBlack (DisplayState.QUEST_RANKING_TOP, delta);
			}else {
				SwitchDisplay (DisplayState.QUEST_RANKING_TOP, delta);
			}
		}

		// True also covers the case where the switch is still waiting on the ranking request.
		return true;
	}

	/// <summary>
	/// サポートメールの表示を開始する.
	/// </summary>
	public void OpenSupportMail()
	{
		// OnMailShow runs when the window confirms and OnMailCancel when it cancels.
		var win = CommonWindowBase.Create<ConfirmWindowMailer>( this.gameObject );
		win.SetUp( OnMailShow, OnMailCancel );
		win.Open();
	}

	/// <summary>
	/// メールの原稿作成を行います.
	/// </summary>
	private void OnMailShow()
	{
		// Both callbacks passed to the mail manager return without doing anything.
		MonoBehaviourSingleton<SupportMailManager>.Instance.Show(
			() =>
			{
				return;
			},
			() =>
			{
				return;
			}
		);
	}

	/// <summary>
	/// メール作成キャンセル.
	/// </summary>
	private void OnMailCancel()
	{
	}
	
	/// <summary>
	/// 姫証切り替え前ストーリー実行.
	/// </summary>
	public bool SwitchTowerTop(float delta, DisplayState onFailDisplay = DisplayState.NONE)
	{
		// If the tower cannot be viewed, this switches to the fallback with a 1-second slide when
		// one was given.
		if (_questManager.IsTowerAreaView() == false) {
			if( onFailDisplay != DisplayState.NONE ){
				SwitchDisplay ( onFailDisplay, 1f );
			}
			return false;
		}

		var tower = DataManager.GetActiveTowerQuest ();

		QuestNovelStatus qnStatus = new QuestNovelStatus ();
		// With no tower details the novel key is null, which is then checked against the local
		// read flags.
		qnStatus.key = tower.tower == null ? null : tower.tower.openingNovelKey;
		// An unread opening novel, or no local user data, goes through the novel load path instead
		// of switching directly.
		if (DataManager.GetLocalUserData () == null || DataManager.GetLocalUserData ().IsReadNovel (qnStatus.key) == false) {
			// 未読.
			DataManager.Instance.ContinueNovelLoad (qnStatus, (novel) => {
				// A non-empty script moves to the novel scene, with QUEST_TOWER_TOP as the return
				// view and the first party princess as leader. An empty script switches to the
				// tower view directly.
				if (string.IsNullOrEmpty (novel) == false) {
					NovelSystem.MainSystem.HomeDisplayBack = DisplayState.QUEST_TOWER_TOP;
					NovelSystem.MainSystem.SetNovelScript(novel);
					NovelSystem.MainSystem.SetLeaderID(DataManager.GetUserStatus().GetPartyHime(0).GetId() );
					GameManager.ChangeScene (GameManager.Scenes.Novel, null, true, false);
				} else {
					// TOWER表示へ
					SwitchDisplay (DisplayState.QUEST_TOWER_TOP, delta);
				}
			});
			// Returns false on this path even though the load callback may still switch to the
			// tower view.
			return false;
		}
		SwitchDisplay (DisplayState.QUEST_TOWER_TOP, delta);
		return true;
	}

	/// <summary>
	/// メニューのお知らせを表示する.
	/// </summary>
	/// <param name="delta">切替時間.</param>
	public bool SwitchMenuPost(float delta, DisplayState onFailDisplay = DisplayState.NONE)
	{
		// Each call instantiates a new post view under this object before registering it.
		GameObject obj = GameObject.Instantiate(Resources.Load("Shared/Prefabs/PostDisplay")) as GameObject;
		GameUtility.InitializeLocalTransform( this.gameObject, obj );

		var post = obj.GetComponent<PostDisplay>();
		// Without a PostDisplay component on the prefab, the optional fallback is used and this
		// returns false.
		if( post == null ){
			if( onFailDisplay != DisplayState.NONE ){
				SwitchDisplay( onFailDisplay, 1f );
			}
			return false;
		}
		// Home画面のDisplayにいれて、SwitchするとLateになり、Backにさせておいたとしても、無視される.
		RegistDisplay( HomeSceneManager.DisplayState.MENU_POST, post );
		SwitchDisplay(DisplayState.MENU_POST, -1f);

		return true;
	}

	/// <summary>
	/// 姫詳細画面をレベル往&強化表情で表示します.
	/// </summary>
	/// <param name="himeWork">表示したい姫ワーク</param>
	/// <param name="firstAnimationWaitTime">ステータス表示までの時間</param>
	public void SwitchHimeInformationEnhance(HimeWork himeWork, HimeWork prevHimeWork, List<GameMessage.HimeLevelUpStatus> levelupStatus, float ratio, float firstAnimationWaitTime)
	{
		// The info view normally returns to the enhance screen. If the princess has reached max
		// level, it returns to the enhance base instead.
		DisplayState backDisplay = DisplayState.PARTY_ENHANCE;

		Debug.Log("lv" + himeWork.Lv + " lvM" + himeWork.LvMax);
		if (himeWork.IsLevelMax())
		{
			// 強化結果の姫が強化最大になっていたらベースへ戻る.
			backDisplay = DisplayState.PARTY_ENHANCE_BASE;
		}

		// The LVUP view compares the previous princess and the level-up list, and uses the given
		// ratio and animation wait.
		HimeInformationData infoData = new HimeInformationData(himeWork, backDisplay);
		infoData.infoViewType = HomeHimeInformationDisplay.ViewType.LVUP;
		infoData.firstAnimationWaitTime = firstAnimationWaitTime;
		infoData.SetEnhanceData(prevHimeWork, levelupStatus);
		infoData.ratio = ratio;
		infoData.shareDisplay = GameDefine.ShareDisplay.PARTY_ENHANCE;

		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// 姫詳細画面を進化表示で表示します.
	/// </summary>
	/// <param name="himeWork">表示したい姫ワーク</param>
	/// <param name="firstAnimationWaitTime">進化表示アニメーションまでの時間</param>
	public void SwitchHimeInformationEvolution(HimeWork himeWork, float firstAnimationWaitTime)
	{
		// Evolution always returns to PARTY_EVOLUTION_BASE and uses the NEW view type.
		DisplayState backDisplay = DisplayState.PARTY_EVOLUTION_BASE;

		HimeInformationData infoData = new HimeInformationData(himeWork, backDisplay);
		infoData.firstAnimationWaitTime = firstAnimationWaitTime;
		infoData.infoViewType = HomeHimeInformationDisplay.ViewType.NEW;
		infoData.shareDisplay = GameDefine.ShareDisplay.PARTY_EVOLUTION;
		
		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// 姫詳細画面を託宣増減表示で表示します.
	/// </summary>
	/// <param name="himeWork">表示したい姫ワーク</param>
	/// <param name="firstAnimationWaitTime">託宣入れ替わり表示アニメーションまでの時間</param>
	public void SwitchHimeInformationAbility(HimeWork himeWork, HimeWork prevHimeWork, List<GameMessage.HimeLevelUpStatus> levelupStatus, float ratio, float firstAnimationWaitTime)
	{
		DisplayState backDisplay = DisplayState.PARTY_ABILITY;

		HimeInformationData infoData = null;
		// When there is no resulting princess, the previous one is shown instead; both cases
		// return to PARTY_ABILITY.
		if (himeWork != null)
		{
			infoData = new HimeInformationData(himeWork, backDisplay);
		}
		else
		{
			infoData = new HimeInformationData(prevHimeWork, backDisplay);
		}
		infoData.infoViewType = HomeHimeInformationDisplay.ViewType.ABILITY_AWAKE;
		infoData.firstAnimationWaitTime = firstAnimationWaitTime;
		infoData.SetEnhanceData(prevHimeWork, levelupStatus);
		infoData.ratio = ratio;


		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// 姫詳細画面をガチャ表示で表示します.
	/// </summary>
	/// <param name="himeWork">表示したい姫ワーク</param>
	/// <param name="firstAnimationWaitTime">進化表示アニメーションまでの時間</param>
	public void SwitchHimeInformationGet(HimeWork himeWork, DisplayState backDisplay, float firstAnimationWaitTime)
	{

		HimeInformationData infoData = new HimeInformationData(himeWork, backDisplay);
		infoData.firstAnimationWaitTime = firstAnimationWaitTime;
		infoData.infoViewType = HomeHimeInformationDisplay.ViewType.NEW;
		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// 姫詳細画面をガチャ表示で表示します.拡張用
	/// </summary>
	/// <param name="infoData">表示情報.</param>
	public void SwitchHimeInformationGet(HimeInformationData infoData)
	{
		// Overwrites the view type on the caller's data object before showing it.
		infoData.infoViewType = HomeHimeInformationDisplay.ViewType.NEW;
		SwitchHimeInformation( infoData );
	}

	/// <summary>
	/// 姫詳細画面を愛情会話表示で表示します.
	/// </summary>
	/// <param name="himeWork">表示したい姫ワーク</param>
	/// <param name="firstAnimationWaitTime">進化表示アニメーションまでの時間</param>
	public void SwitchHimeInformationLoveTalk(HimeWork himeWork, DisplayState backDisplay, float firstAnimationWaitTime, HimeWork prevHime)
	{
		HimeInformationData infoData = new HimeInformationData(himeWork, backDisplay);
		// Love talk shows only the previous princess for comparison, so the level-up list is null.
		infoData.SetEnhanceData(prevHime, null);
		infoData.firstAnimationWaitTime = firstAnimationWaitTime;
		infoData.infoViewType = HomeHimeInformationDisplay.ViewType.LOVE_TALK;
		
		SwitchHimeInformation(infoData);
	}

	/// <summary>
	/// 姫情報画面から前画面へ戻る.
	/// </summary>
	public void SwitchBackHimeInformation( DisplayState prev )
	{
		// Returns with a fixed 1-second slide delta.
		SwitchDisplay(prev, 1f );
	}

	/// <summary>
	/// ディスプレイを登録します.
	/// </summary>
	/// <returns><c>true</c>, if display was registed, <c>false</c> otherwise.</returns>
	/// <param name="state">ディスプレイ姫の種類.</param>
	/// <param name="display">コンポーネントオブジェクト.</param>
	public bool RegistDisplay(DisplayState state, DisplayBase display)
	{
		// The first registration for a state wins. Later attempts are refused and the existing
		// view stays.
		if (_displayList.ContainsKey(state)) {
			Debug.LogWarning("registed display.");
			return false;
		}
		_displayList.Add(state, display);
		return true;
	}

	/// <summary>
	/// ディスプレイを登録から消去します.
	/// </summary>
	/// <returns><c>true</c>, if display was unregisted, <c>false</c> otherwise.</returns>
	/// <param name="state">姫種類.</param>
	public bool UnRegistDisplay(DisplayState state)
	{
		// Removing a state only drops it from the registry. The view object itself is left alone.
		if (_displayList.ContainsKey(state)) {
			_displayList.Remove(state);
			return true;
		}
		Debug.LogWarning("not registed display.");
		return false;
	}

	/// <summary>
	/// クエストステータス管理オブジェクトを取得します.
	/// </summary>
	/// <returns>クエスト状態オブジェクト.</returns>
	public QuestManager GetQuestManager()
	{
		return _questManager;
	}

	/// <summary>
	/// NEW管理オブジェクトを取得します.
	/// </summary>
	/// <returns>クエスト状態オブジェクト.</returns>
	public NewInfoManager GetNewInfoManager()
	{
		return _newInfoManager;
	}

	/// <summary>
	/// 背景コンポーネントを返します.
	/// </summary>
	/// <returns>The component.</returns>
	public HomeBackPanel GetBackComponent()
	{
		// Logs when the back panel is missing but still returns the null reference.
		if (_backGroup == null) {
			Debug.LogError ("Not found HeaderComponent!");
		}
		return _backGroup;
	}

	/// <summary>
	/// ヘッダーコンポーネントを返します.
	/// </summary>
	/// <returns>The component.</returns>
	public HomeHeaderGroup GetHeaderComponent()
	{
		if (_headerGroup == null) {
			Debug.LogError ("Not found HeaderComponent!");
		}
		return _headerGroup;
	}

	/// <summary>
	/// フッターコンポーネントを返します.
	/// </summary>
	/// <returns>The component.</returns>
	public HomeFooterGroup GetFooterComponent()
	{
		if (_footerGroup == null) {
			Debug.LogError ("Not found FooterComponent!");
		}
		return _footerGroup;
	}

	/// <summary>
	/// 姫リストオブジェクトを取得する.
	/// </summary>
	/// <returns>The princess list object.</returns>
	public HomeHimeListObject GetHimeListObject( bool autoInit = true )
	{
		if( _himeListObject == null ){
			Debug.LogError( "Not found HimeListObject!" );
			if( autoInit ){
				_himeListObject.AwakeReady();
				_himeListObject.StartReady();
			}
		}
		return _himeListObject;
	}

	/// <summary>
	/// 託宣リストオブジェクトを取得する.
	/// </summary>
	/// <returns>The princess list object.</returns>
	public AbilityListObject GetAbilityListObject( bool autoInit = true )
	{
		if( _abilityListObject == null ){
			Debug.LogError( "Not found AbilityListObject!" );
			if( autoInit ){
				_abilityListObject.AwakeReady();
				_abilityListObject.StartReady();
			}
		}
		return _abilityListObject;
	}
	
	/// <summary>
	/// ガチャオブジェクトを取得する.
	/// </summary>
	/// <returns>GachaObject.</returns>
	public GachaDisplay2 GetGachaDisplay()
	{
		// Logs when the gacha view is missing but still returns the null reference.
		if( _gachaInfo == null ){
			Debug.LogError( "Not found GachaDisplay!" );
		}
		return _gachaInfo;
	}

	public bool CheckGachaCost()
	{
		// The gacha capacity is the base limit plus the gacha bonus, and only a count strictly
		// above it blocks. For example, with limit 100 and bonus 5, 105 princesses pass and 106
		// open the over-limit window.
		int max = (DataManager.GetUserBaseStatus ().maxHimeCt + DataManager.GachaMaxHimeCountPlus);
		int now = DataManager.GetUserStatus ().himeList.Count;
		if (max < now) {
			var win = CommonWindowBase.Create<ConfirmWindowHimeOver>( this.gameObject );
			win.SetUpForGacha( ( ConfirmWindow toParty ) =>
			                          {
				toParty.Close();
				// The switch is set as the window's end action, so it happens after the close
				// finishes.
				toParty.endAction = () =>
				{
					SwitchDisplay( DisplayState.PARTY_TOP, -1f );
				};
			},( ConfirmWindow toShop ) =>
			                           {
				toShop.Close();
				toShop.endAction = () =>
				{
					SwitchDisplay( DisplayState.SHOP_TOP, -1f );
				};
			} );
			win.Open();
			return false;
		}
		return true;
	}

	public bool CheckCost()
	{
		// Same check without the gacha bonus. With limit 100, a count of 101 returns false and
		// offers the party or shop screen.
		int max = DataManager.GetUserBaseStatus ().maxHimeCt;
		int now = DataManager.GetUserStatus ().himeList.Count;
		if (max < now) {
			var win = CommonWindowBase.Create<ConfirmWindowHimeOver>( this.gameObject );
			win.SetUp( ( ConfirmWindow toParty ) =>
			                          {
				toParty.Close();
				toParty.endAction = () =>
				{
					SwitchDisplay( DisplayState.PARTY_TOP, -1f );
				};
			},( ConfirmWindow toShop ) =>
			                           {
				toShop.Close();
				toShop.endAction = () =>
				{
					SwitchDisplay( DisplayState.SHOP_TOP, -1f );
				};
			} );
			win.Open();
			return false;
		}
		return true;
	}

	/// <summary>
	/// ホーム画面を表示します.
	/// </summary>
	public static bool SwitchHomeDisplay()
	{
		// Finds the manager through its tag, so this static method works from code without a
		// reference to it.
		GameObject gameObj = GameObject.FindGameObjectWithTag("HomeSceneManager");

		if (gameObj == null)
		{
			return false;
		}

		HomeSceneManager homeManager = gameObj.GetComponent<HomeSceneManager>();
		if (homeManager == null)
		{
			return false;
		}

		// Returns SwitchDisplay's result, so it is false while a switch is already running, a hook
		// takes over, or the top is already current.
		return homeManager.SwitchDisplay(DisplayState.MYPAGE_TOP, -1f);
	}

	/// <summary>
	/// 電力確保オブジェクトを取得する.
	/// </summary>
	/// <returns>The power info group.</returns>
	public PowerInfoGroup GetPowerInfoGroup()
	{
		return _powerInfoGroup;
	}

	/// <summary>
	/// WebViewWindowを生成＆表示する.
	/// </summary>
	/// <param name="url">URL</param>
	/// <param name="title">タイトル</param>
	public void CreateAndOpenWebViewWindow(string url, string title)
	{
		// Unlike the daily notice, this window is not tracked, so NoticeWindowOpen and DailyCheck
		// do not see it.
		WebViewWindow win = WebViewWindow.Create( GameUtility.GetTopUIRootObject(), url, title );
		win.Open();
	}

	/// <summary>
	/// リーグイベントトップへ切り替え.
	/// </summary>
	/// <param name="delta">Delta.</param>
	public bool SwitchLeagueEventTop(float delta, DisplayState onFailDisplay = DisplayState.NONE ) 
	{
		// When the league event area cannot be viewed, this uses a black fade to the fallback, if
		// one was given, and returns false.
		if (_questManager.IsLeagueEventAreaView() == false) {

			if( onFailDisplay != DisplayState.NONE ){
				SwitchDisplayBlack ( onFailDisplay, delta );
			}
			return false;
		}

		// ランキング自分の順位情報を取っていない場合次に動かないでこの場で取得する.✩
		if (DataManager.Instance.LeagueEventRankingSelfData == null) {
			var leagueEventArea = DataManager.Instance.GetActiveLeagueEventQuest();

			// Uses the active league event's id, or 0 when there is none, with a window size of
			// RANKING_LENGTH / 2.
			var leagueEventId = (leagueEventArea == null || leagueEventArea.leagueEvent == null) ? 0 : leagueEventArea.leagueEvent.leagueEventId;
			UchihimeGameService.Instance.GetLeagueEventRankingSelf (
				leagueEventId, 
				GameDefine.RANKING_LENGTH / 2, 
				(LeagueEventRankingSelfDataDto dto) => {

					// 確実に取れているので、リーグイベントのトップへスイッチ.
					SwitchDisplay (DisplayState.QUEST_LEAGUE_EVENT_TOP, delta);
				}, 
				(SgApiErrorInfo info) => {

					// 取得出来なかったらとりあえずトップへ移動しない.
					if( onFailDisplay != DisplayState.NONE ){
						// A failed request stays on the current view unless a fallback was given,
						// which is entered with a black fade.
						SwitchDisplayBlack( onFailDisplay, delta );
					}
				},
				0
			);
		} else {
			SwitchDisplay (DisplayState.QUEST_LEAGUE_EVENT_TOP, delta);
		}
		// True once the switch has been started or the ranking request has been sent.
		return true;
	}
	

}
