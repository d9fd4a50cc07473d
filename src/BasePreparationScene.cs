using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 処理準備シーン
/// </summary>
public class BasePreparationScene : MonoBehaviour
{
	private const int SIGNAL_UPDATE					= 1;

	private const int SIGNAL_MASTER_GET				= 2;
	private const int SIGNAL_ASSET_GET				= 3;
	private const int SIGNAL_EXEC_END				= 4;

	private const int SIGNAL_USER_LOAD				= 5;
	private const int SIGNAL_INIT_SETTING			= 6;
	private const int SIGNAL_PARROT_INIT			= 7;
	private const int SIGNAL_PARROT_REGISTER		= 8;
	private const int SIGNAL_REGISTER				= 9;
	private const int SIGNAL_PARROT_CONNECT			= 10;

	private const int SIGNAL_USER_POLICY_CHANGED	= 21;
	private const int SIGNAL_USER_POLICY_CONFIRM	= 22;

	private const int SIGNAL_EXCHANGE_LANRORIO_CONNECT	= 31;
	private const int SIGNAL_EXCHANGE_EXECUTE		= 32;

	[NonSerialized]
	FSMSupport			_mainFSM	= new FSMSupport();

	bool				_continueResult;

	bool				_userLoadFlg;

	int					_userLoadCt;

	void Start()
	{
		_continueResult	= false;			
		_userLoadFlg	= false;			

		if (DataManager.Instance.LoadContinueData())
		{
			if (TutorialManager.IsTutorialEnd == true)
			{
				// チュートリアル終了ならコンティニューデータを削除
				DataManager.RemoveContinueData();
			}
			else
			{
				_userLoadFlg = true;

				if (DataManager.GetQuestResultStatus() != null)
					_continueResult	= true;
			}
		}

		_mainFSM.ChangeState(State_UserPolicy);
	}
	void Update()
	{
		_mainFSM.Dispatch(SIGNAL_UPDATE);
	}

	void _OnEnableScene()
	{
	}

	void _OnDisableScene()
	{
	}

	#region STATE_USER_POLICY

	void State_UserPolicy(int signal)
	{
		switch ( signal )
		{
		case FSMSupport.ENTRY_SIGNAL:
			if ((DataManager.GetLocalUserData() == null) ||
				(DataManager.GetLocalUserData() != null && !DataManager.GetLocalUserData().DidAgreeUserPolicy))
			{
				// ローカルユーザーデータが無い場合は規約を確認させる
				_mainFSM.Dispatch(SIGNAL_USER_POLICY_CHANGED);
			}
			else
			{
				// 規約同意が１回でも出ていれば初期化ステートへ
				_mainFSM.ChangeState(State_Init);
			}
			break;

		// ユーザーポリシーが変更されたとき
		case SIGNAL_USER_POLICY_CHANGED:
			ConfirmWindow confirmWindow = CommonWindowBase.Create< ConfirmWindow >(this.gameObject);
			confirmWindow.MainText = Localize.Get("USER_POLICY_CHANGED");
			confirmWindow.MainTextAlign = ConfirmWindow.Align.CENTER;
			confirmWindow.AddButtonData(
				ConfirmWindow.ButtonData.ButtonType.FORWARD,
				(ConfirmWindow _cw) => 
				{
					_cw.Close();
				},
				0f
			);
			confirmWindow.endAction = ()=>
			{
				// 規約非同意の場合はユーザーポリシーの確認に
				_mainFSM.Dispatch(SIGNAL_USER_POLICY_CONFIRM);
			};
			confirmWindow.Open();
			break;

		// ユーザーポリシーを確認したとき
		case SIGNAL_USER_POLICY_CONFIRM:
			// ユーザーポリシーを開く
			ConfirmWindowUserPolicy userPolicyWindow = CommonWindowBase.Create<ConfirmWindowUserPolicy>(this.gameObject);
			userPolicyWindow.OnClickNotAgreeButton += () =>
			{
				// 同意していない場合
				userPolicyWindow.endAction = ()=>
				{
					// 規約非同意の場合は再度ユーザーポリシーへ
					_mainFSM.Dispatch(SIGNAL_USER_POLICY_CHANGED);
				};
				userPolicyWindow.Close();
			};
			userPolicyWindow.OnClickAgreeButton += () =>
			{
				//同意している場合
				userPolicyWindow.endAction = ()=>
				{
					// ユーザーデータへの登録
					if (DataManager.GetLocalUserData() != null)
					{
						DataManager.GetLocalUserData().DidAgreeUserPolicy = true;
						DataManager.SaveLocalData();
					}
					// 初期化状態へ
					_mainFSM.ChangeState(State_Init);
				};
				userPolicyWindow.Close();
			};
			userPolicyWindow.Open();
			break;
		}
	}

