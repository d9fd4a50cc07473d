/*
 * Runs the party edit screen. On entry from the party, my page or menu screens it builds a working
 * copy of every deck (_toDecks) from the saved decks. On return from the selection screen it
 * writes the chosen member into that copy. UpdateIcon and UpdateStatus redraw the slots and totals
 * of the active working deck, and the arrows slide between decks by swapping two panel transforms.
 * A display-change hook installed in OnEnableComplete checks cost and empty slots when leaving,
 * and saves changed decks through ConfirmBack and ChangeDeck before switching.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PartyEditDisplay : PartyDisplayBase
{
	// フレーム アイコン座標間隔
	private const float PARTY_ICON_MARGIN = 22;
	// 出動表の補正
	private const float INTERVAL = 640f;
	// スライド移行時間
	private const float SLIDE_WAIT_TIME = 5f;
	// スライドにかける時間
	private const float ANIMATION_TIME = 0.5f;

	[SerializeField] private Transform _partyView;
	[SerializeField] private Transform _statusView;
	[SerializeField] private UILabel _costNum;
	[SerializeField] private UILabel _costMax;
	[SerializeField] private UILabel _strNum;
	[SerializeField] private UILabel _hpNum;
	[SerializeField] private UILabel _leaderSkillName;
	[SerializeField] private UILabel _leaderSkillDetail;
	[SerializeField] private Transform _nextPartyView;
	[SerializeField] private GameObject _pagingIcon;
	[SerializeField] private GameObject[] _arrows;

	/// <summary>
	/// Icons of the outgoing panel, kept until its slide tween completes and then destroyed.
	/// </summary>
	private List<PrincessIconController> _prevDeckIcon;
	/// <summary>
	/// Swapped with _nextParty on every slide; UpdateIcon always looks up the "Hime" slot children
	/// under _currentParty.
	/// </summary>
	private Transform _currentParty = null;
	private Transform _nextParty = null;
	private int _prevPage;
	/// <summary>
	/// False while a slide tween runs; OnNext and OnBack then leave _activeId alone and the slide
	/// call returns early.
	/// </summary>
	private bool _slideEnable = true;
	/// <summary>
	/// Entry i is the icon of slot i on the current panel; set to null after a slide so UpdateIcon
	/// creates fresh icons on the new panel.
	/// </summary>
	private List<PrincessIconController> _deckIcon;
	/// <summary>
	/// Working decks keyed by deck index; every list holds USER_DECK_SIZE entries, and the code
	/// treats OriginalId 0 as a blank slot.
	/// </summary>
	private Dictionary<int, List<HimeWork>> _toDecks;
	/// <summary>
	/// Slot picked in OnSelectButton, used when the selection screen returns.
	/// </summary>
	public int _selectIndex;
	private int _maxCost;
	private int _cost;
	/// <summary>
	/// Looping red and white flash of the cost label; non-null only while cost is over the maximum.
	/// </summary>
	private Sequence _costNumSequence;
	private bool _isConnecting = false;
	/// <summary>
	/// Strength total from the last UpdateStatus, sent with the deck-updated event after a
	/// successful save.
	/// </summary>
	private int _totalStr;

	protected override void OnPartyStart()
	{
		// During the tutorial both arrows are hidden and unclickable, so only the current deck can
		// be edited.
		if( TutorialManager.IsTutorialEnd == false) {
			_arrows[0].GetComponent<UISprite>().enabled = false;
			_arrows[0].GetComponent<BoxCollider>().enabled = false;

			_arrows[1].GetComponent<UISprite>().enabled = false;
			_arrows[1].GetComponent<BoxCollider>().enabled = false;
		}
		else{
			_arrows[0].GetComponent<UISprite>().enabled = true;
			_arrows[0].GetComponent<BoxCollider>().enabled = true;

			_arrows[1].GetComponent<UISprite>().enabled = true;
			_arrows[1].GetComponent<BoxCollider>().enabled = true;
		}

		_currentParty = _partyView;
		_nextParty = _nextPartyView;
	}

	public override void OnEnableStart()
	{
		_isConnecting = false;
		partyManager.GetHomeSceneManager().GetHeaderComponent()
			.SetTitleBar(Localize.Get("party_edit_title"), HomeHeaderButton.LeftType.BACK, OnBackButton);
		// When CheckCurrentHimeInfo is true, the method returns before showing the screen or
		// rebuilding any deck data.
		if (CheckCurrentHimeInfo()){
			return;
		}
		SetActive(true);
		_nextParty.gameObject.SetActive (false);

		HomeSceneManager hmgr = partyManager.GetHomeSceneManager();
		// Entering from these screens rebuilds all working decks from saved data, dropping unsaved
		// edits; returning from PARTY_EDIT_SELECT keeps _toDecks.
		if (hmgr.currentState == HomeSceneManager.DisplayState.PARTY_TOP
			|| hmgr.currentState == HomeSceneManager.DisplayState.MYPAGE_TOP
			|| hmgr.currentState == HomeSceneManager.DisplayState.MENU_TOP) {
			var currentDeck = DataManager.GetUserStatus().GetActiveDeck();
			if (currentDeck == null || currentDeck.orgIds == null || currentDeck.orgIds.Length < GameDefine.USER_DECK_SIZE) {
				_deckList = HomeSceneDefine.AutoDeckAlgorithm(new HomeSceneDefine.ParameterCompare());
			} else {
				SetDeckList ();
			}
			_toDecks = new Dictionary<int, List<HimeWork>>();
			for (int i = 0; i < GameDefine.USER_DECK_LIST_MAX; i++) {
				List<HimeWork> tmpDeck = new List<HimeWork>();
				for(int j = 0; j < GameDefine.USER_DECK_SIZE; j++) {
					HimeWork tmpWork = null;
					// Invalid decks get a blank HimeWork in every slot, so each list still has
					// USER_DECK_SIZE entries.
					if (DataManager.GetUserStatus().IsValidityDeck(i)) {
						tmpWork = new HimeWork(_decks[i].orgIds[j], HimeWork.IdType.ORIGINAL);
					} else {
						tmpWork = new HimeWork();
					}
					if (tmpWork != null) {
						tmpDeck.Add(tmpWork);
					} else {
						tmpDeck.Add(null);
					}
				}
				_toDecks.Add(i, tmpDeck);
			}
		}
		else if( hmgr.currentState == HomeSceneManager.DisplayState.PARTY_EDIT_SELECT ){
			List<HimeWork> himeList = hmgr.GetHimeListObject(true).Selected;
			// Only a single selection is applied; a null entry clears the slot.
			if( himeList.Count == 1 ){
				if( himeList[0] != null ){
					// すでに入ってるキャラを選択していた場合、交換
					int index = _toDecks[_activeId].FindIndex( w => w.OriginalId == himeList[0].OriginalId );
					if( index >= 0 ){
						_toDecks[_activeId][index] = _toDecks[_activeId][_selectIndex];
					}
					_toDecks[_activeId][_selectIndex] = himeList[0];
				}
				else{
					_toDecks[_activeId][_selectIndex] = new HimeWork();
				}
			}
		}

		SetPagingIconOn (_activeId);
		UpdateIcon();
		UpdateStatus();
	}

	private void UpdateIcon()
	{
		// Existing icons are reused slot by slot; only slots past the end of _deckIcon get a new
		// icon.
		if( _deckIcon == null ){
			_deckIcon = new List<PrincessIconController>();
		}

		for(int i = 0; i < _toDecks[_activeId].Count; i++) {
			Transform unit = _currentParty.Find("Hime" + i);
			PrincessIconController npc = null;
			if( _deckIcon.Count > i ){
				npc = _deckIcon[i];
				if( _toDecks[_activeId][i] != null )
				{
					if(_toDecks[_activeId][i].OriginalId == 0)
					{
						npc.IsPartyBlank = true;
						npc.UpdateIcon(_toDecks[_activeId][i],PrincessIconController.IconMode.NONE);
					}
					else
					{
						npc.IsPartyBlank = false;
						npc.UpdateIcon( _toDecks[_activeId][i], PrincessIconController.IconMode.LV);
					}
				}
				else{
					npc.UpdateIcon(null, PrincessIconController.IconMode.NONE);
				}
			}
			else{
				if( _toDecks[_activeId][i] != null )
				{
					if(_toDecks[_activeId][i].OriginalId == 0)
					{
						npc = PrincessIconController.CreateFull( unit.gameObject, _toDecks[_activeId][i], PrincessIconController.IconMode.NONE, true );
						npc.IsPartyBlank = true;
					}
					else
					{
						npc = PrincessIconController.CreateFull( unit.gameObject, _toDecks[_activeId][i], PrincessIconController.IconMode.LV, true );
						// The long-press handler is attached only when a filled slot's icon is
						// first created; reused icons keep whatever handler they had.
						npc.LongPressAction = OnPrincessIconLong;
					}
				}
				else{
					npc = PrincessIconController.CreateFull( unit.gameObject, null, PrincessIconController.IconMode.NONE, true );
				}
				npc.SetDepth( 50 );
				npc.transform.localPosition = new Vector3(0,0,-1);
				npc.IconSize = new Vector2(116f, 116f);
				// Work is read at click time, so a reused icon opens selection for its current
				// contents.
				npc.ClickAction = (obj) => {
					OnSelectButton( obj.Work );
				};
				_deckIcon.Add( npc );
			}
			UILabel statusStr = unit.Find("AtkLabel").GetComponent<UILabel>();
			UILabel statusHp = unit.Find("HpLabel").GetComponent<UILabel>();
			UILabel cost = unit.Find("CostLabel").GetComponent<UILabel>();
			// Labels are cleared only when the icon has no Work; a blank HimeWork still shows its
			// own values.
			if( npc != null && npc.Work != null){
				statusStr.text = npc.Work.Str.ToString();
				statusHp.text = npc.Work.Hp.ToString();
				cost.text = npc.Work.Cost.ToString();
			}
			else{
				statusStr.text = "";
				statusHp.text = "";
				cost.text = "";
			}
		}
	}

	public override void OnEnableComplete()
	{
		// Intercepts every display switch while this screen is shown. Going to HIME_INFO or
		// PARTY_EDIT_SELECT passes straight through. Any other target is blocked if cost is over
		// the maximum, asks for confirmation if some deck is partly empty (switching without
		// saving on OK), and otherwise saves first.
		partyManager.GetHomeSceneManager().hookChangeAction = delegate(HomeSceneManager.DisplayState targetState, float delta) {
			if (targetState != HomeSceneManager.DisplayState.HIME_INFO
			    && targetState != HomeSceneManager.DisplayState.PARTY_EDIT_SELECT) {
				if (_cost > _maxCost) {
					CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_deck_cost_error"));
				} else if (CheckStillWorking()) {
					// デッキの空きがある
					CreateConfirmWindowWithCancelAndOpen(Localize.Get("party_window_deck_empty_error"),()=>{
						SetPagingIconOff(_activeId);
						partyManager.GetHomeSceneManager().hookChangeAction = null;
						partyManager.GetHomeSceneManager().SwitchDisplay(targetState, delta);
					});
				} else {
					// デッキが正常に作成できていたら、成功後に移動する
					StartCoroutine(ConfirmBack(targetState, delta));
				}
			} else {
				partyManager.GetHomeSceneManager().hookChangeAction = null;
				partyManager.GetHomeSceneManager().SwitchDisplay(targetState, delta);
			}
		};
	}

	public override void OnDisableComplete()
	{
		// Same early exit as OnEnableStart, so icons and working decks survive.
		if (CheckCurrentHimeInfo()) {
			return;
		}

		HomeSceneManager.DisplayState state = partyManager.GetHomeSceneManager().currentState;
		DebugManager.DrawDebugMessageBox("EndEdit : " + state, 5f);
		if( _costNumSequence != null ){
			_costNumSequence.Kill();
			_costNumSequence = null;
		}
		// Icons are destroyed and the list is emptied so the next UpdateIcon builds them anew.
		foreach( var npc in _deckIcon ){
			Destroy( npc.gameObject );
		}
		_deckIcon.Clear();
		// 表示をOFF
		SetActive(false);
	}

	private void UpdateStatus()
	{
		_cost = 0;
		int hp = 0;
		int str = 0;
		// Totals are summed over the active working deck, skipping null slots. Example: costs 10,
		// 12 and 0 give 22, which against a maximum of 20 starts the flash.
		foreach (HimeWork work in _toDecks[_activeId]) {
			if( work == null )
			{
			}
			else
			{
				_cost += work.Cost;
				hp += work.Hp;
				str += work.Str;
			}
		}
		// 最大Cost
		_maxCost = DataManager.GetUserStatus().baseStatus.maxPartyCost;
		// Cost
		_costNum.text = _cost.ToString();
		_costNum.color = Color.white;
		_costMax.text = _maxCost.ToString ();

		if (_cost > _maxCost) {
			// Cost Max の時は 赤く光る
			if( _costNumSequence == null ){
				// Loops(-1) repeats forever: 0.5 s to red, then 0.5 s back to white. The sequence
				// is built once and replayed on later over-cost updates.
				_costNumSequence = new Sequence(new SequenceParms().Loops(-1));
				_costNumSequence.Append( HOTween.To( _costNum, 0.5f, new TweenParms().Prop("color", Color.red).Ease(EaseType.EaseInOutCubic) ) );
				_costNumSequence.Append( HOTween.To( _costNum, 0.5f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseInOutCubic) ) );
			}
			_costNumSequence.Play();
		}
		else if( _costNumSequence != null ){
			_costNumSequence.Kill();
			_costNumSequence = null;
		}
		// STR 総合力
		_strNum.text = str.ToString();
		// HP 生命力
		_hpNum.text = hp.ToString();
		
		_totalStr = str;
		//リーダースキル
		if (_toDecks [_activeId] != null && _toDecks [_activeId] [0] != null && _toDecks [_activeId] [0].BaseInfo != null && _toDecks [_activeId] [0].BaseInfo.leaderSkill != null) {
				_leaderSkillName.text = "";
				_leaderSkillDetail.text = _toDecks [_activeId] [0].BaseInfo.leaderSkill.mesg;
		} else {
			//リーダースキルが存在しない場合の表示
				_leaderSkillName.text = HimeLeaderSkillInfo.LeaderSkillNoneName();
				_leaderSkillDetail.text = HimeLeaderSkillInfo.LeaderSkillNoneMesg();
		}
	}

	private IEnumerator ConfirmBack(HomeSceneManager.DisplayState state, float delta)
	{
		bool isChanged = false;
		// No save is attempted while the daily check runs; the switch still happens.
		if( !partyManager.GetHomeSceneManager()._dailyCheckRunning ){
			for (int i = 0; i < GameDefine.USER_DECK_LIST_MAX; i++) {
				// The first changed deck triggers one ChangeDeck, whose request is built from all
				// decks, so the loop stops there.
				if (CheckChangedDeck(i)) {
					isChanged = true;
					yield return StartCoroutine(ChangeDeck());
					break;
				}
			}
			// でも選択してるデッキが違うし、今選んだやつは空じゃなくて、デッキが変わっていたら送信
			if (!isChanged && DataManager.GetUserStatus().GetActiveDeckId() != _activeId && !IsDeckEmpty(_toDecks[_activeId])) {
				yield return StartCoroutine(ChangeDeck());
			}
		}
		// Waits one frame before resetting the paging icon and switching.
		yield return 0;

		SetPagingIconOff (_activeId);

		partyManager.GetHomeSceneManager().hookChangeAction = null;
		partyManager.GetHomeSceneManager().SwitchDisplay(state, delta);
	}

	private void OnBackButton()
	{
		// Goes through the hook above like any other switch.
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1);
	}

	private void OnSelectButton( HimeWork selectedWork )
	{
		SoundManager.PlaySE("Common", "tap");

		// Matching is by OriginalId, so tapping any blank slot selects the first blank slot, since
		// all blanks share 0.
		_selectIndex = _toDecks[_activeId].FindIndex( (obj) => { return obj.OriginalId == selectedWork.OriginalId; } );

		List<HimeWork> datum = new List<HimeWork>();
		foreach(IUserHimeStatus work in DataManager.GetUserStatus().himeList){
			var hime = new HimeWork( work );
			int deckIndex = -2;
			int deckId = -1;
			for( int i = 0; i < GameDefine.USER_DECK_LIST_MAX; i++ ){
				// After the loop, deckId is the first deck holding this member; a member in no
				// deck ends with deckIndex -1 and deckId -1.
				deckIndex = _toDecks[i].FindIndex( (obj) => { return obj.OriginalId == hime.OriginalId; } );
				if( deckIndex >= 0 )
				{
					deckId = i;
					break;
				}
			}
			// Marks whether the member is already in the deck being edited.
			bool currentSelect = ( _toDecks[_activeId].FindIndex( (obj) => { return obj.OriginalId == hime.OriginalId; } ) >= 0 );
			hime.UpdateActiveDeckId( currentSelect );
			hime.UpDatePartyDeckInfo( deckIndex, deckId );
			datum.Add( hime );
		}

		partyManager.GetEditSelectDisplay().SetHimeData( datum, _toDecks, _selectIndex, _activeId );
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_EDIT_SELECT, -1f);
	}

	// デッキ数を見て、それぞれの更新を行う
	// 1つ送信で制御
	private IEnumerator ChangeDeck()
	{
		//通信前に交換を行う
		UserDeckStatus deck = _decks [_activeId];
		// Only the active working deck is copied into the saved deck object before the request.
		for (int i = 0; i < GameDefine.USER_DECK_SIZE; i++) {
			deck.orgIds [i] = _toDecks [_activeId] [i].OriginalId;
		}
		
		_decks = DataManager.GetUserStatus ().decks;
		RpcClient rpc = new RpcClient ();

		Api.SaveDeck saveDecks = new Api.SaveDeck(rpc.convertAllDecksWithActiveCheck(_activeId));
		// Session errors are refused for the duration of the request and re-enabled after it,
		// whatever the outcome.
		SystemDataManager.Instance.RefuseSessionError = true;
		_isConnecting = true;
		yield return StartCoroutine (RpcClient.instance.connect(saveDecks,
			() => {
				DebugManager.DrawDebugMessageBox ("PartyReplace:success", 3f);
				// On success, an analytics event is sent carrying the strength total.
				SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly(SimbaConstants.DECK_UPDATED_ATTACK, _totalStr.ToString());
				_isConnecting = false;
			},
			(SgApiErrorInfo errorInfo) => {
				_isConnecting = false;
			}
		));
		SystemDataManager.Instance.RefuseSessionError = false;

		//ActiveIdを保存する（画面遷移には含まれていないので、ここで行わないとパーティ選択をした際に行われない）
		DataManager.GetUserStatus().SetDeck(_activeId, _decks);	
	}

	/// <summary>
	/// Compares saved ids with working ids slot by slot; a null saved deck counts as all zeros, and
	/// the first difference ends the scan.
	/// </summary>
	private bool CheckChangedDeck( int id )
	{
		bool isChanged = false;
		UserDeckStatus deck = _decks[id];
		List<HimeWork> tmp = _toDecks[id];
		for (int i = 0; i < GameDefine.USER_DECK_SIZE; i++) {
			int fromOrg = (deck != null ? deck.orgIds [i] : 0);
			int toOrg = tmp[i].OriginalId;
			Debug.LogWarning("from" + fromOrg + " to" + toOrg);
			// 配置が変わっていたら
			if( fromOrg != toOrg )
			{
				Debug.Log( "changed deck id : " + id );
				isChanged = true;
				break;
			}
		}
		return isChanged;
	}

	// 外し判定
	private bool CheckDeckHasEmpty( List<HimeWork> deck )
	{
		int emptyNum = 0;
		foreach (var work in deck) {
			if( work.OriginalId == 0 )
			{
				emptyNum++;
			}
		}

		// True only for a partly filled deck: with three slots, one blank gives true, while none
		// or all three blank give false.
		return (emptyNum == GameDefine.USER_DECK_SIZE || emptyNum == 0) ? false : true;
	}

	// デッキに一人もいなかったら送信せずダイアログ表示して戻す
	private bool IsDeckEmpty( List<HimeWork> deck )
	{
		int emptyNum = 0;
		foreach (var work in deck) {
			if( work.OriginalId == 0 )
			{
				emptyNum++;
			}
		}

		// True only when every slot is blank.
		return (emptyNum == GameDefine.USER_DECK_SIZE) ? true : false;
	}
	private bool CheckStillWorking()
	{
		// Any partly filled deck makes the leave hook ask for confirmation.
		for (int i = 0; i < GameDefine.USER_DECK_LIST_MAX; i++) {
			// 外し判定
			if (CheckDeckHasEmpty (_toDecks[i])) {
				return true;
			}
		}
		return false;
	}

	private void OnAutoButton()
	{
		SoundManager.PlaySE("Common", "tap");

		var window = CommonWindowBase.Create<ConfirmWindowAutoDeck>( gameObject );
		// The auto deck replaces only the active working deck and is saved only when leaving
		// through the hook.
		window.SetUp((List<HimeWork> newDeck) => { 
			_toDecks[_activeId] = newDeck;
			UpdateIcon();
			UpdateStatus();
		});
		window._window = window;
		window.Open();
	}

	public void OnNext()
	{
		SoundManager.PlaySE("Common", "tap");
		// Paging is blocked while the current deck is over cost.
		if (_cost > _maxCost) {
			CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_deck_cost_error"));
			return;
		}
		if (_slideEnable) {
			_prevPage = _activeId;
			_activeId++;
			// Wraps around: with three decks, next from 2 goes to 0, and back from 0 goes to 2.
			if (_activeId == GameDefine.USER_DECK_LIST_MAX)
				_activeId = 0;
		}
		PlayPartyScrollingAnimation (true);
	}
	public void OnBack()
	{
		SoundManager.PlaySE("Common", "tap");
		if (_cost > _maxCost) {
			CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_deck_cost_error"));
			return;
		}
		if (_slideEnable) {
			_prevPage = _activeId;
			_activeId--;
			if (_activeId < 0)
				_activeId = GameDefine.USER_DECK_LIST_MAX - 1;
		}
		PlayPartyScrollingAnimation (false);
	}

	// 出動編成のスライド
	private void PlayPartyScrollingAnimation( bool next )
	{
		if (_slideEnable == false) {
			return;
		}
		if (next) {
			// The incoming panel is placed beside the view on the side it enters from, at the same
			// y as the view.
			_nextParty.localPosition = new Vector3 (INTERVAL, -31f, 0f);
		} else {
			_nextParty.localPosition = new Vector3 (-1f * INTERVAL, -31f, 0f);
		}

		_nextParty.gameObject.SetActive (true);
		_prevDeckIcon = _deckIcon;
		_slideEnable = false;
		float endVal = next ? -1 * INTERVAL : INTERVAL;
		// The current panel slides out the opposite way. On completion, sliding is re-enabled, the
		// old icons are destroyed and the spare panel is hidden.
		HOTween.To (_currentParty, ANIMATION_TIME, new TweenParms ().Prop ("localPosition", new PlugVector3X(endVal, EaseType.EaseInOutCirc)).OnComplete(()=>{
			_slideEnable = true;
			foreach(var npc in _prevDeckIcon)
			{
				Destroy( npc.gameObject );
			}
			_nextParty.gameObject.SetActive(false);
		}));
		HOTween.To (_nextParty, ANIMATION_TIME, new TweenParms ().Prop ("localPosition", new PlugVector3X(0, EaseType.EaseInOutCirc)));

		// References are swapped before UpdateIcon, so new icons are built under the incoming
		// panel while the old icons stay on the outgoing one.
		Transform buff = _currentParty;
		_currentParty = _nextParty;
		_nextParty = buff;
		// アイコン入れ替え
		_deckIcon = null;
		UpdateIcon ();
		UpdateStatus ();
		SetPagingIcon();

	}

	private void SetPagingIcon()
	{
		// Highlights the dot of the new deck and clears the dot of the deck just left.
		UISprite nowIcon = _pagingIcon.transform.Find ("Icon" + _activeId).GetComponent<UISprite>();
		nowIcon.spriteName = "quest_startcheck_party_select";
		UISprite beforeIcon = _pagingIcon.transform.Find ("Icon" + _prevPage).GetComponent<UISprite>();
		beforeIcon.spriteName = "quest_startcheck_party_unselect";
	}

	private void SetPagingIconOff(int id)
	{
		// Used when leaving, so the dot of the edited deck is unhighlighted.
		UISprite nowIcon = _pagingIcon.transform.Find ("Icon" + id).GetComponent<UISprite>();
		nowIcon.spriteName = "quest_startcheck_party_unselect";
	}

	private void SetPagingIconOn(int id)
	{
		UISprite nowIcon = _pagingIcon.transform.Find ("Icon" + id).GetComponent<UISprite>();
		nowIcon.spriteName = "quest_startcheck_party_select";
	}
}
