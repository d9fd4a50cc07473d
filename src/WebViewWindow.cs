/*
 * Slides a full-screen panel that carries a WebViewController up from below the screen and back
 * down, and routes the page's callbacks to scene changes, voice playback or home-screen displays.
 * A factory instantiates the prefab and sets the title and the URL or HTML. Start sizes the panel,
 * works out the side and header insets, hands the source to the controller and installs the
 * callback. Open and Close tween the anchor offset and recompute the web view's top inset on each
 * tween step so the view follows the panel. Close then runs closeEnd, then the end action, then
 * destroys the web view and the window.
 */
using UnityEngine;

using System;
using System.Text.RegularExpressions;
using Holoville.HOTween;

public class WebViewWindow : MonoBehaviour
{
	/// <summary>
	/// Header height in base UI units, kept clear above the web view.
	/// </summary>
	private const float HEADER_LENGTH = 69f;

	[SerializeField] private UISprite _baseSprite;
	[SerializeField] private UIButtonMessage _closeButton;
	[SerializeField] private WebViewController _web;
	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UISprite _titleBase;

	/// <summary>
	/// Invoked with the CallType passed to Close once the closing tween ends. The callback handler
	/// overwrites it for navigation calls.
	/// </summary>
	public Action<WebViewController.CallType> closeEnd { get; set; }
	public string url { get; set; }
	public string htmlString { get; set; }

	private Action _onEnd;
	private UIAnchor _anchor;
	private Vector2 _topRightScreenPosition;

	private float _side;
	private float _header;

	public void SetEndAction(Action onEnd)
	{
		this._onEnd = onEnd;
	}

	public void HideTitle()
	{
		_titleBase.enabled = false;
		_titleLabel.enabled = false;
	}

	void Awake()
	{
		_anchor = GetComponent<UIAnchor>();
	}