	#endregion

	#region STATE_INIT
	void State_Init( int signal )
	{
		switch ( signal )
		{
		case FSMSupport.ENTRY_SIGNAL:
			_mainFSM.Dispatch(SIGNAL_PARROT_INIT);
			break;

		// Parrot初期化
		case SIGNAL_PARROT_INIT:
			StartCoroutine(CheckParrot());
			break;

		case SIGNAL_INIT_SETTING:
			if (AccountManager.IsUserRegistrationExist())
			{
				// ユーザーState
				if (DataManager.GetUserStatus() == null || DataManager.GetLocalUserData().IsErrorActionFlag(GameDefine.ErrorActionStateFlag.USER_LOAD) || !_userLoadFlg)
				{
					_mainFSM.ChangeState(State_UserLoad);
				}
				else
				{
					if (TutorialManager.IsTutorialEnd == true)
					{
						if (!AccountManager.IsConnect())
						{
							TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_ED);
						}
					}

					_mainFSM.ChangeState(State_Exec);
				}
			}
			else
			{
				_mainFSM.ChangeState(State_RegistConfirm);
			}
			break;
		}
	}

	void State_UserLoad( int signal )
	{
		switch ( signal )
		{
		case FSMSupport.ENTRY_SIGNAL:
			_userLoadCt = 2;
			break;

		case SIGNAL_PARROT_CONNECT:
			UchihimeGameService.Instance.ParrotConnect(
				true
				, () =>
				{
					_mainFSM.Dispatch(SIGNAL_USER_LOAD);
				}
				, (SgApiErrorInfo errorInfo) =>
				{
					if (errorInfo.ErrorCode == GameDefine.ApiErrorCode.PARROT_USER_NOT_FOUND
						|| errorInfo.ErrorCode == GameDefine.ApiErrorCode.PARROT_TOKEN_NOT_FOUND)
					{
						// ゲーム側入力の引継きユーザーが見当たらない
						_mainFSM.ChangeState(State_RegistConfirm);
					}
					else
					{
						// 失敗時はもう一度
						_mainFSM.Dispatch(FSMSupport.ENTRY_SIGNAL);
					}
				}
			);
			break;

		case SIGNAL_USER_LOAD:
			// ユーザーロード
			UchihimeGameService.Instance.LoadUserStatus(()=>{
				_userLoadFlg	= true;
				_mainFSM.ChangeState(State_Init);
			}
			,(SgApiErrorInfo errorInfo)=>{
				if (!GameManager.IsChangeScene())
				{
					GameManager.ChangeScene(GameManager.Scenes.Title, null, true);
				}
			});
			break;

		case SIGNAL_UPDATE:
			if (_userLoadCt > 0)
			{
				_userLoadCt--;
				if (_userLoadCt == 0)
				{
					_mainFSM.Dispatch(SIGNAL_PARROT_CONNECT);
				}
			}
			break;
		}
	}

	void State_RegistConfirm( int signal )
	{
		switch ( signal )
		{
		case FSMSupport.ENTRY_SIGNAL:
			ConfirmWindowUserRegistration userRegistrationWindow = CommonWindowBase.Create< ConfirmWindowUserRegistration >(this.gameObject);
			userRegistrationWindow.OnClickNewGameButton += () => // newゲームする
			{
				userRegistrationWindow.endAction = () => 
				{
					_mainFSM.ChangeState(State_UserRegist);
				};
				userRegistrationWindow.Close();
			};
			userRegistrationWindow.OnClickLanrorioButton += () => // amebaパスで引き継ぐ
			{
				userRegistrationWindow.endAction = () => 
				{
					_mainFSM.ChangeState(State_RegistContinueConfirm);
				};
				userRegistrationWindow.Close();
			};
			userRegistrationWindow.OnClickMigrationButton += () => { // 他プラットフォームから引き継ぐ
				userRegistrationWindow.endAction = () => 
				{
					ConfirmWindowMigration migrationWindow = CommonWindowBase.Create<ConfirmWindowMigration>(this.gameObject);
					migrationWindow.ParentGameObject = this.gameObject;
					migrationWindow.OnClickBackButton += (ConfirmWindow _migrationWindow) => { // 戻るを押下
						_migrationWindow.endAction = () => 
						{
							// ユーザー登録確認ウィンドウに戻る
							_mainFSM.ChangeState(State_RegistConfirm);
						};
						_migrationWindow.Close();
					};
					migrationWindow.Open();		
				};
				userRegistrationWindow.Close();

			};
			userRegistrationWindow.Open();
			break;
		}
	}

	void State_UserRegist( int signal )
	{
		switch ( signal )
		{
		case FSMSupport.ENTRY_SIGNAL:
			_mainFSM.Dispatch(SIGNAL_PARROT_REGISTER);
			break;
		case SIGNAL_PARROT_REGISTER:
			StartCoroutine(ApplicationCreate());
			break;

		case SIGNAL_REGISTER:
			// 新規ユーザー登録
			UchihimeGameService.Instance.UserRegist(() =>
            {
				_mainFSM.ChangeState(State_Exec);
			}
			, (SgApiErrorInfo errorInfo) =>
			{
				if (!GameManager.IsChangeScene())
				{
					GameManager.ChangeScene(GameManager.Scenes.Title, null, true);
				}
			});
			break;
		case SIGNAL_UPDATE:
			break;
		}
	}

	void State_RegistContinueConfirm( int signal )
	{
		switch ( signal )
		{
		// 引継ぎ確認ダイアログ生成
		case FSMSupport.ENTRY_SIGNAL:
			var window = CommonWindowBase.Create< ConfirmWindow >(this.gameObject);
			var text = "PARROT_EXCHANGE_CONFIRM_IPHONE";
			#if UNITY_ANDROID
			text = "PARROT_EXCHANGE_CONFIRM_ANDROID";
			#endif
			window.MainText = Localize.Get(text);
			window.AddButtonData(
				ConfirmWindow.ButtonData.ButtonType.BACK,
				(ConfirmWindow _confirmDialog) => 
				{
					_confirmDialog.endAction = () =>
					{
						_mainFSM.ChangeState(State_RegistConfirm);
					};
					_confirmDialog.Close();
				},
				0f
			);
			window.AddButtonData(
				ConfirmWindow.ButtonData.ButtonType.NEXT,
				(ConfirmWindow _confirmDialog) => 
				{
					_confirmDialog.endAction = () =>
					{
						_mainFSM.ChangeState(State_ExchangeLanrorioToParrot);
					};
					_confirmDialog.Close();
				},
				0f
			);
			window.Open();
			break;
		}
	}

	void State_Exec( int signal )
	{
		switch ( signal )
		{
		case FSMSupport.ENTRY_SIGNAL:
			_mainFSM.Dispatch(SIGNAL_MASTER_GET);
			break;

		case SIGNAL_MASTER_GET:
			ScreenManager.ShowLoading();

			UchihimeGameService.Instance.GetMaster( false, ()=>{
				ScreenManager.HideLoading();
				_mainFSM.Dispatch(SIGNAL_ASSET_GET);
			}
			,(SgApiErrorInfo errorInfo)=>{
				ScreenManager.HideLoading();
				if (!GameManager.IsChangeScene())
				{
					GameManager.ChangeScene(GameManager.Scenes.Title, null, true);
				}
			});
			break;

		case SIGNAL_ASSET_GET:
			ScreenManager.ShowLoading();

			UchihimeGameService.Instance.AssetNew( (AssetNewDto dto)=>{
				ScreenManager.HideLoading();
				GameManager.Instance.FirstDailyCheck = true;
				_mainFSM.Dispatch(SIGNAL_EXEC_END);
			}
			,(SgApiErrorInfo errorInfo)=>{
				ScreenManager.HideLoading();
				if (!GameManager.IsChangeScene())
				{
					GameManager.ChangeScene(GameManager.Scenes.Title, null, true);
				}
			}, false );
			break;

		case SIGNAL_EXEC_END:
			NextScene();
			break;

		case SIGNAL_UPDATE:
			break;
		}
	}

	// Amebaユーザのまま進めるオプションを優先して選択したステート
	void State_ExchangeLanrorioToParrot( int signal )
	{
		switch ( signal )
		{
		case FSMSupport.ENTRY_SIGNAL:
			_mainFSM.Dispatch(SIGNAL_EXCHANGE_LANRORIO_CONNECT);
			break;

		// 引き継ぎの為のAmebaユーザー接続
		case SIGNAL_EXCHANGE_LANRORIO_CONNECT:
			ConnectToLanrorioForExchange();
			break;

		case SIGNAL_PARROT_REGISTER:
			// ロードしてから登録
			StartCoroutine(ApplicationCreate());
			break;

		case SIGNAL_REGISTER:
			_mainFSM.Dispatch(SIGNAL_EXCHANGE_EXECUTE);
			break;

		case SIGNAL_EXCHANGE_EXECUTE:
			// 引き継ぎの実行
			ExchangeToParrot();
			break;
		}
	}

	#endregion

	#region NEXT_SCENE

	void NextScene()
	{

		if (TutorialManager.IsTutorialEnd == true)
		{
			// チュートリアル終了済み
			if (AssetDataBaseManager.UpdateNeedAssetNameList() || ImageResourceManager.Instance.NeedImageDownload())
			{
				// 画像の差分がある場合はダウンロードシーンに進む
				GameManager.ChangeScene(GameManager.Scenes.Download, null, false);
			}
			else
			{
				// チュートリアル終了済み
				GameManager.ChangeScene(GameManager.Scenes.MainMenu, null, false);
			}
		}
		else
		{
			Debug.Log(TutorialManager.GetTutorialState());
			switch (TutorialManager.GetTutorialState())
			{
			case GameDefine.TutorialState.TUTORIAL_NONE:
				// 未開始
				TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_OP);
				GameManager.ChangeScene(GameManager.Scenes.Tutorial, null, true);
				break;
			case GameDefine.TutorialState.TUTORIAL_OP:
			case GameDefine.TutorialState.TUTORIAL_HIME_GET_1:
			case GameDefine.TutorialState.TUTORIAL_ED:
				GameManager.ChangeScene(GameManager.Scenes.Tutorial, null, true);
				break;
			case GameDefine.TutorialState.TUTORIAL_STAGE_1:
			case GameDefine.TutorialState.TUTORIAL_STAGE_2:
			case GameDefine.TutorialState.TUTORIAL_STAGE_3:
				//--------------------------------------------------------------
				// 戦闘中にアプリが落ちた時 Continueデータがあれば残処理を行う
				//--------------------------------------------------------------
				ContinueGameStart();
				break;
			case GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1:
			case GameDefine.TutorialState.TUTORIAL_GACHA:
			case GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2:
				GameManager.ChangeScene(GameManager.Scenes.MainMenu, null, true);
				break;
			case GameDefine.TutorialState.TUTORIAL_HIME_GET_2:
				//　クエスト中で、ガチャチュートリアルをスキップしてる場合のみ
				if (!_continueResult)
				{
					TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_GACHA);
				}
				GameManager.ChangeScene(GameManager.Scenes.MainMenu, null, true);
				break;
			case GameDefine.TutorialState.TUTORIAL_HIME_GET_3:
				//　クエスト中で、ガチャチュートリアルをスキップしてる場合のみ
				if (!_continueResult)
				{
					TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2);
				}
				GameManager.ChangeScene(GameManager.Scenes.MainMenu, null, true);
				break;
			}
		}

		_mainFSM.ChangeState(null);
	}

	void ContinueGameStart()
	{
		//--------------------------------------------------------------
		// 戦闘中にアプリが落ちた時 Continueデータがあれば残処理を行う
		//--------------------------------------------------------------
		if ( DataManager.Instance.LoadContinueData() )
		{
			if (DataManager.GetQuestResultStatus() != null)
			{
				switch (TutorialManager.GetTutorialState())
				{
				case GameDefine.TutorialState.TUTORIAL_STAGE_1:
					TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_HIME_GET_1);
					break;
				case GameDefine.TutorialState.TUTORIAL_STAGE_2:
					TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_HIME_GET_2);
					break;
				case GameDefine.TutorialState.TUTORIAL_STAGE_3:
					TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_HIME_GET_3);
					break;
				default:
					Debug.LogError("TutorialManager.GetTutorialState() - Not InGame !!!");
					return;
				}

				NextScene();
			}
			else
			{
				GameManager.ChangeScene(GameManager.Scenes.Game, null, true, false
					, new GameManager.WaitFunction[]
					{
						GameBattleObjectContainer.Load
						, GameScene.InitProgress
					}
				);
			}
		}
		else
		{
			switch (TutorialManager.GetTutorialState())
			{
			// エリザベート戦アボート
			case GameDefine.TutorialState.TUTORIAL_STAGE_1:
				TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_OP);
				break;
			// バッドストーリー戦アボート
			case GameDefine.TutorialState.TUTORIAL_STAGE_2:
				TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1);
				break;
			// 青蘭戦アボート
			case GameDefine.TutorialState.TUTORIAL_STAGE_3:
				TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2);
				break;
			default:
				Debug.LogError("TutorialManager.GetTutorialState() - Not InGame !!!");
				return;
			}

			NextScene();
		}
	}

	#endregion

	#region PARROT_FUNCTION

	IEnumerator CheckParrot()
	{
		if (AccountManager.IsUserRegistrationExist())
		{
			// 課金アイテムの復元
			bool connect = true;
			ShopManager.Instance.RecoverBuyItem(() => 
			{
				// 成功
				connect = false;
			}, () => 
			{
				// 失敗しても続行する
				connect = false;
			});
			while (connect)
			{
				yield return 0;
			}
		}

		// IDトークンの取得が必要な状態
		if (NativePlatformManager.Instance.IsNeedDeviceRegister())
		{
			bool isSuccess = false;
			while (!isSuccess)
			{
				// 端末登録APIを呼び出し
				var connection = NativePlatformApi.DeviceRegister(
				dto =>
				{
					var message = string.Format("[NativePlatformApi.DeviceRegister.Success] device_id: {0}", dto.device.id);
					Debug.Log(message);
					MonoBehaviourSingleton<UchihimeLogger>.Instance.Log(message);
					
					isSuccess = true;
				},
				dto =>
				{
					var message = string.Format("[NativePlatformApi.DeviceRegister.Error] code: {0}, message: {1}, detail: {2}", dto.code, dto.message, dto.detail);
					Debug.LogError(message);
					MonoBehaviourSingleton<UchihimeLogger>.Instance.Log(message);
				});

				yield return StartCoroutine(connection.WaitForCompletion());
			}
		}
		else if (!NativePlatformManager.Instance.IsNeedApplicationCreate())
		{
			bool isSuccess = false;	
			while (!isSuccess)
			{
				// デバイス情報更新APIを呼び出し
				var connection = NativePlatformApi.DeviceUpdate(
				dto => 
				{
					isSuccess = true;
				},
				dto => 
				{
					var message = string.Format("[NativePlatformApi.DeviceUpdate.Error] code: {0}, message: {1}, detail: {2}", dto.code, dto.message, dto.detail);
					Debug.LogError(message);
					MonoBehaviourSingleton<UchihimeLogger>.Instance.Log(message);
				});
				// 何かの理由でリクエストが発行されなかった場合用のため、nullチェックを挟む
				if (connection == null)
				{
					break;
				}
				yield return StartCoroutine(connection.WaitForCompletion());
			}
		}

		// 次のステップへ
		_mainFSM.Dispatch(SIGNAL_INIT_SETTING);

		yield break;
	}

	IEnumerator ApplicationCreate()
	{
		if (NativePlatformManager.Instance.IsNeedApplicationCreate())
		{
			ScreenManager.ShowProgress();
			
			// アプリケーションユーザー登録によるトークンの取得が必要な状態
			var isSuccess = false;
			var frmId = string.Empty;
			#if UNITY_IOS
			frmId = GameDefine.PARROT_FORM_ID;
			#endif
			#if UNITY_ANDROID
			frmId = UchihimePlugin.getFrmID();
			#endif
			while (!isSuccess)
			{
				var connection = NativePlatformApi.ApplicationCreate(
				frmId,
				dto =>
				{
					var message = "[NativePlatformApi.ApplicationCreate.Success]";
					Debug.Log(message);
					MonoBehaviourSingleton<UchihimeLogger>.Instance.Log(message);
					
					isSuccess = true;
				},
				dto =>
				{
					var message = string.Format("[NativePlatformApi.ApplicationCreate.Error] code: {0}, message: {1}, detail: {2}", dto.code, dto.message, dto.detail);
					Debug.LogError(message);
					MonoBehaviourSingleton<UchihimeLogger>.Instance.Log(message);
				});

				yield return StartCoroutine(connection.WaitForCompletion());
			}

			ScreenManager.HideProgress();
		}

		// 次のステップへ
		_mainFSM.Dispatch(SIGNAL_REGISTER);

		yield break;
	}

	void ConnectToLanrorioForExchange()
	{
		// 再度Amebaで認証するためのリセット
		UchihimeASU.Instance.ConnectReset();
		
		// 強制ログイン から LanrorioLogout時、ここでゲストに戻そうとするが
		// 第1認証通っていない場合、再度第1認証に戻ってしまい、ゲストに戻らなくなってしまうので
		// ゲストにもどしてから、第一認証に戻す
		ulong nowUserId = AccountManager.GetUserId();
		UchihimeASU.Instance.ConnectStart(
			UchihimeASU.ConnectType.FirstContinue
			, () =>
			{
				Debug.Log("ConnectStart Success! : " + nowUserId + " -> " + AccountManager.GetUserId());
				if (AccountManager.GetUserId() != 0)
				{
					_mainFSM.Dispatch(SIGNAL_PARROT_REGISTER);
				}
				else
				{
					var window = CommonWindowBase.Create< ConfirmWindow >(this.gameObject);
					window.MainText = GameDefine.GetLocalString("PARROT_EXCHANGE_NO_USER_DATA");
					window.AddButtonData(
						ConfirmWindow.ButtonData.ButtonType.NEXT,
						(ConfirmWindow _cd) => 
						{
							_cd.Close();
						},
						0f
					);
					window.endAction = () =>
					{
						_mainFSM.ChangeState(State_RegistConfirm);
					};
					window.Open();
				}
			}
			, () =>
			{
				_mainFSM.ChangeState(State_RegistConfirm);
			}
			, false
		);
	}

	void ExchangeToParrot()
	{
		Action errorAction = () =>
		{
			var window = CommonWindowBase.Create< ConfirmWindow >(gameObject);
			window.MainText = GameDefine.GetLocalString("PARROT_EXCHANGE_ERROR");
			window.AddButtonData(
				ConfirmWindow.ButtonData.ButtonType.NEXT,
				(ConfirmWindow _window) => 
				{
					window.Close();
				},
				0f
			);
			window.endAction = () =>
			{
				_mainFSM.ChangeState(State_RegistConfirm);
			};
			window.Open();
		};

		// WebViewを起動
		var webview = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.PARROT_EXCHANGE_URL, Localize.Get("web_view_title_parrot_exchange"));
		webview.closeEnd = (WebViewController.CallType callType) => 
		{
			#if UNITY_IOS
			if (callType == WebViewController.CallType.EXCHANGE_IPHONE_SUCCESS)
			{
				_mainFSM.ChangeState(State_UserLoad);
			}
			else if (callType == WebViewController.CallType.EXCHANGE_IPHONE_ERROR)
			{
				errorAction();
			}
			else
			{
				_mainFSM.ChangeState(State_RegistConfirm);
			}
			#endif
			#if UNITY_ANDROID
			if (callType == WebViewController.CallType.EXCHANGE_ANDROID_SUCCESS)
			{
				_mainFSM.ChangeState(State_UserLoad);
			}
			else if (callType == WebViewController.CallType.EXCHANGE_ANDROID_ERROR)
			{
				errorAction();
			}
			else
			{
				_mainFSM.ChangeState(State_RegistConfirm);
			}
			#endif
		};
		webview.Open();
	}

	#endregion
}
