/*
 * Runs the screen shown after a quest ends and decides where the player goes next. On enable it
 * hides the header and footer. ResultAnimation then builds and plays the crown score, tower and
 * ranking panels in that order, then fades in the reward and cost groups and steps through the
 * boss bonus, love, crystal and cleared-mission stages. Between stages it waits on the shared
 * _waitConfirm flag, which the confirm button or a window's endAction clears. Every guest-follow
 * and prompt path ends in CheckAppReview, then RankingUnlockChk, then SetResultEnd, which closes
 * the result data and picks the next display or scene.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ResultDisplay : DisplayBase
{
	/// <summary>
	/// Found in OnStart from the parent hierarchy; every other method assumes OnStart has already
	/// run.
	/// </summary>
	HomeSceneManager _manager = null;

	[SerializeField] private UILabel _titleLabel = null;
	[SerializeField] private GameObject _confirmButton = null;
	[SerializeField] private ShareButton _shareButton = null;
	[SerializeField] private GameObject _footerGroup_Common = null;
	[SerializeField] private GameObject _footerGroup_Tower = null;
	[SerializeField ] private UISprite _firstBossSprite = null;
	[SerializeField ] private ResultRankingGetPointGroup _getPointGroup = null;
	[SerializeField ] private ResultRankingTotalPointGroup _totalPointGroup = null;
	[SerializeField ] private ResultTowerGetMarbleGroup _towerGetMarbleGroup = null;
	[SerializeField ] private ResultTowerGetClimbHeightGroup _towerGetClimbHeightGroup = null;
	[SerializeField ] private ResultCrownScoreGroup _crownScoreGroup = null;
	/// <summary>
	/// Local position given to each instantiated panel group after it is reparented; the world
	/// position passed to Instantiate is overwritten by it.
	/// </summary>
	private Vector3 _groupPos = new Vector3(960.0f, 0.0f, -20.0f);
	[SerializeField ] private GameObject _commonBaseGroup = null;

	/// <summary>
	/// Set by InitRankingUI only when there is ranking data and no tower data, so it is never true
	/// at the same time as showTowerResult.
	/// </summary>
	bool showRankingResult = false;
	/// <summary>
	/// Also chooses which footer SetOkButtonActive shows, so it must be set (InitTowerUI) before
	/// the first confirm step.
	/// </summary>
	bool showTowerResult = false;
	/// <summary>
	/// Each instance is polled with != null after its ShowAnimation; Unity's == treats a destroyed
	/// object as null, so those waits end only once the group's object is destroyed.
	/// </summary>
	private ResultRankingGetPointGroup _getPointGroupInstance;
	private ResultRankingTotalPointGroup _totalPointGroupInstance;
	private ResultTowerGetMarbleGroup _towerGetMarbleGroupInstance;
	private ResultTowerGetClimbHeightGroup _towerGetClimbHeightGroupInstance;
	private ResultCrownScoreGroup _crownScoreGroupInstance;

	/// <summary>
	/// Handshake flag: a coroutine sets it true and yields each frame until OnConfirmButton or a
	/// window endAction clears it; FirstBossCoroutine, ShowClearedMissions and ResultAnimation all
	/// share it, one at a time.
	/// </summary>
	bool _waitConfirm = false;
	/// <summary>
	/// Taken from quest status in InitNoRankingUI; null means the guest and follow prompts are
	/// skipped.
	/// </summary>
	IGuestHimeStatus _guestHime = null;
	/// <summary>
	/// Blocks a second follow request in FollowCoroutine; it is cleared only on the error path.
	/// </summary>
	bool _followExec = false;

	ResultGetGroup _getGroup = null;
	ResultPayGroup _payGroup = null;

	/// <summary>
	/// OnDisableComplete destroys this object only while true; OnGotoExchange clears it so the
	/// screen survives a trip to the exchange display, and ResultAnimation sets it back before the
	/// end chain.
	/// </summary>
	bool enableDestroy = true;

	/// <summary>
	/// True when this quest's points carried the total across the unlock threshold; computed in
	/// InitRankingUI and read by RankingUnlockChk and SetResultEnd.
	/// </summary>
	bool rankingUnlock = false;

	// 結果画面からの遷移はこっちで保持する
	HomeSceneManager.DisplayState _fromDisplay;

	/// <summary>
	/// Counts crystal animations on this instance so the animation plays at most once, even when
	/// the object is kept alive across an exchange trip.
	/// </summary>
	int crystalAnimationCount = 0;

	public override void OnAwake()
	{

	}

	/// <summary>
	/// Registers with the manager as the RESULT display, saves continue data, and starts hidden
	/// until the manager switches to it.
	/// </summary>
	public override void OnStart()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
		_manager.RegistDisplay(HomeSceneManager.DisplayState.RESULT, this);

		DataManager.Instance.SaveContinueData ();
		SetActive(false);
	}


	/// <summary>
	/// Hides the header, title bar and footer while results show; the share button is set up only
	/// after the tutorial and is hidden otherwise.
	/// </summary>
	public override void OnEnableStart()
	{
		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.HIDE);
		_manager.GetHeaderComponent().SetTitleBar(string.Empty , HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.NONE, null );
		_manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.HIDE);

		if( TutorialManager.IsTutorialEnd )
		{
			string messageWithTwitterURL = TwitterUtils.BuildMessageWithTwitterURL( "share_tweet_invite" );
			_shareButton.Setup(this.gameObject , GameDefine.ShareDisplay.RESULT_DISPLAY, messageWithTwitterURL );
		}
		else
		{
			_shareButton.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Worked example: unlockPoint 100, totalPoint 130, point 40 gives prevPoint 90, and 90 &lt;
	/// 100 &lt;= 130 makes rankingUnlock true; with totalPoint 90 and point 20, prevPoint is 70 but
	/// 100 &lt;= 90 fails, so it stays false.
	/// </summary>
	public void InitRankingUI()
	{
		IQuestResultStatus resultStatus = DataManager.GetQuestResultStatus();
		showRankingResult = ( resultStatus.ranking != null ) && ( resultStatus.tower == null );
		if ( showRankingResult )
		{
			int unlockPoint = DataManager.GetRankingUnlockPoint();
			int prevPoint = resultStatus.ranking.totalPoint - resultStatus.ranking.point;
			rankingUnlock = (( prevPoint < unlockPoint ) && ( unlockPoint <= resultStatus.ranking.totalPoint));

			_getPointGroupInstance = Instantiate( _getPointGroup, new Vector3(960.0f, 0.0f, 0.0f), Quaternion.identity) as ResultRankingGetPointGroup;
			// Assigning transform.parent keeps world transform values, so local position and scale
			// are reset right after to fit this panel's space.
			_getPointGroupInstance.transform.parent = transform;
			_getPointGroupInstance.transform.localPosition = _groupPos;
			_getPointGroupInstance.transform.localScale = Vector3.one;
			_getPointGroupInstance.SetRankingData( resultStatus.ranking , DataManager.GetUserBaseStatus() );
			_getPointGroupInstance.rankingUnlock = rankingUnlock;

			_totalPointGroupInstance = Instantiate( _totalPointGroup, new Vector3(960.0f, 0.0f, 0.0f), Quaternion.identity) as ResultRankingTotalPointGroup;
			_totalPointGroupInstance.transform.parent = transform;
			_totalPointGroupInstance.transform.localPosition = _groupPos;
			_totalPointGroupInstance.transform.localScale = Vector3.one;
			_totalPointGroupInstance.SetRankingData( resultStatus.ranking , DataManager.GetUserBaseStatus() );
			_totalPointGroupInstance.rankingUnlockNow = rankingUnlock;
		}
	}

	/// <summary>
	/// Creates the marble and climb-height panels only when the result carries tower data; both
	/// receive the same tower and user status.
	/// </summary>
	public void InitTowerUI()
	{
		IQuestResultStatus resultStatus = DataManager.GetQuestResultStatus();
		showTowerResult = ( resultStatus.tower != null );
		if ( showTowerResult )
		{
			_towerGetMarbleGroupInstance = Instantiate( _towerGetMarbleGroup, new Vector3(960.0f, 0.0f, 0.0f), Quaternion.identity) as ResultTowerGetMarbleGroup;
			_towerGetMarbleGroupInstance.transform.parent = transform;
			_towerGetMarbleGroupInstance.transform.localPosition = _groupPos;
			_towerGetMarbleGroupInstance.transform.localScale = Vector3.one;
			_towerGetMarbleGroupInstance.SetTowerData( resultStatus.tower , DataManager.GetUserBaseStatus() );

			_towerGetClimbHeightGroupInstance = Instantiate( _towerGetClimbHeightGroup, new Vector3(960.0f, 0.0f, 0.0f), Quaternion.identity) as ResultTowerGetClimbHeightGroup;
			_towerGetClimbHeightGroupInstance.transform.parent = transform;
			_towerGetClimbHeightGroupInstance.transform.localPosition = _groupPos;
			_towerGetClimbHeightGroupInstance.transform.localScale = Vector3.one;
			_towerGetClimbHeightGroupInstance.SetTowerData( resultStatus.tower , DataManager.GetUserBaseStatus() );
		}
	}

	/// <summary>
	/// Skipped during the tutorial and for league areas; if the area info is missing it only logs
	/// and still builds the panel.
	/// </summary>
	public void InitCrownScoreUI()
	{
		if( TutorialManager.IsTutorialEnd == false )
		{
			return ;
		}
			
		QuestAreaInfo areaInfo = DataManager.GetQuestInformation(DataManager.GetQuestBaseAreaStageInfo().areaId);
		if (areaInfo == null) {
			Debug.LogError ("QuestAreaInfo is null");
		}else {
			if (areaInfo.IsLeague) {
				Debug.Log ("Not Score by IsLeague == true ");
				return;
			}
		}

		IQuestResultStatus resultStatus = DataManager.GetQuestResultStatus();
		_crownScoreGroupInstance = Instantiate( _crownScoreGroup, new Vector3(960.0f, 0.0f, 0.0f), Quaternion.identity) as ResultCrownScoreGroup;
		_crownScoreGroupInstance.transform.parent = transform;
		_crownScoreGroupInstance.transform.localPosition = _groupPos;
		_crownScoreGroupInstance.transform.localScale = Vector3.one;
		CrownScoreData scoreData =new CrownScoreData(); 
		// Counts come from NomalStageCount and scores from the quest status; the quest status
		// object itself is also passed so the group can read more from it.
		scoreData.nomalStageCount = NomalStageCount ();
		scoreData.nomalstageScore =  DataManager.GetQuestStatus ().GetNormalBattleScore();
		scoreData.bossStageScore = DataManager.GetQuestStatus ().GetBossBattleScore();
		scoreData.rareBossStageScore = DataManager.GetQuestStatus ().GetRareBossBattleScore();
		ITempQuestStatus tmpStatus = DataManager.GetQuestStatus ();
		_crownScoreGroupInstance.SetScoreData( scoreData, resultStatus,tmpStatus );
	}

	/// <summary>
	/// Activates the screen and fills the get and pay groups; it returns early while the manager is
	/// on HIME_INFO, leaving the existing state as is.
	/// </summary>
	public void InitNoRankingUI()
	{

		SetActive(true);

		if( _manager.currentState == HomeSceneManager.DisplayState.HIME_INFO ) { return; }

		_getGroup = GetComponentInChildren<ResultGetGroup>();
		_payGroup = GetComponentInChildren<ResultPayGroup>();

		IQuestResultStatus resultStatus = DataManager.GetQuestResultStatus();

		_guestHime = DataManager.GetQuestStatus().guestHime;

        List<IUserHimeStatus> partyHime = null;
        // When the quest status has its own hime list, each entry with orgId > 0 is matched to the
        // user's party hime with the same orgId, and entries with no match are dropped; otherwise
        // the whole current party is used.
        if (DataManager.GetQuestStatus().hime != null)
        {
            partyHime = new List<IUserHimeStatus>();
            foreach (var hime in DataManager.GetQuestStatus().hime)
            {
                if (hime.orgId > 0)
                {
                    var userHime = DataManager.GetUserStatus().GetPartyHime().Find(obj => obj.orgId == hime.orgId);
                    if (userHime != null)
                    {
                        partyHime.Add(userHime);
                    }
                }
            }
        }
        else
        {
            partyHime = DataManager.GetUserStatus().GetPartyHime();
        }

        _getGroup.SetHimeStatus(partyHime, resultStatus.GetPreLoveUpHime());
		_payGroup.SetStatus( resultStatus, DataManager.GetUserBaseStatus() );
		// Both groups start fully transparent so ResultAnimation can fade them in after the panel
		// animations.
		CommonNGUIFadeInOut.SetAplha(_getGroup.gameObject, 0.0f);
		CommonNGUIFadeInOut.SetAplha(_payGroup.gameObject, 0.0f);
		_titleLabel.text = DataManager.GetQuestStageName();

		SetOkButtonActive(false);
	}

	/// <summary>
	/// ResultAnimation skips its whole sequence when this holds SHOP_EXCHANGE_BIDAMA.
	/// </summary>
	public void SetFromDisplay( HomeSceneManager.DisplayState pFromDisplay )
	{
		_fromDisplay = pFromDisplay;
	}

	public override void OnEnableComplete()
	{
		// Coming back from HIME_INFO must not restart the result sequence.
		if( _manager.prevState == HomeSceneManager.DisplayState.HIME_INFO ) { return; }

		StartCoroutine(ResultAnimation());
	}

	/// <summary>
	/// Plays get-point first and then total-point, waiting for each group's object to be destroyed
	/// before moving on.
	/// </summary>
	private IEnumerator RankingResultAnimation()
	{
		if ( showRankingResult )
		{
			yield return StartCoroutine(_getPointGroupInstance.ShowAnimation());
			while( _getPointGroupInstance != null ) { yield return null; }
			yield return StartCoroutine(_totalPointGroupInstance.ShowAnimation());
			while( _totalPointGroupInstance != null ) { yield return null; }
			yield return null;
		}
	}

	/// <summary>
	/// Climb height plays before marbles, the reverse of their creation order in InitTowerUI.
	/// </summary>
	private IEnumerator TowerResultAnimation()
	{
		if ( showTowerResult )
		{
			yield return StartCoroutine(_towerGetClimbHeightGroupInstance.ShowAnimation());
			while( _towerGetClimbHeightGroupInstance != null ) { yield return null; }
			yield return StartCoroutine(_towerGetMarbleGroupInstance.ShowAnimation());
			while( _towerGetMarbleGroupInstance != null ) { yield return null; }
			yield return null;
		}
	}
	/// <summary>
	/// Repeats the tutorial and league checks from InitCrownScoreUI so the panel is played only in
	/// the cases where it was created.
	/// </summary>
	private IEnumerator CrownScoreResultAnimation()
	{
		if (TutorialManager.IsTutorialEnd == false) {
			yield break;
		}

		IQuestBaseAreaStageInfo baseAreaStageInfo = DataManager.GetQuestBaseAreaStageInfo ();
		if (baseAreaStageInfo != null) {
			QuestAreaInfo areaInfo = DataManager.GetQuestInformation (baseAreaStageInfo.areaId);
			if (areaInfo != null) {
				if (areaInfo.IsLeague) {
					yield break;
				}
			}
		}
		yield return StartCoroutine(_crownScoreGroupInstance.ShowAnimation());
		while( _crownScoreGroupInstance != null ) { yield return null; }
		yield return null;
	}
	/// <summary>
	/// Example: normal max 5 with boss max 1 returns 4; with boss max 0 it returns 5.
	/// </summary>
	private int NomalStageCount()
	{
		int nomalStageCount = DataManager.GetQuestStatus ().GetNormalBattleMax ();
		if (DataManager.GetQuestStatus ().GetBossBattleMax () != 0) {
			nomalStageCount --;
		}
		return nomalStageCount;
	}
	/// <summary>
	/// Sum of the rare and boss battle maximums, e.g. 1 + 1 = 2.
	/// </summary>
	private int BossStageCount()
	{
		return DataManager.GetQuestStatus ().GetRareBattleMax() + DataManager.GetQuestStatus().GetBossBattleMax();
	}
	private IEnumerator ResultAnimation()
	{
		// resultStatusの移動系はこっち
		if (_fromDisplay != HomeSceneManager.DisplayState.SHOP_EXCHANGE_BIDAMA)
		{
			_commonBaseGroup.SetActive( true );
			_titleLabel.text = DataManager.GetQuestStageName();
			GetComponent<UIPanel>().enabled = true;
			// All panels are created before the one-frame yield, then animated in the same crown,
			// tower, ranking order.
			InitCrownScoreUI();
			InitTowerUI();
			InitRankingUI();
			yield return null;

            yield return StartCoroutine(CrownScoreResultAnimation());
            yield return StartCoroutine(TowerResultAnimation());
            yield return StartCoroutine(RankingResultAnimation());

			// Runs after the panel animations, so the get and pay groups are looked up and filled
			// only at this point.
			InitNoRankingUI();


			var newHimes = new List<string> ();
			// Queues downloads of full images only for reward hime whose file is not yet
			// downloaded.
			foreach (var hime in DataManager.GetQuestResultStatus().rewardHime) {
				var fileName = ResourceManager.FILE_PRINCESS_FULL + hime.hime.status.id;
				if (MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsDownloaded (fileName) == true) {
					continue;
				}
				newHimes.Add (fileName);
			}
			AssetDownloadManager.Instance.RequestDownloadList (newHimes);

			// The pay group's starting values are set before it fades in; StartPayAnimation runs
			// after the fade and any boss bonus.
			_payGroup.SetPrevParameter();
			
			_firstBossSprite.enabled = false;

            float fadeTime = 0.5f;

			CommonNGUIFadeInOut.AddFadeAnimation(_getGroup.gameObject, true, fadeTime);
			CommonNGUIFadeInOut.AddFadeAnimation(_payGroup.gameObject, true, fadeTime);
			
			yield return new WaitForSeconds(fadeTime);

			if(DataManager.GetQuestResultStatus().bossClearBonus != null)
			{
				// Waits for the bonus window to close, because FirstBossCoroutine holds
				// _waitConfirm until the window's endAction clears it.
				yield return StartCoroutine(FirstBossCoroutine(DataManager.GetQuestResultStatus().bossClearBonus));
			}
			
			yield return StartCoroutine(_payGroup.StartPayAnimation());
			// The dummy hit area is switched on only for the duration of the love animation.
			ScreenManager.SetUIDammyHitArea(true);
			yield return StartCoroutine(_getGroup.StartLoveAnimation());
			ScreenManager.SetUIDammyHitArea(false);
			
			// tutoriral check
			if (TutorialManager.IsTutorialEnd == false)
			{
				yield return StartCoroutine(ExecuteTutorial());
			}
			
			SetOkButtonActive(true);
			
			// First confirm: the footer button stays up until OnConfirmButton clears the flag.
			_waitConfirm = true;
			while(_waitConfirm){ yield return 0; }
			SetOkButtonActive(false);
			
			ScreenManager.SetUIDammyHitArea(true);

			// 仕様は「結晶！」アニメーション一回のみ
			if (crystalAnimationCount == 0)
			{
				++crystalAnimationCount;

				yield return StartCoroutine(_getGroup.StartCrystalAnimation());
			}
			ScreenManager.SetUIDammyHitArea(false);
			
			SetOkButtonActive(true);
			
			_waitConfirm = true;
			while(_waitConfirm){ yield return 0; }

			// Cleared missions are shown only when there is at least one, which keeps the first
			// Dequeue in ShowClearedMissions from running on an empty queue.
			if (DataManager.GetQuestResultStatus().clearedMissionIds.Count > 0)
			{
				SetOkButtonActive(false);
				yield return StartCoroutine(ShowClearedMissions());
				SetOkButtonActive(true);
			}

			// Restores destruction on disable in case an exchange trip earlier cleared it.
			enableDestroy = true; 
			// Without a guest the sequence goes straight to the end chain.
			if( _guestHime == null ) {
				CheckAppReview();
			} else {
				bool pointInfo = true;

				// A guest with points who can be followed gets one combined window: OK starts
				// FollowCoroutine, which continues the chain, and Cancel closes the window with
				// CheckAppReview as its endAction. Either button releases pointInfo.
				if( _guestHime.point > 0 && IsFollowingRequest() ) {

					ConfirmWindowResultGuest2 guestWindow2 = null;
					guestWindow2 = CommonWindowBase.Create<ConfirmWindowResultGuest2>(this.gameObject);
					guestWindow2.SetUp(
						_guestHime,
						_guestHime.point,
						(ok) => {
							pointInfo = false;
							ok.SetButtonColliderEnable( false );
							StartCoroutine(FollowCoroutine(ok));
						},
						(cancel) => {
							pointInfo = false;
							cancel.Close();
							cancel.endAction = ()=>{
								CheckAppReview();
							};
						}
					);
					guestWindow2.Open();
					while( pointInfo ) { yield return 0; }

				} else {
					ConfirmWindowResultGuest guestWindow = null;

					// With no points, pointInfo is released at once and no window is created, so
					// guestWindow stays null for the checks below.
					if( _guestHime.point > 0 ) {
						guestWindow = CommonWindowBase.Create<ConfirmWindowResultGuest>(this.gameObject);
						guestWindow.SetUp(
							_guestHime,
							_guestHime.point,
							(obj)=>{
								pointInfo = false;
								guestWindow.Close();
							}
						);
						guestWindow.Open();
					} else {
						pointInfo = false;
					}

					while( pointInfo ) { yield return 0; }

					// The follow offer comes only after the points window has been dismissed; NO
					// runs CheckAppReview after closing and YES hands over to FollowCoroutine.
					if( IsFollowingRequest() ) {
						// フォロー可能
						ConfirmWindow registWindow = CommonWindowBase.Create<ConfirmWindow>(this.gameObject);
						registWindow.MainText = GameDefine.GetLocalString("result_guest_window_regist");
						registWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
						(cancel)=>{
							cancel.Close();
							cancel.endAction = ()=>{
								CheckAppReview();
							};
						},0.0f);

						registWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
						(ok)=>{
							ok.SetButtonColliderEnable( false );
							StartCoroutine(FollowCoroutine(ok));
						},0.0f);
						registWindow.Open();
					} else if( guestWindow != null ) {
						// As in the cancel callbacks, endAction is assigned after Close() was
						// called, here once the coroutine resumes, and it holds the CheckAppReview
						// step.
						guestWindow.endAction = ()=>{
							CheckAppReview();
						};
					} else {
						CheckAppReview();
					}
				}
			}
		}
	}

	/// <summary>
	/// True shows exactly one footer (tower or common, by showTowerResult); false hides both.
	/// </summary>
	private void SetOkButtonActive( bool active )
	{
		if( active )
		{
			_footerGroup_Common.SetActive( showTowerResult == false );
			_footerGroup_Tower.SetActive( showTowerResult );
		}
		else
		{
			_footerGroup_Common.SetActive( false );
			_footerGroup_Tower.SetActive( false );
		}
	}

	// ストア審査時の判定用
	private void CheckAppReview()
	{
		 _CheckAppReview();
	}

	private void ReviewPushExec()
	{
		StartCoroutine(_ReviewPushExec());
	}

	/// <summary>
	/// Opens the store URL, waits 0.3 s, then reports completion to the game service; both
	/// callbacks clear the dummy hit area, but the error path continues to RankingUnlockChk only
	/// when no scene change is in progress.
	/// </summary>
	private IEnumerator _ReviewPushExec()
	{
		Application.OpenURL( GameDefine.GOOGLE_PLAY_URL );
		yield return new WaitForSeconds(0.3f);

		UchihimeGameService.Instance.AppReviewComp(
			(List<PostItemInfo> postItemInfos) => {
				ScreenManager.SetUIDammyHitArea(false);
				RankingUnlockChk();
			},
			(SgApiErrorInfo errorInfo) => {
				ScreenManager.SetUIDammyHitArea(false);
				if( GameManager.IsChangeScene() == false ) {
					RankingUnlockChk();
				}
		    }
		);
		yield break;
	}

	private void _CheckAppReview()
	{
		RankingUnlockChk();
	}

	/// <summary>
	/// With an unlock it plays a sound and shows a title window on the top UI root at layer 15; its
	/// NEXT button calls SetResultEnd before closing. Without an unlock it ends the result at once.
	/// </summary>
	private void RankingUnlockChk()
	{
		Debug.Log ("RankingUnlockChk  : " + (rankingUnlock));
		if ( rankingUnlock )
		{
			SoundManager.PlaySE ("Home", "levelup_hime", false);
			ConfirmWindowTitle confirmWindow = CommonWindowBase.Create<ConfirmWindowTitle>(GameUtility.GetTopUIRootObject());
			confirmWindow.SetLayer(15);
			confirmWindow.Title = GameDefine.GetLocalString("quest_ranking_unlock_title");
			confirmWindow.MainText = GameDefine.GetLocalString("quest_ranking_unlock" , DataManager.GetRankingUnlockPoint());
			confirmWindow.AddButtonData( ConfirmWindow.ButtonData.ButtonType.NEXT, ( cw ) =>
			{
				this.SetResultEnd();
				cw.Close();
			} , 0.0f);

			confirmWindow.Open();
		}
		else
		{
			SetResultEnd();
		}
	}

	/// <summary>
	/// Area and stage ids are read before DataManager.EndResult() and are used afterwards to route
	/// to the next display.
	/// </summary>
	private void SetResultEnd()
	{
		int currentArea = DataManager.GetQuestAreaId();
		int currentStage = DataManager.GetQuestStageId();
		DataManager.EndResult();

		// ここからは通常のクエストに遷移
		if (DataManager.IsVersionCheckWhetherDiff())
		{
			ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(this.gameObject);
			confirmWindow.gameObject.Get ().z = -350.0f;
			confirmWindow.MainText = GameDefine.GetLocalString("update_go_title");
			confirmWindow.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ( ok ) =>
			{
				ok.endAction = () => {
					GameManager.ChangeScene(GameManager.Scenes.Title);
				};
				ok.Close();
			} , 0.0f);
			confirmWindow.Open();
		}
		else
		{
			// ランキング解放のタイミングでデイリーチェックを見ると見落としてしまうので
			if( rankingUnlock == false && _manager.CheckCost() == false )
			{
				return;
			}

			// チュートリアルか通常のクエストか遷移分け
			if( TutorialManager.IsTutorialEnd == false )
			{
				// HIME_GET_2 moves on to the gacha tutorial via the quest area; HIME_GET_3 sets
				// the ending state and loads the Tutorial scene; any other state falls back to
				// Title. The scene changes fade BGM over 0.2 s and unload BGM files in the
				// callback.
				switch (TutorialManager.GetTutorialState())
				{
				case GameDefine.TutorialState.TUTORIAL_HIME_GET_2:
				{
					// ガチャチュートリアル表示
					TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_GACHA);
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_AREA,0.4f);
				}
					break;
				case GameDefine.TutorialState.TUTORIAL_HIME_GET_3:
				{
					TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_ED);
					SoundManager.StopBGMFadeOut(0.2f);
					GameManager.ChangeScene(GameManager.Scenes.Tutorial,
					                        () => {
						SoundManager.UnLoadAllBGMFile();
					});
				}
					break;
				default:
					Debug.LogWarning("Unknown tutorial" + TutorialManager.GetTutorialState());
					SoundManager.StopBGMFadeOut(0.2f);
					GameManager.ChangeScene(GameManager.Scenes.Title,
					                        () => {
						SoundManager.UnLoadAllBGMFile();
					});
					break;
				}
			}
			else
			{
				// When DailyCheck returns true it takes over the flow and no display is chosen
				// here.
				if (_manager.DailyCheck(false))
				{
					return;
				} 
				
				if( rankingUnlock )
				{
					Debug.Log ("Ranking Unlock!!");
					// questState is set before the switch, and MYPAGE_TOP is passed along with it.
					_manager.questState = HomeSceneManager.DisplayState.QUEST_RANKING_TOP;
					_manager.SwitchRankingTop ( -1.0f ,HomeSceneManager.DisplayState.MYPAGE_TOP,false);
				}
				else
				{
					var currentAreaData = _manager.GetQuestManager().GetQuestAreaByAreaId(currentArea);
					// 連戦時はエリア情報がNULLになることがある
					if( currentAreaData == null )
					{
						_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MYPAGE_TOP, 0.4f);
						return;
					}

						
					// League areas go to the league event top if an active league event is open,
					// else to the league top, and skip all routing below.
					var info =DataManager.GetQuestInformation( currentArea );
						if ( info !=null){
					if (info.IsLeague) {
						QuestAreaInfo activeLeagueEventQuest = null;
						activeLeagueEventQuest = DataManager.Instance.GetActiveLeagueEventQuest ();

						if ((activeLeagueEventQuest != null) && (activeLeagueEventQuest.IsOpenLeagueEvent ())) {
							_manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_TOP, 0.4f);
						} else {
							_manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP, 0.4f);
						}
						return;
					}
					var list = DataManager.GetQuestAreaExtraConditionList();
					if (list != null)
					{
						var data = list.Find(obj => obj.areaId == currentArea);
						// The condition type is compared as the string name of ONCE_DAY; such
						// areas return to the area list (normal or event) instead of the stage
						// list.
						if (data != null && data.type.Equals(GameDefine.QuestAreaExtraConditionType.ONCE_DAY.ToString()))
						{
							if (info.questType == GameDefine.QuestType.NORMAL || !_manager.GetQuestManager().IsEventAreaOpen())
							{
								_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_AREA, 0.4f);
							}
							else
							{
								_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_AREA_EVENT, 0.4f);
							}
							return;
						}
					}
					}
					// When the area has a stage with a higher id than the one just played and its
					// quest is open, the stage list of the same area opens, and questState is set
					// to ranking top, tower top, area or event area.
					if (currentAreaData.GetStageList().Exists(obj => obj.StageId > currentStage) && currentAreaData.Quest.IsOpen())
					{
						_manager.GetQuestManager().SetAreaData(currentAreaData);

						
						_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_STAGE, 0.4f);
						
						QuestAreaInfo rankingQuest = DataManager.GetActiveRankingQuest();
						QuestAreaInfo towerQuest = DataManager.GetActiveTowerQuest();
						if ((rankingQuest != null) && (currentAreaData.AreaId == rankingQuest.id) && (_manager.GetQuestManager().IsRankingAreaOpen()))
						{
							_manager.questState = HomeSceneManager.DisplayState.QUEST_RANKING_TOP;
						}
						else if ((towerQuest != null) && (currentAreaData.AreaId == towerQuest.id) && (_manager.GetQuestManager().IsTowerAreaView()))
						{
							_manager.questState = HomeSceneManager.DisplayState.QUEST_TOWER_TOP;
						}
						else
						{
                            _manager.questState = (currentAreaData.Quest.questType == GameDefine.QuestType.NORMAL) ? HomeSceneManager.DisplayState.QUEST_AREA : HomeSceneManager.DisplayState.QUEST_AREA_EVENT;
						}
					}
					else
					{
						// With no later stage, ranking and tower areas still open their stage
						// list; other areas return to the normal or event area list, and the event
						// list is used only while event areas are open.
						QuestAreaInfo rankingQuest = DataManager.GetActiveRankingQuest();
						QuestAreaInfo towerQuest = DataManager.GetActiveTowerQuest();
						if ((rankingQuest != null) && (currentAreaData.AreaId == rankingQuest.id) && (_manager.GetQuestManager().IsRankingAreaOpen()))
						{
							_manager.GetQuestManager().SetAreaData(currentAreaData);
							_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_STAGE, 0.4f);
							_manager.questState = HomeSceneManager.DisplayState.QUEST_RANKING_TOP;
						}
						else if ((towerQuest != null) && (currentAreaData.AreaId == towerQuest.id) && (_manager.GetQuestManager().IsTowerAreaView()))
						{
							_manager.GetQuestManager().SetAreaData(currentAreaData);
							_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_STAGE, 0.4f);
							_manager.questState = HomeSceneManager.DisplayState.QUEST_TOWER_TOP;
						}
						else if (currentAreaData.Quest.questType == GameDefine.QuestType.NORMAL || !_manager.GetQuestManager().IsEventAreaOpen())
						{
							_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_AREA, 0.4f);
						}
						else
						{
							_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_AREA_EVENT, 0.4f);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Skips cleanup when moving to HIME_INFO so the screen can be resumed. Otherwise it restores
	/// the header and footer, checks the power info stamp after the tutorial, and destroys the
	/// object unless an exchange trip cleared enableDestroy.
	/// </summary>
	public override void OnDisableComplete()
	{
		if( _manager.currentState == HomeSceneManager.DisplayState.HIME_INFO ) { return; }

		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
		_manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.TAB);

		if( TutorialManager.IsTutorialEnd )
		{
			_manager.GetPowerInfoGroup().CheckPowerInfoStamp( PowerInfoGroup.PowerInfoPlace.QUEST );
		}

		if( enableDestroy ) { Destroy(this.gameObject); }
	}

	/// <summary>
	/// Passes the hime id only when the bonus carries a hime, else 0, to build the item name.
	/// </summary>
	private string GetMainText(BossClearBonusDto bonus)
	{
		int id = bonus.hime != null ? bonus.hime.GetId() : 0;
		return GameDefine.GetItemName(bonus.itemType, bonus.number, id, false);
	}

	/// <summary>
	/// Shows the sprite 0.2 s in with an impact effect, then opens the bonus window 1.2 s later.
	/// Its close button fades the sprite colour to clear over 0.2 s with HOTween and disables it at
	/// the end, and the window's endAction releases the wait at the bottom.
	/// </summary>
	private IEnumerator FirstBossCoroutine(BossClearBonusDto bonus)
	{
		_firstBossSprite.enabled = false;
		yield return new WaitForSeconds(0.2f);
		_firstBossSprite.enabled = true;
		_firstBossSprite.gameObject.AddComponent<EffectScaleImpact>();

		yield return new WaitForSeconds(1.2f);

		var realMoneyWindow = CommonWindowBase.Create<ConfirmWindowIconTop>(this.gameObject);
		if (bonus.itemType == GameDefine.ItemType.HIME)
		{
			realMoneyWindow.SetHimeIcon(bonus.hime.GetId());
		}
		else
		{
			realMoneyWindow.SetItemIcon(bonus.itemType);
		}
		realMoneyWindow.MainText = string.Format(Localize.Get("result_window_get_realmoney"), GetMainText(bonus));
		realMoneyWindow.MainTextAlign = ConfirmWindow.Align.CENTER;

		realMoneyWindow.AddButtonData(
			ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
			obj => {
				obj.Close();
				HOTween.To (_firstBossSprite, 0.2f, new
				                           TweenParms ().Prop ("color", Color.clear).OnComplete (() => _firstBossSprite.enabled = false));
			}, 0.0f);
		realMoneyWindow.endAction = () => _waitConfirm = false;
		realMoneyWindow.Open();

		_waitConfirm = true;
		while (_waitConfirm){ yield return 0; }
	}
	
	private IEnumerator ShowClearedMissions ()
	{
		// Copies the ids into a queue; each window's endAction opens the next one, and the last
		// one clears _waitConfirm. Dequeue throws on an empty queue, so the caller must ensure at
		// least one id.
		var clearedMissionIdsQueue = new Queue<int> (DataManager.GetQuestResultStatus().clearedMissionIds);
		// Declared as null first so the lambda can refer to itself when chaining the next window.
		Action<int> showMissionDetailWindow = null;

		showMissionDetailWindow = (missionId) => {
			var missionInfo = DataManager.GetMissionInfo (missionId);
			var confirmWindow = CommonWindowBase.Create<ConfirmWindowMissionDetail>(this.gameObject);
			confirmWindow.SetUpForOnlyLook (missionInfo, DataManager.GetMissionType (missionId), true, false);
			confirmWindow.IsOutAreaClosable = true;
			confirmWindow.endAction = () => {
				if (clearedMissionIdsQueue.Count > 0){
					showMissionDetailWindow (clearedMissionIdsQueue.Dequeue ());
				}
				else{
					_waitConfirm = false;
				}

			};
			confirmWindow.Open();
		};

		showMissionDetailWindow (clearedMissionIdsQueue.Dequeue ());

		_waitConfirm = true;
		while (_waitConfirm){ yield return 0; }
	}

	/// <summary>
	/// If a follow is already running or there is no guest, it logs, closes the window and goes on
	/// to CheckAppReview.
	/// </summary>
	private IEnumerator FollowCoroutine( ConfirmWindow window ) {
		if( _followExec || _guestHime == null ) {
			Debug.LogError("Friend error");
			window.Close();
			window.endAction = ()=>{
				CheckAppReview();
			};
			yield break;
		}

		_followExec = true;
		UchihimeGameService.Instance.Following( _guestHime,
			() => {

				// On success the window closes and a completion dialog follows; that guest is then
				// removed from the cached GUEST list by openId. _followExec stays true, so later
				// requests hit the guard.
				window.Close();
				window.endAction = ()=>{

					ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(this.gameObject);
					confirmWindow.MainText = GameDefine.GetLocalString("result_guest_window_regist_comp");
					
					confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
					                            (ok)=>{
						ok.endAction = ()=>{
							CheckAppReview();
						};
						ok.Close();
					},0.0f);
					
					confirmWindow.Open();
					
					GuestHimeListDto guestDto = (GuestHimeListDto)CacheManager.Instance.Get(CacheManager.CacheKey.GUEST);
					if (guestDto != null) {
						int find = guestDto.guests.FindIndex(obj => obj.openId == _guestHime.openId);
						if (find >= 0) {
							guestDto.guests.RemoveAt(find);
						}
					}
				};
			},
			(SgApiErrorInfo errorInfo) => {
                // On error the end chain runs only when no scene change is in progress, and
                // _followExec is reset so another attempt can be made.
                if (GameManager.IsChangeScene() == false) {
                    CheckAppReview();
                }
				window.Close();
				_followExec = false;
			}
		);
	}

	/// <summary>
	/// Releases whichever _waitConfirm wait is active.
	/// </summary>
	void OnConfirmButton()
	{
		SoundManager.PlaySE ("Common", "tap", false);
		_waitConfirm = false;
	}

	/// <summary>
	/// Keeps this object alive and tells the exchange display to come back to RESULT before
	/// switching; if that display is missing it only logs.
	/// </summary>
	void OnGotoExchange()
	{
		SoundManager.PlaySE ("Common", "tap", false);
		var display = _manager.GetDisplay(HomeSceneManager.DisplayState.SHOP_EXCHANGE_BIDAMA);
		if (display != null)
		{
			enableDestroy = false;
			var exchange = display as BidamaExchangeDisplay;
			exchange.SetBackDisplay(HomeSceneManager.DisplayState.RESULT);
			_manager.SwitchDisplay(HomeSceneManager.DisplayState.SHOP_EXCHANGE_BIDAMA);
		}
		else
		{
			Debug.LogError("Can't found BidamaExchangeDisplay");
		}
	}

	/// <summary>
	/// Needs a guest in follow state NONE or FOLLOWER, openId &gt;= 100, a connected account, and a
	/// follow count below the maximum, e.g. 49 of 50 allows it and 50 of 50 does not.
	/// </summary>
	bool IsFollowingRequest() {
		if( _guestHime != null ) {
			if( _guestHime.followState == GameDefine.FollowHimeState.NONE || _guestHime.followState == GameDefine.FollowHimeState.FOLLOWER ) {
				if( _guestHime.openId >= 100 && DataManager.GetFollowCountWithCheck() < DataManager.GetUserBaseStatus().maxFollowCt && AccountManager.IsConnect() ) {
					return true;	// フォロー可能
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Acts only in the HIME_GET_3 state: after one frame it opens a talk bubble on the get group,
	/// positions it, and waits until the bubble object is destroyed.
	/// </summary>
	IEnumerator ExecuteTutorial()
	{
		if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_HIME_GET_3)
		{
			yield return 0;

			// ラブアップの子機に吹き出しを表示
			var speak = CommonTextSpeak.OpenTalk(_getGroup.gameObject, Localize.Get("tutorial_loveup"), CommonTextSpeak.SkipBtnLocation.LeftUp_Near, voiceName: "main");
			speak.transform.localPosition = new Vector3(0.0f, -200.0f, -75.0f);
			speak.endAction = () => {};
			
			// 終了するまで待機
			while (speak != null)
			{
				yield return 0;
			}
		}
	}
}
