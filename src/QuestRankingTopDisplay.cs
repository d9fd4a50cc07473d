/*
 * Runs the ranking-event top screen. When enabled, it loads the active ranking quest, the player's
 * own ranking status and the area data. It then fills in the rank, class, points, next point
 * bonus, area bonus plate and the enabled or grayed state of each button. While active, OnUpdate
 * re-reads the quest's ranking state about once a second through UpdateInformations, so buttons
 * follow the event's open state. HOTween loops a bounce on the rank object and a yoyo on the area
 * bonus plate; the disable callbacks kill both and restore the positions captured in OnQuestStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class QuestRankingTopDisplay : QuestDisplayBase {
	/// <summary>
	/// Both sizes are subtracted from the UI root's manual height in ResetDragRange to get the
	/// visible scroll height.
	/// </summary>
	public const float HEADER_AREA_SIZE = 200.0f;
	public const float FOOTER_AREA_SIZE = 140.0f;
	/// <summary>
	/// Minimum number of seconds between UpdateInformations calls made from OnUpdate.
	/// </summary>
	public const float PURFUME_WAIT_TIME = 1.0f;

	/// <summary>
	/// POINT_POS_TOP is used when the next-bonus row is shown beneath the points; POINT_POS_CENTER
	/// is used when that row is hidden.
	/// </summary>
	public const float POINT_POS_TOP = -46f;
	public const float POINT_POS_CENTER = -76f;

	[SerializeField]
	private GameObject _topArea;
	[SerializeField]
	private UILabel _rankingLabel;
	[SerializeField]
	private GameObject _rankObject;
	[SerializeField]
	private UILabel _classLabel;
	[SerializeField]
	private UILabel _pointLabel;
	[SerializeField]
	private GameObject _pointObject;

	[SerializeField]
	private GameObject _nextBonusObject;
	[SerializeField]
	private UILabel _nextBonusPointLabel;
	[SerializeField]
	private UISprite _nextBonusSprite;

	[SerializeField]
	private GameObject _noNextBonusObject;

	[SerializeField]
	private HomeTopBannerCell _banner;

	private string _useItemSpriteName = "common_btn_perfime_";

	[SerializeField]
	private UISprite _confirmBtn;
	[SerializeField]
	private UILabel _confirmLabel;

	[SerializeField]
	private UILabel _rankingLockLabel;
	[SerializeField]
	private UILabel _rankingBtnLabel;
	[SerializeField]
	private UISprite _rankingLockSprite;
	[SerializeField]
	private UISprite _rankingBtnSprite;

	[SerializeField]
	private UILabel _rankingRewardLockLabel;
	[SerializeField]
	private UILabel _rankingRewardBtnLabel;
	[SerializeField]
	private UISprite _rankingRewardLockSprite;
	[SerializeField]
	private UISprite _rankingRewardBtnSprite;

	[SerializeField]
	private UISprite _areaBonusInfo;
	[SerializeField]
	private Transform _areaBonusObject;
	[SerializeField]
	private Transform _footerBtnGroup;

	[SerializeField]
	private UISimpleScrollBar _scrollBar;

	public float ui_size_without_banner = 330.0f;
	/// <summary>
	/// Overwritten with the banner texture's height in the resize callback registered by
	/// OnEnableComplete.
	/// </summary>
	public float ui_size_banner = 400.0f;

	/// <summary>
	/// OnEnableStart sets this from DataManager.IsRankingUnlock. It decides whether the rank object
	/// shows and whether the ranking buttons are usable, and the unlock dialog's YES button sets it
	/// to true.
	/// </summary>
	public bool isRankingUnlock = true;
	/// <summary>
	/// OnEnableStart clears this before RankingBtnUpdate runs, so the unlock dialog only opens if
	/// this public flag is set true again after enabling.
	/// </summary>
	public bool isFirstUnlock = true;
	/// <summary>
	/// Set by AreaBonusUpdate whenever a bonus plate branch is taken; OnEnableStart reads it to
	/// decide whether to start the yoyo tween.
	/// </summary>
	private bool _areaBonusFlag = false;
	/// <summary>
	/// Resting position captured in OnQuestStart; OnDisableStart puts the plate back here after
	/// killing its tween.
	/// </summary>
	private Vector3 _areaBonusObjPos;
	private Tweener _areaBonusAnim = null;

	private QuestAreaInfo _area;

	/// <summary>
	/// Time.time of the last refresh; starting at 0 means the first refresh from OnUpdate happens
	/// once Time.time passes 1 second.
	/// </summary>
	private float _lastPurfumeTime = 0;

	/// <summary>
	/// Rebuilt in OnEnableStart only when a ranking quest is active; otherwise it keeps its
	/// previous value.
	/// </summary>
	public QuestManagerData.AreaData Status {
		get;set;
	}

	/// <summary>
	/// Looping bounce on the rank object, created once by SelfRankUpdate; null means no bounce is
	/// running.
	/// </summary>
	private Sequence _seq;
	/// <summary>
	/// Created the first time the next bonus is a HIME item, then reused and hidden whenever
	/// another item type is shown.
	/// </summary>
	private PrincessIconController _bonusPrincessIcon;

	/// <summary>
	/// Captures the resting positions before any tween moves them, because later kills restore
	/// these exact values.
	/// </summary>
	protected override void OnQuestStart ()
	{
		if (_rankObject != null) {
			defaultRankObjPos =_rankObject.transform.localPosition;
		}

		_areaBonusObjPos = _areaBonusObject.transform.localPosition;
	}
	
	/// <summary>
	/// Gates OnUpdate; true from OnEnableStart until OnDisableComplete.
	/// </summary>
	private bool _active = false;
	
	public override void OnUpdate ()
	{
		if (_active == false) {
			return;
		}
		
		// Example: the last refresh was at 10.0 and Time.time is 11.2, so the difference of 1.2
		// exceeds 1.0; the screen refreshes and 11.2 is stored.
		if (Time.time - _lastPurfumeTime > PURFUME_WAIT_TIME) {
			_lastPurfumeTime = Time.time;
			
			UpdateInformations();
		}
	}
	
	/// <summary>
	/// Returns early with no active area. Otherwise it refreshes openStatus and the ranking
	/// buttons, then either grays the confirm button and hides the bonus plate, or re-enables
	/// confirm and re-evaluates the area bonus.
	/// </summary>
	private void UpdateInformations()
	{
		if (_area == null) {
			return;
		}

		// RankingBtnUpdate reads openStatus, so the state must be refreshed before it is called.
		openStatus = _area.GetRankingState();

		RankingBtnUpdate ();

		if (openStatus != GameDefine.QuestOpenState.OPENING) {
			_confirmBtn.collider.enabled = false;
			_confirmBtn.color = Color.gray;
			_confirmLabel.color = Color.gray;

			var _widgets = _areaBonusObject.GetComponentsInChildren<UIWidget> ();
			foreach (var wt in _widgets) {
				wt.enabled = false;
			}

			// -205 is the footer Y used when no bonus plate is shown, matching the no-bonus branch
			// of AreaBonusUpdate.
			_footerBtnGroup.transform.localPosition = new Vector3(0, -205, 0);
		} else {
			_confirmBtn.collider.enabled = true;
			_confirmBtn.color = Color.white;
			_confirmLabel.color = Color.white;

			// AreaBonusUpdate sets the footer Y and _areaBonusFlag, but the yoyo tween is only
			// started from OnEnableStart.
			AreaBonusUpdate ();

			ulong leftTime = DataManager.GetRankingPointUpLeftTime();
			UpdatePointUp(leftTime);
		}
	}
	
	/// <summary>
	/// Measures how far the content overflows the visible area and configures the drag panel's
	/// scroll edges and start position from that.
	/// </summary>
	private void ResetDragRange()
	{
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
		UISimpleDraggablePanel dragPanel = transform.FindChild("DragPanel").GetComponent<UISimpleDraggablePanel>();
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		if(dragPanel != null)
		{
			// Example: content 1200 tall with a manual height of 960 gives a visible area of 960 -
			// 200 - 140 = 620, so range is 580 and scrolling turns on.
			float range = bounds.size.y - (uiRoot.manualHeight - HEADER_AREA_SIZE - FOOTER_AREA_SIZE);
			// The offset is 0 when height/width is below 1.5, otherwise (640 * ratio - 960) / 2.
			// Example: 640x1136 gives ratio 1.775, so 1136 - 960 = 176 and the offset is 88.
			float offset = (1.0f * Screen.height / Screen.width) < 1.5f ? 0.0f : (640.0f * (1.0f * Screen.height / Screen.width) - 960.0f) * 0.5f;
			// The scroll span runs from offset to offset + range. When the content fits, the panel
			// is still placed at offset and scrolling is disabled.
			if(range > 0)
			{
				dragPanel.scrollEnable = true;
				dragPanel.edgeStart = offset;
				dragPanel.edgeEnd = offset + range;
				dragPanel.transform.localPosition = new Vector3(0, offset, 0);
			}
			else
			{
                dragPanel.transform.localPosition = new Vector3(0, offset, 0);
				dragPanel.scrollEnable = false;
			}
		}
	}
	
	public override void OnEnableStart ()
	{
		_active = true;
		
		SetActive(true);
		
		// Null when no ranking quest is active; later steps branch on this.
		_area = DataManager.GetActiveRankingQuest();
		
		QuestAreaInfo area;
		UserQuestAreaStatus status;
		if (_area != null) {
			// Only the status output is used; the area output is discarded.
			DataManager.GetQuestInformation(_area.id, out area, out status);
			Status = new QuestManagerData.AreaData(status, _area, null);
		}
		
		var sceneManager = questManager.GetHomeSceneManager();
		if (sceneManager != null) {
			sceneManager.questState = HomeSceneManager.DisplayState.QUEST_RANKING_TOP;
		}

		// Measured before any banner resize; the banner callback in OnEnableComplete measures
		// again.
		ResetDragRange();

		RankingHimeStatus selfInfo = DataManager.GetRankingSelf();
		isRankingUnlock = DataManager.IsRankingUnlock (-1);
		// Cleared before SelfRankUpdate and the RankingBtnUpdate calls below, so the unlock dialog
		// does not open on this pass.
		isFirstUnlock = false;
		SelfRankUpdate( selfInfo );

		if (_area != null) {
			// Must be set before ConfirmBtnUpdate and RankingBtnUpdate below read it. With no
			// area, openStatus keeps its previous value.
			openStatus = _area.GetRankingState ();
		}

		// Without ranking data, the next-bonus row is hidden, the points are centered and the area
		// bonus widgets are disabled.
		if ((_area != null) && (_area.ranking != null)) {
			IncentiveUpdate( selfInfo );

			ConfirmBtnUpdate ();

			AreaBonusUpdate ();

			RankingBtnUpdate ();
		} else {
			_nextBonusObject.SetActive(false);
			_pointObject.transform.localPosition = new Vector3(_pointObject.transform.localPosition.x, POINT_POS_CENTER, _pointObject.transform.localPosition.z);

			var _widgets = _areaBonusObject.GetComponentsInChildren<UIWidget> ();
			foreach (var wt in _widgets) {
				wt.enabled = false;
			}
		}

		// Runs the periodic refresh at once, so the state is correct before the first OnUpdate
		// tick.
		UpdateInformations();
			
		// The true argument makes the target relative, so the plate bobs between its rest position
		// and 10 units higher, with endless yoyo loops of 0.4 s each way.
		if (_areaBonusFlag == true) {
			_areaBonusAnim = HOTween.To (_areaBonusObject.transform, 0.4f, 
			                             new TweenParms ()
			                             .Prop ("localPosition", new Vector3 (0, 10, 0), true)
			                             .Ease (EaseType.EaseInOutQuad)
			                             .Loops (-1, LoopType.Yoyo));
		}

		// The header's right button goes to the tower top when a tower quest is viewable, and back
		// to the quest area otherwise.
		QuestAreaInfo tower = DataManager.GetActiveTowerQuest();
		bool opening = ((tower != null) && (tower.IsViewTower()));
		if(opening)
		{
			questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(Localize.Get("quest_ranking_top_title"), HomeHeaderButton.LeftType.NONE, 
			                                                                    null, HomeHeaderButton.RightType.TOWER, () => {
				questManager.GetHomeSceneManager().SwitchTowerTop(-1, HomeSceneManager.DisplayState.QUEST_RANKING_TOP);
			});
		}
		else
		{
			questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(Localize.Get("quest_ranking_top_title"), HomeHeaderButton.LeftType.NONE, 
			                                                                    null, HomeHeaderButton.RightType.NORMAL, () => {
				questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA, -1);
			});
		}
	}
	
	public override void OnEnableComplete ()
	{
		if (HOTween.IsTweening(_rankObject.transform) == false) {
			HOTween.Kill (_rankObject.transform);
		}

		// Banners are only loaded and the resize hook is only registered after the tutorial has
		// ended.
		if (TutorialManager.IsTutorialEnd) {
			List<BannerInfo> banners = DataManager.GetBannerAddressList (DataManager.Banner.RANKING);
			_banner.SetBanner (banners);

			_banner.SetOnTextureResize (delegate(Texture2D tex) {
				// Example: a 160-pixel-tall banner slides the top area to y = -80 over 0.08 s.
				float y = -tex.height/2;
				Vector3 pos = _topArea.transform.localPosition;
				HOTween.To (_topArea.transform, 0.08f, new TweenParms ()
					.Prop ("localPosition", new Vector3 (pos.x, y, pos.z))
					.Ease (EaseType.Linear));

				ui_size_banner = tex.height;
				// Re-measures the widget bounds now that the banner height has changed.
				ResetDragRange ();
			});
		}
	}
	
	/// <summary>
	/// Killing the yoyo and restoring the captured position means the next enable starts the plate
	/// from rest.
	/// </summary>
	public override void OnDisableStart ()
	{
		if (_areaBonusAnim != null) {
			_areaBonusAnim.Kill();
			_areaBonusAnim = null;
			_areaBonusObject.transform.localPosition = _areaBonusObjPos;
		}
	}
	
	/// <summary>
	/// Stops the rank bounce and restores its position, clears _active so OnUpdate stops
	/// refreshing, disables the banner and scrolls the panel back.
	/// </summary>
	public override void OnDisableComplete ()
	{
		if (_seq != null) {
			_seq.Kill();
			_seq = null;
			_rankObject.transform.localPosition = defaultRankObjPos;
		}

		_active = false;
		
		_banner.DisableBanner();
		
		//scroll position reset
		UISimpleDraggablePanel dragPanel = transform.FindChild("DragPanel").GetComponent<UISimpleDraggablePanel>();
		// Y is reset to 0; ResetDragRange moves the panel to its offset again on the next enable.
		dragPanel.transform.localPosition = new Vector3(dragPanel.transform.localPosition.x, 0, dragPanel.transform.localPosition.z);
		
		SetActive(false);
	}

	/// <summary>
	/// Finds the list entry whose Quest is the same object as _area and passes it to OnAreaCell; if
	/// no entry matches, it logs an error instead.
	/// </summary>
	private void OnConfirmBtn() {
		IList<QuestManagerData.AreaData> areaList = questManager.GetRankingEventAreaList();
		
		QuestManagerData.AreaData target = null;
		foreach (QuestManagerData.AreaData data in areaList) {
			if (data.Quest == _area) {
				target = data;
				break;
			}
		}

		if (target != null) {
			questManager.OnAreaCell (target);
		} else {
			Debug.LogError ("Area Data Null");
		}
	}

	/// <summary>
	/// Last ranking state read from _area, shared by UpdateInformations, ConfirmBtnUpdate and
	/// RankingBtnUpdate.
	/// </summary>
	public GameDefine.QuestOpenState openStatus;
	void OnRankingPageBtn() {
		SoundManager.PlaySE ("Common", "tap");

		QuestAreaInfo area = DataManager.GetActiveRankingQuest();


        // Falls back to 0 when no ranking quest is active or it has no ranking data.
        int rankingId = (area == null || area.ranking == null) ? 0 : area.ranking.rankingId;
		// The screen switches to the self-ranking view only in the success callback; on error
		// nothing happens and this screen stays.
		UchihimeGameService.Instance.GetRankingSelf(rankingId, GameDefine.RANKING_LENGTH / 2,
		                            (RankingSelfDataDto dto) => {
			questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_RANKING_SELF, -1);
		}, (SgApiErrorInfo error) => {
			//SAMPLE: if you wont to error process, go here
		});
	}

	/// <summary>
	/// While the point-up effect still has time left, only an informational window opens; otherwise
	/// a use-item window with the owned count opens.
	/// </summary>
	void OnUseItemBtn() {
		ulong leftTime = DataManager.GetRankingPointUpLeftTime();

		SoundManager.PlaySE ("Common", "tap");
		if (leftTime > 0) {
			ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(gameObject);

			window.MainText = GameDefine.GetLocalString("quest_ranking_item_confirm_lefttime");

			window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (w) => {
				w.Close();
			});

			window.Open();
		} else {
			ConfirmWindowItemCount window = CommonWindowBase.Create<ConfirmWindowItemCount>(gameObject);

			int c = DataManager.GetRankigPointUpNum();
			long val= DataManager.GetEffectValueRankigPointUp();
			// Example: val 150 becomes 1.5f and is shown as "1.5" with the F1 format.
			float amout = val * 0.01f;
			window.MainText = GameDefine.GetLocalString("quest_ranking_item_confirm", amout.ToString("F1"));
			window.Count = c;
			window.Item = ConfirmWindowItemCount.GetType(GameDefine.ItemType.RANKING_POINT_UP);
			// Owning at least one item offers NO/YES, with YES using one through OnConfirmOk;
			// owning none offers buttons that close or go to the shop.
			if (c > 0) {
				window.AddButtonData (ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
				window.AddButtonData (ConfirmWindow.ButtonData.ButtonType.YES, OnConfirmOk);
			} else {
				window.AddButtonData (ConfirmWindow.ButtonData.ButtonType.NOT_TO_BUY, OnConfirmClose);
				window.AddButtonData (ConfirmWindow.ButtonData.ButtonType.TO_BUY, ToShop);
			}

			window.Open();
		}
	}

	void OnRuleBtn() {
		SoundManager.PlaySE ("Common", "tap");

		CreateAndOpenWebViewWindow (GameDefine.RANKING_RULE_URL, Localize.Get("web_view_title_ranking_rule"));


	}

	void OnRankingBonusBtn() {
		SoundManager.PlaySE ("Common", "tap");
		CreateAndOpenWebViewWindow (GameDefine.RANKING_REWARD_URL, Localize.Get("web_view_title_ranking_reward"));

	}

	void OnPointBonusBtn() {
		SoundManager.PlaySE ("Common", "tap");
		CreateAndOpenWebViewWindow (GameDefine.POINT_REWARD_URL, Localize.Get("web_view_title_point_reward"));
	}

	/// <summary>
	/// Parents the web view to the top UI root object rather than to this screen.
	/// </summary>
	private void CreateAndOpenWebViewWindow (string url, string title)
	{
		var cWindow = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), url, title);
		cWindow.Open ();

	}

	private void OnConfirmClose(ConfirmWindow w) {
		w.Close ();
	}

	/// <summary>
	/// The window closes right after the request is sent; the success callback runs later, when the
	/// service responds.
	/// </summary>
	private void OnConfirmOk(ConfirmWindow w) {
		
		UchihimeGameService.Instance.ItemUseRankingPointUp(() => {
			ActiveItemBtn(false);
		}, (SgApiErrorInfo errorInfo) => {
			//SAMPLE: if you wont to error process, go here
		});
		
		w.Close ();
	}

	private void ToShop(ConfirmWindow w) {
		w.Close ();
		questManager.GetHomeSceneManager().SwitchDisplay (HomeSceneManager.DisplayState.SHOP_TOP, 1.0f);
	}

	/// <summary>
	/// Resting position of the rank object; the bounce hops relative to it, and kills restore it.
	/// </summary>
	private Vector3 defaultRankObjPos;
	//SAMPLE: call it when creating ranking top
	private void SelfRankUpdate(RankingHimeStatus self)
	{
		int i = 0;
		if(self != null) {
			// When IsRankingUnlock(self.point) is true the class is looked up by rank, otherwise
			// by point; with no self data the index is 0.
			i = DataManager.IsRankingUnlock(self.point) ? self.rank : self.point;			
		}

		ClassInfoDto classInfo = DataManager.GetRankingClass (i);
		_classLabel.text = (classInfo == null) ? string.Empty : classInfo.className;

		if ((self != null) && (self.rank != -1)) //self.rank == -1 ダミーデータです。209位以下のランキングデータは入手できません。タイムアウトもしません。
		{
			_rankingLabel.text = string.Empty  + self.rank;
			_pointLabel.text = string.Empty + self.point;
		} else {
			_rankingLabel.text = "---";
			_pointLabel.text = "---";
		}


		// The sequence is built only once, so repeated calls while unlocked don't restart the
		// bounce.
		if (isRankingUnlock == true) {
			_rankObject.SetActive (true);
			if (_seq == null) {
				_seq = new Sequence ();
				// Each loop waits 1.35 s, then makes two 7-unit hops of 0.13 s up and 0.13 s down,
				// so 1.35 + 4 * 0.13 = 1.87 s per loop; loops -1 repeats it forever.
				_seq.AppendInterval(1.35f);
				//V 30>> 37
				_seq.Append(HOTween.To(_rankObject.transform, 0.13f, new TweenParms().Prop("localPosition", new PlugVector3Y(defaultRankObjPos.y + 7, EaseType.EaseOutSine))));
				//V 37 >> 30
				_seq.Append(HOTween.To(_rankObject.transform, 0.13f, new TweenParms().Prop("localPosition", new PlugVector3Y(defaultRankObjPos.y, EaseType.EaseInSine))));
				//V 30 >> 37
				_seq.Append(HOTween.To(_rankObject.transform, 0.13f, new TweenParms().Prop("localPosition", new PlugVector3Y(defaultRankObjPos.y + 7, EaseType.EaseOutSine))));
				//V 37 >> 30
				_seq.Append(HOTween.To(_rankObject.transform, 0.13f, new TweenParms().Prop("localPosition", new PlugVector3Y(defaultRankObjPos.y, EaseType.EaseInSine))));
				_seq.loops = -1;
				_seq.Play();
			} 
		} else {
			_rankObject.SetActive (false);
			if (_seq != null) {
				_seq.Kill ();
				_seq = null;
				_rankObject.transform.localPosition = defaultRankObjPos;
			}
		}
	}

	/// <summary>
	/// Picks the next point incentive above the player's points and shows the points still needed
	/// plus an icon for its first item.
	/// </summary>
	private void IncentiveUpdate(RankingHimeStatus now)
	{
		_noNextBonusObject.SetActive(false);
		
		List<PointIncentiveInfo> pointIncentive = _area.ranking.pointIncentive;//RankingInfoDto
		PointIncentiveInfo bonusData = null;
		if ((pointIncentive != null) && (pointIncentive.Count > 0)) {
			// Sorts the area's own list in place, ascending by point.
			pointIncentive.Sort((PointIncentiveInfo a, PointIncentiveInfo b) => {
				return a.point - b.point;
			});

			// With no self data, the first incentive that has items is chosen. Otherwise the first
			// one whose point is strictly above the current point is chosen. Example: thresholds
			// 100/200/300 with 200 points picks 300 and shows 100 to go.
			if (now == null) {
				bonusData = pointIncentive.Find((PointIncentiveInfo info) => info.item != null && info.item.Count > 0);
			} else {
				foreach (var info in pointIncentive) {
					if (info.point > now.point) {
						if (info.item == null) {
							continue;
						}

						if (info.item.Count <= 0) {
							continue;
						}

						bonusData = info;
						break;
					}
				}
			}
		}
		
		if (bonusData != null) {
			_nextBonusObject.SetActive(true);
			_pointObject.transform.localPosition = new Vector3(_pointObject.transform.localPosition.x, POINT_POS_TOP, _pointObject.transform.localPosition.z);

			//SAMPLE:calc (bonusData.point - self.point)
			_nextBonusPointLabel.text = string.Empty + (bonusData.point - ((now == null) ? 0 : now.point));

			if (_bonusPrincessIcon != null) {
				_bonusPrincessIcon.gameObject.SetActive (false);
			}
			_nextBonusSprite.enabled = true;
			
			// Only the first item's type decides the icon.
			switch (bonusData.item [0].type) {
				case GameDefine.ItemType.GAME_MONEY:
					_nextBonusSprite.spriteName = "shop_icon_kero";
					break;
					
				case GameDefine.ItemType.HIME: {
					string fullsize = "icon_crystal_";
					// A HIME item hides the sprite and shows a princess icon at a fixed size and
					// position. The rarity's visual type then decides whether the row stays: C1 to
					// C4 keep it, any other type hides it.
					HimeWork hime = new HimeWork (bonusData.item [0].id, HimeWork.IdType.HIME, null);
					GameDefine.ItemVisualType imageType = (hime == null) ? 0 : GameDefine.GetVisualTypeByRarelity (hime.Rarelity);
					if (hime != null) {
						_nextBonusSprite.enabled = false;
						if (_bonusPrincessIcon == null) {
							_bonusPrincessIcon = PrincessIconController.CreateFull (_nextBonusObject, hime, PrincessIconController.IconMode.NONE);
							_bonusPrincessIcon.IconSize = new Vector2 (86,86);
							_bonusPrincessIcon.transform.localPosition = new Vector3(-107, -56);
							_bonusPrincessIcon.SetDepth(3);
						} else {
							_bonusPrincessIcon.gameObject.SetActive(true);
							_bonusPrincessIcon.UpdateIcon (hime, PrincessIconController.IconMode.NONE);
						} 
					}

					switch (imageType) {
						case GameDefine.ItemVisualType.C1:
							_nextBonusSprite.spriteName = fullsize + "C1";
							break;

						case GameDefine.ItemVisualType.C2:
							_nextBonusSprite.spriteName = fullsize + "C2";
							break;

						case GameDefine.ItemVisualType.C3:
							_nextBonusSprite.spriteName = fullsize + "C3";
							break;

						case GameDefine.ItemVisualType.C4:
							_nextBonusSprite.spriteName = fullsize + "C4";
							break;

						case GameDefine.ItemVisualType.G1:
						case GameDefine.ItemVisualType.R1:
						default:
							_nextBonusObject.SetActive(false);
							break;
					}



					break;}
					
				case GameDefine.ItemType.POINT:
					_nextBonusSprite.spriteName = "shop_icon_medal";
					break;
					
				case GameDefine.ItemType.RANKING_POINT_UP:
					_nextBonusSprite.spriteName = "shop_icon_perfume";
					break;
					
				case GameDefine.ItemType.RANK_POINT:
					// RANK_POINT keeps the row visible with an empty sprite name.
					_nextBonusSprite.spriteName = string.Empty;
					break;
					
				case GameDefine.ItemType.REAL_MONEY:
					_nextBonusSprite.spriteName = "shop_icon_star";
					break;
					
				case GameDefine.ItemType.MOON_PIECE:
					_nextBonusSprite.spriteName = "shop_icon_moon";
					break;
					
				default:
					_nextBonusObject.SetActive(false);
					break;
			}
		} else {
			_nextBonusObject.SetActive(false);
			_noNextBonusObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Dereferences _area; both callers only reach this with a non-null area.
	/// </summary>
	private void AreaBonusUpdate()
	{
		DailyAreaBonusInfo areaBonus = DataManager.GetQuestAreaBonus(_area.id);
		if ((areaBonus != null) && (areaBonus.type != GameDefine.QuestAreaBonusType.NONE)) {
			string prefix = "stage_plate_"; //東屋_ステージプレート_
			var _widgets = _areaBonusObject.GetComponentsInChildren<UIWidget> ();
			// Each listed type sets its plate sprite, resizes it pixel-perfect and enables the
			// widgets. Any other type hides the widgets but still lowers the footer and sets the
			// flag.
			switch (areaBonus.type) {
				case GameDefine.QuestAreaBonusType.COST_HALF:
					_areaBonusInfo.spriteName = prefix + "yarukihalf";
					_areaBonusInfo.MakePixelPerfect ();
					foreach (var wt in _widgets) {
						wt.enabled = true;
					}
					break;
					
				case GameDefine.QuestAreaBonusType.GET_RATE:
					_areaBonusInfo.spriteName = prefix + "crystal150";
					_areaBonusInfo.MakePixelPerfect ();
					foreach (var wt in _widgets) {
						wt.enabled = true;
					}
					break;
					
				case GameDefine.QuestAreaBonusType.MONEY_GET_PLUS:
					_areaBonusInfo.spriteName = prefix + "kero150";
					_areaBonusInfo.MakePixelPerfect ();
					foreach (var wt in _widgets) {
						wt.enabled = true;
					}
					break;

				case GameDefine.QuestAreaBonusType.EXP_PLUS:
					_areaBonusInfo.spriteName = prefix + "princeexp150";
					_areaBonusInfo.MakePixelPerfect ();
					foreach (var wt in _widgets) {
						wt.enabled = true;
					}
					break;

				case GameDefine.QuestAreaBonusType.LOVE_UP:
					_areaBonusInfo.spriteName = prefix + "loveup";
					_areaBonusInfo.MakePixelPerfect ();
					foreach (var wt in _widgets) {
						wt.enabled = true;
					}
					break;

				case GameDefine.QuestAreaBonusType.LOVE_MAX_UP:
					_areaBonusInfo.spriteName = prefix + "lovemaxup";
					_areaBonusInfo.MakePixelPerfect ();
					foreach (var wt in _widgets) {
						wt.enabled = true;
					}
					break;

				case GameDefine.QuestAreaBonusType.RARE_BOSS_UP:
					_areaBonusInfo.spriteName = prefix + "rareBossup";
					_areaBonusInfo.MakePixelPerfect ();
					foreach (var wt in _widgets) {
						wt.enabled = true;
					}
					break;
					
				default:
					foreach (var wt in _widgets) {
						wt.enabled = false;
					}
					break;
			}
			// -240 lowers the footer to make room for the plate, compared with -205 when there is
			// none.
			_footerBtnGroup.transform.localPosition = new Vector3(0, -240, 0);
			_areaBonusFlag = true;
		} else {
			var _widgets = _areaBonusObject.GetComponentsInChildren<UIWidget> ();
			foreach (var wt in _widgets) {
				wt.enabled = false;
			}

			_footerBtnGroup.transform.localPosition = new Vector3(0, -205, 0);
			_areaBonusFlag = false;
		}
	}
	
	private void ActiveItemBtn(bool active)
	{
	}

	/// <summary>
	/// Opens the unlock dialog when isFirstUnlock is set, then styles the ranking and reward
	/// buttons from isRankingUnlock and openStatus.
	/// </summary>
	private void RankingBtnUpdate () {
		if(isFirstUnlock == true) {
			//ローカルメッセージ「ここから近くのプリンセスのランキングが見られます」を表示

			isFirstUnlock = false;
			
			ConfirmWindow win = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			win.MainText = GameDefine.GetLocalString("ranking_unlock_msg");
			win.MainTextAlign = ConfirmWindow.Align.CENTER;
			win.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (close) => {
				close.Close ();

				isRankingUnlock = true;
			});
			win.Open();
		}

		// While locked, both the ranking and reward buttons are grayed with colliders off, and
		// their lock sprites show with empty lock text.
		if (isRankingUnlock == false) {
			_rankingBtnLabel.text = GameDefine.GetLocalString("ranking_top_ranking");
			_rankingBtnSprite.collider.enabled = false;
			_rankingBtnSprite.color = Color.gray;
			_rankingBtnLabel.color = Color.gray;
			_rankingLockSprite.enabled = true;
			_rankingLockLabel.enabled = true;
			_rankingLockLabel.text = string.Empty;

			_rankingRewardBtnSprite.collider.enabled = false;
			_rankingRewardBtnSprite.color = Color.gray;
			_rankingRewardBtnLabel.color = Color.gray;
			_rankingRewardLockSprite.enabled = true;
			_rankingRewardLockLabel.enabled = true;
			_rankingRewardLockLabel.text = string.Empty;
		} else {
			_rankingRewardBtnSprite.collider.enabled = true;
			_rankingRewardBtnSprite.color = Color.white;
			_rankingRewardBtnLabel.color = Color.white;
			_rankingRewardLockSprite.enabled = false;
			_rankingRewardLockLabel.enabled = false;
			
			_rankingLockSprite.enabled = false;
			_rankingLockLabel.enabled = false;

			// While unlocked, the reward button is always usable. The ranking button is only
			// usable in states other than these three and COUNTING, which shows its own label.
			if ((openStatus == GameDefine.QuestOpenState.OPEN_BEFORE) 
			    || (openStatus == GameDefine.QuestOpenState.CLOSE_AFTER)
			    || (openStatus == GameDefine.QuestOpenState.CLOSE_BEFORE)) {
				_rankingBtnLabel.text = GameDefine.GetLocalString("ranking_top_ranking");
				_rankingBtnSprite.collider.enabled = false;
				_rankingBtnSprite.color = Color.gray;
				_rankingBtnLabel.color = Color.gray;
			} else if (openStatus == GameDefine.QuestOpenState.COUNTING) {
				_rankingBtnLabel.text = GameDefine.GetLocalString("ranking_top_counting");
				_rankingBtnSprite.collider.enabled = false;
				_rankingBtnSprite.color = Color.gray;
				_rankingBtnLabel.color = Color.gray;
			} else {
				_rankingBtnLabel.text = GameDefine.GetLocalString("ranking_top_ranking");
				_rankingBtnSprite.collider.enabled = true;
				_rankingBtnSprite.color = Color.white;
				_rankingBtnLabel.color = Color.white;

			}


		}
	}

	private void UpdatePointUp (ulong leftTime)
	{
	}
	
	/// <summary>
	/// Gives the confirm button the same styling as in UpdateInformations; called on enable, before
	/// the first refresh.
	/// </summary>
	private void ConfirmBtnUpdate () {
		if (openStatus == GameDefine.QuestOpenState.OPENING) {
			_confirmBtn.collider.enabled = true;
			_confirmBtn.color = Color.white;
			_confirmLabel.color = Color.white;
		} else {
			_confirmBtn.collider.enabled = false;
			_confirmBtn.color = Color.gray;
			_confirmLabel.color = Color.gray;
		}

	}
	
	
}
