/*
 * Builds and runs a shop menu screen inside a HomeSceneManager: OnStart creates the menu buttons
 * on a draggable panel, wires their taps and hides the screen, so it must run before any other
 * hook. OnEnableStart shows the screen, lays the buttons out according to which optional ones
 * apply, and sets the title. OnEnableComplete then starts a once-per-second poll that toggles the
 * purchase campaign balloon, and sizes the scroll range. Each purchase flow first tries moon
 * pieces, then real money. If real money is short, it offers a shop list whose close callback
 * reopens the original dialog. A full-screen hit area blocks input while requests are pending.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;

public class ShopDisplay : DisplayBase
{
	/// <summary>
	/// Heights in UI units that ResetDragRange subtracts from the root's manual height to get the
	/// visible area between header and footer.
	/// </summary>
	public const float	HEADER_AREA_SIZE	= 200f;
	public const float	FOOTER_AREA_SIZE	= 140f;
	
	/// <summary>
	/// Spacing argument shared by every HomeMenuButtonUtil create and layout call below, so all
	/// rows stay evenly spaced.
	/// </summary>
	public const float offset = 0.19f;

	/// <summary>
	/// Balloons are reparented onto their buttons in OnStart and shown or hidden through the
	/// sprite's enabled flag, so their GameObjects stay active while tweens run.
	/// </summary>
	[SerializeField] private UISprite _buyCampaignBalloon	= null;
	[SerializeField] private UISprite _perfumeBalloon		= null;

	[SerializeField] private GameObject _shopBuyDisplayPrefab;

	/// <summary>
	/// Every menu button is created as a child of this panel's GameObject, so all of them scroll
	/// together with it.
	/// </summary>
	[SerializeField] private UISimpleDraggablePanel	_drag;	// BG Dragで移動させるので

	/// <summary>
	/// Reparented under the incentive wall button in OnStart, placed 80 units below it, and hidden.
	/// </summary>
	[SerializeField] private UILabel	_detailLabel;

	/// <summary>
	/// These buttons are created at runtime in OnStart and are null until then; every other method
	/// assumes OnStart has already run.
	/// </summary>
	private CommonMenuButton	_buyBtn;
	private CommonMenuButton	_costBtn;
	private CommonMenuButton	_friendBtn;
	private CommonMenuButton	_himeBtn;
	private CommonMenuButton	_incentiveWallBtn;
	private CommonMenuButton	_perfumeBtn;

	/// <summary>
	/// Unlike the other buttons, this one is assigned in the inspector and positioned through its
	/// UIAnchor relative offset rather than by LayoutMenuButton.
	/// </summary>
	[SerializeField] private UchihimeButtonBase	_carsdkBtn;

	private HomeSceneManager	_manager;

	/// <summary>
	/// Set by SetIncentiveWallButton when that button is made visible, and read when the button is
	/// tapped.
	/// </summary>
	private string				_incentiveWallURL;

	/// <summary>
	/// Bonus data fetched on each campaign poll and handed to ShopManager to decide whether the
	/// campaign balloon shows.
	/// </summary>
	private InAppBonusDto		_items_bonus = null;
	/// <summary>
	/// Seconds gathered since the last campaign poll; only its fractional part is kept after each
	/// poll.
	/// </summary>
	private float				currentTime		= 0f;

	/// <summary>
	/// Gates polling in OnUpdate; true only between OnEnableComplete and OnDisableComplete.
	/// </summary>
	private bool				isInitialized	= false;

	private CommonBadge			_badge;

	/// <summary>
	/// Duration in seconds of the count-up tween shown after a perfume purchase.
	/// </summary>
	public float	perfumeCountAnimTime	= 0.5f;

	/// <summary>
	/// HOTween animates this field by the string name "perfumeCountAnimChange", so renaming it
	/// breaks that lookup.
	/// </summary>
	public int perfumeCountAnimChange;

	//------------------------------------------------------
	public override void OnStart()
	{
		// Needs a HomeSceneManager above this object; registering under SHOP_TOP lets the manager
		// route that state to this display.
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		_manager.RegistDisplay(HomeSceneManager.DisplayState.SHOP_TOP, this);

		// Row indices here are only initial; ActivePerfumeBtn lays the rows out again each time
		// the screen opens. Hime and friend share row 3 as its left and right halves.
		_buyBtn			= HomeMenuButtonUtil.CreateButton(_drag.gameObject, Localization.Get("shop_home_kakera"),			CommonMenuButton.ColorType.BLUE,  0, offset, HomeMenuButtonUtil.PositionType.CENTER);
		_perfumeBtn		= HomeMenuButtonUtil.CreateButton(_drag.gameObject, Localization.Get("shop_home_item"),				CommonMenuButton.ColorType.BLUE,  1, offset, HomeMenuButtonUtil.PositionType.CENTER);
		_costBtn		= HomeMenuButtonUtil.CreateButton(_drag.gameObject, Localization.Get("shop_home_recovery_cost"),	CommonMenuButton.ColorType.GREEN, 2, offset, HomeMenuButtonUtil.PositionType.CENTER);
		_himeBtn		= HomeMenuButtonUtil.CreateButton(_drag.gameObject, Localization.Get("shop_home_extend_hime"),		CommonMenuButton.ColorType.GREEN, 3, offset, HomeMenuButtonUtil.PositionType.LEFT);
		_friendBtn		= HomeMenuButtonUtil.CreateButton(_drag.gameObject, Localization.Get("shop_home_extend_friend"),	CommonMenuButton.ColorType.GREEN, 3, offset, HomeMenuButtonUtil.PositionType.RIGHT);
		// The title starts from a placeholder item name; SetIncentiveWallButton replaces it with
		// the name from the incentive wall data.
		_incentiveWallBtn = HomeMenuButtonUtil.CreateButton(_drag.gameObject, string.Format(Localization.Get("incentive_wall_text"), Localization.Get("shop_home_kakera")), CommonMenuButton.ColorType.GREEN, 4, offset, HomeMenuButtonUtil.PositionType.CENTER);

		_incentiveWallBtn.AddChildWithLocalTransform(_detailLabel.gameObject, _incentiveWallBtn.gameObject);
		_detailLabel.gameObject.Get().y = -80f;
		_detailLabel.gameObject.SetActive(false);

		// The buy handler takes a GameObject, so it is attached directly; the other handlers take
		// no argument and are wrapped in delegates.
		UIEventListener.Get(_buyBtn.gameObject).onClick	+= OnBuyButton;
		UIEventListener.Get(_perfumeBtn.gameObject).onClick += delegate(GameObject go) { this.OnRankingPointUpButton(); };
		UIEventListener.Get(_costBtn.gameObject).onClick += delegate(GameObject go) { this.OnCostButton(); };
		UIEventListener.Get(_himeBtn.gameObject).onClick += delegate(GameObject go) { this.OnHimeExtendButton(); };
		UIEventListener.Get(_friendBtn.gameObject).onClick += delegate(GameObject go) { this.OnFriendExtendButton(); };
		UIEventListener.Get(_incentiveWallBtn.gameObject).onClick += delegate(GameObject go) { this.OnIncentiveWallBtn(); };

		// CARのBtn画像ファイル名用接尾語作り
		string k_SuffixName = string.Empty;
		k_SuffixName = "bnr_star";
		UISprite k_BtnUIs = _carsdkBtn.GetComponent<UISprite>();
		k_BtnUIs.spriteName = k_SuffixName;
		// This button fires through its own clickAction rather than a UIEventListener.
		_carsdkBtn.clickAction = delegate() { this.OnCarSDKBtn(); };

		_buyBtn.AddChildWithLocalTransform(_buyCampaignBalloon.gameObject, _buyBtn.gameObject);
		// Same local position that CommonBalloon is given in ActiveBuCampaignMark, so the tween
		// starts where the balloon already sits.
		_buyCampaignBalloon.transform.localPosition = new Vector3(-157f, 50f);
		_buyCampaignBalloon.enabled = false;
		
		_perfumeBtn.AddChildWithLocalTransform(_perfumeBalloon.gameObject, _perfumeBtn.gameObject);
		_perfumeBalloon.transform.localPosition = new Vector3(-157f, 50f);
		_perfumeBalloon.enabled = false;
		
		// Badge sits near the incentive wall button's corner; SetIncentiveWallButton decides its
		// visibility and count.
		_badge = CommonBadge.Create(_incentiveWallBtn.gameObject);
		_badge.x = 120f;
		_badge.y = -20f;

		// The screen stays hidden until OnEnableStart turns it on.
		SetActive(false);
	}

	/// <summary>
	/// Runs once in OnEnableStart and then once per second from OnUpdate while the screen is
	/// initialized.
	/// </summary>
	void UpdateBuyCampaignMark()
	{
		//アプリ内課金予告ビジュアル表示
		_items_bonus = DataManager.GetNowInAppBonus();
		bool isBuyCampaignActive = MonoBehaviourSingleton<ShopManager>.Instance.IsCampaignTime( _items_bonus );
		ActiveBuCampaignMark(isBuyCampaignActive);
	}

	void ActiveBuCampaignMark(bool isBuyCampaignActive)
	{
		if(isBuyCampaignActive)
		{
			// A tween starts only when none is running, so the per-second polls do not restart the
			// balloon animation.
			if(!AnimationUtil.IsTweening(_buyCampaignBalloon.transform))
			{
				AnimationUtil.CommonBalloon(_buyCampaignBalloon.transform, new Vector3(-157f, 50f));
			}
			_buyCampaignBalloon.enabled = true;
		}
		else
		{
			// The tween is killed before hiding, so the next time the campaign turns on a fresh
			// tween starts from the fixed position.
			AnimationUtil.Kill(_buyCampaignBalloon.transform);
			_buyCampaignBalloon.enabled = false;
		}
	}

	private void UpdatePerfumeButton()
	{
		MasterShopData rankingpoint = DataManager.GetShopRankigPointUp();

		// The perfume button shows exactly when master shop data for the ranking point item
		// exists.
		bool isPerfumeBtnActived = rankingpoint != null ? true : false;

		ActivePerfumeBtn(isPerfumeBtnActived);
	}

	/// <summary>
	/// Re-stacks the rows each time. With perfume on: buy 0, perfume 1, cost 2, hime/friend 3, the
	/// other button 4 if shown, and the incentive wall next. With perfume off, every later row
	/// moves up by one.
	/// </summary>
	private void ActivePerfumeBtn(bool isPerfumeActive)
	{
		Debug.Log("<color=yellow>PerfumeBtn : " + isPerfumeActive + "</color>");

		int btnIndex = 0;
		// The buy button always takes the top row, index 0.
		HomeMenuButtonUtil.LayoutMenuButton(_buyBtn, btnIndex, HomeMenuButtonUtil.PositionType.CENTER, offset);

		if(isPerfumeActive)
		{
			_perfumeBtn.gameObject.SetActive(true);

			if(!AnimationUtil.IsTweening(_perfumeBalloon.transform))
			{
				AnimationUtil.CommonBalloon(_perfumeBalloon.transform, new Vector3(-157f, 50f));
			}
			_perfumeBalloon.enabled = true;

			HomeMenuButtonUtil.LayoutMenuButton(_perfumeBtn, ++btnIndex, HomeMenuButtonUtil.PositionType.CENTER, offset);
		}
		else
		{
			_perfumeBtn.gameObject.SetActive(false);
			
			AnimationUtil.Kill(_perfumeBalloon.transform);
			_perfumeBalloon.enabled = false;
		}

		HomeMenuButtonUtil.LayoutMenuButton(_costBtn, ++btnIndex, HomeMenuButtonUtil.PositionType.CENTER, offset);
		HomeMenuButtonUtil.LayoutMenuButton(_friendBtn, ++btnIndex, HomeMenuButtonUtil.PositionType.RIGHT, offset);
		// No increment here, so hime takes the same row as friend, on the left half.
		HomeMenuButtonUtil.LayoutMenuButton(_himeBtn, btnIndex, HomeMenuButtonUtil.PositionType.LEFT, offset);
		
		if (CanViewCarSDKBtn())
		{
			_carsdkBtn.gameObject.SetActive(true);

			// y値補正
			Vector2 k_Offset;
			// This overload moves no button; it only returns the relative offset for that row,
			// which is applied to the anchor below.
			HomeMenuButtonUtil.LayoutMenuButton(++btnIndex, HomeMenuButtonUtil.PositionType.CENTER, offset, 0.0f, out k_Offset);

			UIAnchor k_Anchor = _carsdkBtn.GetComponent<UIAnchor>();

			// The offset is lowered by 0.03 only when perfume is shown and the incentive wall is
			// hidden; in every other case the row offset is used as is.
			if ( CanViewIncentiveWallBtn() || !isPerfumeActive )
			{
				k_Anchor.relativeOffset = k_Offset;
			}
			else
			{
				k_Offset.y += 0.03f;
				k_Anchor.relativeOffset = k_Offset;
			}

			k_Anchor.enabled = true;
		}
		else
		{
			_carsdkBtn.gameObject.SetActive(false);
		}

		// Index is 5 when both perfume and the anchored button are shown, and 3 when neither is.
		HomeMenuButtonUtil.LayoutMenuButton(_incentiveWallBtn, ++btnIndex, HomeMenuButtonUtil.PositionType.CENTER, offset);
	}

	/// <summary>
	/// Example: at 60 fps currentTime passes 1 after about 61 frames, say at 1.008. The whole
	/// second is removed, leaving 0.008, and one poll runs.
	/// </summary>
	public override void OnUpdate()
	{
		if(isInitialized)
		{
			currentTime += Time.deltaTime;
			
			if(currentTime > 1f)
			{
				// Subtracting the whole part instead of zeroing keeps the leftover fraction, so
				// polls do not drift later over time.
				currentTime -= Mathf.FloorToInt(currentTime);
				UpdateBuyCampaignMark();
			}
		}
	}

	//------------------------------------------------------
	public override void OnEnableStart()
	{
		SetActive( true );
		// Layout comes before the campaign check so the buttons are already placed when the
		// balloon state is set.
		UpdatePerfumeButton();
		UpdateBuyCampaignMark();

		HomeSceneManager.DisplayState	backup	= _manager.currentState;

		if( backup == HomeSceneManager.DisplayState.RESULT ) {
			// リザルトから遷移してきた
			backup	= HomeSceneManager.DisplayState.MENU_TOP;							// 戻りはメニューTOP
		}

		_manager.GetHeaderComponent().SetTitleBar(Localize.Get("shop_title")
		                           				, HomeHeaderButton.LeftType.NONE
		                           				, null
		                           				, HomeHeaderButton.RightType.NONE
		                           				, null
		                           				);

		// Decides whether the incentive wall button is visible and fills its title, link and
		// badge.
		SetIncentiveWallButton(DataManager.GetShopRankigPointUp() != null);
	}
	//------------------------------------------------------
	public override void OnEnableComplete()
	{
		// Resetting here means the first poll after opening comes about one second later;
		// OnEnableStart has already polled once.
		currentTime			= 0f;
		isInitialized		= true;

		// Runs after OnEnableStart has laid out the buttons, so the measured widget bounds include
		// them.
		ResetDragRange(DataManager.GetShopRankigPointUp() != null);
	}
	//------------------------------------------------------
	public override void OnDisableStart()
	{
		// Balloon tweens are stopped when the screen starts hiding, so they do not keep running
		// while it is off.
		AnimationUtil.Kill(_perfumeBalloon.transform);
		AnimationUtil.Kill(_buyCampaignBalloon.transform);
	}
	//------------------------------------------------------
	public override void OnDisableComplete()
	{
		// Stops OnUpdate polling before the screen is deactivated.
		isInitialized		= false;
		SetActive(false);
	}
	//------------------------------------------------------
	private void OnBuyButton(GameObject go) {

		SoundManager.PlaySE("Common", "tap" );

		StartCoroutine( _ConnectBuy() );
	}

	/// <summary>
	/// Chains two ShopManager calls: RecoverBuyItem, then GetItemList, which opens the shop list
	/// with no close callback. The hit area goes up first and comes down in OnComplete and also in
	/// the recovery failure path.
	/// </summary>
	IEnumerator _ConnectBuy()
	{
		ScreenManager.SetUIDammyHitArea(true);
		Task _task = Task.StartNew((task) => {
			MonoBehaviourSingleton<ShopManager>.Instance.RecoverBuyItem(
				()=>{
					task.Success();
				},
				()=>{
					ScreenManager.SetUIDammyHitArea(false);
					task.Fail();
				});
		}).ContinueWithTask((task) => {
			MonoBehaviourSingleton<ShopManager>.Instance.GetItemList(
				(items) => {
					ShopListWindow _win = CommonWindowBase.Create<ShopListWindow>(_manager.gameObject);
					_win.SetData(items, null);
					_win.Open();
					task.Success();
				},
				(msg) => {
					Debug.Log(msg);
					task.Fail();
				});
		});
		_task.OnComplete((obj) => {
			ScreenManager.SetUIDammyHitArea(false);
		});
		// Only yields once; the chained task runs on its own callbacks and does not depend on this
		// coroutine staying alive.
		yield return 0;
	}
	//------------------------------------------------------
	private void OnCostButton() {

		SoundManager.PlaySE("Common", "tap" );

		// When current cost is at or above max, nothing can be recovered, so only an info dialog
		// is shown.
		UserCostData userCostData = DataManager.GetUserStatus().GetCostData();
		if( userCostData.nowCost >= userCostData.maxCost )
		{	// もうパワー全回復してる
			ConfirmWindow w	= CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
			w.gameObject.layer = 15; 	// 横モードでも操作できる用にする
			w.MainText		= GameDefine.GetLocalString( "shop_home_cure_already" );
			w.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow okWin) {
				okWin.Close();
			});

			w.Open();
		}
		else
		{
			ConfirmWindow w	= CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
			// The dialog text names moon pieces when the user has enough of them, and otherwise
			// names the real-money price.
			if(DataManager.GetMoonPiece() >= GameDefine.QUEST_COST_RECOVERY_COST_MOON_PIECE)
			{
				w.MainText	= GameDefine.GetLocalString( "shop_home_cure_confirm_moon_piece", GameDefine.QUEST_COST_RECOVERY_COST_MOON_PIECE );
			}
			else
			{
				w.MainText	= GameDefine.GetLocalString( "shop_home_cure_confirm", GameDefine.QUEST_COST_RECOVERY_COST );
			}
			w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,		OnConfirmClose, 0f );
			w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,	OnCostOk, 0f );

			w.Open();
		}
	}

	private void OnCostOk( ConfirmWindow w )
	{
		StartCoroutine(_ConnectCostUse( w ));
	}

	/// <summary>
	/// The payment choice is made again at confirm time, in order: moon pieces if enough, then a
	/// shortage dialog if real money is too low, otherwise a real-money payment.
	/// </summary>
	IEnumerator _ConnectCostUse( ConfirmWindow w )
	{
		if(DataManager.GetMoonPiece() >= GameDefine.QUEST_COST_RECOVERY_COST_MOON_PIECE)
		{
			UchihimeGameService.Instance.MoonPieceQuestCostRecovery(
				() => {
					ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
					cw.MainText = Localize.Get("shop_home_cure_confirm_ok");
					cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, OnConfirmClose, 0f );
					cw.Open();
				},
				( SgApiErrorInfo errorInfo ) => {
					Debug.LogError( "PaymentQuestCostRecovery Fail!" );
				}
			);
		}
		else if( DataManager.GetRealMoney() < GameDefine.QUEST_COST_RECOVERY_COST )
		{
			// Shortage dialog: Cancel just closes it. To Shop sets endAction so the shop list
			// opens only after this window has finished closing, and passes OnCostButton so
			// closing the shop brings back the cost dialog.
			ConfirmWindowItemCount	cw	= CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
			cw.MainText					= Localize.Get("gacha_star_fail_window_confirm");
			cw.Count					= DataManager.GetRealMoney();
			cw.Item						= ConfirmWindowItemCount.ItemType.STAR;
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL,  delegate(ConfirmWindow toClose) {
				toClose.Close();
			});
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP,  delegate(ConfirmWindow toShop) {
				// ショップはショップTOPからしか入れないので
				toShop.endAction = () => {
					StartCoroutine( _ShopOpen( OnCostButton ) );
				};
				toShop.Close();
			});
			
			cw.Open();
		}
		else
		{
			UchihimeGameService.Instance.PaymentQuestCostRecovery(
				() => {
					ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
					cw.MainText = Localize.Get("shop_home_cure_confirm_ok");
					cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, OnConfirmClose, 0f );
					cw.Open();
				},
				( SgApiErrorInfo errorInfo ) => {
					Debug.LogError( "PaymentQuestCostRecovery Fail!" );
				}
			);
		}

		// The confirm window closes right after the request is sent, without waiting for the
		// server's reply.
		w.Close();
		
		// Nothing yields before this point, so the whole body runs at once inside the
		// StartCoroutine call.
		yield break;
	}

	private void OnHimeExtendButton() {

		SoundManager.PlaySE("Common", "tap" );

		short agoMaxHimeCt = DataManager.GetUserBaseStatus().maxHimeCt;
		// Extension is refused only when one more step would go past the limit. Example: with 90
		// held, a step of 10 and a limit of 100, 100 > 100 is false, so the box can still grow to
		// exactly 100.
		if( agoMaxHimeCt + GameDefine.HIME_BOX_EXPANSION_NUM > GameDefine.HIME_BOX_EXPANSION_LIMIT )
		{	// もう拡張できない
			ConfirmWindow w	= CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
			w.gameObject.layer = 15; 	// 横モードでも操作できる用にする
			w.MainText		= GameDefine.GetLocalString( "shop_extend_hime_already", GameDefine.HIME_BOX_EXPANSION_LIMIT );
			w.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow okWin) {
				okWin.Close();
			});

			w.Open();
		}
		else
		{
			ConfirmWindowShopExtend	w	= CommonWindowBase.Create<ConfirmWindowShopExtend>(_manager.gameObject);
			// The dialog shows the current capacity and the capacity after one step, and routes
			// Yes to OnHimeExtendOk.
			w.SetUp(ConfirmWindowShopExtend.TextType.HIME, agoMaxHimeCt, agoMaxHimeCt + GameDefine.HIME_BOX_EXPANSION_NUM, OnConfirmClose, OnHimeExtendOk );
			w.Open();
		}
	}

	private void OnHimeExtendOk( ConfirmWindow w )
	{
		StartCoroutine(_ConnectHimeExtend( w ));
	}

	/// <summary>
	/// Same three-way choice as cost recovery. The old capacity is captured before the request, and
	/// the new one is read inside the success callback, so the completion dialog shows both.
	/// </summary>
	IEnumerator _ConnectHimeExtend( ConfirmWindow w )
	{
		if( DataManager.GetMoonPiece() >= GameDefine.FORROW_EXPANSION_COST_MOON_PIECE )
		{
			ScreenManager.SetUIDammyHitArea( true );
			short	agoMaxHimeCt	= DataManager.GetUserBaseStatus().maxHimeCt;
			
			UchihimeGameService.Instance.MoonPieceHimeBoxExpansion(
				() => {
					ConfirmWindowShopExtendComplete	cw	= CommonWindowBase.Create<ConfirmWindowShopExtendComplete>(_manager.gameObject);
					cw.SetUp(ConfirmWindowShopExtendComplete.TextType.HIME, agoMaxHimeCt, DataManager.GetUserBaseStatus().maxHimeCt, OnConfirmClose);
					cw.Open();
					// The hit area is cleared in both callbacks; if neither runs, input stays
					// blocked.
					ScreenManager.SetUIDammyHitArea( false );
				},
				( SgApiErrorInfo errorInfo ) => {
					ScreenManager.SetUIDammyHitArea( false );
					Debug.LogError( "PaymentHimeBoxExpansion Fail!" );
				}
				);
		}
		else if( DataManager.GetRealMoney() < GameDefine.FORROW_EXPANSION_COST )
		{
			ConfirmWindowItemCount	cw	= CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
			cw.MainText					= Localize.Get("gacha_star_fail_window_confirm");
			cw.Count					= DataManager.GetRealMoney();
			cw.Item						= ConfirmWindowItemCount.ItemType.STAR;
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL,  delegate(ConfirmWindow toClose) {
				toClose.Close();
			});
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP,  delegate(ConfirmWindow toShop) {
				// ショップはショップTOPからしか入れないので
				toShop.endAction = () => {
					StartCoroutine( _ShopOpen( OnHimeExtendButton ) );
				};
				toShop.Close();
			});
			
			cw.Open();
		}
		else
		{
			ScreenManager.SetUIDammyHitArea( true );
			short	agoMaxHimeCt	= DataManager.GetUserBaseStatus().maxHimeCt;

			UchihimeGameService.Instance.PaymentHimeBoxExpansion(
				() => {
					ConfirmWindowShopExtendComplete	cw	= CommonWindowBase.Create<ConfirmWindowShopExtendComplete>(_manager.gameObject);
					cw.SetUp(ConfirmWindowShopExtendComplete.TextType.HIME, agoMaxHimeCt, DataManager.GetUserBaseStatus().maxHimeCt, OnConfirmClose);
					cw.Open();
					ScreenManager.SetUIDammyHitArea( false );
				},
				( SgApiErrorInfo errorInfo ) => {
					ScreenManager.SetUIDammyHitArea( false );
					Debug.LogError( "PaymentHimeBoxExpansion Fail!" );
				}
				);
		}

		// Closed right after the request starts, as in the other purchase flows.
		w.Close();
		
		yield break;
	}

	private void OnFriendExtendButton() {

		SoundManager.PlaySE("Common", "tap" );

		// ひとまずExpansioonの場合はここで制限掛けちゃうかも
		// （通知が複雑になるので）
		short agoMaxFollowCt = DataManager.GetUserBaseStatus().maxFollowCt;
		// Same rule as the hime check, using the follow count and its own step and limit.
		if( agoMaxFollowCt + GameDefine.FORROW_EXPANSION_NUM > GameDefine.FORROW_EXPANSION_LIMIT )
		{	// もう拡張できない
			ConfirmWindow w	= CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
			w.gameObject.layer = 15; 	// 横モードでも操作できる用にする
			w.MainText		= GameDefine.GetLocalString( "shop_extend_friend_already", GameDefine.FORROW_EXPANSION_LIMIT );
			w.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow okWin) {
				okWin.Close();
			});

			w.Open();
		}
		else
		{
			ConfirmWindowShopExtend	w	= CommonWindowBase.Create<ConfirmWindowShopExtend>(_manager.gameObject);
			w.SetUp(ConfirmWindowShopExtend.TextType.FRIEND, agoMaxFollowCt, agoMaxFollowCt + GameDefine.FORROW_EXPANSION_NUM, OnConfirmClose, OnFriendExtendOk );
			w.Open();
		}
	}

	private void OnFriendExtendOk( ConfirmWindow w )
	{
		StartCoroutine(_ConnectFriendExtend( w ));
	}

	/// <summary>
	/// Mirrors _ConnectHimeExtend for follow capacity, with the same branch order and the same
	/// before-and-after capture for the completion dialog.
	/// </summary>
	IEnumerator _ConnectFriendExtend( ConfirmWindow w )
	{
		if( DataManager.GetMoonPiece() >= GameDefine.FORROW_EXPANSION_COST_MOON_PIECE )
		{
			ScreenManager.SetUIDammyHitArea( true );
			short	agoMaxFollowCt	= DataManager.GetUserBaseStatus().maxFollowCt;
			UchihimeGameService.Instance.MoonPieceFollowExpansion(
				() => {
					ConfirmWindowShopExtendComplete	cw	= CommonWindowBase.Create<ConfirmWindowShopExtendComplete>(_manager.gameObject);
					cw.SetUp(ConfirmWindowShopExtendComplete.TextType.FRIEND, agoMaxFollowCt, DataManager.GetUserBaseStatus().maxFollowCt, OnConfirmClose);
					cw.Open();
					ScreenManager.SetUIDammyHitArea( false );
				},
				( SgApiErrorInfo errorInfo ) => {
					Debug.LogError( "PaymentFollowExpansion Fail!" );
					ScreenManager.SetUIDammyHitArea( false );
				}
				);
		}
		else if( DataManager.GetRealMoney() < GameDefine.FORROW_EXPANSION_COST )
		{
			ConfirmWindowItemCount	cw	= CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
			cw.MainText					= Localize.Get("gacha_star_fail_window_confirm");
			cw.Count					= DataManager.GetRealMoney();
			cw.Item						= ConfirmWindowItemCount.ItemType.STAR;
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL,  delegate(ConfirmWindow toClose) {
				toClose.Close();
			});
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP,  delegate(ConfirmWindow toShop) {
				// ショップはショップTOPからしか入れないので
				toShop.endAction = () => {
					StartCoroutine( _ShopOpen( OnFriendExtendButton ) );
				};
				toShop.Close();
			});
			
			cw.Open();
		}
		else
		{
			ScreenManager.SetUIDammyHitArea( true );
			short	agoMaxFollowCt	= DataManager.GetUserBaseStatus().maxFollowCt;
			UchihimeGameService.Instance.PaymentFollowExpansion(
				() => {
					ConfirmWindowShopExtendComplete	cw	= CommonWindowBase.Create<ConfirmWindowShopExtendComplete>(_manager.gameObject);
					cw.SetUp(ConfirmWindowShopExtendComplete.TextType.FRIEND, agoMaxFollowCt, DataManager.GetUserBaseStatus().maxFollowCt, OnConfirmClose);
					cw.Open();
					ScreenManager.SetUIDammyHitArea( false );
				},
				( SgApiErrorInfo errorInfo ) => {
					Debug.LogError( "PaymentFollowExpansion Fail!" );
					ScreenManager.SetUIDammyHitArea( false );
				}
				);
		}

		w.Close();
		
		yield break;
	}

	/// <summary>
	/// Shared No and Close handler used by many dialogs; it only closes the window it is given.
	/// </summary>
	private void OnConfirmClose( ConfirmWindow w ) {
		w.Close();
	}

	/// <summary>
	/// Works like _ConnectBuy, but hands onClose to the shop list and also calls it on either
	/// failure, so the user always returns to the dialog that led here.
	/// </summary>
	IEnumerator _ShopOpen(System.Action onClose)
	{
		ScreenManager.SetUIDammyHitArea(true);
		Task _task = Task.StartNew((task) => {
			MonoBehaviourSingleton<ShopManager>.Instance.RecoverBuyItem(
				()=>{
					task.Success();
				},
				()=>{
					onClose();
					ScreenManager.SetUIDammyHitArea(false);
					task.Fail();
				});
		}).ContinueWithTask((task) => {
			MonoBehaviourSingleton<ShopManager>.Instance.GetItemList(
				(items) => {
					ShopListWindow _win = CommonWindowBase.Create<ShopListWindow>(_manager.gameObject);
					_win.SetData(items, onClose);
					_win.Open();
					task.Success();
				},
				(msg) => {
					Debug.Log(msg);
					onClose();
					ScreenManager.SetUIDammyHitArea(false);
					task.Fail();
				});
		});
		_task.OnComplete((obj) => {
			ScreenManager.SetUIDammyHitArea(false);
		});
		yield return 0;
	}

	void ShowNoPerfumeWindow()
	{
		// Parented to this display rather than the manager, unlike the other purchase dialogs.
		ConfirmWindow w	= CommonWindowBase.Create<ConfirmWindowIconTop>(gameObject);
		w.MainText		= "No Perfume Data.";
		w.MainTextAlign	= ConfirmWindow.Align.CENTER;
		w.endAction		= ()=>{
		};

		w.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow obj2) {
			w.Close();
		});

		w.Open();
	}

	private void OnRankingPointUpButton()
	{
		StartCoroutine( OpenRankingPointUpDailog(null));
	}

	/// <summary>
	/// A non-null window means the dialog is being reopened from the shortage dialog's Cancel; a
	/// one-frame wait then lets that window's close begin first.
	/// </summary>
	IEnumerator OpenRankingPointUpDailog(ConfirmWindow window)
	{
		if(window != null)
		{
			yield return null;
		}

		int preNum = DataManager.GetRankigPointUpNum();

		MasterShopData masterShopData		= DataManager.GetShopRankigPointUp();
		// Uses the first item entry for the amount, so the data needs at least one item; the
		// button only shows when this data exists.
		int perfumePrice					= masterShopData.price;
		int perfumeBuyCount					= masterShopData.items[0].num;

		SoundManager.PlaySE("Common", "tap" );

		ConfirmWindowItemCount	cw	= CommonWindowBase.Create<ConfirmWindowItemCount>(gameObject);
		cw.MainText					= string.Format(Localize.Get("shop_buy_perfume_msg"), perfumePrice, perfumeBuyCount);
		cw.Count					= preNum;
		cw.Item						= ConfirmWindowItemCount.GetType(GameDefine.ItemType.RANKING_POINT_UP);
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,  delegate(ConfirmWindow w) {
			w.Close();
		});
		// The window closes first, then a coroutine waits for it before checking funds.
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,  delegate(ConfirmWindow w) {
			w.Close();
			StartCoroutine( OnPerfumeConfirmOKComplete(w));
		});
		cw.Open();
	}

	IEnumerator OnPerfumeConfirmOKComplete(ConfirmWindow w)
	{
		// Closeが終わったのを待つ
		while( w != null )
		{
			yield return null;
		}

		MasterShopData shop			= DataManager.GetShopRankigPointUp();

		if( shop == null )
		{
			Debug.LogError( "shop Data nothing!" );
			ShowNoPerfumeWindow();
			yield break;
		}

		int perfumePrice					= shop.price;
		int perfumeBuyCount					= shop.items[0].num;

		int userHoldRealMoney = DataManager.GetRealMoney();

		// Not enough real money: Cancel reopens the perfume dialog, and To Shop opens the shop
		// list with a close callback that brings the perfume dialog back.
		if(userHoldRealMoney < perfumePrice)
		{
			ConfirmWindowItemCount	cw	= CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
			cw.MainText					= Localize.Get("gacha_star_fail_window_confirm");
			cw.Count					= DataManager.GetRealMoney();
			cw.Item						= ConfirmWindowItemCount.ItemType.STAR;
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL,  delegate(ConfirmWindow toClose) {
				toClose.Close();
				StartCoroutine( OpenRankingPointUpDailog(toClose));
			});
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP,  delegate(ConfirmWindow toShop) {
				// ショップはショップTOPからしか入れないので
				toShop.endAction = () => {
					StartCoroutine( _ShopOpen( OnRankingPointUpButton ) );
				};
				toShop.Close();
			});
			cw.Open();
		}
		else
		{
			// The held count is read before the purchase, so the completion dialog can animate
			// from the old count to the new one.
			int preNum = DataManager.GetRankigPointUpNum();
			int shopId = DataManager.GetShopRankigPointUp().id;

			ScreenManager.SetUIDammyHitArea(true);

			UchihimeGameService.Instance.PaymentShopBuyItem(
				shopId,
				()=>{
					ConfirmWindowItemCount charge = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
					charge.MainText = string.Format(Localize.Get("shop_buy_perfume_complete_msg"), perfumeBuyCount);
					charge.Count = preNum;
					charge.Item = ConfirmWindowItemCount.GetType(GameDefine.ItemType.RANKING_POINT_UP);
					charge.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,  OnConfirmClose );
					charge.Open();


					// Animation starts from the old count; the tween below moves it to the value
					// DataManager returns after the purchase.
					perfumeCountAnimChange = preNum;

					// Loops forever, playing a tick then waiting 0.078 s, so ticks repeat about 13
					// times per second from tween start until OnComplete kills it.
					Holoville.HOTween.Sequence soundSeq = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().Loops(-1));
					soundSeq.AppendCallback( ()=>{
						SoundManager.PlaySE("Home", "bar" );
					});
					soundSeq.AppendInterval(0.078f);

					var delay = 0.4f;
					
					// Example: with 3 held before and 8 after, the count waits 0.4 s, then climbs
					// from 3 to 8 over perfumeCountAnimTime, and each update pushes the current
					// value into the dialog.
					Holoville.HOTween.HOTween.To(
						this, 
						perfumeCountAnimTime,
						new Holoville.HOTween.TweenParms()
							.Prop("perfumeCountAnimChange", DataManager.GetRankigPointUpNum())
							.Delay(delay)
							.OnStart(()=>{
								soundSeq.Play();
							})
							.OnUpdate(()=>{
								charge.UpdateCountText(perfumeCountAnimChange);
							})
							.OnComplete( () => {
								// Ends on the exact stored count, so the label matches the data
								// even if the last tween step rounded differently.
								charge.UpdateCountText(DataManager.GetRankigPointUpNum());
								soundSeq.Kill();
						})
					);
					ScreenManager.SetUIDammyHitArea(false);
				},
				( SgApiErrorInfo errorInfo ) => {
					ScreenManager.SetUIDammyHitArea(false);
					Debug.LogError( "PaymentShopBuyItem Fail!" );
				}
			);
		}
	}

	private void SetIncentiveWallButton(bool existItemBtn)
	{
		IncentiveWallDto	incentiveWallDto	= DataManager.Instance.GetIncentiveWallData();
		// Visibility depends only on CanViewIncentiveWallBtn; the data below only fills the title,
		// link and badge.
		if(CanViewIncentiveWallBtn())
		{
			_incentiveWallBtn.gameObject.SetActive(true);

			// 万が一DataがNullだった際の保険（WebViewが真っ白だと致命的なので・・・）
			if(incentiveWallDto == null)
			{
				// With a default DTO, the title, link and badge all take the type's default field
				// values.
				incentiveWallDto = new IncentiveWallDto();
			}

			_incentiveWallBtn.SetTitle(string.Format(Localize.Get("incentive_wall_text"), incentiveWallDto.itemName));
			_incentiveWallURL = incentiveWallDto.collaboPageUrl;

			// The badge shows only when the data flags new games, and its count is refreshed only
			// then.
			_badge.gameObject.SetActive(incentiveWallDto.isNewGame);
			if(incentiveWallDto.isNewGame)
			{
				_badge.UpdateCount(incentiveWallDto.newGameCount);
			}
		}
		else
		{
			_incentiveWallBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 「新着ゲーム」ボタンが押された時に呼ばれるメソッド.
	/// webviewで「インセンティブウォール」を表示する.
	/// </summary>
	void OnIncentiveWallBtn()
	{
		// Opens the link stored by the last SetIncentiveWallButton call, with the title bar
		// hidden.
		WebViewWindow win = WebViewWindow.Create(gameObject, _incentiveWallURL);
		win.HideTitle();
		win.Open();
	}

	void OnCarSDKBtn()
	{
		UchihimeCAR.OpenCARSDK();
	}

	/// <summary>
	/// True only when the release check data and the incentive wall data are both present and the
	/// release check's agp flag is set.
	/// </summary>
	private bool CanViewIncentiveWallBtn()
	{
		IncentiveWallDto	incentiveWallDto	= DataManager.Instance.GetIncentiveWallData();

		// 「inchantmentWall」がonでないと、表示しない
		if(DataManager.GetReleaseCheck() != null && incentiveWallDto != null)
		{
			return DataManager.GetReleaseCheck().agp;
		}

		return false;
	}

	private bool CanViewCarSDKBtn()
	{
		return UchihimeCAR.CanViewCarSDK();
	}

	
	
	/// <summary>
	/// Scroll range is the widget height minus the visible area. Example: with a manual height of
	/// 960 the visible area is 960 - 200 - 140 = 620, so a 900-unit widget gives 280.
	/// </summary>
	private void ResetDragRange(bool existItemBtn)
	{
		Bounds	widget				= NGUIMath.CalculateRelativeWidgetBounds(this.transform);
		UIRoot		root			= NGUITools.FindInParents<UIRoot>(gameObject);

		if(_drag != null)
		{
			var dragRangeY			= widget.size.y - (root.manualHeight - HEADER_AREA_SIZE - FOOTER_AREA_SIZE);

			float scaledViewHeight  = ((float)Screen.height / (float)Screen.width);
			// Taller screens get extra room. Example: at 640x1136 the ratio is 1.775, so the
			// offset is (640 * 1.775 - 960) * 0.5 = 88; below a ratio of 1.5 it is 0.
			float edgeOffset		= scaledViewHeight < 1.5f ? 0 : ((float)(640 * scaledViewHeight) - 960) * 0.5f;

			// Counts the optional buttons that are shown: perfume (from the parameter), incentive
			// wall and the anchored button.
			int itemButtonNum = 0;
			if(existItemBtn) { itemButtonNum ++; }
			if(CanViewIncentiveWallBtn()) { itemButtonNum ++; }	// インセンティブウォール
			if(CanViewCarSDKBtn()) { itemButtonNum ++; } // CARBtn

			// どれか１つだけ表示しているならスクロールさせない
			if(itemButtonNum >= 2)
			{
				_drag.enabled = true;
				_drag.scrollEnable	= true;
				_drag.edgeEnd		= edgeOffset + dragRangeY + 100;
			}
			else
			{
				_drag.enabled = false;
			}
		}
	}
}
