/*
 * Shows a daily info dialog built from a DailyPowerInfoDto. OnStart loads the PowerInfoWindow
 * prefab into the main object and routes its buttons to OnInfo and OnClose by name. It fills the
 * title, then decides whether the info button is shown and what pressing it does. SetPowerInfo
 * must be called before OnStart, which reads InfoDto without a null check. Open and Close switch
 * the button colliders and play the animations; the web view is shown when opening ends, and the
 * object is destroyed when closing ends.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;

/// ------------------------------------------------------------------------------------
/// 付加情報表示ウィンドウ.
/// ------------------------------------------------------------------------------------
public class PowerInfoWindow : CommonWindowBase
{
	public enum PowerInfoType
	{
		NONE,
		IN_APP,
		EXTERNAL,
		LANRORIO_STAMP,
		OTEHR_STAMP,
	}
	
	protected override Vector4 WindowSize
	{
		get
		{
			return new Vector4(0.0f, 0.0f, 600.0f, 540.0f);
		}
	}

	private UILabel titleLabel;
	private GameObject infoBtn;
	private GameObject closeBtn;
	private List<GameObject> buttonObjects;

	private System.Action infoBtnAction;
	private GameObject InfoWinPrefab = null;
	private PowerInfoWebViewController InfoWebViewController = null;
	
	private DailyPowerInfoDto InfoDto = null;
	private HomeSceneManager _homeManager = null;

	/// <summary>
	/// Looks up the HomeSceneManager among the parents on first use and caches it for later calls.
	/// </summary>
	public HomeSceneManager GetHomeSceneManager()
	{
		if( _homeManager == null ) {
			_homeManager = NGUITools.FindInParents<HomeSceneManager>( gameObject );
		}
		return _homeManager;
	}

	public void SetPowerInfo( DailyPowerInfoDto dto )
	{
		InfoDto = dto;
	}

	/// ------------------------------------------------------------------------------------
	/// 表示.
	/// ------------------------------------------------------------------------------------
	protected override void OnStart()
	{
		// バックグラウンドのため、オーバーライド.
		Vector3 pos = transform.localPosition;
		// Moves the window 300 units toward negative z; the pos.z++ below then places dammy one
		// unit behind it, at the original z minus 299.
		pos.z -= 300.0f;
		transform.localPosition = pos;
		
		// The window starts at near-zero scale.
		transform.localScale = Vector3.one * 0.001f;
		
		pos.z++;
		dammy.transform.localPosition = pos;
		InfoWinPrefab = (GameObject)Instantiate(Resources.Load ("Shared/Prefabs/PowerInfoWindow"));
		GameUtility.InitializeLocalTransform(_mainObject, InfoWinPrefab );
		
		var anchor = InfoWinPrefab.GetComponent<UIAnchor>();
		anchor.container = windowSprite.gameObject;

		// --------------------------------------------
		// UI追加
		// --------------------------------------------
		titleLabel = InfoWinPrefab.transform.FindChild("TitleName").GetComponent<UILabel>();

		infoBtn = InfoWinPrefab.transform.FindChild("InfoBTN").gameObject;
		UIButtonMessage	infoMessage = infoBtn.GetComponent<UIButtonMessage>();
		infoMessage.target = gameObject;
		// UIButtonMessage calls methods by string name, so renaming OnInfo or OnClose silently
		// breaks these buttons.
		infoMessage.functionName = "OnInfo";
		
		closeBtn = InfoWinPrefab.transform.FindChild("CloseBTN").gameObject;
		UIButtonMessage	closeMessage = closeBtn.GetComponent<UIButtonMessage>();
		closeMessage.target = gameObject;
		closeMessage.functionName = "OnClose";
		
		InfoWebViewController = InfoWinPrefab.transform.FindChild("PowerInfoWebViewController").GetComponent<PowerInfoWebViewController>();


		// ボタンのUIをボタンレイヤーに格納したいのがあったため、コレクション登録.
		buttonObjects = new List<GameObject>();
		buttonObjects.Add(infoBtn);
		buttonObjects.Add(closeBtn);

		// --------------------------------------------
		// Jsonのデータをもとに情報セットアップ.
		// --------------------------------------------
		titleLabel.text = (InfoDto.title != null) ? InfoDto.title : string.Empty;
		
		// The info button is hidden if its label or url is null or empty, or if type is "NONE";
		// the close button then moves to x = 0 to sit in the center.
		if( InfoDto.button == null
		   || InfoDto.button == string.Empty
		   || InfoDto.url == null
		   || InfoDto.url == string.Empty
			|| InfoDto.type == PowerInfoType.NONE.ToString() ) {	// type = NONEでボタン非表示.
			infoBtn.SetActive(false);

			Vector3 closeBtnPos = closeBtn.transform.localPosition;
			closeBtnPos.x = 0;
			closeBtn.transform.localPosition = closeBtnPos;
		}
		else {
			infoBtn.SetActive(true);

			var label = infoBtn.transform.FindChild("Label").GetComponent<UILabel>();
			label.text = InfoDto.button;
			
			// Runs when the button is pressed, reading InfoDto at that time.
			infoBtnAction = delegate() {
				if(InfoDto.type == PowerInfoType.IN_APP.ToString() && InfoDto.url == "NOTICE") {
					WebViewWindow webViewWindow = WebViewWindow.Create(
						GameUtility.GetTopUIRootObject(),
						GameDefine.DAILY_NOTICE_URL,
						Localize.Get( "web_view_title_daily_notice" )
					);
					webViewWindow.Open();
				}
				else if(InfoDto.type == PowerInfoType.IN_APP.ToString()
						&& System.Enum.IsDefined( typeof( HomeSceneManager.DisplayState ), InfoDto.url ) ) {
					if( InfoDto.url == HomeSceneManager.DisplayState.MENU_POST.ToString() ) {
						GetHomeSceneManager().SwitchMenuPost( -1.0f, HomeSceneManager.DisplayState.NONE );
					}
					else {
						// URLを列挙名として表示状態を取得し、切り替える.
						HomeSceneManager.DisplayState state = (HomeSceneManager.DisplayState)System.Enum.Parse( typeof( HomeSceneManager.DisplayState ), InfoDto.url );
						GetHomeSceneManager().SwitchDisplay( state, -1.0f );
					}
				}
				else {
					// EXTERNAL, both stamp types, and IN_APP urls that match no DisplayState name
					// all open in the external browser.
					Application.OpenURL(InfoDto.url);
				}
			};
		}
		
		// Webviewコントローラーにコールバック登録.
		InfoWebViewController.CallBackClose = Close;
		InfoWebViewController.SetupView(InfoDto.id);

		// The web view becomes visible only after the open animation completes.
		openEnd = () => {
			InfoWebViewController.SetVisibility(true);
			return;
		};

		closeEnd = () => {
			// ウィンドウオブジェクト削除.
			Destroy(gameObject);
			return;
		};
	}
	
	protected override void OnUpdate()
	{
	}

	/// ------------------------------------------------------------------------------------
	/// オープン.
	/// ------------------------------------------------------------------------------------
	public override void Open()
	{
		// ボタンRayCast受け取り設定.
		SetButtonColliderEnable(true);
		OpenAnimationCode();
	}

	/// ------------------------------------------------------------------------------------
	/// クローズ.
	/// ------------------------------------------------------------------------------------
	public override void Close()
	{
		// Closes the web view first, then turns off the button colliders so no press lands during
		// the close animation.
		InfoWebViewController.CloseWebView();
		// ボタンRayCast受け取り設定.
		SetButtonColliderEnable(false);
		CloseAnimationCode();
	}

	/// ------------------------------------------------------------------------------------
	/// 各ボタンのボタンRayCast受け取り設定.
	/// ------------------------------------------------------------------------------------
	public void SetButtonColliderEnable( bool enable )
	{
		// Returns without action before OnStart has created the list.
		if(buttonObjects == null)
		{
			return;
		}
		
		foreach( GameObject obj in buttonObjects)
		{
			if(obj != null && obj.collider != null)
			{
				obj.collider.enabled = enable;
			}
		}
	}
	
	private void OnInfo()
	{
		SoundManager.PlaySE("Common", "tap");
		// Starts closing before running the action, so the target opens while this dialog animates
		// out.
		Close();
		
		if (infoBtnAction != null) {
			infoBtnAction();
		}
	}
	
	private void OnClose()
	{
		SoundManager.PlaySE("Common", "back");
		Close();
	}
}
