/*
 * Acts as the single hub for the in-game NGUI interface. One MonoBehaviour, found by tag, caches
 * its header, footer, in-game panel and effect children in Awake. Static methods then pass calls
 * from game code to those children through Instance. It also runs the game-over flow: a retire or
 * continue confirmation, payment with moon pieces or stars, a shop detour when neither balance
 * covers the cost, and finally a quest-end request followed by a scene change. League ranking and
 * message data are stored on the instance through setters and read when the league windows are
 * built.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TalsaRa;

/// <summary>
/// ゲーム内のNGUI関連を一元で管理するクラス.
/// ローカル変数的な物ではない部分はstaticにする.
/// </summary>
public class GameNGUIManager : MonoBehaviour
{
	//-------------
	// 変数
	//-------------

	/// <summary>
	/// NGUIManagerクラスへの参照を返す.
	/// </summary>
	private static GameNGUIManager _instance = null;

	/// <summary>
	/// Lazily finds the object tagged NGUIGUI and caches its component. If no object carries the
	/// tag, obj is null and the GetComponent call throws. If the object lacks the component, only
	/// an error is logged, and the static wrappers below then dereference null.
	/// </summary>
	public static GameNGUIManager Instance
	{
		get
		{
			// After Awake has registered an instance, the cached reference is returned without
			// searching the scene again.
			if(_instance == null)
			{
				GameObject obj = GameObject.FindWithTag("NGUIGUI");
				_instance = obj.GetComponent<GameNGUIManager>();

				if(_instance == null)
				{
					Debug.LogError("Not found NGUIManager.");
				}
			}

			return _instance;
		}
	}

	//--------------

	private Transform inGamePanelTF;
	/// <summary>
	/// The next fields are child components resolved once in Awake by hierarchy path. Renaming or
	/// moving those children in the prefab makes Awake throw on a null lookup.
	/// </summary>
	private GameLimitTimeContainer limitTimeContainer;

	private GameComboSpawner comboSpawner;

	private GameReactionObjectContainer reactionContainer;

	private GameEnemyParameterUIController parameterUIController;
	private GameEnemyInfoIconController enemyIconController;

	private GamePrincessSkillEffect princessSkill = null;

	private InGameTextPool textsPools;
	private GameAttackInfo attackInfo;
	private GameEffectSpawner effectSpawner;
	/// <summary>
	/// Stays null until GetBarrierLife first instantiates the barrier prefab.
	/// </summary>
	private GameBarrierLifeContainer barrierLifeContainer;

	private GameHeaderPanel headerPanel;
	private GameFooterPanel footerPanel;

	/// <summary>
	/// Holds the most recently opened menu window. OnMenuBackButton and the league branch of the
	/// retire confirmation close it.
	/// </summary>
	private GameConfirmWindowMenu menuPanel = null;
	private GameConfirmWindowBossSkill bossSkillPanel = null;

	/// <summary>
	/// Assigned from outside through SetGameSequence. Read only by the league retire path to start
	/// the result contents.
	/// </summary>
	private GameSequenceBase gameSequence = null;

	/// <summary>
	/// Marks that Awake has run on this component, so a repeated call does not register or search
	/// again.
	/// </summary>
	private bool _awake = false;

	/// <summary>
	/// Holds the last confirmation created by the retire or continue re-confirm flows. Each new one
	/// overwrites it.
	/// </summary>
	private ConfirmWindow confirm;

	//--------------
	// メソッド
	//--------------

	private void Awake()
	{
		//メソッドが二度呼ばれない様に対処
		if(_awake == true)
		{
			// A second Awake on the same component returns here before any child lookups.
			return;
		}

		_awake = true;

		//二重起動防止
		if(_instance != null)
		{
			// A duplicate manager destroys its own GameObject so the first one stays reachable
			// through Instance. Its OnDestroy sees that _instance is not itself and leaves the
			// static untouched.
			Destroy(gameObject);
			return;
		}

		_instance = this;

		// The game starts in UI tap state; the state changes to GAME when a window closes and play
		// resumes.
		GameCommonStatus.SetTapState( GameCommonStatus.GameTapState.UI );

		//子オブジェクトの取得
		//--InGamePanel配下--
		Transform headerPanelTF = transform.Find("HeaderPanel");
		// HeaderPanel is a direct child. The time gauge and reaction container sit below it rather
		// than below the root.
		headerPanel = headerPanelTF.GetComponent<GameHeaderPanel>();

		limitTimeContainer = headerPanelTF.Find("LimitTimeContainer").GetComponent<GameLimitTimeContainer>(); 

		comboSpawner   = transform.Find("ComboSpawner").GetComponent<GameComboSpawner>();

		reactionContainer = headerPanelTF.Find("ReactionObjectContainer").GetComponent<GameReactionObjectContainer>();

		inGamePanelTF = transform.Find("InGamePanel");
		// The enemy parameter and icon controllers, the number text pool and the effect spawner
		// all live under InGamePanel, which is also handed out by GetInGamePanel.
		parameterUIController = inGamePanelTF.Find("EnemyParameterUIController").GetComponent<GameEnemyParameterUIController>();
		enemyIconController   = inGamePanelTF.Find("EnemyInfoIconController").GetComponent<GameEnemyInfoIconController>();

		textsPools         = inGamePanelTF.Find("DrawNumberContainer").GetComponent<InGameTextPool>();
		// The slash path searches two levels deep, from InGameAttackInfo down to GameAttackInfo.
		attackInfo         = transform.Find("InGameAttackInfo/GameAttackInfo").GetComponent<GameAttackInfo>();
		effectSpawner      = inGamePanelTF.Find("EffectSpawner").GetComponent<GameEffectSpawner>();
		
		//フッターパネル
		footerPanel = transform.Find("FooterPanel").GetComponent<GameFooterPanel>();
		// The skill effect lives inside the footer wrapper. It is deactivated here so nothing
		// shows until a skill plays it.
		princessSkill = footerPanel.GetFooterWrapper().transform.Find("PrincessSkillEffect").GetComponent<GamePrincessSkillEffect>();
		princessSkill.gameObject.SetActive( false );
	}

	private void Start()
	{
		//カメラの位置の初期化 本当は直接カメラを移動させたい
		GameObject NGUICamera = GameObject.FindWithTag("NGUICamera");
		// Vector2.zero is widened to a Vector3 with z of 0, so the tagged camera ends up at the
		// local origin.
		NGUICamera.transform.localPosition = Vector2.zero;
	}

	private void OnDestroy()
	{
		// Only the registered instance clears the static reference, so destroying a duplicate
		// leaves the live manager in place. Clearing _awake lets a later component register again.
		if(GameNGUIManager._instance == this)
		{
			GameNGUIManager._instance = null;
			_awake = false;
		}
	}

	private GamePlayerController GetPlayerController()
	{
		return GameCommonReference.QuestUnitManager.PlayerContainer.GetPlayerController();
	}

	/*メニュー*/
	private void OnMenuButton()
	{
		SoundManager.PlaySE("Common", "tap");
		GameCommonStatus.SetTapState( GameCommonStatus.GameTapState.UI );
		// A new menu window is created under this object on each press and stored, so the back
		// button and the retire confirmation can close it.
		menuPanel = CommonWindowBase.Create<GameConfirmWindowMenu>(this.gameObject);
		menuPanel.OpenWindow();
	}

	public void OnMenuBackButton()
	{
		SoundManager.PlaySE("Common", "back");
		// Expects OnMenuButton to have set menuPanel first; otherwise menuPanel is null here.
		menuPanel.CloseWindow();
		GameCommonStatus.SetTapState( GameCommonStatus.GameTapState.GAME );
	}

	private void OnBossMenuButton()
	{
		SoundManager.PlaySE("Common", "tap");
		GameCommonStatus.SetTapState( GameCommonStatus.GameTapState.UI );
		// Same pattern as the menu window, for the boss skill window, which uses Open and Close
		// instead of OpenWindow and CloseWindow.
		bossSkillPanel = CommonWindowBase.Create<GameConfirmWindowBossSkill>(this.gameObject);
		bossSkillPanel.Open();
	}

	private void OnBossMenuBackButton()
	{
		SoundManager.PlaySE("Common", "back");
		bossSkillPanel.Close();
		GameCommonStatus.SetTapState( GameCommonStatus.GameTapState.GAME );
	}

	//-------------
	// ゲームオーバー関連
	//-------------
	public void OnGameOverWindow()
	{

		// When continuing is disabled, the quest is given up after a one-second delay without
		// showing tips, and no confirmation is shown.
		if( GameCommonStatus.IsContinueDisable )
		{
			//メモリ削減対応時にコンティニューを禁止する.
			Delayed.Execute( ()=> {
				GameOverExec( GameDefine.QuestResult.GIVE_UP, false );
			}, 1.0f );
		}
		else
		{
			SoundManager.PlaySE("Common", "decision");

			// A GAME_OVER clear state means the player lost, so the continue offer is shown. Any
			// other state means the player is retiring from the menu, so a retire confirmation is
			// shown instead.
			if( GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER )
			{
				CreateContinueConfirmWindow();
			}
			else
			{
				confirm = OnCreateWindow("game_retire_confirm");
				// Lifts the retire confirmation above every other panel under this manager.
				SetFrontPanel(confirm.gameObject.GetComponent<UIPanel>());
				confirm.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow cw)
				{
					cw.Close();
				});
				confirm.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow cw)
				{
					// In league mode the confirmation closes first. The menu window then closes
					// with an endAction that starts the GIVE_UP result on gameSequence, so the
					// result runs only after the menu has finished closing. This needs menuPanel
					// and gameSequence to be set.
					if(GameCommonStatus.IsLeague())
					{
						cw.Close();
						menuPanel.endAction = () =>
						{
							gameSequence.ResultContents(GameDefine.QuestResult.GIVE_UP, GameCommonStatus.GameStageClearState.GAME_OVER);
						};
						menuPanel.CloseWindow();
					}
					else
					{
						// Outside league mode, the quest-end request is sent directly with tips
						// enabled.
						GameOverExec(GameDefine.QuestResult.GIVE_UP);
					}
				});
				confirm.Open();
			}
		}
	}

	/// <summary>
	/// Finds the highest startingRenderQueue among the UIPanels below this object and places the
	/// given panel 50 above it. For example, child panels at 3000 and 3200 give 3250. With no child
	/// panels the queue is set to 3500.
	/// </summary>
	private void SetFrontPanel (UIPanel panel)
	{
		var objPanels = this.gameObject.GetComponentsInChildren<UIPanel>();
		if (objPanels.Length == 0)
		{
			panel.startingRenderQueue = 3500;
			return; //new add object.
		}
		// Starting from int.MinValue makes the first panel's value the initial maximum.
		int maxRenderQueue = int.MinValue;
		foreach (var objPanel in objPanels)
		{
			if (maxRenderQueue < objPanel.startingRenderQueue)
			{
				maxRenderQueue = objPanel.startingRenderQueue;
			}
		}
		panel.startingRenderQueue = maxRenderQueue + 50;
	}

	/// <summary>
	/// Same delayed GIVE_UP as the continue-disabled branch of OnGameOverWindow: a one-second wait,
	/// then the quest-end request without tips.
	/// </summary>
	private void OnGameOverWindowNoContinue()
	{
		Delayed.Execute( ()=> {
			GameOverExec( GameDefine.QuestResult.GIVE_UP, false );
		}, 1.0f );
	}

	/// <summary>
	/// Builds the continue offer and picks the currency when the window is built. Moon pieces are
	/// used if the balance reaches the moon piece cost; otherwise stars are used, with the
	/// real-money balance shown as the count.
	/// </summary>
	private void CreateContinueConfirmWindow()
	{
		GameConfirmWindowItemCount cwItem = CommonWindowBase.Create<GameConfirmWindowItemCount>(Instance.gameObject);
		// Completing the share incentive resumes play through RetryExec and saves, without a paid
		// continue request.
		cwItem.ShareIncentiveReceivedOnComplete = () =>
		{
			SharedContinueYES();
			cwItem.Close();
		};

		// For example, if the moon piece cost were 1 and the player held 3, the window shows the
		// moon piece text with a count of 3. Holding 0 switches to the star text.
		if( DataManager.GetMoonPiece() >= GameDefine.QUEST_CONTINUE_COST_MOON_PIECE ) {
			cwItem.MainText = GameDefine.GetLocalString("game_continue_confirm_moon_piece", GameDefine.QUEST_CONTINUE_COST_MOON_PIECE );
			cwItem.Count = DataManager.GetMoonPiece();
			cwItem.Item = ConfirmWindowItemCount.ItemType.MOON;
        } else {
			cwItem.MainText = GameDefine.GetLocalString("game_continue_confirm", GameDefine.QUEST_CONTINUE_COST );
			cwItem.Count = DataManager.GetRealMoney();
			cwItem.Item = ConfirmWindowItemCount.ItemType.STAR;
        }
		cwItem.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow cw)
		{
			// The re-confirm is created in endAction, so it appears after this window has closed.
			// Passing this method as onReturn lets NO on the re-confirm rebuild the continue
			// offer.
			cw.endAction = () =>
			{
				OnContinueButtonNO( CreateContinueConfirmWindow );
			};
			cw.Close();
		});
		cwItem.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow cw)
		{
			cw.endAction = () =>
			{
				// Balances are checked again at close time rather than reused from window
				// creation: moon pieces first, then stars. If neither covers the cost, the buy
				// window opens.
				if( DataManager.GetMoonPiece() >= GameDefine.QUEST_CONTINUE_COST_MOON_PIECE ) {
					OnContinueButtonYES();
					//MoonPieceがマイナスになる時には呼ばれない。
				} else if( DataManager.GetRealMoney() >= GameDefine.QUEST_CONTINUE_COST ) {
					OnContinueButtonYES();
				} else {
					CreateContinueBuyConfirmWindow();
				}

			};
			cw.Close();
		});


		cwItem.Open();
	}

	/// <summary>
	/// Shown when the player chose to continue but neither balance covered the cost. It offers a
	/// shop visit or a way back to the continue re-confirm.
	/// </summary>
	private void CreateContinueBuyConfirmWindow()
	{
		GameConfirmWindowItemCount cw = CommonWindowBase.Create<GameConfirmWindowItemCount>(Instance.gameObject);
		cw.ShareIncentiveReceivedOnComplete = () =>
		{
			SharedContinueYES();
			cw.Close();
		};
		cw.MainText = Localize.Get("gacha_star_fail_window_confirm");
		cw.Count = DataManager.GetRealMoney();
		cw.Item = ConfirmWindowItemCount.ItemType.STAR;
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, delegate(ConfirmWindow toClose)
		{
			// Cancel leads to the same re-confirm as NO on the continue window, which can return
			// to the continue offer.
			toClose.endAction = () =>
			{
				OnContinueButtonNO( CreateContinueConfirmWindow );
			};
			toClose.Close();
		});
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, delegate(ConfirmWindow toShop)
		{
			toShop.endAction = () =>
			{
				// The shop connection starts only after the close animation finishes, through
				// endAction.
				StartCoroutine( _ConnectBuy() );
			};
			toShop.Close();
		});
		cw.Open();
	}

	/// <summary>
	/// Runs when the shop window closes or either shop request fails. It restores the header and
	/// footer and restarts OnGameOverWindow, so the continue offer is rebuilt with fresh balances.
	/// </summary>
	private void OnShopClose()
	{
		Debug.LogWarning( "GameShop - OnShopClose" );

		headerPanel.gameObject.SetActive( true );
		footerPanel.gameObject.SetActive( true );

		OnGameOverWindow();

		// Removes the input-blocking area that _ConnectBuy put up.
		ScreenManager.SetUIDammyHitArea( false );
	}

	/// <summary>
	/// Hides the header and blocks taps with the dummy hit area. It then chains two shop steps:
	/// first recovering any pending purchase, then fetching the item list and opening the shop
	/// window with OnShopClose as its close callback. A failure in either step calls OnShopClose
	/// and fails the task.
	/// </summary>
	private IEnumerator _ConnectBuy()
	{
		Debug.Log(InGameLogUtility.Impotant("_ConnectBuy"));
		headerPanel.gameObject.SetActive(false);

		ScreenManager.SetUIDammyHitArea( true );

		Task _task = Task.StartNew( (Task task) =>
		{
			MonoBehaviourSingleton<ShopManager>.Instance.RecoverBuyItem(
				() =>
				{
					task.Success();
				},
				() =>
				{
					OnShopClose();
					task.Fail();
				}
			);
		}).ContinueWithTask( (Task task) => {
			MonoBehaviourSingleton<ShopManager>.Instance.GetItemList(
				(List<IShopItem> items)=>
				{
					ShopListWindow window = CommonWindowBase.Create<ShopListWindow>(Instance.gameObject);
					window.SetData(items, OnShopClose);
					window.Open();
					task.Success();
				},
				(string msg)=>
				{
					Debug.Log( msg );
					this.OnShopClose();
					task.Fail();
				}
			);
		} );

		// Clears the hit area when the chained task completes. OnShopClose also clears it, so both
		// paths lift the block.
		_task.OnComplete( (Task obj)=>{
			ScreenManager.SetUIDammyHitArea( false );
		});

		// A single yield; the shop work proceeds through the callbacks above rather than across
		// frames of this coroutine.
		yield return 0;
	}

	/// <summary>
	/// Continue path for the share incentive: resumes play and saves the in-game state with no
	/// payment request.
	/// </summary>
	private void SharedContinueYES()
	{
		RetryExec();
		GameInGameDataManager.InGameSave();
	}

	/// <summary>
	/// Shows loading, then sends the paid continue request for the currency the moon piece balance
	/// selects at this moment. Success resumes play and saves. Failure ends the quest as GAME_OVER.
	/// The loading overlay is hidden by RetryExec on success or by the quest-end callbacks on
	/// failure.
	/// </summary>
	private void OnContinueButtonYES()
	{
		Debug.Log("Continue Yes!!");
		ScreenManager.ShowLoading();

		if( DataManager.GetMoonPiece() >= GameDefine.QUEST_CONTINUE_COST_MOON_PIECE ) {
			UchihimeGameService.Instance.MoonPieceQuestContinue(
				() =>{
					Debug.Log("PaymentQuestContinue onSuccess!!");
					RetryExec();
					GameInGameDataManager.InGameSave();
				},
				(SgApiErrorInfo errorInfo) =>{
					Debug.Log("PaymentQuestContinue onFail!!");
					GameOverExec( GameDefine.QuestResult.GAME_OVER );
				}
			);
		} else {
			UchihimeGameService.Instance.PaymentQuestContinue(
				() =>{
					Debug.Log("PaymentQuestContinue onSuccess!!");
					RetryExec();
					GameInGameDataManager.InGameSave();
				},
				(SgApiErrorInfo errorInfo) =>{
					Debug.Log("PaymentQuestContinue onFail!!");
					GameOverExec( GameDefine.QuestResult.GAME_OVER );
				}
			);
		}
	}

	private void ChangeScene(GameManager.Scenes newScene)
	{
		// The callback passed to ChangeScene unloads every BGM file and the game SE groups.
		GameManager.ChangeScene(newScene,() =>{
			SoundManager.UnLoadAllBGMFile();
			SoundManager.UnLoadSEGroup("Game", "GameClear", "GameOver");
			//ここでこのフラグを立てないと、IncrementalUpdateGameScene時にTipsを表示するかどうかの判定がおかしくなってしまう.(実際に遷移するタイミングで変更した方がいいかもしれない)
			ScreenManager.TipsNextEnable = true;
		});
	}

	private void GameOverChangeScene(bool checkWindow = true)
	{
		// If the version check reports a difference, play moves to the incremental update scene;
		// otherwise it returns home.
		GameManager.Scenes newScene = DataManager.IsVersionCheckWhetherDiff() ? GameManager.Scenes.IncrementalUpdateGameScene : GameManager.Scenes.HomeScene ;
		// With checkWindow set, an update notice must be closed before the scene changes. The
		// quest-end failure path passes false to skip the notice.
		if(newScene == GameManager.Scenes.IncrementalUpdateGameScene && checkWindow)
		{
			// The notice is parented to the top UI root rather than to this manager.
			var window = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
			window.gameObject.Get().z = -350f;
			window.gameObject.layer = 15;
			window.MainText = GameDefine.GetLocalString("update_go_title");
			window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
				 delegate(ConfirmWindow ok) {
					ok.endAction = () =>
					{
						ChangeScene(newScene);
					};
					ok.Close();
				  }
			);
			window.Open();
		}
		else
		{
			ChangeScene(newScene);
		}
	}

	//リザルトへ移動.
	//途中でゲームの状態が変わる可能性がある場合は
	//必ずこの関数でリザルトへ遷移させる.
	private void GameOverExec( GameDefine.QuestResult result )
	{
		// Defaults to showing tips.
		GameOverExec( result, true );
	}

	/// <summary>
	/// Reads the clear state first, because the rest of the flow depends on whether this is a loss.
	/// On a loss with tips enabled, failure tips go up before the quest-end request, and closing
	/// the tips changes the scene. The quest-end callbacks change the scene only when tips did not
	/// take over. For example, a loss with tips shown (tipsResult true) changes scene from the tips
	/// callback; a retire changes scene from the quest-end callback.
	/// </summary>
	private void GameOverExec( GameDefine.QuestResult result,bool isShowTips )
	{
		//変更してから値を取得するとtrueになっている.
		bool _isGameOver = GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER;
		
		// Fades the BGM out over three seconds while the quest-end request runs.
		SoundManager.StopBGMFadeOut(3f);

		bool tipsResult = false;
		
		//挙動がおかしくならない様に調整.
		//ゲームオーバー時はtipsを一番最初に挿入して
		//BIに負けても挙動がおかしくならない様に調整.
		if( _isGameOver && isShowTips )
		{
			tipsResult = ScreenManager.ShowTips(GameDefine.TipsType.QUEST_FAILURE, ()=>{
				GameOverChangeScene();
			},false,true,true);
		}

		UchihimeGameService.Instance.QuestEnd(
			result,
			()=>{
				ScreenManager.HideLoading();
				ScreenManager.TipsNextEnable = true;
				
				// This condition reduces to "not a loss, or tips were not shown".
				if( !_isGameOver || ( _isGameOver && !tipsResult ) )
				{
					GameOverChangeScene();
				}

				Debug.Log("GameOver onSuccess!! - DataManager.EndQuest");
			},
			(SgApiErrorInfo errorInfo) =>{
				ScreenManager.HideLoading();
				ScreenManager.TipsNextEnable = true;

				if( !_isGameOver || ( _isGameOver && !tipsResult ) )
				{
					// Same as the success branch, but goes straight to the scene change without
					// the update notice.
					GameOverChangeScene(false);
				}

				Debug.Log("GameOver onFail!! - DataManager.EndQuest");
			});
		Debug.Log("GameOver Yes!!");
	}

	/// <summary>
	/// Asks the player to confirm giving up. NO returns through onReturn, usually back to the
	/// continue offer, and hides loading. YES shows loading and ends the quest as GAME_OVER with
	/// tips.
	/// </summary>
	private void OnContinueButtonNO( System.Action onReturn )
	{
		confirm = OnCreateWindow("game_continue_re_confirm");
		confirm.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow cw)
		{
			cw.endAction = delegate() {
				if(onReturn != null)
				{
					onReturn.Invoke();
				}
				ScreenManager.HideLoading();
			};
			cw.Close();
		});
		confirm.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow cw)
		{
			ScreenManager.ShowLoading();
			GameOverExec( GameDefine.QuestResult.GAME_OVER );
			cw.Close();
		});
		confirm.Open();
		Debug.Log("GameOver No!!");
	}

	/// <summary>
	/// ゲームオーバー時にリセットすればコンティニューできるようにする.
	/// </summary>
	private void RetryExec()
	{
		// Resumes play after a paid or shared continue. It closes the game-over reaction, uncovers
		// the princess cells, restarts the BGM, refills HP and hides the loading overlay and tips.
		// It then returns tap state to GAME and decides which sequence state play resumes in.
		Debug.LogWarning( "RetryExec-------------" );

		// Closes the game-over motion and passes TalkClose as its end callback.
		reactionContainer.CloseGameOverMotion( reactionContainer.TalkClose );

		PrincessContainerOffCover();

		SoundManager.PlayBGM(true);
		GameInGameDataManager.ResetHitPoint();
		ScreenManager.HideLoading();
		ScreenManager.HideTips();

		GameCommonStatus.SetTapState( GameCommonStatus.GameTapState.GAME );

		Debug.Log( "GameCommonStatus.IsPlayerSlashAfter: " + GameCommonStatus.IsPlayerSlashAfter );

		//ゲームオーバー時のタップキャラ強制遷移（ロジック未実装）がある状態でも
		//リトライを可能にする為の処理改修
		//スキルは失われない。

		if( GameCommonStatus.IsPlayerSlashAfter == true )
		{
			// When the player slash flag is set, the sequence and clear states are left as they
			// are and the method ends here.
			return;
		}

		// With no enemies left, the units are cleared and the sequence moves to RESULT on the last
		// field or to NEXT_BATTLE otherwise. The clear state is reset immediately.
		if(GameCommonReference.QuestUnitManager.BattleObjectController.EnemyZeroCheck())
		{
			GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.NONE);
			GameCommonReference.QuestUnitManager.AllDestroy();
			if(GameInGameDataManager.IsLastField())
			{
				GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.RESULT);
			}
			else
			{
				GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.NEXT_BATTLE);
			}
			//終わりたい時にエネミー数のチェックをスルーする。
			DataManager.QuestSetRewardNextBattle(0, GameCommonStatus.GameBattleResultState.NONE);
		}
		else
		{
			// With enemies remaining, the sequence goes back to the player turn. After 0.3 seconds
			// the appeal animation plays, and the clear state is reset once the delay it returns
			// has passed.
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);

			Delayed.Execute(()=>
			{
				var delayed = GameCommonAnimation.PlayerAnimation ("appeal",true);
				// The coroutine is started by name, with the float returned by PlayerAnimation as
				// its wait time.
				StartCoroutine( "_DelayClearState", delayed );
			},0.3f);
		}
	}

	//ゲームオーバー敗北時間後にクリアステートを変更する.
	IEnumerator _DelayClearState( float delayTime )
	{
		// Waits the given seconds before resetting the clear state to NONE.
		yield return new WaitForSeconds( delayTime );

		GameCommonStatus.SetStageClearState( GameCommonStatus.GameStageClearState.NONE );

		StopCoroutine("_DelayClearState");
	}

	//-------------
	//ここから下は便利機能
	//-------------

	//テキストを変えるだけの関数
	private ConfirmWindow OnCreateWindow(string txt)
	{
		// Creates a confirmation under the manager, looks up its text by localization key and
		// centers it. Callers add buttons and open it.
		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(Instance.gameObject);
		cw.MainText = Localize.Get(txt);
		cw.MainTextAlign = ConfirmWindow.Align.CENTER;
		return cw;
	}

	private void WindowPosSet(ConfirmWindow cw)
	{
		Vector3 cwTrans = cw.transform.localPosition;
		cw.transform.localPosition = cwTrans;
	}

	private void BuyOneAction(Action onSuccess, Action onFail)
	{
		onFail();
	}

	/// <summary>
	/// The league score list stored by SetLeagueScoreList and handed to the ranking window.
	/// </summary>
	public List<LeagueRivalDto> LeagueBattleScoreList
	{
		get;
		private set;
	}

	/// <summary>
	/// The rank change stored by SetLeagueMoveRankData, read by the ranking window only while
	/// _isRankMove is set.
	/// </summary>
	public int LeagueMoveRankData
	{
		get;
		private set;
	}

	/// <summary>
	/// Builds the league ranking window from the stored score list and the rivals held in
	/// DataManager, after switching tap state to UI.
	/// </summary>
	private void CreateLeagueRankingWindow()
	{
		GameCommonStatus.SetTapState( GameCommonStatus.GameTapState.UI );

		LeagueRankingWindow leagueRankingWindow = LeagueRankingWindow.CreateLeaguerankingWindow(
			Instance.gameObject,
			LeagueBattleScoreList,
			DataManager.Instance.LeagueRivals );

		if (_isRankMove)
		{
			leagueRankingWindow.IsMoveRank = true;
			leagueRankingWindow.MoveRankData = LeagueMoveRankData;
			// The rank move is consumed once. A later ranking window shows no move unless
			// SetLeagueMoveRankData is called again.
			_isRankMove = false;
		}

		// The end action is kept after use, so later ranking windows get the same callback until
		// it is replaced.
		if (onEnd != null)
		{
			leagueRankingWindow.onEnd = onEnd;
		}

		leagueRankingWindow.Open();
	}

	public void SetLeagueScoreList(List<LeagueRivalDto> list)
	{
		LeagueBattleScoreList = list;
	}

	/// <summary>
	/// Set by SetLeagueMoveRankData and cleared when the next ranking window reads the move.
	/// </summary>
	private bool _isRankMove = false;
	public void SetLeagueMoveRankData(int data)
	{
		_isRankMove = true;
		LeagueMoveRankData = data;
	}

	private Action onEnd = null;

	public void SetLeagueWindowEndAction(Action onEnd)
	{
		this.onEnd = onEnd;
	}

	private LeagueMessagePanel _leagueMessagePanel = null;
	/// <summary>
	/// Instantiates the message panel prefab under the manager on first use and reuses it
	/// afterward. Each message in the list is then added as a line in order. A null list throws in
	/// the loop.
	/// </summary>
	public void SetLeagueMessagePanel(List<LeagueMessage> message)
	{
		if (_leagueMessagePanel == null)
		{
			GameObject temp = (GameObject)GameObject.Instantiate(Resources.Load("Shared/Prefabs/League/LeagueMessagePanel"));
			GameUtility.InitializeLocalTransform(Instance.gameObject, temp);
			_leagueMessagePanel = temp.GetComponent<LeagueMessagePanel>();
		}
		if (_leagueMessagePanel != null)
		{
			foreach (var leagueMessage in message)
			{
				_leagueMessagePanel.SetMessageOnLine(leagueMessage);
			}
		}
	}

	public void StartLeagueMessageScroll(Action onEnd = null)
	{
		// Does nothing until SetLeagueMessagePanel has created the panel.
		if (_leagueMessagePanel != null)
		{
			_leagueMessagePanel.StartLeagueMessageScroll(onEnd);
		}
	}

	public void ResetLeagueMessageCell(Action onEnd = null)
	{
		if (_leagueMessagePanel != null)
		{
			_leagueMessagePanel.ResetMessageCell();
		}
	}

	public static void CallPerfectMotion(Action motionEndAction = null)
	{
		// Plays the perfect reaction and also shows the mini badge in the footer, which stays
		// until HidePerfectMiniBadge is called.
		Instance.reactionContainer.PerfectMotion(motionEndAction);
		Instance.footerPanel.ShowPerfectMiniBadge(true);
	}

	public static void HidePerfectMiniBadge()
	{
		Instance.footerPanel.HidePerfectMiniBadge();
	}

	public static void CallRewardMotion(int coinNum, int towerItemNum, Action motionEndAction = null)
	{
		Instance.reactionContainer.RewardMotion(coinNum, towerItemNum, motionEndAction);
	}

	public static void CallGreatMotion(Action motionEndAction = null)
	{
		Instance.reactionContainer.GreatMotion(motionEndAction);
	}

	public static void CallGoodMotion(Action motionEndAction = null)
	{
		Instance.reactionContainer.GoodMotion(motionEndAction);
	}

	public static void CallClearMotion(bool bossFlag, Action motionEndAction = null, bool dismiss = true)
	{
		// A boss clear plays the boss version of the clear motion. Both versions pass dismiss
		// through.
		if(bossFlag)
			Instance.reactionContainer.ClearBossMotion(motionEndAction, dismiss);
		else
			Instance.reactionContainer.ClearMotion(motionEndAction, dismiss);
	}

	public static void CallClearHide(Action motionEndAction = null)
	{
		Instance.reactionContainer.HideClear();
	}
	
	public static void CallGameOverMotion(Action motionEndAction = null)
	{
		Instance.reactionContainer.GameOverMotion(motionEndAction);
	}
	
	public static void CallBossMotion(Action motionEndAction = null)
	{
		Instance.reactionContainer.BossMotion(motionEndAction);
	}

	public static void CallRareBossMotion(Action motionEndAction = null)
	{
		Instance.reactionContainer.RareBossMotion(motionEndAction);
	}

	public static void CallMidBossMotion(Action motionEndAction = null)
	{
		Instance.reactionContainer.MidBossMotion(motionEndAction);
	}

	public static void CallBattleCountMotion(int numerator, int denominator, Action motionEndAction = null)
	{
		Instance.reactionContainer.CountMotion(numerator, denominator, motionEndAction);
	}

	//リアクションオブジェクト格納クラスへの参照を返す.
	public static GameReactionObjectContainer GetReactionObjectContainer()
	{
		return Instance.reactionContainer;
	}

	//ヘッダーパネルへの参照を返す.
	public static GameHeaderPanel GetHeaderPanel()
	{
		return Instance.headerPanel;
	}

	//メニューボタンのON/OFF切り替え.
	public static void SetMenuButton( bool enabled )
	{
		// The only wrapper that checks for a missing header; the others dereference headerPanel
		// directly.
		if ( Instance.headerPanel == null )
		{
			return;
		}

		Instance.headerPanel.SetMenuButton( enabled );
	}

	// ヘッダー更新関係

	//ゴールドはヘッダーを指定してアイコンエフェクトとレーバ－を光らせるようにしている.
	public static void SetMoneyCounter(int num)
	{
		// The label sets the count and then runs the callback, which flashes the money icon in the
		// header.
		Instance.headerPanel.GetMoneyLabel().SetCounter( num, delegate {
			Instance.headerPanel.IconEffect(GameHeaderPanel.IconType.MONEY);
		});
	}

	//クリスタルはヘッダーを指定してアイコンエフェクトとレーバ－を光らせるようにしている.
	public static void SetCrystalCounter(int num)
	{
		Instance.headerPanel.GetCrystalLabel().SetCounter( num, delegate {
			Instance.headerPanel.IconEffect(GameHeaderPanel.IconType.CRYSTAL);
		});
	}
	
	//タワーアイテムはヘッダーを指定してアイコンエフェクトとレーバ－を光らせるようにしている.
	public static void SetTowerItemCounter(int num)
	{
		Instance.headerPanel.GetTowerItemLabel().SetCounter( num, delegate {
			Instance.headerPanel.IconEffect(GameHeaderPanel.IconType.TOWER_ITEM);
		});
	}

	public static void SetTowerScoreCounter(int num)
	{
		// Tower score and battle score updates pass empty callbacks, so no icon effect plays.
		Instance.headerPanel.GetTowerScoreLabel().SetCounter( num, delegate {
		});
	}
	
	public static void SetBattleScoreCounter(int num)
	{
		Instance.headerPanel.GetScoreLavel().SetCounter( num, delegate {
		});
	}

	public static void SetPrinceTicketCounter(int num)
	{
		// The ticket label is activated only for a positive count. A zero or negative value does
		// not hide a label that is already visible.
		if( num > 0 ) {
			Instance.headerPanel.GetPrinceTicketLabel().gameObject.SetActive( true );
		}

		Instance.headerPanel.GetPrinceTicketLabel().SetCounter( num, delegate {
		});
	}

	public static void AddMoneyCounter(int num)
	{
		Instance.headerPanel.GetMoneyLabel().AddCounter( num, delegate {
			Instance.headerPanel.IconEffect(GameHeaderPanel.IconType.MONEY);
		});
	}
	
	public static void AddCrystalCounter(int num)
	{
		Instance.headerPanel.GetCrystalLabel().AddCounter( num, delegate {
			Instance.headerPanel.IconEffect(GameHeaderPanel.IconType.CRYSTAL);
		});
	}

	public static void AddPrinceTicketCounter(int num)
	{
		Debug.Log(InGameLogUtility.UpdateValue(num));
		if( num > 0 ) {
			Instance.headerPanel.GetPrinceTicketLabel().gameObject.SetActive( true );
		}

		Instance.headerPanel.GetPrinceTicketLabel().AddCounter( num, delegate {
			Instance.headerPanel.IconEffect(GameHeaderPanel.IconType.PRINCE_TICKET);
		});
	}

	public static void AddTowerItemCounter(int num)
	{
		Instance.headerPanel.GetTowerItemLabel().AddCounter( num, delegate {
			Instance.headerPanel.IconEffect(GameHeaderPanel.IconType.TOWER_ITEM);
		});
	}
	
	public static void AddBattleScoreCounter(int num)
	{
		// The battle score rises smoothly over 0.6 seconds, with no end callback.
		Instance.headerPanel.GetScoreLavel().AddCounterSmooth( num, 0.6f, null);
	}

	public static int GetMoneyCount()
	{
		// These getters read the counts held by the header labels, so they return what the labels
		// currently hold.
		return Instance.headerPanel.GetMoneyLabel().GetCounter();
	}

	public static int GetCrystalCount()
	{
		return Instance.headerPanel.GetCrystalLabel().GetCounter();
	}

	public static int GetTicketCount()
	{
		return Instance.headerPanel.GetPrinceTicketLabel().GetCounter();
	}

	public static int GetTowerItemCount()
	{
		return Instance.headerPanel.GetTowerItemLabel().GetCounter();
	}

	public static int GetTowerScoreCount()
	{
		return Instance.headerPanel.GetTowerScoreLabel().GetCounter();
	}

	public static int GetBattleScoreCount()
	{
		return Instance.headerPanel.GetScoreLavel().GetCounter();
	}

	// inGame変数

	public static Transform GetInGamePanel()
	{
		return Instance.inGamePanelTF;
	}

	/// <summary>
	/// Creates the barrier life container on the first call and caches it. The prefab's local
	/// position and rotation are copied onto the new child after it is parented under the in-game
	/// panel.
	/// </summary>
	public static GameBarrierLifeContainer GetBarrierLife()
	{
		//プレハブは別ですが、ここで上手いことやってしまいましょう.
		if( Instance.barrierLifeContainer == null ) {
			GameObject prefab = (GameObject)Resources.Load(GameCommonReference.PrefabGUIPath + "BarrierLifeContainer");
			Vector3 pos = prefab.transform.localPosition;
			Quaternion q = prefab.transform.localRotation;
			GameObject tmpBarrierLife = InGameUtility.InstantiateAddChild(GameNGUIManager.GetInGamePanel().gameObject,prefab);
			tmpBarrierLife.transform.localPosition = pos;
			tmpBarrierLife.transform.localRotation = q;
			Instance.barrierLifeContainer = tmpBarrierLife.GetComponent<GameBarrierLifeContainer>();
		}
		
		return Instance.barrierLifeContainer;
	}

	//必殺演出のEffect親オブジェクトクラスへの参照を返す.
	public static GamePrincessSkillEffect GetPrincessSkillEffect()
	{
		return Instance.princessSkill;
	}

	/// <summary>
	/// 敵のパラメータUIを生成する.
	/// boss用とそうでないのでボスフラグを付けた.
	/// それぞれプレハブは異なる.
	/// </summary>
	/// <returns>生成したGameEnemyParameterUIのインスタンス.</returns>
	/// <param name="battleObject">戦闘オブジェクト格納クラス.</param>
	/// <param name="isBoss">ボス用UIならtrue.</param>
	public static GameEnemyParameterUI CreateEnemyParameterUI(GameBattleObjectBase battleObject, string UIName = "EnemyParameter", bool isBoss = false)
	{
		// Passes the prefab name and boss flag through to the controller, which returns the
		// created UI.
		return Instance.parameterUIController.CreateParameterUI(battleObject, UIName, isBoss);
	}

	/// <summary>
	/// GameEnemyParameterUIControllerへの参照を返す.
	/// </summary>
	/// <returns>GameEnemyParameterUIControllerへの参照.</returns>
	public static GameEnemyParameterUIController GetEnemyParameterUIController()
	{
		return Instance.parameterUIController;
	}

	/// <summary>
	/// 敵のインフォアイコンを生成する.
	/// Hpバーと敵の簡易絵にスロットの数値がくっ付いたUI.
	/// boss用とそうでないのでボスフラグを付けた.
	/// それぞれプレハブは異なる.
	/// </summary>
	/// <returns>生成したGameEnemyInfoIconのインスタンス.</returns>
	/// <param name="isBoss">ボス用UIならtrue.</param>
	public static GameEnemyInfoIcon CreateEnemyInfoIcon(string UIName = "EnemyInfoIcon", bool isBoss = false)
	{
		return Instance.enemyIconController.CreateIcon(UIName, isBoss);
	}

	/// <summary>
	/// GameEnemyInfoIconControllerへの参照を返す.
	/// </summary>
	/// <returns>GameEnemyInfoIconControllerへの参照.</returns>
	public static GameEnemyInfoIconController GetEnemyInfoIconController()
	{
		return Instance.enemyIconController;
	}

	/// <summary>
	/// スロットID枠の中にある制限時間ゲージの初期化処理.
	/// あくまでゲージです.
	/// </summary>
	public static void LimitTimeInit()
	{
		Instance.limitTimeContainer.Init();
	}
	
	/// <summary>
	/// 制限時間ゲージの減算のON/OFFを制御する.
	/// </summary>
	/// <param name="isCount">true:減算再開.false:減算停止.</param>
	public static void LimitTimeIsCount(bool isCount)
	{
		// Setting IsCount pauses the gauge when false and resumes it when true.
		Instance.limitTimeContainer.IsCount = isCount;
	}

	/// <summary>
	/// 最後の敵のバー演出処理.
	/// ボスの間はコチラを利用する.
	/// </summary>
	public static void LimitLastObject()
	{
		Instance.limitTimeContainer.LastObject();
	}

	/// <summary>
	/// ゲーム時間限界ゲージを初期値に戻す処理.
	/// </summary>
	public static void LimitTimeGaugeReset()
	{
		Instance.limitTimeContainer.GaugeReset();
	}
	
	/// <summary>
	/// ゲームの制限時間を規定量だけ伸ばす.
	/// </summary>
	public static void LimitTimeGaugeExtend()
	{
		Instance.limitTimeContainer.GaugeExtend();
	}

	/// <summary>
	/// ゲームの制限時間を現在値から規定量回復する.
	/// </summary>
	public static void LimitTimeGaugeRecover(float recoverRatio)
	{
		// recoverRatio is passed through unchanged to the container's RecoverTime.
		Instance.limitTimeContainer.RecoverTime(recoverRatio);
	}

	public static void HideLimitTimeGauge()
	{
		Instance.limitTimeContainer.GaugeHide();
	}
	
	public static void ShowLimitTimeGauge()
	{
		Instance.limitTimeContainer.GaugeShow();
	}

	/// <summary>
	/// スロットコンボを出すエフェクト.
	/// </summary>
	/// <param name="comboCount">スロットのコンボ数.</param>
	public static void StartComboAnimation(int comboCount)
	{
		Instance.comboSpawner.ComboSpown(comboCount);
	}

	//コンボエフェクト用.
	public static void EndComboAnimation()
	{
		Instance.comboSpawner.HideAll();
	}

	//通常のダメージ表記.
	public static void NumberRequestDrawValue(int numValue,Vector3 worldPos,float scale,Color color,InGameTextPool.DamagePattern pattern)
	{
		Instance.textsPools.PlayNumber(numValue,worldPos,scale,color,pattern);
	}

	//クリティカル時のダメージ表記.
	public static void NumberRequestDrawValueCritical(int numValue,Vector3 worldPos,float scale,Color color,InGameTextPool.DamagePattern pattern)
	{
		Instance.textsPools.PlayNumberCritical(numValue,worldPos,scale,color,pattern);
	}

	public static void NumberRequestDrawValueCount(int startNumber, int destNumber,Vector3 worldPos,float scale, Color startColor, Color destColor,InGameTextPool.DamagePattern pattern, float attributeRate)
	{
		// attributeRate is forwarded to the pool together with the start and end numbers and
		// colors.
		Instance.textsPools.PlayNumberCount(startNumber, destNumber, worldPos, scale, startColor, destColor, pattern, attributeRate);
	}

	public static void NumberRequestDrawValueCount(int startNumber, int destNumber,Vector3 worldPos,float scale, Color startColor, Color destColor,InGameTextPool.DamagePattern pattern, bool isCritical, float attrbuteRate)
	{
		Instance.textsPools.PlayNumberCount(startNumber, destNumber, worldPos, scale, startColor, destColor, pattern, attrbuteRate);
	}

	//回復時のダメージ表記.
	public static void NumberRequestDrawValueHeal(int numValue,Vector3 worldPos,float scale,Color color,InGameTextPool.DamagePattern pattern)
	{
		Instance.textsPools.PlayNumberHeal(numValue,worldPos,scale,color,pattern);
	}

	public static void NumberRequestDrawValueDoubleBounce(int numValue,Vector3 worldPos,float scale,Color color,InGameTextPool.DamagePattern pattern, Vector3 destPos, float delay)
	{
		Instance.textsPools.PlayNumberDoubleBounce(numValue, worldPos, scale, color, pattern, destPos, delay);
	}

	public static void NumberRequestDrawValueDrop(int numValue,Vector3 worldPos,float scale,Color color,InGameTextPool.DamagePattern pattern, Vector3 destPos, float delay)
	{
		Instance.textsPools.PlayNumberDrop(numValue, worldPos, scale, color, pattern, destPos, delay);
	}

	//エフェクトレイヤーを生成する.
	//必要と判断した為インスタンスでの生成もできる様に変更した.
	public static void CreateChaceEffect(GameEffectSpawner.SpawnType spawnType, Vector3 startWorldPos, Vector3 end2dPos, float duration, float delay)
	{
		// A single spawner instance under the in-game panel handles every effect spawn type.
		Instance.effectSpawner.Create(spawnType, startWorldPos, end2dPos, duration, delay);
	}

	public static void CallAttackInfo()
	{
		Instance.attackInfo.Play();
	}
	
	public static GameAttackInfo GetAttackInfo()
	{
		return Instance.attackInfo;
	}

	//ビルドの度に壊れるので、切り抜いた画像の再計算を行う
	public static void CoordinateImages()
	{
		Instance.textsPools.CoordinateImages();
	}

	//-------------------------
	// フッターパネル
	//-------------------------

	public static GameFooterPanel GetFooterPanel()
	{
		return Instance.footerPanel;
	}
	
	// プリンセスコンテナ

	public static GamePrincessContainer GetPrincessContainer()
	{
		return Instance.footerPanel.GetPrincessContainer();
	}

	public static void SetAttribute(GameDefine.AttributeType type)
	{
		// NONE is not passed on: it is replaced with NORMAL and a warning is logged.
		if(type == GameDefine.AttributeType.NONE)
		{
			type = GameDefine.AttributeType.NORMAL;
			Debug.LogWarning("AttributeType is None!");
		}

		GetPrincessContainer().SetAttributeType(type);
	}

	public static int GetPrincessCount()
	{
		return GetPrincessContainer().GetPrincessContentCount();
	}

	public static int GetPrincessSerialNumber()
	{
		int tmpIndex = 0;

		tmpIndex = GetPrincessContainer().GetPrincessSerialNumber();

		return tmpIndex;
	}
	
	public static List<int> GetBindPrincessList()
	{
		return GetPrincessContainer().GetBindPrincessList();
	}

	/// <summary>
	/// ゲージ操作.
	/// </summary>
	/// <param name="subPoint">Sub point.</param>
	public static void PrincessGaugeUpdateAll(int subPoint)
	{
		// While princess skills are disabled, every gauge update overload returns here without
		// touching the container.
		if( GameCommonStatus.IsHimeSkillDisable ) {
			return;
		}
		GetPrincessContainer().GaugeUpdateAll(subPoint);
	}

	public static void PrincessGaugeUpdateAll(float amount)
	{
		if( GameCommonStatus.IsHimeSkillDisable ) {
			return;
		}
		GetPrincessContainer().GaugeUpdateAll(amount);
	}

	public static void PrincessGaugeUpdate(int index, int subPoint)
	{
		if( GameCommonStatus.IsHimeSkillDisable ) {
			return;
		}
		GetPrincessContainer().GaugeUpdateSingle(index,subPoint);
	}

	//スキルのカウンター関係

	public static void PrincessSetSkillCounter(int num,int index)
	{
		GetPrincessContainer().GetSkillCounter().SetDrawNumber(num,index,true);
	}
	

	//プリンセススキルのロジックが止まって欲しい時に
	//こいつが呼ばれる
	public static void PrincessResetSkillCounter()
	{
		// Stops the skill logic through the player's skill controller rather than through the
		// footer counter; PrincessResetDrawNumber clears the displayed number.
		GameCommonReference.PlayerController.GetSkillController().StopSkillRun();
	}
	
	public static void PrincessResetDrawNumber()
	{
		GetPrincessContainer().GetSkillCounter().ResetDrawNumber();
	}

	//姫の個別枠を指定して一定時間点滅させる.
	public static void BlinkSkillTurnCounter(int index, Color blinkColor, float displayTime)
	{
		GetPrincessContainer().BlinkSkillTurnCounter(index, blinkColor, displayTime);
	}

	//個別演出のかぶいき防止機能

	public static void ShowPrincessContentEffect(int index, string path, float displayTime = 0)
	{
		GetPrincessContainer().ShowPrincessContentEffect(index,path,displayTime);
	}
	
	
	//選択中のプリンセスを返す.
	public static int GetPrincessTapSerialNumber()
	{
		return GetPrincessContainer().GetPrincessTapNumber();
	}

	//フッターサムネイルエフェクト関係

	public static void PrincessContainerSmallActiveFrame()
	{
		GetPrincessContainer().SmallActiveFrame();
	}

	public static void PrincessContainerDefaultSizeActiveFrame()
	{
		GetPrincessContainer().DefaultSizeActiveFrame();
	}

	public static void PrincessContainerMoveActiveFrame()
	{
		GetPrincessContainer().MoveActiveFrame();
	}

	public static void PrincessContainerStart()
	{
		GetPrincessContainer().StartGame();
	}

	public static void PrincessContainerUpdate()
	{
		GetPrincessContainer().UpdateGame();
	}

	//プリンセスコンテナに幕をかける.
	//個別枠にも指定できるように変更.
	public static void PrincessContainerCover(int index,float alp = 0.7f)
	{
		GetPrincessContainer().OnCover(index,alp);
	}
	
	//指定したリソースにカバーをかける.
	public static void PrincessContainerCoverSingle(int index,float alp = 0.7f)
	{
		GetPrincessContainer().OnCoverSingle(index, alp);
	}
	
	//タップされているキャラのセルだけカバーの対象外にする.
	public static void PrincessContainerOffCover(bool isSmooth = true)
	{
		GetPrincessContainer().OffCover(isSmooth);
	}

	//個別枠を指定してカバーを外す.
	public static void PrincessContainerOffCoverSingle(int index,bool isSmooth = true)
	{
		GetPrincessContainer().OffCoverSingle(index,isSmooth);
	}
	
	//-------------------------------------
	//フッターパネルの機能その他
	//-------------------------------------
	public static void SetPlayerHP(int hp,int maxhp,bool isRecover = false)
	{
		Instance.footerPanel.GetPlayerHP().SetHP(hp,maxhp,isRecover);
	}
	
	//バーが追いつかなくなってる時に.
	public static void SetPlayerHPDelay(float delaytTime = 0.5f)
	{
		Instance.footerPanel.GetPlayerHP().SetHPDelay( delaytTime );
	}
	
	//アトリビュートに応じてフッターBGをミニ化を含めて色々変更処理.
	public static void FooterBGChangeAttribute(GameDefine.AttributeType attType)
	{
		Instance.footerPanel.GetFooterAttribute().ChangeAttribute(attType);
	}

	//-------------------------------------
	//戦闘画面に置いて、キャラの強さを表示させるラベルの設定
	//-------------------------------------
	
	//経過時間で上がるプラスをラベルに加算して表示させる.
	public static void RefreshIndexSTRLabel( int index )
	{
		// Applies the current time-based STR bonus (AddSTR) to a single princess label.
		Instance._RefreshSTRLabel( GameInGameDataManager.GetInGameDataRatio().AddSTR, index );
	}
	
	//全てのスキル姫の補正をラベルに反映する.
	public static void RefreshAllSTRLabel()
	{
		// Refreshes every princess cell from 0 up to the container's content count with the same
		// AddSTR bonus.
		int principessCount = GetPrincessContainer().GetPrincessContentCount();

		for( int i = 0; i < principessCount; i++ )
		{
			Instance._RefreshSTRLabel( GameInGameDataManager.GetInGameDataRatio().AddSTR, i );
		}
	}

	//全ての補正値を初期値に戻す.
	public static void ResetAllSTRLabel()
	{
		int principessCount = GetPrincessContainer().GetPrincessContentCount();

		for( int i = 0; i < principessCount; i++ )
		{
			Instance._ResetIndexSTRLabel( i );
		}
	}

	//プリンセス指定でSTRLabelを直接変える.
	public static void SetSTRLabelDirect( int himeIndex, int str )
	{
		GetPrincessContainer().GetPrincessContent(himeIndex).SetSTRLabel( str );
	}

	//インデックスで指定して初期表記に戻す.
	private void _ResetIndexSTRLabel( int index )
	{
		// Reset keeps only the leader skill factors. The normal skill ratio is 0, the ability
		// ratio 1, the bonus 0 and the reduction ratio 1. For example, a base STR of 100 with a
		// leader product of 1.2 shows 120.
		GameInGameDataRatio _data = GameInGameDataManager.GetInGameDataRatio();

		//補正の計算.キャラのパラメータ × スキル補正.
		float tmpLeaderSkillRatio = ( 
			_data.GetLSBonusAttackRatio( index ) *
			_data.GetLSAttackRatio( index ) *
			_data.STRLeaderSkillRatio );

		float tmpNormalSkillRatio = 0;
		float tmpAbilityRatio = 1.0f;

		Instance._RefreshSTRLabelBase( index, tmpLeaderSkillRatio, tmpNormalSkillRatio, tmpAbilityRatio, 0, 1.0f );
		//ログに吐いて確認する処理
		Debug.Log( InGameLogUtility.Log( "||| leaderSkillRatio: " + tmpLeaderSkillRatio + " ||| normalSkillRatio " + tmpNormalSkillRatio + " ||| abilityRatio " + tmpAbilityRatio ) );
	}

	//インデックスを指定してメソッドを呼び出してあげる.
	private void _RefreshSTRLabel( int addSTR, int index )
	{
		GameInGameDataRatio _data = GameInGameDataManager.GetInGameDataRatio();

		float tmpLeaderSkillRatio = ( 
			_data.GetLSBonusAttackRatio( index ) *
			_data.GetLSAttackRatio( index ) *
			_data.STRLeaderSkillRatio );

		// Unlike the reset, the refresh uses the current skill and ability ratios and the quest's
		// STR reduction ratio.
		float tmpNormalSkillRatio = _data.STRSkillRatio;
		float tmpAbilityRatio = _data.STRAbilityRatio;

		Instance._RefreshSTRLabelBase( index, tmpLeaderSkillRatio, tmpNormalSkillRatio, tmpAbilityRatio, addSTR, GameInGameDataManager.GetTempQuestStatus().subStrRatio );
	}

	//実際にラベルの書き替えを行う.
	private int _RefreshSTRLabelBase( int index, float leaderSkillRatio, float normalSkillRatio, float abilityRatio, int addSTR, float subSTRRatio)
	{
		// Computes base times leader times ability, adds base times the normal skill ratio, adds
		// addSTR, then scales by subSTRRatio. For example, base 200, leader 1.5, ability 1.1,
		// normal 0.2, add 30 and sub 0.9 gives 330 + 40 + 30 = 400, then 400 × 0.9 = 360.
		float tempStr = GameInGameDataManager.GetTempQuestStatus().hime[index].GetSTR();

		float str = tempStr * ( leaderSkillRatio * abilityRatio );

		str += tempStr * normalSkillRatio;

		str += addSTR;

		//ラインハルト効果によるステ減少
		str *= subSTRRatio;

		//四捨五入して整数にする.
		int roundStr = Mathf.RoundToInt( str );

		//実際に表示してあげる.
		SetSTRLabelDirect( index, roundStr );

		// Returns the rounded value written to the label. Mathf.RoundToInt sends exact halves to
		// the even integer, so 2.5 becomes 2.
		return roundStr;
	}

	//---------------------
	// ユーティリティメソッド
	//---------------------
	public static void UIHide(bool isSmooth = true)
	{
		// Hides the battle state info, counters, menu button, time gauge and footer. isSmooth
		// applies only to the footer.
		GetHeaderPanel().GetBattleStateInfo().Hide();
		GetHeaderPanel().HideCounterWrapper();
		GetHeaderPanel().HideMenuButton();
		HideLimitTimeGauge();
		GetFooterPanel().Hide(isSmooth);
	}
	
	public static void UIShow()
	{
	}
	
	//クリアの後に表示するボタン.
	public static GameObject CreateButton(GameObject parentObj)
	{
		// Loads the clear button prefab and instantiates it as a child of the given parent on each
		// call.
		return InGameUtility.InstantiateAddChild(parentObj, (GameObject)Resources.Load("Game/Prefabs/GUI/ClearButton"));
	}

	public static void SetGameSequence(GameSequenceBase sequence)
	{
		// Writes through _instance rather than Instance, so no tag search runs. This must be
		// called after Awake has registered the manager.
		_instance.gameSequence = sequence;
	}
}
