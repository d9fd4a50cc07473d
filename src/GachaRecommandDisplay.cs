/*
 * Runs the gacha recommendation screen of the home scene: it sizes a scrollable panel to the
 * screen, shows banners with indicator dots, and shows the prices of two real-money gacha entries.
 * The scene manager switches to it after OnStart has registered and hidden it. Each draw button
 * sets the shared _gachaId/_gachaInfo through SetInfo, opens a confirmation window, and on YES
 * checks the balance. If the balance is short it offers the shop; otherwise it calls the game
 * service, and the result is handed to a new GachaExecuteDisplay that the manager switches to.
 * SetInfo must run before GetNowUserPossession, CheckEnoughMoney or GachaDo, because they all read
 * _gachaInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaRecommandDisplay : DisplayBase {

	public GachaExecuteDisplay _executeDisplayPrefab;

	public static int MaxPointGachaCostCount = 10;
	public static int MaxPointGachaGetCount = 10;
	public static int MaxStarGachaCostCount = 10;
	/// <summary>
	/// Passed as the draw count shown on the ten-pull button in _updateStatus, so that button shows
	/// 11.
	/// </summary>
	public static int MaxStarGachaGetCount = 11;

	/// <summary>
	/// Subtracted, together with FOOTER_AREA_SIZE, from the UIRoot manual height to get the visible
	/// content height between header and footer.
	/// </summary>
	public const float HEADER_AREA_SIZE = 200f;
	public const float FOOTER_AREA_SIZE = 140f;

	[SerializeField] private GameObject _starPlateObject;
	[SerializeField] private GameObject _starPointObject;
	[SerializeField] private GameObject _starStatusObject;
	[SerializeField] private GameObject _starButtonObject;
	[SerializeField] private GameObject _starButton10Object;
	[SerializeField] private GachaBtnInfo _starGachaInfo;
	[SerializeField] private GachaBtnInfo _starGacha10Info;

	[SerializeField] private GameObject _himeInfoAreaObject;
	[SerializeField] HomeTopBannerCell _bannerObject;
	[SerializeField] UITexture _bannerTexture;
	[SerializeField] UILabel _showHimeInfo_MagicName;
	[SerializeField] UILabel _showHimeInfo_MagicDetail;
	[SerializeField] UILabel _showHimeInfo_LeaderSkillName;
	[SerializeField] UILabel _showHimeInfo_LeaderSkillMsg;
	[SerializeField] private GameObject	_changeBannerArrowBtnGroup;
	[SerializeField] private Collider	_changeBannerSwipArea;

	[SerializeField] UISprite indicatorSpriteInstanceRef;
	[SerializeField] Transform indicatorParent;

	HomeSceneManager _manager;
	/// <summary>
	/// Gacha ids for the single and ten-pull real-money entries; their onePrice values fill the two
	/// button infos.
	/// </summary>
	readonly int _gacha_realmoney_id = 3;
	readonly int _gacha_realmoney_10_id = 4;

	/// <summary>
	/// Written only by SetInfo; _gachaInfo stays null until a draw button handler has run.
	/// </summary>
	int _gachaId = 0;
	IGachaInfo _gachaInfo = null;

	private List<BannerInfo> addressList;
	/// <summary>
	/// Pool of indicator dots that only grows: shrinking disables extra dots, and OnDestroy
	/// destroys them.
	/// </summary>
	private List<UISprite> indicatorList;
	/// <summary>
	/// Set in the SetBanner callback from the banner cell's display list, not from addressList, and
	/// used as the upper bound in SetBannerActiveIndicator.
	/// </summary>
	int bannerDisplayCount;

	public override void OnStart () {
		_manager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
		// Registers before hiding itself, so the manager can later switch to this display by
		// state.
		_manager.RegistDisplay(HomeSceneManager.DisplayState.GACHA_RECOMMAND, this);
		this.SetActive(false);
	}

	public override void OnEnableStart() {
		var uirootObj = NGUITools.FindInParents<UIRoot>(this.gameObject);

		SetActive(true);

		var drag = transform.FindChild("DragPanel").GetComponent<UISimpleDraggablePanel>();
		if (drag != null) {
			var bound = NGUIMath.CalculateRelativeWidgetBounds(transform);
			// Example: bounds height 1000 with manualHeight 960 gives a visible area of
			// 960-200-140=620, so dist=380 and scrolling is enabled over 380 units.
			float dist = bound.size.y - (uirootObj.manualHeight - HEADER_AREA_SIZE - FOOTER_AREA_SIZE);
			// Extra margin for tall screens. Example: 1136x640 gives a ratio of 1.775, so
			// (640*1.775-960)*0.5=88. At exactly 1.5 it is 0, and below 1.5 it is forced to 0.
			var cameraMargine = ((float)Screen.height/(float)Screen.width >= 1.5f) ? (640f * ((float)Screen.height/(float)Screen.width) - 960f ) * 0.5f : 0f;
			if(dist > 0) {
				drag.transform.localPosition = new Vector3(drag.transform.localPosition.x, drag.edgeStart, drag.transform.localPosition.z);
				drag.scrollEnable = true;
				// Both scroll edges are shifted by the margin, so the scroll range starts at
				// cameraMargine and spans exactly dist.
				drag.edgeStart = cameraMargine;
				drag.edgeEnd = cameraMargine + dist;
				drag.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			else {
				// Content fits, so the panel is pinned at the margin offset with scrolling off.
				drag.transform.localPosition = new Vector3(0f, cameraMargine, 0f);
				drag.scrollEnable = false;
			}
		}

		Debug.Log("uiroot.manualHeight = " + uirootObj.manualHeight);

		_manager.GetHeaderComponent().SetTitleBar(
			Localize.Get("gacha_title"),
			HomeHeaderButton.LeftType.NONE,
			null,
			HomeHeaderButton.RightType.NONE,
			null
			);
		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);

		_starPlateObject.SetActive(true);
		_bannerObject.gameObject.SetActive(true);
		// The banner cell reports index changes here; -1 clears the hime info instead of moving
		// the highlight.
		_bannerObject.SetChangeAnimCompleteAction(OnBannerIndexChanged);
		SetStarBtnGachaActive(true);
		SetActive(true);
		// _updateStatus does not read these two arguments; the prices come from gacha ids 3 and 4.
		_updateStatus(DataManager.GetUserBaseStatus().point, DataManager.GetUserStatus().realMoney);
		UpdateGachaBtnStatus();

		// This later call replaces the title bar set above, leaving the recommendation title with
		// a back button to GACHA_TOP.
		_manager.GetHeaderComponent().SetTitleBar(
			Localize.Get("gacha_recommand_title"),
			HomeHeaderButton.LeftType.BACK,
			()=>_manager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_TOP,-1),
			HomeHeaderButton.RightType.NONE,
			null
		);
	}

	// 再読み込み
	public override void OnEnableComplete() {
		addressList = DataManager.GetBannerAddressList(DataManager.Banner.GACHA);
		// Indicators are built only inside this callback, once the banner cell knows how many
		// banners it displays; highlighting index 0 afterwards requires that the dots already
		// exist.
		_bannerObject.SetBanner(addressList, () => {
			bannerDisplayCount = _bannerObject.newDisplayList.Count;
			Debug.LogError ("banner count = " + bannerDisplayCount);
			InitBannerIndicators (bannerDisplayCount);
			_bannerObject.ResetBaner ();
			OnBannerIndexChanged (0);
		});
	}

	public override void OnDisableStart() {
		// Lets the banner cell stop its banners as the display starts to disable.
		_bannerObject.DisableBanner ();
	}

	public override void OnDisableComplete() {
		SetActive(false);
	}

	public void OnDestroy() {
		DestroyBannerIndicators ();
	}

	/// <summary>
	/// Example, shrinking: with 5 existing dots and count 3, dots 3 and 4 are disabled. Example,
	/// growing: with 3 dots and count 5, all 3 are enabled and 2 clones are added. An equal count
	/// takes the else branch and creates nothing.
	/// </summary>
	void InitBannerIndicators(int count) {
		// リストのインスタンス格納
		if (indicatorList == null) {
			indicatorList = new List<UISprite> ();
		}
		// 現在表示されている数より少なくすると、余計なものを非表示
		if (indicatorList.Count > count) {
			for (int i = count; i < indicatorList.Count; i++) {
				indicatorList [i].enabled = false;
			}
		} 
		// 現在表示されてる数より多く表注する場合、生成して表示位置をきめる
		else {
			int oldCount = indicatorList.Count;
			// 全部一度表示にする
			for (int i = 0; i < indicatorList.Count; i++) {
				indicatorList [i].enabled = true;
			}
			// 不足分を生成
			for (int i = 0; i < count - oldCount; i++) {
				GameObject newDot = (GameObject)Object.Instantiate (indicatorSpriteInstanceRef.gameObject);
				GameUtility.InitializeLocalTransform (indicatorParent.gameObject, newDot);

				UISprite sprite = newDot.GetComponent<UISprite> ();
				sprite.MakePixelPerfect ();
				sprite.enabled = true;

				indicatorList.Add (sprite);
			}
		}

		// 位置の調整
		float centerIndex = (count - 1) * 0.5f;
		for (int i = 0; i < count ; i++) {
			indicatorList [i].transform.localPosition = new Vector3( 50f * (i - centerIndex), 0f, 0f );
		}

	}
	void DestroyBannerIndicators() {
		if (indicatorList == null)
			return;
		// Destroys the dot objects but leaves the list entries in place.
		for (int i = 0; i < indicatorList.Count; i++)
			Destroy (indicatorList [i].gameObject);
	}
	void SetBannerActiveIndicator(int activeIndex) {
		// Rejects indexes at or beyond bannerDisplayCount. A negative index passes this check and
		// leaves every dot unselected.
		if (activeIndex > bannerDisplayCount - 1) {
			Debug.LogError("Invalid active index : " + activeIndex + ". (bannerDisplayCount = "+ bannerDisplayCount +")");
			return;
		}
		for (int i = 0; i < bannerDisplayCount; i++) {
			if (i == activeIndex) {
				indicatorList [i].spriteName = "quest_startcheck_party_select";
				indicatorList [i].MakePixelPerfect ();
			} else {
				indicatorList [i].spriteName = "quest_startcheck_party_unselect";
				indicatorList [i].MakePixelPerfect ();
			}
		}
	}

	void SetStarBtnGachaActive(bool isActive) {
		SetButtonActive(_starButtonObject,isActive);
	}

	void SetStarBtnGacha10Active(bool isActive) {
		SetButtonActive(_starButton10Object,isActive);
	}

	/// <summary>
	/// Fills the single button with draw count 1 and the price of id 3, and the ten-pull button
	/// with MaxStarGachaGetCount and the price of id 4.
	/// </summary>
	void _updateStatus(int pointCurrent, int starCurrent) {

		int free = DataManager.GetGachaInfo(_gacha_realmoney_id).onePrice;
		int free10 = DataManager.GetGachaInfo(_gacha_realmoney_10_id).onePrice;

		_starGachaInfo.SetGachaInfo(1, free);
		_starGacha10Info.SetGachaInfo(MaxStarGachaGetCount, free10);
	}

	public void UpdateGachaBtnStatus() {
	}

	void UpdateShowHimeInfo(HimeWork w) {
		// A null hime blanks all four labels with dashes.
		if (w == null) {
			_showHimeInfo_LeaderSkillName.text = "-";
			_showHimeInfo_LeaderSkillMsg.text = "-";
			_showHimeInfo_MagicName.text = "-";
			_showHimeInfo_MagicDetail.text = "-";
		}
		else {
			Debug.Log("HimeId = " + w.HimeId);
			// スキル関連
			_showHimeInfo_LeaderSkillName.text = w.BaseInfo.leaderSkill != null ? w.BaseInfo.leaderSkill.name : HimeLeaderSkillInfo.LeaderSkillNoneName();
			_showHimeInfo_LeaderSkillMsg.text = w.BaseInfo.leaderSkill != null ? w.BaseInfo.leaderSkill.mesg : HimeLeaderSkillInfo.LeaderSkillNoneMesg();
			_showHimeInfo_MagicName.text = w.BaseInfo.skill.name;
			_showHimeInfo_MagicDetail.text = w.BaseInfo.skill.mesg;
		}
	}

	/// <summary>
	/// Greys every child widget and disables every child collider, so the button both looks
	/// inactive and ignores taps; passing true restores white and re-enables them.
	/// </summary>
	public void SetButtonActive(GameObject uiButton, bool isActive) {
		var uiWidgetarr = uiButton.GetComponentsInChildren<UIWidget>();
		var colliderarr = uiButton.GetComponentsInChildren<Collider>();

		if (uiWidgetarr != null)
		{
			for (int i = 0; i < uiWidgetarr.Length; i++)
			{
				uiWidgetarr[i].color = isActive ? Color.white : Color.grey;
			}
		}

		if (colliderarr != null)
		{
			for (int i = 0; i < colliderarr.Length; i++)
			{
				colliderarr[i].enabled = isActive;
			}
		}
	}

	private void SetInfo(int gachaId)
	{
		_gachaId = gachaId;
		_gachaInfo = DataManager.GetGachaInfo(gachaId);
		Debug.LogWarning("GachaInfo - ");
		Debug.Log("id - " + gachaId + ", type:" + _gachaInfo.priceType);
	}

	private int GetNowUserPossession()
	{
		// REAL_MONEY prices are checked against real money; any other price type is checked
		// against points.
		if (_gachaInfo.priceType == GameDefine.ItemType.REAL_MONEY) {
			return DataManager.GetRealMoney();
		} else {
			return DataManager.GetPoint();
		}
	}
	private bool CheckEnoughMoney(int num = 1)
	{
		if (_gachaInfo == null)
		{
			Debug.LogError("CheckEnoughMoney - Error! _gachaInfo == null");
			return false;
		}

		// Example: onePrice 50, num 1, possession 49 gives false; a possession of 50 gives true.
		return GetNowUserPossession() >= (_gachaInfo.onePrice * num);
	}

	/// <summary>
	/// The mode argument is not read. Each returned hime becomes a GachaData whose crystal type is
	/// derived from its rarity. Every draw instantiates a fresh execute display under the manager
	/// and registers it as GACHA_EXECUTE before switching to it.
	/// </summary>
	private void SwitchAnimation(GachaResultDto result, int mode)
	{
		List<GachaExecuteDisplay.GachaData> dataList = new List<GachaExecuteDisplay.GachaData>();

		Debug.Log (" === Gacha === Get GachaData dataList Count =  " + result.hime.Count);

		for (int i = 0; i < result.hime.Count; ++i) {
			var himeWork = new HimeWork(result.hime[i]);
			var visual = GameDefine.GetVisualTypeByRarelity(himeWork.Rarelity);

			Debug.Log (" === Gacha === Get : " + himeWork.HimeId);

			dataList.Add(new GachaExecuteDisplay.GachaData() { himeWork = himeWork, crystalType = visual });

		}

		var display = (GachaExecuteDisplay)Object.Instantiate(_executeDisplayPrefab);
		GameUtility.InitializeLocalTransform(_manager.gameObject, display.gameObject);
		display.SetData(dataList, result.newGetHimeIdDict, result, _gachaInfo);
		_manager.RegistDisplay(HomeSceneManager.DisplayState.GACHA_EXECUTE, display);
		_manager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_EXECUTE, -1);
	}

	private void OnShowNextHime()
	{
		_bannerObject.OnNext ();
	}
	private void OnShowPreviousHime()
	{
		_bannerObject.OnBack ();
	}
	private void OnRealMoneyGachaButton()
	{
		// The tap sound plays even when the manager's cost check stops the flow.
		SoundManager.PlaySE("Common", "tap", false);
		if (!_manager.CheckGachaCost()) {
			Debug.LogError ("Check Cost failed.");
			return;
		}
		Debug.LogError ("Check Cost failed.");

		// The single draw opens its confirmation only after the tutorial has ended.
		if (TutorialManager.IsTutorialEnd)
		{
			SetInfo(_gacha_realmoney_id);
			var wnd = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
			wnd.MainText = GameDefine.GetLocalString("gacha_star_confirm_window",_gachaInfo.onePrice);
			wnd.Count = GetNowUserPossession();		
			wnd.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
			wnd.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (win) => {
				SoundManager.PlaySE("Common", "back", false);
				win.Close();
			});
			// This handler is passed along as onClose and reaches _ShopOpen if the balance proves
			// short.
			wnd.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (cw2) => OnStarConfirmOk(cw2, OnRealMoneyGachaButton));
			wnd.Open();
		}
	}

	private void OnRealMoneyGacha10Button()
	{
		SoundManager.PlaySE("Common", "tap", false);
		if (!_manager.CheckGachaCost()) {
			return;
		}

		// Unlike the single draw, this path has no tutorial check.
		SetInfo(_gacha_realmoney_10_id);

		Debug.Log("| id =" + _gachaInfo.id + "| price=" + _gachaInfo.onePrice);

		var wnd = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
		wnd.MainText = GameDefine.GetLocalString("gacha_star_confirm_window",_gachaInfo.onePrice);
		wnd.Count = GetNowUserPossession();		
		wnd.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
		wnd.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (win) => {
			SoundManager.PlaySE("Common", "back", false);
			win.Close();
		});
		wnd.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (cw2) => OnStar10ConfirmOk(cw2, OnRealMoneyGacha10Button));
		wnd.Open();
	}

	private void OnStarConfirmOk(ConfirmWindow w, System.Action onClose)
	{
		// The balance is re-checked at YES time against one onePrice of the selected entry.
		if (!CheckEnoughMoney(1))
		{
			// No money.
			Debug.LogError("CheckEnoughMoney failed.");
			// ショップ開く
			w.endAction = () =>
			{
				var star_wnd = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				star_wnd.MainText = Localize.Get("gacha_star_fail_window_confirm");
				star_wnd.Count = GetNowUserPossession();		
				star_wnd.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
				star_wnd.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, (win) => {
					SoundManager.PlaySE("Common", "back", false);
					win.Close();
				});
				star_wnd.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, (toShop) => {
					toShop.endAction = () => {
						StartCoroutine(_ShopOpen(onClose));
					};
					toShop.Close();
				});
				star_wnd.Open();
			};
			w.Close();
			return;
		}
		// CheckEnoughMoney has already returned false for a null _gachaInfo, so GachaDo's null
		// guard is never reached from here.
		Debug.LogError("CheckEnoughMoney OK.");
		// Gacha do
		ScreenManager.ShowLoading();
		GachaDo(1, (dto) =>
		{
			// The loading overlay is hidden on success, on a null result and on failure; only a
			// non-null result switches to the execute display.
			if (dto != null)
			{
				SwitchAnimation(dto, 0);
			}
			ScreenManager.HideLoading();
		}
			, () =>
		{
			ScreenManager.HideLoading();
		});
		w.Close();

	}

	private System.Collections.IEnumerator _ShopOpen(System.Action onClose)
	{
		// Enables the dummy hit area; the task's completion callback disables it again. The
		// coroutine yields once and does not read onClose.
		ScreenManager.SetUIDammyHitArea(true);

		Task _task = Task.StartNew((task) =>
			{
			}).ContinueWithTask((task) =>
				{
				});

		_task.OnComplete((obj) =>
			{
				ScreenManager.SetUIDammyHitArea(false);
			});



		yield return 0;
	}

	private void OnStar10ConfirmOk(ConfirmWindow w, System.Action onClose)
	{
		// The default num of 1 compares possession against a single onePrice of the ten-pull entry
		// (id 4).
		if (!CheckEnoughMoney())
		{
			// No money.
			// ショップ開く
			w.endAction = () =>
			{
				var star_wnd = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				star_wnd.MainText = Localize.Get("gacha_star_fail_window_confirm");
				star_wnd.Count = GetNowUserPossession();		
				star_wnd.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
				star_wnd.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, (win) => {
					SoundManager.PlaySE("Common", "back", false);
					win.Close();
				});
				star_wnd.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, (toShop) => {
					toShop.endAction = () => {
						StartCoroutine(_ShopOpen(onClose));
					};
					toShop.Close();
				});
				star_wnd.Open();
			};
			w.Close();
			return;
		}
		ScreenManager.ShowLoading();
		// Gacha do
		GachaDo(1, (dto) =>
		{
			if (dto != null)
			{
				SwitchAnimation(dto, 0);
			}
			ScreenManager.HideLoading();
		}
			, () =>
		{
			ScreenManager.HideLoading();
		});
		w.Close();
	}

	private void GachaDo(int GachaCount, System.Action<GachaResultDto> onEnd, System.Action onFail)
	{
		// Returns without calling either callback when _gachaInfo is null.
		if(_gachaInfo == null) {
			Debug.LogError("GachaDo - Error! _gachaInfo == null");
			return;
		}


		Debug.Log("| id =" + _gachaInfo.id + "| price=" + _gachaInfo.onePrice);

		// Both callbacks are optional and checked for null before being called; the error info
		// from the service is not passed on to onFail.
		UchihimeGameService.Instance.GachaDo(_gachaInfo, GachaCount, (dto) =>
			{
				Debug.Log("GachaDo Success! id:" + _gachaId);
				if (onEnd != null)
				{
					onEnd(dto);
				}
			}
				, (errorInfo) => 
			{
				Debug.LogError("GachaDo Fail! id:" + _gachaId);
				if (onFail != null) {
					onFail();
				}
			});
	}

	private void OnBannerIndexChanged(int bannerIndex) {
		// -1 clears the hime info and leaves the dot highlight as it is; any other index moves the
		// highlight.
		if (bannerIndex == -1) {
			UpdateShowHimeInfo(null);
		}
		else {
			SetBannerActiveIndicator(bannerIndex);
		}
	}
}
