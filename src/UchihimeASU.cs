/*
 * Drives account login and game-server connection through the ASU controller as a persistent
 * singleton. ConnectStart records the connect type and the success and fail callbacks, then calls
 * CheckLogin. CheckLogin succeeds at once if a token is already held. Otherwise it mutes the BGM,
 * logs out, and logs in again with parameters. OnLogin reads the gtz and otz cookies. Without otz
 * it calls Connect, which branches on the connect type; with otz it requests a user ticket and
 * compares user ids, asking the player through confirm windows when they differ. Each flow ends in
 * ConnectActionSuccess or ConnectActionFail, or loops back through ReLogin.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using ASU;

public class UchihimeASU : MonoBehaviour
{
	/// <summary>
	/// The getter creates a host object on first use. The _awake guard makes the explicit Awake
	/// call a no-op if Unity has already run Awake during AddComponent.
	/// </summary>
	public static UchihimeASU Instance {
		get{
			if(_instance == null){
				GameObject go = new GameObject("UchihimeASU");
				_instance = go.AddComponent<UchihimeASU>();
				_instance.Awake();
			}
			return _instance;
		}
	}

	private static UchihimeASU _instance = null;

	/// <summary>
	/// IsContinue treats FirstContinue and OptionContinue as continue flows. ReConnect and
	/// OptionContinue can ask to overwrite data in Connect.
	/// </summary>
	public enum ConnectType {
		None,
		First,
		ReConnect,
		FirstContinue,
		OptionContinue,
	}

	/// <summary>
	/// gtz is always set when GetCookie returns an instance; otz is null when that cookie is
	/// missing or empty.
	/// </summary>
	public class CookieInfo {
		public string gtz;
		public string otz;
	}

	/// <summary>
	/// Null means no login cookies are held; GetAuthToken then returns null, and CheckLogin forces
	/// a logout and login.
	/// </summary>
	public CookieInfo _cookieInfo = null;
	
	private System.Action _connectOnSuccess = null;
	private System.Action _connectOnFail = null;
	private ConnectType _baseConnectType = ConnectType.None;
	/// <summary>
	/// When true, a login as a different account is refused and the player can only retry through
	/// ShouldBeSameReConnect.
	/// </summary>
	private bool _notChangeConnect = false;
	private bool _awake = false;
	
	/// <summary>
	/// The volume captured in ConnectStart; CheckLogin mutes BGM during login, and both outcome
	/// methods restore this value.
	/// </summary>
	private float _baseBgm = 1.0f;
	
	void Awake()
	{
		if (_awake)
		{
			return;
		}
		_awake = true;
		
		// A second instance destroys its own object, so only the first survives scene loads.
		if ( _instance != null )
		{
			Object.Destroy( gameObject );
			return;
		}
		else
		{
			_instance = this;
		}
		
		DontDestroyOnLoad( gameObject );
	}
	
	public virtual void OnDestroy()	
	{ 
		// Only the live instance clears the static reference, so destroying a duplicate leaves the
		// singleton intact.
		if (_instance == this) {
			_instance = null;
			_awake = false;
		}
	}
	
	protected void Start()
	{
	}
	
	void OnEnable(){
		// The handler is registered only while this component is enabled, and the pair in
		// OnDisable removes it.
		ASU.Controller.AddOnCurrentAccountDidChangeHandler(OnCurrentAccountDidChange);
	}
	
	void OnDisable(){
		ASU.Controller.DelOnCurrentAccountDidChangeHandler(OnCurrentAccountDidChange);
	}
	
	public void ErrorConnectOpenWindowExec(){
		LogError("domainCookies nothing!!");
		// The message and the action depend on the flow: continue flows fail out, and other flows
		// log in again.
		CreateOkWindow(GameDefine.GetLocalString(IsContinue() ? "CONNECT_LOGIN_ERROR" : "CONNECT_RETRY_LOGIN"), () => {
			if(IsContinue()){
				ConnectActionFail();
			} else {
				ReLogin();
			}
		});		
	}
	
	private void ReLogin() {
		// Clearing the cookie makes GetAuthToken return null, so CheckLogin takes the logout and
		// login path again.
		ConnectReset();
		CheckLogin();		
	}
	
	public void ConnectReset() {
		_cookieInfo = null;
	}
	
	public ConnectType GetConnectType(){
		return _baseConnectType;
	}

	public void ConnectStart(ConnectType connectType, System.Action onSuccess, System.Action onFail, bool notChangeConnect = false) {
		// The volume is captured before CheckLogin can mute it.
		_baseBgm = SoundManager.Instance.GLOBAL_BGM_VOLUME;
		
		// ConnectTypeがNoneじゃないなら何もしない
		// ローディング中に経過で失敗するケースへの対応
		if(connectType != ConnectType.ReConnect || _baseConnectType == ConnectType.None) {
			// ReConnect only replaces the type when no flow is active. For example, if First is
			// pending, a ReConnect call keeps First.
			_baseConnectType = connectType;
		}
		_notChangeConnect = notChangeConnect;
		_connectOnSuccess = onSuccess;
		_connectOnFail = onFail;
		CheckLogin();	
	}
	
	public void ResetAction() {
		_connectOnSuccess = null;
		_connectOnFail = null;
		_baseConnectType = ConnectType.None;
		
		Debug.LogWarning("***** ResetAction");
	}
	
	public string GetAuthToken() {
		// A token needs both stored cookies and a connected AccountManager; the token itself comes
		// from AccountManager, not from the cookie.
		if(_cookieInfo == null || AccountManager.IsConnect() == false){
			return null;
		} else {
			return AccountManager.GetGameToken();
		}
	}
	
	public string GetAuthToken(Account account) {
		// Returns the gtz cookie of the given account. It is null when the account lacks an id or
		// tokens, or still needs Login authorization.
		if (account == null ||
			string.IsNullOrEmpty(account.userID) ||
			string.IsNullOrEmpty(account.accessToken) ||
			string.IsNullOrEmpty(account.refreshToken) ||
			account.neededAuthorizeType == AuthorizeType.Login)
			return null;
		
		Cookie cookie = account.GetDomainCookieNamed("gtz", GameDefine.DOMAIN);
		
		if (cookie == null || string.IsNullOrEmpty(cookie.value))
			return null;
		
		return cookie.value;
	}
	
	private void ConnectActionSuccess() {
		SoundManager.Instance.GLOBAL_BGM_VOLUME = _baseBgm;
		
		if(_connectOnSuccess != null) {
			_connectOnSuccess();
		}
		// ResetAction runs after the callback, so GetConnectType still reports the flow's type
		// inside the callback.
		ResetAction();
	}
	
	private void ConnectActionFail() {
		SoundManager.Instance.GLOBAL_BGM_VOLUME = _baseBgm;
		
		if(_connectOnFail != null) {	
			_connectOnFail();
		}
		ResetAction();
	}
	
	protected void CheckLogin(){
		string auth = GetAuthToken();
		
		if(auth != null)
		{
			Log ("GetAuthToken() != null - No login required!");	
			ConnectActionSuccess();
		}
		else {		
			Log("Login required!");
			Log("Logging out...");
			
			// BGM stays muted through logout and login until the flow ends in success or failure.
			SoundManager.Instance.GLOBAL_BGM_VOLUME = 0.0f;
			
			Controller.Logout(OnLogout);
		}
	}
	
	protected IEnumerator CheckLoginDelayed(){
		// Defers the check until the end of the current frame.
		yield return new WaitForEndOfFrame();
		CheckLogin();
	}
	
	protected void OnCurrentAccountDidChange(Account previous, Account current){
		Log ("Account Changed!");
		Log ("Previous Account: " + previous);
		Log ("Current Account: " + current);
	}
	
	protected void OnLogout(LogoutResult result)
	{
		// A logout error is only logged; login proceeds either way.
		if (result.error != null)
		{
			Log ("Logout error: " + result.error);
		}
		else
		{
			Log ("Logout success");
		}
		
		DebugAccount();
		Log ("Logging in...");
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// "state" is always sent; "frm_id" is added only when the plugin returns a non-empty
		// value.
		parameters["state"] = "dAuth";
		string frmId = UchihimePlugin.getFrmID();
		if (!string.IsNullOrEmpty(frmId))
		{
			parameters["frm_id"] = frmId;
		}
		Controller.LoginWithParameters(parameters, OnLogin);
	}
	
	private void ConnectOtherUser(UserTicketDto dto) {
		// Registers the server's user and status with the current gtz. Flows other than First and
		// FirstContinue then restart from the Title scene before success is reported.
		DataManager.Instance.UserTicket(dto.userId, _cookieInfo.gtz, dto.status, true);
		if(_baseConnectType != ConnectType.First && _baseConnectType != ConnectType.FirstContinue) {
			// 初回以外はタイトルからスタート
			GameManager.ChangeScene(GameManager.Scenes.Title, null, true, false);
		}
		ConnectActionSuccess();
	}
	
	protected void Connect(string gameToken)
	{
		// Decision order: First always asks the server. OptionContinue with no local user shows a
		// notice. ReConnect and OptionContinue ask whether to overwrite. Every other type succeeds
		// directly.
		if(_baseConnectType == ConnectType.First) {
			// 初回は問答無用でサーバーに問い合わせる
			UchihimeGameService.Instance.Connect(gameToken,
            () => {        
				Log("Connect Success!");
				ConnectActionSuccess();
            }, (SgApiErrorInfo errorInfo) => {
				// Errors whose action type is CONNECT restart the login; any other error ends the
				// flow as a failure.
				if(errorInfo.GetActionType() == GameDefine.ErrorActionType.CONNECT) {
					ReLogin();
				}
				else {
					LogError("Connect Fail!");
					ConnectActionFail();
				}
			});
		}
		else if(AccountManager.GetUserId() == 0 && _baseConnectType == ConnectType.OptionContinue) {
			// リセット直後にオプションからコードを入力できるので
			CreateOkWindow(GameDefine.GetLocalString("CONNECT_NEW_USER_SIMPLE"), ConnectActionSuccess);
		}
		else if(_baseConnectType == ConnectType.ReConnect || _baseConnectType == ConnectType.OptionContinue) {
			// An account change is refused here before any overwrite prompt is shown.
			if(_notChangeConnect == true){
				ShouldBeSameReConnect();
				return;
			}
			
			// The prompt key is chosen by flow: ReConnect uses CONNECT_OTHER_NEW_USER, and
			// OptionContinue uses CONNECT_NEW_USER.
			string keyName = _baseConnectType == ConnectType.ReConnect ? "CONNECT_OTHER_NEW_USER" : "CONNECT_NEW_USER";
			ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
			cw.gameObject.layer = 15;
			cw.MainText = GameDefine.GetLocalString(keyName);
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (ConfirmWindow cwCancel) => {
				// 記録が上書きされるので、もう一度ログインする
				cwCancel.endAction = () => {
					// Declining logs in again under ReConnect but simply succeeds under
					// OptionContinue.
					if(_baseConnectType == ConnectType.ReConnect){
						ReLogin();
					} else {
						ConnectActionSuccess();
					}
				};
				cwCancel.Close();
			});
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (ConfirmWindow cwOk) => {
				// 今までのデータを削除して、オープニングを始める
				cwOk.endAction = () => {
					// オフラインデータをすべて削除
					DataManager.RemoveSaveData();
					// 更新したことを告げるウィンドウ
					CreateOkWindow(GameDefine.GetLocalString("GAME_DATA_CLEAR"), ConnectActionSuccess);
				};
				cwOk.Close();
			});
			cw.Open();
		}
		else {
			// Reached by FirstContinue, None, and OptionContinue with a nonzero local user id.
			ConnectActionSuccess();
		}
	}
	
	/// <summary>
	/// Offers only a retry button, so the player keeps logging in until the flow reaches success or
	/// failure another way.
	/// </summary>
	private void ShouldBeSameReConnect() {
		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
		cw.gameObject.layer = 15;
		cw.MainText = GameDefine.GetLocalString("SHOULD_BE_SAME_ACCOUNT");
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.RETRY, (ConfirmWindow cw2) => {
			cw2.Close();
			ReLogin();
		});
		cw.Open();
	}
	
	protected void OnLogin(LoginResult result)
	{
		Log ("*** OnLogin ***");
		
		// Cookies are read even when result has an error; the check below rejects either case.
		_cookieInfo = GetCookie(CurrentAccount());
		
		if(result.error != null ||
			_cookieInfo == null ||
			_cookieInfo.gtz == null)
		{
			ErrorConnectOpenWindowExec();
		}
		else
		{	
			Log("_cookieInfo - gtz : " + _cookieInfo.gtz + ", otz : " + _cookieInfo.otz);
			
			// OPENIDがnullの時は普通に接続処理
			if(_cookieInfo.otz == null){
				// Without otz, no user-ticket lookup is made and the connect type alone decides
				// the outcome.
				Connect(_cookieInfo.gtz);
				return;
			}
			
			// OPENIDがnullでないとき
			UchihimeGameService.Instance.UserTicket(_cookieInfo.gtz, _cookieInfo.otz, (UserTicketDto dto) => {
				Log("UserTicket Success! : " + _baseConnectType);
				Log("--- GetUserId() : " + AccountManager.GetUserId() + " -> dto.userId : " + dto.userId);
				// gtz/otzと同時に返ってくるはずだが・・
				if(dto.userId == 0) {
					LogError("UserTicket - userId nothing!");
					// A ticket with user id 0 is handled like a missing cookie, through the error
					// window.
					ErrorConnectOpenWindowExec();
					return;
				}
				
				// ゲーム開始時の中断復帰可能データと、通信で取得したデータが違う場合にはダイアログで確認、はい => 通信データへ上書き
				// 通信での取得データがなければオフラインデータ、オフラインデータもなければ新規データ
				if(dto.status != null){
					ulong localUserId = AccountManager.GetUserId();
					// Differing ids mean the server account is not the one saved locally.
					if(localUserId != dto.userId) {
						if(_notChangeConnect == true){
							ShouldBeSameReConnect();
							return;
						}
						
						// タイトルからの再開でアカウント側が修正された場合もあるので
						if(IsContinue()){
							// Continue flows switch accounts without asking.
							ConnectOtherUser(dto);
							return;
						}
						
						string massageKey = "";
						// A First flow gets the new-game wording; every other non-continue type
						// gets the resume wording.
						switch(_baseConnectType) {
						case ConnectType.First:
							massageKey = "NEWGAME_CONNECT_OTHER_USER";	// 新規ゲーム開始時
							break;
						default:
							massageKey = "CONNECT_OTHER_USER";		// 自動中断、再開時
							break;
						}
						
						ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
						cw.gameObject.layer = 15;
						cw.MainText = GameDefine.GetLocalString(massageKey);
						cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (ConfirmWindow cw2) => {
							cw2.Close();
							ReLogin();
						});
						cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (ConfirmWindow cw2) => {
							cw2.Close();
							// ユーザーデータ
							ConnectOtherUser(dto);
						});
						cw.Open();
						return;
					} else {
						// resetUSer からのログインですべてが初期化されたユーザーデータが作成されるが
						// その際にローカルデータは特に書き換えていないためリセット要素がスルーされるので
						// 通信で取ったアカウントのIDと、保存されたアカウント情報のIDが一緒なら
						// すべての中断復帰データのアカウント情報を書き換える
						// ※Resetからさらにログインする通常の通信はテストのみ
						AccountManager.Instance.AccountUpdate(_cookieInfo.gtz, 0, true);
						// Marks the account as updated with the current gtz, then replaces the
						// local user status with the server's status.
						DataManager.Instance.SetUserStatusData(dto.status, false);		
					}
				}
				
				// Reached when the ticket has no status, or when its user id matches the local
				// one.
				ConnectActionSuccess();
            }, (SgApiErrorInfo errorInfo) => {
				if(errorInfo.GetActionType() == GameDefine.ErrorActionType.CONNECT) {
					ReLogin();
				}
				else {
					LogError("UserTicket Fail!");
					ConnectActionFail();
				}
			});

			// Logged as soon as the ticket request is issued, before its callback runs.
			Log ("Login success");
		}
	
		// Runs on both the error path and the success path.
		DebugAccount();
	}
	
	protected CookieInfo GetCookie(Account account){
		Log("********************************");
		
		if(account == null){
			Log("GetCookie : account null!");
		} else {
			Log("GetCookie : " + account.ToString());
		}
		
		// The same completeness rules as GetAuthToken(Account); incomplete accounts yield no
		// cookie info.
		if (account == null ||
			string.IsNullOrEmpty(account.userID) ||
			string.IsNullOrEmpty(account.accessToken) ||
			string.IsNullOrEmpty(account.refreshToken) ||
			account.neededAuthorizeType == AuthorizeType.Login)
			return null;
		
		Cookie gtzCookie = account.GetDomainCookieNamed("gtz", GameDefine.DOMAIN);
		
		if (gtzCookie == null || string.IsNullOrEmpty(gtzCookie.value))
			return null;
		
		Cookie otzCookie = account.GetDomainCookieNamed("otz", GameDefine.DOMAIN);
		
		CookieInfo cInfo = new CookieInfo();
		cInfo.gtz = gtzCookie.value;
		// otz stays optional: a missing or empty cookie becomes null, which OnLogin reads as "no
		// ticket lookup".
		cInfo.otz = otzCookie == null || string.IsNullOrEmpty(otzCookie.value) ? null : otzCookie.value;
		return cInfo;
	}
	
	protected void DebugAccount()
	{
		Account account = CurrentAccount();
		string auth = GetAuthToken();
		
		if (auth != null)
			Log ("Auth: " + auth);
		
		Log ("Current Account: " + account);
	}

	/// <summary>
	/// The body is empty, so every Log and LogError message in this class is discarded.
	/// </summary>
	protected void Log(string msg)
	{
	}
	
	protected void LogError(string msg)
	{
	}

	private Account CurrentAccount(){
		return Controller.CurrentAccount;
	}
	
	private bool IsContinue(){
		return _baseConnectType == ConnectType.FirstContinue || _baseConnectType == ConnectType.OptionContinue; 
	}
	
	private void CreateOkWindow(string msg, System.Action onClose) {
		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
		cw.gameObject.layer = 15;
		cw.MainText = msg;
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (ConfirmWindow cw2) => {
			cw2.endAction = () => {			
				// onClose is invoked without a null check, so every caller must pass an action.
				onClose();
			};
			cw2.Close();
		});
		cw.Open();
	}
	
}
