/*
 * Shows the daily login bonus screen in the home scene. Initialize stores the bonus data and an
 * end callback, and must run before the display is enabled, because OnEnableStart reads _bonus to
 * hide the header and footer, build a sideways-scrolling row with one cell per bonus day, and fill
 * the count labels. OnEnableComplete then runs a coroutine. It scrolls to today's cell, plays its
 * animation, opens a window naming today's gift and, when giftPoint is above zero, a point window.
 * It then waits for the confirm button before switching to MYPAGE_TOP. OnDisableComplete restores
 * the header and footer, runs the callback and destroys the object, unless the next state is
 * HIME_INFO.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginBonusDisplay : DisplayBase
{
	HomeSceneManager _manager;

	[SerializeField]
	GameObject _confirmButton;
	
	[SerializeField]
	UILabel _loginCountLabel;
	[SerializeField]
	UILabel _remainsDayLabel;

	[SerializeField]
	UILabel	 _bonusNameLabel;
	[SerializeField]
	UISprite _lastBonusSprite;

	[SerializeField]
	UILabel _remainsBaseLabel;
	[SerializeField]
	UILabel _getBaseLabel;

	public GameObject _loginBonusCellPrefab;

	/// <summary>
	/// Set to true after the gift window has been handled; OnConfirmButton clears it, which
	/// releases the coroutine's final wait.
	/// </summary>
	bool _waitConfirm = false;
	/// <summary>
	/// Cleared by the get window's endAction so the coroutine can go on to the gift window.
	/// </summary>
	bool _waitNextWindow = false;

	DailyLoginBonusDto _bonus;
	/// <summary>
	/// The cell whose day equals bonusDay; the animation and the get window both read it.
	/// </summary>
	LoginBonusCell _todayCell;

	LoginBonusInfo _lastBonus;

	CommonDragArea _dragArea;
	System.Action _onEnd;

	public void Initialize (DailyLoginBonusDto bonus, System.Action onEnd)
	{
		_bonus = bonus;
		_onEnd = onEnd;
	}

	void SetLastBonus()
	{
		Debug.Log("##### SetLastBonus");
		// Takes the final list entry as the last reward of the sheet; with seven entries this is
		// index 6.
		_lastBonus = _bonus.loginBonus[_bonus.loginBonus.Count-1];
	}

    public override void OnAwake()
    {
    }

	public override void OnStart ()
	{
		// Walks up the parents, so this display must sit under a HomeSceneManager.
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);

		// Stays hidden until the manager enables it.
		SetActive(false);
	}

    public override void OnEnableStart()
	{
		SetActive(true);

		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.HIDE);
        _manager.GetHeaderComponent().SetTitleBar(string.Empty, HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.NONE, null);
		_manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.HIDE);

		_dragArea = CommonDragArea.Create(gameObject);
		_dragArea.SetRenderQueue(3010);
		_dragArea.transform.localPosition = new Vector3(0f, 115f, 0f);
		
		_dragArea.Arrangement = UIGrid.Arrangement.Vertical;
		// The 140 cell width matches the -140 step used in edgeStart and in the SpringPosition
		// target.
		_dragArea.CellWidth = 140f;
		
		_dragArea.DragPanel._scrollType = UISimpleDraggablePanel.ScrollType.X_AXIS;
		
		_dragArea.ListClear();

		//		自分のログインボーナスを見てくるね
		SetLastBonus();

		
		if (_bonus.loginBonus != null && _bonus.loginBonus.Count > 0)
		{
			int i = 0;
			foreach(var info in _bonus.loginBonus)
			{
				var go = Instantiate(_loginBonusCellPrefab) as GameObject;
				var cell = go.GetComponent<LoginBonusCell>();
				// Indexes follow list order and start at 0.
				cell.Index = i++;
				cell.SetStatus(_bonus, info);
				
				if (info.day == _bonus.bonusDay)
				{
					_todayCell = cell;
				}
				
				_dragArea.CellAdd(cell);
			}
		}
		
		_dragArea.SetInitialize();
		
		_dragArea.DragPanel.scrollHitArea = new Vector4(0, 160, UIRootScreenAdjust.ScreenSize.x, 400);
		
		_dragArea.DragPanel.scrollBar.gameObject.SetActive(false);
		
		// With seven entries edgeStart is -840, so the panel can move left until the last cell
		// reaches the origin; edgeEnd 0 stops it past the first cell.
		_dragArea.DragPanel.edgeStart = -140 * (_bonus.loginBonus.Count - 1);
		_dragArea.DragPanel.edgeEnd   = 0f;
		_dragArea.DragPanel.InitByStartEdge();
		
		_dragArea.DragPanel.transform.localPosition = new Vector3(0f, 0f, 0f);

		//	この人がログインした日数入れるね
		_loginCountLabel.text = _bonus.totalDay.ToString();


		// Example: with seven entries and bonusDay 5, the label shows 2 days left. The else branch
		// covers bonusDay equal to the count, meaning the sheet is complete.
		if (_bonus.bonusDay != _bonus.loginBonus.Count)
		{
			//	この人があと何日でコンプ出来るのか
			_remainsDayLabel.text = (_bonus.loginBonus.Count - _bonus.bonusDay).ToString();
			//	最後のご褒美入れるね
			_bonusNameLabel.text = GetLastBonusName(_lastBonus);
			_lastBonusSprite.spriteName = GameDefine.GetItemDataSpriteName(_lastBonus.giftItem);
		}
		else
		{
			//	すでに今回のログインボーナス完全制覇しているから表示を変えるね
			_remainsDayLabel.enabled = false;
			_bonusNameLabel.color = Color.white;
			
			_remainsBaseLabel.text  = Localize.Get("login_bonus_comp1");
			
			_bonusNameLabel.text	= _bonus.totalDay.ToString() + Localize.Get("login_bonus_comp2");
			_getBaseLabel.text = Localize.Get("login_bonus_comp3");
			
			_lastBonusSprite.spriteName = GameDefine.GetItemDataSpriteName(_lastBonus.giftItem);


		}

		// The confirm button stays grey and untappable until the gift step finishes.
		SetOkButtonActive(false);
	}

	string GetBonusName(LoginBonusInfo info)
	{
		return GameDefine.GetItemName(info.giftItem);
	}

	string GetLastBonusName(LoginBonusInfo info)
	{
		// HIME gifts show a fixed localized name instead of the item name.
		if (info.giftItem.type == GameDefine.ItemType.HIME)
		{
			return Localize.Get("login_bonus_crystal");
		}
		
		return GameDefine.GetItemName(info.giftItem);
	}

	public override void OnEnableComplete ()
	{
		
		// On return from HIME_INFO the list is hidden and the animation is not replayed.
		if (_manager.prevState == HomeSceneManager.DisplayState.HIME_INFO)
		{
			//リストを表示しない
			_dragArea.DragPanel.gameObject.SetActive(false);
			return;
		}

      StartCoroutine(LoginBonusAnimation());
	}

	IEnumerator LoginBonusAnimation()
	{
		//音
		SoundManager.PlaySE("Home", "levelup_user");

		//手前に持ってくる
		SpringPosition.Begin(_dragArea.DragPanel.gameObject, new Vector3(-140f * (_bonus.bonusDay-1), 0f, 0f), 10f);

		yield return new WaitForSeconds(0.5f);

		//遅延拡大
		yield return StartCoroutine(_todayCell.PlayAnimation());


		yield return new WaitForSeconds(0.3f);

		// ShowGetWindow ends one frame after opening, so the loop below holds until the window's
		// endAction runs.
		yield return StartCoroutine(ShowGetWindow());		

		_waitNextWindow = true;

		while (_waitNextWindow)
		{
			yield return 0;
		}


		yield return StartCoroutine(ShowGiftWindow());


		_waitConfirm = true;
		while (_waitConfirm)
		{
			yield return 0;
		}

		_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MYPAGE_TOP, 0.4f);

	}

	/// <summary>
	/// Replaces _bonus with a fixed seven-day sample at bonusDay 5, taking its gift hime from the
	/// user's first hime.
	/// </summary>
	void SetDebugData()
	{
		_bonus = new DailyLoginBonusDto();
		_bonus.totalDay =999;
		_bonus.sheetId = 1;
		_bonus.bonusDay = 5;

		List<LoginBonusInfo> list = new List<LoginBonusInfo>();

		list.Add(new LoginBonusInfo(){day = 1, giftItem = new ItemData(GameDefine.ItemType.GAME_MONEY		, 40001,999999)});
		list.Add(new LoginBonusInfo(){day = 2, giftItem = new ItemData(GameDefine.ItemType.POINT			, 40001,1000,99999)});
		list.Add(new LoginBonusInfo(){day = 3, giftItem = new ItemData(GameDefine.ItemType.REAL_MONEY		, 40001,9999)});
		list.Add(new LoginBonusInfo(){day = 4, giftItem = new ItemData(GameDefine.ItemType.POINT			, 40001,99999)});
		list.Add(new LoginBonusInfo(){day = 5, giftItem = new ItemData(GameDefine.ItemType.HIME			, 40001,1,1)});
		list.Add(new LoginBonusInfo(){day = 6, giftItem = new ItemData(GameDefine.ItemType.HIME			, 40001,1,1)});
		list.Add(new LoginBonusInfo(){day = 7, giftItem = new ItemData(GameDefine.ItemType.HIME			, 40001,1,1)});

		_bonus.loginBonus = list;
		_bonus.giftHime = DataManager.GetUserStatus().himeList[0];
	}

	IEnumerator ShowGetWindow()
	{
		var w = ConfirmWindowIconTop.Create<ConfirmWindowIconTop>(gameObject);
		// HIME gifts get an icon built from id and abilities; other gifts get the plain item icon.
		if (_todayCell.Status.giftItem.type == GameDefine.ItemType.HIME)
		{
			w.SetHimeIcon(_todayCell.Status.giftItem.id, _todayCell.Status.giftItem.abilities);
		}
		else
		{
			w.SetItemIcon(_todayCell.Status.giftItem);
		}

		w.MainText = string.Format(Localize.Get("mypage_post_success"),GetBonusName(_todayCell.Status));
		w.MainTextAlign = ConfirmWindow.Align.CENTER;

		w.endAction = () =>{

			_waitNextWindow = false;
		};
		
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (obj2) => {			
			w.Close();
		});
		
		w.Open();

		yield return 0;

	}

	IEnumerator ShowGiftWindow()
	{
		// On both paths the confirm button is enabled only here, either at once or after the point
		// window closes.
		if (_bonus.giftPoint > 0)
		{
			var w = ConfirmWindow.Create<ConfirmWindow>(gameObject);
			w.MainText = GameDefine.GetLocalString("daily_get_point", _bonus.giftPoint);
			w.MainTextAlign = ConfirmWindow.Align.CENTER;
			w.endAction = () =>{
				
				SetOkButtonActive(true);
			};
			
			w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (obj2) => {
				w.Close();
			});
			
			w.Open();
		}

		else
		{
			SetOkButtonActive(true);
		}

		yield return 0;
	}

	void SetOkButtonActive(bool active)
	{
		// Tints every widget under the button and toggles its collider, so a grey button cannot be
		// tapped.
		UIWidget[] widgets = _confirmButton.GetComponentsInChildren<UIWidget>();
		foreach(var w in widgets)
		{
			w.color = active ? Color.white :Color.gray;
		}

		_confirmButton.collider.enabled = active;
	}
	
	public override void OnDisableComplete ()
	{

		// When moving to HIME_INFO the object, its registration and the callback are all left
		// alone.
		if (_manager.currentState == HomeSceneManager.DisplayState.HIME_INFO)
		{
			//伝説の玉に移行する時はなにもしない
			return;
		}

		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
		_manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.TAB);
		
		if (_onEnd != null)
		{
			_onEnd();
		}

		// Unregisters the display before the object is destroyed.
		_manager.UnRegistDisplay(HomeSceneManager.DisplayState.LOGIN_BONUS);
		Destroy(gameObject);
	}

	void OnConfirmButton()
	{
		SoundManager.PlaySE("Common", "tap");
		// Ends the wait in LoginBonusAnimation; the button only accepts taps once the gift step
		// has enabled it.
		_waitConfirm = false;
	}
}
