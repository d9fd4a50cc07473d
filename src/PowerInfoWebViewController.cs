/*
 * Hosts a web view that loads the detail page for an id, sized to a placeholder sprite and
 * centered on screen. SetupView must come first. The view is added a frame later, so SetVisibility
 * and CloseWebView need that step to have run.
 */
using UnityEngine;
using System.Collections;

public class PowerInfoWebViewController : MonoBehaviour
{
	public UISprite DummySprite;

	private WebViewObject _webViewObject;
	private int _openid;

	public System.Action CallBackClose;

	private HomeSceneManager _manager;

	// Use this for initialization
	void Start ()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager> (gameObject);
	}

	public void SetupView (int openid)
	{

		_openid = openid;
		StartCoroutine (_SetupView ());
	}

	IEnumerator _SetupView ()
	{
		yield return 0;

		_webViewObject = gameObject.AddComponent<WebViewObject> ();

		_webViewObject.Init ((msg) => {
			//コールバックで戻ってくる
			//open_window_h?openid=5&scrollposition=0&next_action={}
			//これを解釈してどこを開くかを判定する
			Debug.Log (string.Format ("CallFromJS[{0}]", msg));
			// "URL=" opens the rest of the message. "NOTICE_URL=NOTICE" opens the daily notice
			// address. Any other "NOTICE_URL=" opens its rest with "%23" turned back into '#'. Any
			// non-empty message then fires CallBackClose.
			if (!string.IsNullOrEmpty (msg)) {

				var pURL = "URL=";
				var pNoticeUrl = "NOTICE_URL=";
				var pNoticeOpenUrl = "NOTICE_URL=NOTICE";
				if (msg.IndexOf (pURL) == 0) {
					var url = msg.Substring (pURL.Length);
					url = url.Replace ("%23", "#");
					Debug.Log ("url link : " + url);
					Application.OpenURL (url);
				} else if (msg.IndexOf (pNoticeUrl) == 0) {
					string url = "";
					if (msg.IndexOf (pNoticeOpenUrl) == 0) {
						url = GameDefine.DAILY_NOTICE_URL;
					} else {
						url = msg.Substring (pNoticeUrl.Length);
						url = url.Replace ("%23", "#");
					}
					Application.OpenURL (url);
				}
				
				if (CallBackClose != null) {
					CallBackClose();
				}
			} 
		});
		
		var _v2 = UIRootScreenAdjust.ConvertBaseToScreen (new Vector2 (DummySprite.width, DummySprite.height));
		int offsetX = Screen.width / 2 - (int)_v2.x / 2;
		int offsetY = Screen.height / 2 - (int)_v2.y / 2;

		var _webviewUrl = GameDefine.GetPowerInfoDetailURL (_openid, (int)_v2.x, (int)_v2.y);
        
		// The margins center the view and shift it 14 px up: on a 1080 px screen with a 600 px
		// view, top is 226 and bottom 254.
		_webViewObject.SetMargins (offsetX, offsetY - 14, offsetX, offsetY + 14);//広告包んでいるサイズより－２８する。
		_webViewObject.LoadURL (_webviewUrl);
		_webViewObject.SetVisibility (false);
	}
	
	public void CloseWebView ()
	{

		// The web view was added to this same object, so destroying it removes this controller
		// too.
		Destroy (_webViewObject.gameObject);
	}

	public void SetVisibility (bool isVisible)
	{
		_webViewObject.SetVisibility (isVisible);
	}
}
