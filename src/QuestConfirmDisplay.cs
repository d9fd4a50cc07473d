/*
 * Runs the quest confirmation screen shown before a stage starts. It lays out the chosen deck's
 * icons, its strength and HP figures, and both leader skills, and lets the player page through
 * decks with a sliding animation. OnQuestStart builds the slot list. OnEnableStart sets the
 * header, then either runs the tutorial branch or fills the deck, crown/score or league UI, and
 * the item button. Two party transforms swap roles on every slide: SetUpDeckStatus fills the
 * incoming one, and the outgoing icons are destroyed when the tween finishes. League quests add a
 * life display polled by a coroutine and a start button that greys out when any slot is blank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;


public class QuestConfirmDisplay : QuestDisplayBase
{
	/// <summary>
	/// Both party transforms use this offset. The incoming party starts this far to one side, and
	/// the outgoing party tweens the same distance to the other side.
	/// </summary>
	const float INTERVAL = 640;		// スライド移動の間隔
	const float SLIDE_WAIT_TIME = 5;	// スライドアニメ制限時間
	/// <summary>
	/// Duration in seconds of both tweens started by PlayPartyScrollingAnimation.
	/// </summary>
	const float ANIMATION_TIME = 0.5f;

	[SerializeField] UIAnchor _stageAnchor;
	[SerializeField] GameObject _deck;
	[SerializeField] GameObject _nextDeck;
	[SerializeField] GameObject _pagingIcon;
	[SerializeField] GameObject _parameter;
	[SerializeField] UILabel _parameterLabel;
	[SerializeField] UIAnchor _confirmAnchor;
	[SerializeField] UILabel _stageLabel;
	[SerializeField] UILabel[] _stageInfoList;
	[SerializeField] GameObject _confirmBtn;
	[SerializeField] UISprite _crownIconSprite;
	[SerializeField] UILabel _scoreLabel;
	public ItemUseButton _itemUseButton;

	UILabel _deckHpLabel;
	
	// 隊長スキル
	UILabel _leaderSkillName_Self_Label;
	UILabel _learderSkillDetail_Self_Label;
	UILabel _LeaderSkillName_Friend_Label;
	UILabel _learderSkillDetail_Friend_Label;

	/// <summary>
	/// Holds one slot per deck member plus one final slot for the friend, which is why the size is
	/// USER_DECK_SIZE+1. A null entry tells SetUpDeckStatus to create a new icon; an existing entry
	/// is updated in place.
	/// </summary>
	List<PrincessIconController> _deckList;
	/// <summary>
	/// PlayPartyScrollingAnimation sets this just before _deckList is replaced, so the tween's
	/// completion callback can still destroy the outgoing icons.
	/// </summary>
	List<PrincessIconController> _prevDeckIcon;	// 直前のデッキアイコンたち。
	/// <summary>
	/// The current and next transforms trade places on every slide, so neither field stays tied to
	/// _deck or _nextDeck.
	/// </summary>
	Transform _currentParty;
	Transform _nextParty;
	/// <summary>
	/// Index of the deck on screen. The paging code wraps it within 0 to USER_DECK_LIST_MAX-1, and
	/// SetPagingIcon uses it to find the child named "Icon" plus the index.
	/// </summary>
	int _deckNumber;
	/// <summary>
	/// The deck index before the last page change; SetPagingIcon uses it to unselect that page's
	/// icon.
	/// </summary>
	int _prevPage;
	[SerializeField] GameObject _arrows;
	/// <summary>
	/// False during the tutorial, and also false while a slide tween is running, so a second slide
	/// can't start mid-animation.
	/// </summary>
	bool _slideEnable;

	GameObject _leagueStartButton;
	/// <summary>
	/// Last life value drawn, so UpdateLife only rewrites the sprites when the value changes.
	/// </summary>
	int _lastLeagueLife;
	/// <summary>
	/// Created when the tutorial talk ends and deleted in OnDisableStart.
	/// </summary>
	TutorialCursor _tutorialCursor;
	
	/// <summary>
	/// アイテム装着のフラグ取得
	/// </summary>
	public bool UseFlag{ get { return _itemUseButton.UseFlag; } }

	/// <summary>
	/// Has to run before OnEnableStart, because SetUpDeckStatus indexes _deckList and reads
	/// _leagueStartButton.
	/// </summary>
	protected override void OnQuestStart()
	{
		// Paging is allowed only if the tutorial had ended when the quest started.
		_slideEnable = TutorialManager.IsTutorialEnd;

		_currentParty= _deck.transform;
		_nextParty = _nextDeck.transform;

		_deckList = new List<PrincessIconController>();
		for(int i=0;i<GameDefine.USER_DECK_SIZE+1;i++) _deckList.Add(null);
		_leagueStartButton = this.transform.Find("LeagueStartButton").gameObject;
	}

	public override void OnUpdate() { }

	// -----------------------------------------------------------------
	// Desc : オンイネーブル処理（コンプリート）
	// -----------------------------------------------------------------
	public override void OnEnableComplete()
	{
		// Uses the same visibility rule as UpdateItemUseButton: the item button shows only during
		// a matching ranking, tower or league event for this area.
		base.OnEnableComplete();

		if(IsRankingEnable() || IsTowerEnable() || IsLeagueEventEnable())
		{
			_itemUseButton.SetVisible(true);
		}
		else
		{
			_itemUseButton.SetVisible(false);
		}

		if(questManager.AreaStatus.Quest.IsLeague)
		{
			// Started by name so that StopCoroutine("UpdateLife") in OnDisableComplete can stop
			// it.
			StartCoroutine("UpdateLife");
		}
	}

	/// <summary>
	/// Each header variant depends on state: during the tutorial there is no left button; a normal
	/// quest gets back plus friend score; a league quest gets back only.
	/// </summary>
	public override void OnEnableStart()
	{
		// ヘッダーにボタンを配置
		if(TutorialManager.IsTutorialEnd == false)
		{
			questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
				questManager.StageStatus.Quest.name,
				HomeHeaderButton.LeftType.NONE);
		}
		else if(questManager.AreaStatus.Quest.IsLeague == false)
		{
			questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
				questManager.StageStatus.Quest.name,
				HomeHeaderButton.LeftType.BACK, OnBackButton,
				HomeHeaderButton.RightType.FRIEND_SCORE, OnFriendScoreBtn);
		}
		else
		{
			questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
				questManager.StageStatus.Quest.name,
				HomeHeaderButton.LeftType.BACK, OnBackButton);
		}

		// In the HIME_INFO state the rest of the setup is skipped, and OnDisableComplete returns
		// early in the same state, so the deck, cursor and UI stay as they were.
		if(questManager.GetHomeSceneManager().currentState == HomeSceneManager.DisplayState.HIME_INFO)
		{
			return;
		}

		if(!TutorialManager.IsTutorialEnd)
		{
			ExecuteTutorial();
			return;
		}

		// Outside the tutorial, the screen opens on the user's active deck, and
		// questManager.activeParty is kept equal to the page shown.
		SetActive(true);

		// The second party stays hidden until a slide places it beside the current one.
		_nextParty.gameObject.SetActive(false);
		_deckNumber = DataManager.GetUserStatus().GetActiveDeckId();
		questManager.activeParty = _deckNumber;
		SetPagingIconOn(_deckNumber);
		SetUpDeckStatus();

		// League quests swap the confirm button and cost footer for the league start button and
		// life icons; normal quests also show the best rank and score.
		if(!questManager.AreaStatus.Quest.IsLeague)
		{
			SetUpCrownInfo();
			EnableNormalUI();
		}
		else
		{
			EnableLeagueUI();
		}

		UpdateItemUseButton();
	}


	/// <summary>
	/// アイテム装着ボタンの表示を管理
	/// </summary>
	private void UpdateItemUseButton()
	{
		// Resets the button's use state each time the screen opens, then sets its visibility with
		// the same rule as OnEnableComplete.
		_itemUseButton.SetUse(false, true);

		if(IsRankingEnable() || IsTowerEnable() || IsLeagueEventEnable())
		{
			_itemUseButton.SetVisible(true);
		}
		else
		{
			_itemUseButton.SetVisible(false);
		}
	}


	/// <summary>
	/// スコアなどのセットアップ.
	/// </summary>
	void SetUpCrownInfo()
	{
		IUserQuestStageStatus stageStatus = questManager.StageStatus.User;
		// Only an S high rank lights the crown; every other rank shows the gray crown.
		bool isSRank = GameDefine.QuestStageHighRankTypeWithString(stageStatus.highRank) == GameDefine.QuestStageHighRankType.S;
		int score = stageStatus.highScore;

		_crownIconSprite.spriteName = isSRank ? "crown_big" : "crown_gray_big";

		_scoreLabel.text = score.ToString();
	}

	/// <summary>
	/// Editor context-menu helper that forces the item button visible.
	/// </summary>
	[ContextMenu("Show Purfumebutton")]
	public void ItemButtonTest()
	{
		_itemUseButton.SetVisible(true);
	}
	
	/// <summary>
	/// デッキのステータスを作成する.
	/// </summary>
	void SetUpDeckStatus()
	{
		// Each slot index maps to a child named "Empty" plus the index under the current party.
		// Indexes inside orgIds become a deck member, or a blank when the id is 0. Any index past
		// orgIds, and every slot when deckStatus is null, is built from questManager.FriendStatus.
		// Afterwards it sets the button states, total HP, cost footer and both leader-skill
		// panels.
		IUserDeckStatus deckStatus = DataManager.GetUserStatus().GetDeckById(_deckNumber);

		int sumHp = 0;

		for(int index=0; index<_deckList.Count; index++)
		{
			Transform parent = _currentParty.Find("Empty" + index);
			
			HimeWork work = null;

			// 主人公以外ならデッキから持ってくる。
			if(deckStatus != null && deckStatus.orgIds.Length > index)
			{
				// 空欄かどうか
				if(deckStatus.orgIds[index] != 0)
					work = new HimeWork(deckStatus.orgIds[index], HimeWork.IdType.ORIGINAL, null);
				else
					work = new HimeWork();
			}
			else
			{
				// そうでなければ主人公。
				work = new HimeWork(questManager.FriendStatus);
			}

			UILabel strLabel = parent.Find("StrLabel").GetComponent<UILabel>();
			UILabel hpLabel = parent.Find("HpLabel").GetComponent<UILabel>();

			if(work != null)
			{
				// The total includes the friend slot and any blank slots as well as the deck
				// members.
				sumHp += work.Hp;

				strLabel.text = work.Str.ToString();
				hpLabel.text = work.Hp.ToString();
			}
			else
			{
				strLabel.text = string.Empty;
				hpLabel.text = string.Empty;
			}

			// Entries are null right after the list is rebuilt in OnQuestStart or a slide, so new
			// icons are created. On a later call with the same list, the existing icons are
			// updated instead.
			if(_deckList[index] == null)
			{
				PrincessIconController icon = null;

				if(work.OriginalId == 0)
				{
					// A blank slot gets an icon with no level, and IsPartyBlank is set;
					// IsEmptyDeck reads that flag.
					icon = PrincessIconController.CreateFull(_currentParty.gameObject, work, PrincessIconController.IconMode.NONE);
					icon.IsPartyBlank = true;
				}
				else
				{
					icon = PrincessIconController.CreateFull(_currentParty.gameObject, work, PrincessIconController.IconMode.LV);
				}

				Vector3 pos = parent.localPosition;
				// A z of -1 draws the icon in front of its slot marker.
				pos.z = -1.0f;
				icon.transform.localPosition = pos;

				icon.IconSize = new Vector2(114, 114);

				// The last slot is the friend and gets the friend long-press handler. Blank member
				// slots get no long-press action.
				if(index == _deckList.Count-1)
					icon.LongPressAction = this.questManager.OnIconLongPressFriend;
				else if(work.OriginalId != 0)
					icon.LongPressAction = this.questManager.OnIconLongPress;
				
				icon.SetDepth(20);
				_deckList[index] = icon;

			}
			else
			{
				if(work.OriginalId == 0)
				{
					_deckList[index].IsPartyBlank = true;
					_deckList[index].UpdateIcon(work, PrincessIconController.IconMode.NONE);
				}
				else
				{
					_deckList[index].IsPartyBlank = false;
					_deckList[index].UpdateIcon(work, PrincessIconController.IconMode.LV);
				}
			}
		}

		// The confirm button turns on only when no slot is blank. It is checked only while the
		// button is active, which is the non-league layout.
		if(TutorialManager.IsTutorialEnd  && _confirmBtn.activeSelf)
		{
			if(IsEmptyDeck())
			{
				Debug.LogWarning("##### button disable");

				questManager.SetConfirmButtonSprite(_confirmBtn, false);
			}
			else
			{
				Debug.LogWarning("##### button enable");

				questManager.SetConfirmButtonSprite(_confirmBtn, true);
			}
		}

		// リーグのスタートボタンのセットアップ
		if(TutorialManager.IsTutorialEnd && _leagueStartButton.activeSelf)
		{
			// Same blank-slot rule for the league start button, which also turns its collider off.
			if(IsEmptyDeck())
			{
				SetLeagueStartButtonSprite(false);
			}
			else
			{
				SetLeagueStartButtonSprite(true);
			}
		}

		// ＨＰ
		_deckHpLabel = _currentParty.Find("Label").GetComponent<UILabel>();
		_deckHpLabel.text = sumHp.ToString();


		for(var i=0; i < _stageInfoList.Length; i++)
		{
			// The stage info labels are always cleared here.
			_stageInfoList[i].text = string.Empty;
		}

		// The footer shows the stamina cost that DataManager.GetCost works out from the area and
		// the quest's base cost.
		_parameterLabel.text = string.Format(Localize.Get("quest_confirm_footer"), DataManager.GetCost(questManager.StageStatus.AreaId, questManager.StageStatus.Quest.cost));

		// 隊長スキルのセットアップ（味方）
		Transform leaderSkill_SelfTransform = _currentParty.Find("LeaderSkill_Self");
		
		_leaderSkillName_Self_Label = leaderSkill_SelfTransform.Find("Label_SkillName").GetComponent<UILabel>();
		_learderSkillDetail_Self_Label = leaderSkill_SelfTransform.Find("Label_SkillDetail").GetComponent<UILabel>();

		// Slot 0 is the leader. For a blank leader both labels show the "none" texts. When a skill
		// exists the name label is left empty and only the skill message is shown.
		if(_deckList[0].Work.OriginalId == 0)
		{
			_leaderSkillName_Self_Label.text = HimeLeaderSkillInfo.LeaderSkillNoneName();
			_learderSkillDetail_Self_Label.text = HimeLeaderSkillInfo.LeaderSkillNoneMesg();
		}
		else
		{
			_leaderSkillName_Self_Label.text = _deckList[0].Work.BaseInfo.leaderSkill != null ? 
				string.Empty : HimeLeaderSkillInfo.LeaderSkillNoneName();

			_learderSkillDetail_Self_Label.text = _deckList[0].Work.BaseInfo.leaderSkill != null ?
				_deckList[0].Work.BaseInfo.leaderSkill.mesg : HimeLeaderSkillInfo.LeaderSkillNoneMesg();
		}

		// 隊長スキルのセットアップ（フレンド）
		Transform leaderSkill_FriendTransform = _currentParty.Find("LeaderSkill_Friend");

		// The last slot is the friend. Its skill message is shown only when followState is
		// FOLLOW_MUTUAL; otherwise the not-best-friend message takes its place.
		if(_deckList[_deckList.Count-1].Work.BaseInfo.leaderSkill != null)
		{
			_LeaderSkillName_Friend_Label = leaderSkill_FriendTransform.Find("Label_SkillName").GetComponent<UILabel>();
			_LeaderSkillName_Friend_Label.text = string.Empty;

			_learderSkillDetail_Friend_Label = leaderSkill_FriendTransform.Find("Label_SkillDetail").GetComponent<UILabel>();

			// 親友の場合は普通に。
			if(this.questManager.FriendStatus.followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL)
			{
				_learderSkillDetail_Friend_Label.text
					= _deckList[_deckList.Count-1].Work.BaseInfo.leaderSkill.mesg;
			}
			else
			{
				_learderSkillDetail_Friend_Label.text
					= HimeLeaderSkillInfo.LeaderSkillNotBestFriendMesg();
			}
		}
		else
		{
			_LeaderSkillName_Friend_Label = leaderSkill_FriendTransform.Find("Label_SkillName").GetComponent<UILabel>();
			_LeaderSkillName_Friend_Label.text = HimeLeaderSkillInfo.LeaderSkillNoneName();
			
			_learderSkillDetail_Friend_Label = leaderSkill_FriendTransform.Find("Label_SkillDetail").GetComponent<UILabel>();
			_learderSkillDetail_Friend_Label.text = HimeLeaderSkillInfo.LeaderSkillNoneMesg();
		}
	}
	
	// (アイテムの装着関連の)ランキング限定マスタデータが取得可能かを返す
	private bool IsRankingEnable()
	{
		// True only when a ranking quest is active for this very area and master data for the
		// RANKING_POINT_UP item exists.
		MasterItemData masterItemData = DataManager.GetMasterItemData(GameDefine.ItemType.RANKING_POINT_UP);
		QuestAreaInfo activeRankingQuest = DataManager.GetActiveRankingQuest();
			

		// ランキング開催中、かつランキングポイントアップが存在している→true
		return activeRankingQuest != null && activeRankingQuest.id == questManager.AreaStatus.AreaId && masterItemData != null;
	}

	// (アイテムの装着関連の)王座挑戦限定マスタデータが取得可能かを返す
	private bool IsTowerEnable()
	{
		// Checks the same RANKING_POINT_UP item, here combined with an active tower quest for this
		// area.
		MasterItemData masterItemData = DataManager.GetMasterItemData(GameDefine.ItemType.RANKING_POINT_UP);
		QuestAreaInfo activeTowerQuest = DataManager.GetActiveTowerQuest();

		// 王座開催中、かつランキングポイントアップが存在している→true
		return activeTowerQuest != null && activeTowerQuest.id == questManager.AreaStatus.AreaId && masterItemData != null;
	}

	// (アイテムの装着関連の)リーグイベント限定マスタデータが取得可能かを返す
	private bool IsLeagueEventEnable()
	{
		MasterItemData masterItemData = DataManager.GetMasterItemData(GameDefine.ItemType.RANKING_POINT_UP);
		// Without the item's master data, the active league event is never looked up.
		if(masterItemData == null) return false;

		QuestAreaInfo activeLeagueEventQuest = DataManager.Instance.GetActiveLeagueEventQuest();

		// The active league event must match this area and also report itself open.
		return activeLeagueEventQuest != null && activeLeagueEventQuest.id == questManager.AreaStatus.AreaId
							 	&& activeLeagueEventQuest.IsOpenLeagueEvent();
	}

	public override void OnDisableStart()
	{
		if (_tutorialCursor != null)
		{
			// Removes the tutorial cursor so it doesn't stay on screen after leaving.
			_tutorialCursor.Delete();
		}
	}

	public override void OnDisableComplete()
	{
		if(questManager.GetHomeSceneManager().currentState == HomeSceneManager.DisplayState.HIME_INFO)
		{
			return;
		}

		// Before leaving a league quest, restores the normal layout and stops the life polling
		// started in OnEnableComplete.
		if(questManager.AreaStatus.Quest.IsLeague)
		{
			EnableNormalUI();
			StopCoroutine("UpdateLife");
		}
		
		// Clears the page cursor so the next OnEnableStart can select a fresh one.
		SetPagingIconOff(_deckNumber);
		SetActive(false);
	}
	
	/// <summary>
	/// OKボタンが押されたときのコールバック.
	/// </summary>
	public void OnConfirmOKButton()
	{
		questManager.OnConfirmOKButton();
	}

	/// <summary>
	/// 戻るボタンが押されたとき
	/// </summary>
	public void OnBackButton()
	{
		// Clears the cursor before switching to the QUEST_FRIEND display.
		SetPagingIconOff(_deckNumber);
		questManager.GetHomeSceneManager().SwitchDisplay(
			HomeSceneManager.DisplayState.QUEST_FRIEND, 
			1);
	}

	// 空欄かどうか
	bool IsEmptyDeck()
	{
		// Returns true as soon as any slot, the friend slot included, is flagged blank.
		foreach(PrincessIconController work in _deckList)
		{
			if(work.IsPartyBlank)
				return true;
		}

		return false;
	}

	//-------------------------------------------------
	// 次へ進むボタンが押されたとき
	public void OnNext()
	{
		if(!TutorialManager.IsTutorialEnd)
		{
			return;
		}
		
		// 押下時ＳＥ再生
		SoundManager.PlaySE("Common", "tap");

		// スライドが可能な時
		if(_slideEnable)
		{
			// Moves one deck forward, wrapping from the last index, USER_DECK_LIST_MAX-1, back to
			// 0.
			_prevPage = _deckNumber;
			_deckNumber++;
			if(_deckNumber == GameDefine.USER_DECK_LIST_MAX)_deckNumber = 0;
		}
		
		// Still called when sliding is off; it then returns at once, so only the sound plays.
		PlayPartyScrollingAnimation(true);
	}

	//-------------------------------------------------
	// 戻るボタンが押されたとき
	public void OnBack()
	{
		if(!TutorialManager.IsTutorialEnd)
		{
			return;
		}
		
		// 押下時ＳＥ再生
		SoundManager.PlaySE("Common", "tap");

		// スライドが可能な時
		if(_slideEnable)
		{
			_prevPage = _deckNumber;
			_deckNumber--;
			// Moves one deck back, wrapping from 0 to USER_DECK_LIST_MAX-1.
			if(_deckNumber < 0)_deckNumber = GameDefine.USER_DECK_LIST_MAX-1;
		}

		PlayPartyScrollingAnimation(false);
	}

	void OnConfirmClose(ConfirmWindow w)
	{
		w.Close();
	}

	void ToShop(ConfirmWindow w)
	{
		w.Close();
		// Closes the prompt, then switches the home scene to SHOP_TOP.
		questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.SHOP_TOP, 1.0f);
	}

	/// <summary>
	/// アイテム装着ボタンが押された時の反応
	/// </summary>
	public void OnUseButton()
	{
		SoundManager.PlaySE("Common", "tap");

		// There are three outcomes. With no items and the item on sale, a buy prompt opens. With
		// at least one item, the button toggles. With no items and no sale, nothing happens.
		int itemNum = DataManager.GetRankigPointUpNum();				// 所持数
		bool isOnSale = DataManager.GetShopRankigPointUp() != null;		// セール中か

		// 所持数0以下であり、(課金アイテムが)セール中、ならば
		if(itemNum <= 0 && isOnSale)
		{
			_itemUseButton.SetUse(false, false);
			ConfirmWindowItemCount windowItemCount = CommonWindowBase.Create<ConfirmWindowItemCount>(this.gameObject);
			
			long increaseUpEffect = DataManager.GetEffectValueRankigPointUp();			// 現在の上昇量(%)数値
			// Turns a percentage into a multiplier. For example, an effect value of 150 becomes
			// 1.5, shown as "1.5" by the F1 format.
			float increaseUpParcent = increaseUpEffect * 0.01f;						// 何倍になるか(浮動小数に変換)

			string errorMsg = null;
			// The prompt text key depends on whether this is a league quest.
			if(!questManager.AreaStatus.Quest.IsLeague)
			{
				errorMsg = "quest_ranking_item_confirm";
			}
			else
			{
				errorMsg = "league_event_deck_item_buy_confirm";
			}

			windowItemCount.MainText = GameDefine.GetLocalString(errorMsg, increaseUpParcent.ToString("F1"));
			windowItemCount.Count = itemNum;
			windowItemCount.Item = ConfirmWindowItemCount.GetType(GameDefine.ItemType.RANKING_POINT_UP);
			windowItemCount.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NOT_TO_BUY, OnConfirmClose);											// 購入しない
			windowItemCount.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_BUY, ToShop);			// 購入する
			
			windowItemCount.Open();
		}
		// 所持数が1以上ならば装着画面を開く
		else if(itemNum > 0)
		{
			_itemUseButton.OnToggle();
		}
		// 上記の条件を満たさなければ(=入手不可能ならば)OnUseButtonを反応しない
		else
		{
			// であるので、エラーメッセージ={何もしない}
		}
	}

	//-------------------------------------------------
	// デッキを進める
	void PlayPartyScrollingAnimation(bool next)
	{
		// スライド不可の場合はここで抜ける
		if(!_slideEnable) return;

		// 次のデッキオブジェクトを準備
		if(next)	_nextParty.localPosition = new Vector3(INTERVAL, 7.0f, 0);
		else		_nextParty.localPosition = new Vector3(-INTERVAL, 7.0f, 0);
		// The next party is placed one INTERVAL to the right when paging forward, or to the left
		// when paging back, at y 7.
		_nextParty.gameObject.SetActive(true);

		// 直前のデッキアイコンたち
		_prevDeckIcon = _deckList;
		// スライド終了処理に移るまでスライド禁止
		_slideEnable = false;

		// 移動開始
		float pos = (next ? -INTERVAL : INTERVAL);
		// Only the x of localPosition is tweened. The current party leaves to the opposite side
		// while the next party moves to 0.
		HOTween.To(_currentParty,
		           ANIMATION_TIME,
		           new TweenParms().Prop("localPosition", new PlugVector3X(pos, EaseType.EaseInOutCirc))
				   .OnComplete(()=>{
					// This callback reads _nextParty when the tween finishes, after the swap
					// below. By then it is the outgoing party, which is hidden, while
					// _prevDeckIcon's icons are destroyed.
					_slideEnable = true;
					foreach(PrincessIconController icon in _prevDeckIcon)
					{
						GameObject.Destroy(icon.gameObject);
						_nextParty.gameObject.SetActive(false);
					}                              })
	                       );

		HOTween.To(_nextParty,
		           ANIMATION_TIME,
		           new TweenParms().Prop("localPosition", new PlugVector3X(0, EaseType.EaseInOutCirc))
	                       );

	    // 入れ替え
		Transform tmp = _currentParty;
		// Swaps the two references, so the incoming transform becomes current and SetUpDeckStatus
		// fills it.
		_currentParty = _nextParty;
		_nextParty = tmp;

		// デッキをセットアップし直す
		_deckList = new List<PrincessIconController>();
		// A fresh all-null list makes SetUpDeckStatus create new icons under the incoming party,
		// instead of changing the outgoing icons that the callback is about to destroy.
		for(int i=0;i<GameDefine.USER_DECK_SIZE+1;i++) _deckList.Add(null);
		SetUpDeckStatus();
		SetPagingIcon();
		// Keeps the manager's active party equal to the deck now shown.
		questManager.activeParty = _deckNumber;
	}

	void SetPagingIcon()
	{
		// The current page's icon is selected first, then the previous page's icon is unselected.
		UISprite currentPage = _pagingIcon.transform.Find("Icon" + _deckNumber).GetComponent<UISprite>();
		currentPage.spriteName ="quest_startcheck_party_select";

		UISprite prevPage = _pagingIcon.transform.Find("Icon" + _prevPage).GetComponent<UISprite>();
		prevPage.spriteName ="quest_startcheck_party_unselect";
	}

	// カーソルを外す
	void SetPagingIconOff(int id)
	{
		UISprite prevPage = _pagingIcon.transform.Find("Icon" + id).GetComponent<UISprite>();
		prevPage.spriteName ="quest_startcheck_party_unselect";
	}

	// 開始時点でのカーソル
	void SetPagingIconOn(int id)
	{
		UISprite prevPage = _pagingIcon.transform.Find("Icon" + id).GetComponent<UISprite>();
		prevPage.spriteName ="quest_startcheck_party_select";
	}

	private void OnFriendScoreBtn()
	{
		SoundManager.PlaySE("Common", "tap");
		// Fetches the friend ranking for this area and stage. On success it stores the result and
		// switches to QUEST_FRIEND_SCORE; on error it shows a debug message box.
		UchihimeGameService.Instance.GetFriendScoreRanking(questManager.StageStatus.AreaId, questManager.StageStatus.StageId,
		                                                   dto => {
			DataManager.SetFriendScoreRanking(dto);
			questManager.GetHomeSceneManager().SwitchDisplay(
				HomeSceneManager.DisplayState.QUEST_FRIEND_SCORE, -1);
		}, error => {
			DebugManager.DrawDebugMessageBox("error : GetFriendScoreRanking", 10);
		});}

	private void EnableNormalUI()
	{
		// Shows every parameter child and puts "Purfume" back at the origin, undoing the move in
		// EnableLeagueUI.
		foreach(Transform child in _parameter.transform)
		{
			child.gameObject.SetActive(true);
			if(child.name == "Purfume")
			{
				child.localPosition = Vector3.zero;
			}
		}

		_parameterLabel.gameObject.SetActive(true);
		this.transform.Find("ParameterBase").gameObject.SetActive(true);

		_confirmBtn.SetActive(true);
		_leagueStartButton.SetActive(false);
	}

	private void EnableLeagueUI()
	{
		// Hides every parameter child and moves "Purfume" to (-195,-5,0). Then it shows the league
		// start button in place of the confirm button.
		foreach(Transform child in _parameter.transform)
		{
			child.gameObject.SetActive(false);
			if(child.name == "Purfume")
			{
				child.localPosition = new Vector3(-195,-5,0);
			}
		}

		_parameterLabel.gameObject.SetActive(false);
		this.transform.Find("ParameterBase").gameObject.SetActive(false);

		_confirmBtn.SetActive(false);
		_leagueStartButton.SetActive(true);

		int current_life = DataManager.GetUserStatus().league.leagueCost.GetLeagueCostNow();
		SetLeagueLifeSprite(current_life);
		// Seeds the last value, so UpdateLife redraws only after the life actually changes.
		_lastLeagueLife = current_life;
	}

	// リーグイベントクエストの場合
	// ライフに随時反応して頂く
	IEnumerator UpdateLife()
	{
		// Checks the league life every 5 seconds until StopCoroutine("UpdateLife") ends the loop.
		while(true)
		{
			int currentLife = DataManager.GetUserStatus().league.leagueCost.GetLeagueCostNow();

			// 前回と異なったら描きかえ
			if(currentLife != _lastLeagueLife)
			{
				SetLeagueLifeSprite(currentLife);
				_lastLeagueLife = currentLife;
			}

			yield return new WaitForSeconds(5.0f);
		}
	}

	// 指定ライフの値の分だけライフのsprite状態を変化
	private void SetLeagueLifeSprite(int life)
	{
		GameObject iconPart = this.transform.Find("LeagueStartButton/Life/Icons").gameObject;
		UISprite sprite_1 = iconPart.transform.Find("Life_1").GetComponent<UISprite>();
		UISprite sprite_2 = iconPart.transform.Find("Life_2").GetComponent<UISprite>();
		UISprite sprite_3 = iconPart.transform.Find("Life_3").GetComponent<UISprite>();

		// Lights icons from the left: for example, life 2 turns Life_1 and Life_2 on and Life_3
		// off. Any value other than 1 to 3 falls to default and turns all three off.
		switch(life)
		{
		case 3:
			sprite_1.spriteName = "icon_life_on";
			sprite_2.spriteName = "icon_life_on";
			sprite_3.spriteName = "icon_life_on";
			break;

		case 2:
			sprite_1.spriteName = "icon_life_on";
			sprite_2.spriteName = "icon_life_on";
			sprite_3.spriteName = "icon_life_off";
			break;

		case 1:
			sprite_1.spriteName = "icon_life_on";
			sprite_2.spriteName = "icon_life_off";
			sprite_3.spriteName = "icon_life_off";
			break;

		default:
		case 0:
			sprite_1.spriteName = "icon_life_off";
			sprite_2.spriteName = "icon_life_off";
			sprite_3.spriteName = "icon_life_off";
			break;
		}
	}

	// 指定フラグによる、リーグスタートボタンの色を変える
	// true=通常 false=ロック状態
	private void SetLeagueStartButtonSprite(bool active)
	{
		// Disabling the collider blocks taps, while every child sprite and label turns gray, or
		// back to white.
		_leagueStartButton.GetComponent<BoxCollider>().enabled = active;

		UISprite[] sprite = _leagueStartButton.transform.GetComponentsInChildren<UISprite>();
		foreach(UISprite spr in sprite)
		{
			if(active)
				spr.color = Color.white;
			else
				spr.color = Color.gray;
		}

		UILabel[] label = _leagueStartButton.transform.GetComponentsInChildren<UILabel>();
		foreach(UILabel lab in label)
		{
			if(active)
				lab.color = Color.white;
			else
				lab.color = Color.gray;
		}
	}

	public void OnClickLeagueStartButton()
	{
		SoundManager.PlaySE("Common", "decision");

		// リーグスタートボタンが押されたら
		// まず最初にライフが足りているかを確認する
		questManager.CheckLeagueLife(result => {
			// ライフが足りていたら情報を保存して進めます
			if(result) questManager.LeagueStart();
		},
		() => {
			// 失敗時は、ライフの表示を変える
			SetLeagueLifeSprite(DataManager.GetUserStatus().league.leagueCost.GetLeagueCostNow());
		});
	}


    
    /// <summary>
    /// チュートリアル開始（確認画面）.
    /// </summary>
    private void ExecuteTutorial()
    {
    	// Shows the screen without parameters, arrows or the league button, blackens the footer
    	// and lays out the deck.
    	SetActive(true);
		_parameter.SetActive(false);
		_arrows.SetActive(false);
		_leagueStartButton.SetActive(false);
		
		// フッターを黒くする
		questManager.GetHomeSceneManager().GetFooterComponent().SetBlack(HomeFooterTab.TabType.NONE);

		SetUpDeckStatus();
	
		// Both tutorial states open the same talk. When it ends, a cursor is created at the
		// confirm anchor's sprite position, moved by -100 in x and +40 in y, with z set to -100.
		if(TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1)
		{
			CommonTextSpeak cts = CommonTextSpeak.OpenTalk(this.gameObject, Localize.Get("tutorial_stage_select_1d"), 
				CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE, "main");
			
			cts.transform.localPosition = new Vector3(0, -200, -75);
			
			cts.endAction = () =>
			{
				Vector3 pos = GameUtility.GetNGUIGlobalPosition(_confirmAnchor.GetComponentInChildren<UISprite>().gameObject);
				pos.x -= 100;
				pos.y += 40;
				pos.z = -100;
				
				_tutorialCursor = TutorialCursor.Create(gameObject, pos, 225);
			};
		}
		else if(TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2)
		{
			CommonTextSpeak cts = CommonTextSpeak.OpenTalk(this.gameObject, Localize.Get("tutorial_stage_select_1d"), 
				CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE, "main");
			
			cts.transform.localPosition = new Vector3(0, -200, -75);
			
			cts.endAction = () =>
			{
				Vector3 pos = GameUtility.GetNGUIGlobalPosition(_confirmAnchor.GetComponentInChildren<UISprite>().gameObject);
				pos.x -= 100;
				pos.y += 40;
				pos.z = -100;
				
				_tutorialCursor = TutorialCursor.Create(gameObject, pos, 225);
			};
		}
    }
}
