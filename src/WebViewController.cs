/*
 * Hosts a native web view on this object and turns the strings its page scripts send back into
 * CallType events. Start adds the WebViewObject, registers the message handler and loads either a
 * URL or inline HTML. The margin property only records a new value, and Update pushes it to the
 * view once per frame. The owner supplies callFromJSAction, which receives each recognised
 * message.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class WebViewController : MonoBehaviour
{
	public enum CallType
	{
		NONE,
		GACHA,
		QUEST,
		EVENT_QUEST,
		CAMPAIGN,       // キャンペーン
		RANKING_QUEST,
		SUPPORT,        // サポートメール
		FRIEND_INVITE,  // 友だち招待
		TOWER_QUEST,    // トレジャーレース
		SHOP,           // お買い物
		MISSION,        // ミッション
		POST,           // プレゼントボックス
		NOVEL,          // コネクトストーリ直接再生
		VOICE,          // ボイス再生
		HOME,           // DisplayState変更
		EXCHANGE_ANDROID_SUCCESS,   // android 神プレ移行完了
		EXCHANGE_ANDROID_ERROR,     // android 神プレ移行失敗
	}

	/// <summary>
	/// Exact message strings from the page that map straight to a CallType with no argument. NOVEL,
	/// VOICE and HOME are absent because they arrive as prefixed messages that carry a value.
	/// </summary>
	private static Dictionary<string, CallType> _callDefine = new Dictionary<string, CallType>(){
		{"gacha", CallType.GACHA},
		{"quest", CallType.QUEST},
		{"event_quest", CallType.EVENT_QUEST},
		{"campaign", CallType.CAMPAIGN},
		{"ranking_quest", CallType.RANKING_QUEST},
		{"support", CallType.SUPPORT},
		{"friend_invite", CallType.FRIEND_INVITE},
		{"tower_quest", CallType.TOWER_QUEST},
		{"shop", CallType.SHOP},
		{"mission", CallType.MISSION},
		{"post", CallType.POST},
		{"exchange_android_success", CallType.EXCHANGE_ANDROID_SUCCESS},
		{"exchange_android_error", CallType.EXCHANGE_ANDROID_ERROR},
	};

	//WebViewWIndowで押したボタンによって処理が変わるため、このクラスからコールバック
	public Action<CallType, string> callFromJSAction;
	public string _url;
	public string _htmlString;

	/// <summary>
	/// Setting raises _changed so the insets reach the view on the next Update rather than at once;
	/// x, y, z and w are left, top, right and bottom.
	/// </summary>
	public Vector4 margin
	{
		get
		{
			return _margin;
		}
		set
		{
			_margin = value;
			_changed = true;
		}
	}


	private WebViewObject _webViewObject;
	private Vector4 _margin;
	private bool _changed;
	
	void Awake()
	{
	}

	void OnDestroy()
	{
		if(_webViewObject != null)
		{
			_webViewObject.LoadURL("about:blank");
			_webViewObject.SetVisibility(false);
		}
	}

	IEnumerator Start()
	{
		if (string.IsNullOrEmpty(_url) && string.IsNullOrEmpty(_htmlString))
			yield return 0;

		_webViewObject = gameObject.AddComponent<WebViewObject> ();
		_webViewObject.Init (msg => 
		{
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
			if (callFromJSAction != null)
			{
				CallType callType;
				// A whole-message match wins, and anything else is tested against the prefixes
				// below. Nothing is handled, links included, while callFromJSAction is null.
				if (_callDefine.TryGetValue(msg, out callType))
				{
					callFromJSAction(callType, null);
				}else if(!string.IsNullOrEmpty(msg))
				{
					string urlHead = "URL="; //リンク、アプリリンクjs側から飛ばす
					string novelHead = "NOVEL=";
					string voiceHead = "VOICE=";
					string homeHead = "HOME=";

					// IndexOf == 0 is a prefix test: for example "VOICE=12345,NONE" yields
					// CallType.VOICE with "12345,NONE". A message that matches no prefix is
					// dropped silently.
					if (msg.IndexOf(urlHead) == 0)
					{
						string str = msg.Substring(urlHead.Length);
						// Restores '#' sent as %23 before the link is handed to
						// Application.OpenURL.
						str = str.Replace("%23", "#");
						Debug.Log("url link : "+str);
						Application.OpenURL(str);
					}
					else if (msg.IndexOf(novelHead) == 0)
					{
						string str = msg.Substring(novelHead.Length);
						callFromJSAction(CallType.NOVEL, str);
					}
					else if (msg.IndexOf(voiceHead) == 0)
					{
						string str = msg.Substring(voiceHead.Length);
						callFromJSAction(CallType.VOICE, str);
					}
					else if (msg.IndexOf(homeHead) == 0)
					{
						string str = msg.Substring(homeHead.Length);
						callFromJSAction(CallType.HOME, str);
					}
				}
			}
		});
		if(!string.IsNullOrEmpty(_url))
		{
			_webViewObject.LoadURL(_url);
		}
		else if(!string.IsNullOrEmpty(_htmlString))
		{
			// Inline HTML is percent-escaped into a data URI so one LoadURL path serves both
			// sources. _url wins when both are set.
			_webViewObject.LoadURL("data:text/html;charset=utf-8," + Uri.EscapeDataString(_htmlString));
		}
		// The view stays hidden until one frame has passed, then it is shown.
		_webViewObject.SetVisibility(false);

		yield return 0;
		_webViewObject.SetVisibility(true);
	}

	void Update()
	{
		if (_changed)
		{
            // Insets are truncated to whole pixels. The flag is cleared so each change is sent
            // only once.
            _webViewObject.SetMargins ((int)margin.x,(int)margin.y,(int)margin.z,(int)margin.w);
			_changed = false;
		}
	}
}