	void Start()
	{
		// A y offset of -1 places the panel one screen height below its resting place, which is
		// where Open starts from.
		_anchor.relativeOffset = new Vector2(0f, -1f);
		_baseSprite.width = (int)UIRootScreenAdjust.ScreenSize.x;
		_baseSprite.height = (int)UIRootScreenAdjust.ScreenSize.y;
		// This is the panel's top-right corner less the header, converted to screen pixels. Its
		// distance from the screen's centre lines gives the left/right inset and the top inset.
		_topRightScreenPosition = UIRootScreenAdjust.ConvertBaseToScreen(new Vector2(UIRootScreenAdjust.ScreenHalfSize.x, UIRootScreenAdjust.ScreenHalfSize.y - HEADER_LENGTH));
		_side = ((float)Screen.width / 2) - _topRightScreenPosition.x;
		Debug.Log(_topRightScreenPosition.x.ToString() + " side" + _side);
		_header = (Screen.height / 2) - _topRightScreenPosition.y;

		if (!string.IsNullOrEmpty(url))
			_web._url = url;
		if (!string.IsNullOrEmpty(htmlString))
			_web._htmlString = htmlString;

		// A top inset of Screen.height - 1 leaves the view one pixel tall while the panel is still
		// off-screen.
		_web.margin = new Vector4(_side, (float)Screen.height - 1f, _side, 0f);
		_web.callFromJSAction = (obj, str) => 
		{
			if (obj == WebViewController.CallType.NOVEL && !string.IsNullOrEmpty(str))
			{
				// The window is destroyed at once, with no closing tween. An empty novel script
				// leaves the current scene in place.
				Destroy(gameObject);
				var status = new QuestNovelStatus();
				status.key = str;

				DataManager.Instance.ContinueNovelLoad (status,
					(novel)=>
					{
						if (!string.IsNullOrEmpty (novel)) 
						{
							NovelSystem.MainSystem.SetNovelScript(novel);
							NovelSystem.MainSystem.SetLeaderID (DataManager.GetUserStatus ().GetPartyHime (0).GetId ());
							GameManager.ChangeScene(GameManager.Scenes.Novel);
						}
					}
				);
				return;
			}else if(obj == WebViewController.CallType.VOICE && !string.IsNullOrEmpty(str))
			{
				string[] enumStr = Enum.GetNames(typeof(GameDefine.HimeVoiceType));
				// The pattern reads id,type[,name] using the HimeVoiceType names. For example
				// "12345,NONE" gives id 12345 and type NONE, and with no name the voice "main" is
				// used. The match is unanchored, so it may start anywhere in the string.
				string voiceregPattern = "(?<id>\\d{5}?),(?<type>";
				for (int i = 0; i < enumStr.Length; i++)
				{
					voiceregPattern += enumStr[i];
					if (i != enumStr.Length-1)
					{
						voiceregPattern+= "|";
					}
				}
				voiceregPattern += "?)[,]*(?<name>[a-z0-9_]*)";

				var reg = new Regex(voiceregPattern);
				var m = reg.Match(str);

				// A failed match does not return, so the message continues to the home-screen
				// handling below.
				if (m.Success)
				{
					Debug.Log("reglex match! voice Play --- ID:" + m.Groups["id"].Value + "  type:" + m.Groups["type"].Value + "  name:" + m.Groups["name"].Value);

					GameDefine.HimeVoiceType type = GameDefine.HimeVoiceType.NONE;
					try
					{
						int voiceID = Convert.ToInt32(m.Groups["id"].Value);
						type = (GameDefine.HimeVoiceType)Enum.Parse(typeof(GameDefine.HimeVoiceType), m.Groups["type"].Value);
						string voicename = m.Groups["name"].Value;
						if(string.IsNullOrEmpty(voicename)){ voicename = "main";};
						PrincessVoiceManager.PlayVoice(voiceID, type, voicename);
					}catch{
						Debug.LogError("WebView JS CallBack Voice ParseFail!! -- id=" + m.Groups["id"].Value + " type=" + m.Groups["type"].Value);
					}
					return;
				}
			}else if (obj == WebViewController.CallType.EXCHANGE_ANDROID_SUCCESS || obj == WebViewController.CallType.EXCHANGE_ANDROID_ERROR)
			{
				//成功か否かの処理を渡す
				_closeButton.collider.enabled = false;
				// The exchange result is passed through Close to closeEnd, so the caller sees
				// success or error after the tween ends.
				Close(obj);
				return;
			}


			// Everything below needs a child named HomeSceneManager under the main camera's
			// parent. Without a camera parent the message is ignored and the window stays open.
			if( Camera.main == null || Camera.main.transform.parent == null ){
				return;
			}

			//HomeSceneManager取ってくる
			Transform manager_t = Camera.main.transform.parent.Find ("HomeSceneManager");
			HomeSceneManager manager = (manager_t == null) ? null : manager_t.GetComponent<HomeSceneManager> ();

			if(obj == WebViewController.CallType.HOME && !string.IsNullOrEmpty(str))
			{
				HomeSceneManager.DisplayState state = HomeSceneManager.DisplayState.NONE;
				try
				{
					// The value must be a DisplayState member name. On failure state stays NONE,
					// and the message falls through to the generic branch below.
					state = (HomeSceneManager.DisplayState)Enum.Parse(typeof(HomeSceneManager.DisplayState), str);
				}catch
				{
					string errorMsg = "WebView HomeSceneManager.DisplayState Error:" + str;

					//UchihimeLogger に拾わせる
					Debug.LogError(errorMsg);
					MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog(errorMsg);
				}
				if (state != HomeSceneManager.DisplayState.NONE)
				{
					_closeButton.collider.enabled = false;

					// Close only starts the tween, so the Switch call below runs straight away
					// while the panel is still sliding down.
					Close (obj);
					//ランキングだったら
					if(state == HomeSceneManager.DisplayState.QUEST_RANKING ||
					   state == HomeSceneManager.DisplayState.QUEST_RANKING_SELF ||
					   state == HomeSceneManager.DisplayState.QUEST_RANKING_TOP ||
					   state == HomeSceneManager.DisplayState.QUEST_AREA_RANKING_EVENT)
					{
						//継続プレイ後に戻ってこない場合
						manager.SwitchRankingTop(-1f, HomeSceneManager.DisplayState.NONE, false);
					}else if(state == HomeSceneManager.DisplayState.QUEST_TOWER_TOP)
					{
						manager.SwitchTowerTop (-1f, HomeSceneManager.DisplayState.NONE);
					}else if(state == HomeSceneManager.DisplayState.MENU_POST)
					{
						manager.SwitchMenuPost (-1f, HomeSceneManager.DisplayState.NONE);
					}else
					{
						manager.SwitchDisplay(state, -1f);
					}
					return;
				}
			}


			// Close is started before closeEnd is replaced. The replacement still takes effect
			// because closeEnd is read only when the tween completes 0.2 seconds later, so the
			// mapping below picks the target screen.
			if (manager != null)
			{
				_closeButton.collider.enabled = false;

				Close(obj);

				closeEnd = ct =>
				{
					switch(ct)
					{
					case WebViewController.CallType.GACHA: manager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_TOP, -1f); break;
					case WebViewController.CallType.QUEST: manager.SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA, -1f); break;
					case WebViewController.CallType.EVENT_QUEST: manager.SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA_EVENT, -1f); break;
					case WebViewController.CallType.CAMPAIGN: manager.SwitchDisplay(HomeSceneManager.DisplayState.CAMPAIGN, -1f); break;
					case WebViewController.CallType.RANKING_QUEST: manager.SwitchRankingTop(-1f, HomeSceneManager.DisplayState.NONE, false); break;
					case WebViewController.CallType.SUPPORT: manager.OpenSupportMail(); break;
					case WebViewController.CallType.FRIEND_INVITE: manager.SwitchDisplay(HomeSceneManager.DisplayState.FRIEND_INVITE, -1f); break;
					case WebViewController.CallType.TOWER_QUEST: { manager.SwitchTowerTop(-1f, HomeSceneManager.DisplayState.NONE);} break;
					case WebViewController.CallType.SHOP: manager.SwitchDisplay(HomeSceneManager.DisplayState.SHOP_TOP, -1f); break;
					case WebViewController.CallType.MISSION: manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_MISSIONS, -1f); break;
					case WebViewController.CallType.POST: manager.SwitchMenuPost (-1f, HomeSceneManager.DisplayState.NONE); break;
					}
					Destroy(gameObject);
				};
			}else
			{
				Debug.LogError("Manager Null!!");
			}
		};
	}
	
	void Update()
	{
	}
	
	private void OnCloseButton()
	{
		SoundManager.PlaySE("Common", "back");
		// The collider is disabled so a second tap cannot start another close tween.
		_closeButton.collider.enabled = false;
		Close();
	}

	public void Open()
	{
		// Eases relativeOffset from (0,-1) to zero over 0.2 s. The top inset is _header +
		// (Screen.height - _header) * -y: with a 1000-pixel screen and _header 100, y = -1 gives
		// 1000, y = -0.5 gives 550 and y = 0 gives 100.
		HOTween.To(
			_anchor,
			0.2f,
			new TweenParms()
				.Prop("relativeOffset", Vector2.zero)
				.Ease(EaseType.EaseInOutCirc)
				.OnUpdate(() => {
					//アップデートごとに位置を更新する
						_web.margin = new Vector4(_side, _header + ((Screen.height - _header) * (_anchor.relativeOffset.y * -1f)), _side, 0f);
				})
		);
	}

	public void Close(WebViewController.CallType callType = WebViewController.CallType.NONE)
	{
		// Reverses Open. The destroys sit in OnComplete, so closeEnd and _onEnd run while the
		// window still exists.
		HOTween.To(
			_anchor,
		0.2f,
			new TweenParms()
				.Prop("relativeOffset", new Vector2(0f, -1f))
				.Ease(EaseType.EaseInOutCirc)
				.OnUpdate(() => {
						//アップデートごとに位置を更新する
						_web.margin = new Vector4(_side, _header + ((Screen.height - _header) * (_anchor.relativeOffset.y * -1f)), _side, 0f);
				})
				.OnComplete(() => {
					if (closeEnd != null) closeEnd(callType);

					if (_onEnd != null) _onEnd();
					Destroy(_web.gameObject);
					Destroy(gameObject);
				})
		);
	}

	public static WebViewWindow Create(GameObject parent, string url)
	{
		return Create(parent, url, string.Empty);
	}

	public static WebViewWindow Create(GameObject parent, string url, string title)
	{
		// Loads the shared prefab and attaches it under parent. Title and url are set before Start
		// runs, because Start reads url.
		GameObject ob = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/WebViewWindow"));
		GameUtility.InitializeLocalTransform(parent, ob);
		WebViewWindow ww = ob.GetComponent<WebViewWindow>();
		ww.SetTitle(title);
		ww.url = url;
		return ww;
	}

	public static WebViewWindow CreateHtmlString(GameObject parent, string htmlString, string title)
	{
		GameObject ob = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/WebViewWindow"));
		GameUtility.InitializeLocalTransform(parent, ob);
		WebViewWindow ww = ob.GetComponent<WebViewWindow>();
		ww.SetTitle(title);
		ww.htmlString = htmlString;
		return ww;
	}

	public void SetLayer(int layer)
	{
		Recursive(gameObject, go => go.layer = layer);
	}

	public void SetTitle(string title)
	{
		this._titleLabel.text = title;
	}

	/// <summary>
	/// Walks the tree depth-first, parent before children, applying action to go and every
	/// descendant.
	/// </summary>
	private void Recursive(GameObject go, Action<GameObject> action)
	{
		if (action != null)
			action(go);

		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			if (child != null)
				Recursive(child, action);
		}
	}
}
