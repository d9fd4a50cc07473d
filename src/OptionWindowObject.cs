/*
 * Runs the options panel inside an OptionWindow. The volume sliders write straight to SoundManager
 * and the local user data. The toggle buttons flip stored flags and swap their sprites. The
 * support mail, reload, migration, policy and reset buttons each open another window.
 * SetWindowType has to run before Start, which reads the window type once to adjust the layout.
 * Most of the window-opening handlers share the _onButton guard: they set it when their flow
 * starts, and that flow's callbacks clear it when it ends.
 */
using UnityEngine;
using System;
using TalsaRa;

public class OptionWindowObject : MonoBehaviour
{
	public enum WindowType {
		NONE,
		TITLE,
		HOME,
	}
	
	
	#region serialize variables

	[SerializeField] private UISlider _bgmSlider;
	[SerializeField] private UISlider _seSlider;
	[SerializeField] private GameObject _operatorButton;
	[SerializeField] private GameObject _migrationButton;
	[SerializeField] private GameObject _reloadButton;
	[SerializeField] private GameObject _resetButton;

	#endregion

	#region private member variables 

	/// <summary>
	/// Parent OptionWindow, found in Start; closing it and positioning the migration window both
	/// depend on it.
	/// </summary>
	private OptionWindow _option;
	/// <summary>
	/// Volumes captured in Start, before any slider change; OnBack compares them with the live
	/// values to decide whether saving is needed.
	/// </summary>
	private float _bgm;
	private float _se;
	/// <summary>
	/// Shared busy flag: a guarded handler returns at once while it is true, and the closing
	/// callbacks of each dialog reset it to false.
	/// </summary>
	private bool _onButton;
	/// <summary>
	/// Lets the first OnSEChange call skip its preview sound; every later change may play the tap.
	/// </summary>
	private bool _firstSEChange = true;
	private WindowType _type = WindowType.NONE;
	#endregion
	
	// 変更するフラグ
	public UISprite sprite_changeLoadFullSizeHimeImage;
	public UISprite sprite_changeLoadVoiceEnable;

	#region mono methods

	private void Start()
	{
		InitSliderChangeLoadFullSizeHimeImage();	
		InitSliderChangeLoadVoiceEneble();
		_option = NGUITools.FindInParents<OptionWindow>(gameObject);
		_bgm = SoundManager.Instance.GLOBAL_BGM_VOLUME;
		_se  = SoundManager.Instance.GLOBAL_SE_VOLUME;
		_bgmSlider.value = _bgm;
		_seSlider.value = _se;
		switch(_type) 
		{
			case WindowType.TITLE:
				break;
			// HOME hides the reload button and moves the migration button 145 units left to take
			// its place; TITLE and NONE keep the prefab layout.
			case WindowType.HOME:
				{
					_reloadButton.SetActive(false);
					_migrationButton.transform.localPosition += new Vector3(-145f, 0f, 0f);
					break;
				}
		}
		_onButton = false;
	}

	private void Update()
	{
	}

	#endregion

	#region public methods

	/// <summary>
	/// Only takes effect if called before Start runs; OnMigrationButton also passes this type on
	/// when it rebuilds the option window.
	/// </summary>
	public void SetWindowType(WindowType type) { _type = type; }
	
	#endregion

	#region private methods

	private void OnBack()
	{
		SoundManager.PlaySE("Common", "back");

		// Saves only if either volume differs from its Start value; Equals compares floats
		// exactly, so a slider dragged away and back to the same value causes no save.
		if( 
			_bgm.Equals(SoundManager.Instance.GLOBAL_BGM_VOLUME) == false ||
			_se.Equals(SoundManager.Instance.GLOBAL_SE_VOLUME) == false
			){
			DataManager.SaveLocalData();
		}
		
		_option.SetFrontDammyHitArea(true);
		_option.Close();
	}

	public void OnBGMChange(float val)
	{
		// The sound volume changes at once and the user data is updated in memory; OnBack writes
		// it to storage when a volume changed.
		SoundManager.Instance.GLOBAL_BGM_VOLUME = val;
		DataManager.GetLocalUserData().SetBgmVolume(val);
	}

	public void OnSEChange(float val)
	{
		SoundManager.Instance.GLOBAL_SE_VOLUME = val;
		DataManager.GetLocalUserData().SetSeVolume(val);

		if( _firstSEChange )
		{
			_firstSEChange = false;
			return;
		}
		
		// Plays the preview on channel 15 only when nothing is playing there, so a fast drag does
		// not stack tap sounds.
		if( SoundManager.IsPlaySE(15) == false ) 
		{
			SoundManager.PlaySE("Common", "tap", 15);
		}
	}

	private void OnOperatorButton()
	{
		if( _onButton ) 
		{
			return;
		}
		_onButton = true;
		SoundManager.PlaySE("Common", "tap");

		OptionWindow obj = NGUITools.FindInParents<OptionWindow>(gameObject);
		// The mail confirmation is created under the option window's parent; OnMailShow and
		// OnMailCancel both end the flow by clearing _onButton.
		ConfirmWindowMailer confWin = CommonWindowBase.Create<ConfirmWindowMailer>(obj.transform.parent.gameObject);
		confWin.SetRenderQ(3600);
		confWin.SetUp(OnMailShow, OnMailCancel);
		confWin.Open();
		
	}
	private void OnMailShow() 
	{
		// Both callbacks passed to Show clear the guard, so the flow is released whichever one the
		// mail manager calls.
		MonoBehaviourSingleton<SupportMailManager>.Instance.Show( () => {
			_onButton = false;
		} , () => {
			_onButton = false;
		} );
	}
	private void OnMailCancel() 
	{
		_onButton = false;
	}

	/// <summary>
	/// Deletes continue, master, hime info and daily data, then shows a completion popup; pressing
	/// its close button is what releases _onButton.
	/// </summary>
	private void RemoveMasterAsset()
	{
		DataManager.RemoveContinueData();
		DataManager.RemoveMasterData();
		DataManager.RemoveMasterHimeInfoData();
		DataManager.RemoveDailyData();
		
		//リロードのポップアップ
		ConfirmWindow confWin = CommonWindowBase.Create<ConfirmWindow>(gameObject);
		confWin.SetRenderQ(3600);
		confWin.MainText = GameDefine.GetLocalString("OPTION_RELOAD_COMP");
		confWin.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, 
		                      (ConfirmWindow win) =>
		{
			confWin.Close();
			_onButton = false;
		});
		confWin.Open();
	}

	private void OnReloadButton()
	{
		if( _onButton ) 
		{
			return;
		}
		_onButton = true;
		SoundManager.PlaySE("Common", "tap");
		ConfirmWindow confWin = CommonWindowBase.Create<ConfirmWindow>(gameObject);
		confWin.SetRenderQ(3600);
		confWin.MainText = GameDefine.GetLocalString("OPTION_RELOAD_CONF");
		confWin.encoding = false;
		// endAction is set before Close, so the guard clears only after the dialog has finished
		// closing.
		confWin.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
			(ConfirmWindow win) =>　{
				win.endAction = () => {
					_onButton = false;
				};
				win.Close();
			});
		confWin.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
		                (ConfirmWindow win) => {
			                win.Close();
			                // ここで通信して一度ログインしてからマスターデータを全て削除する
			                if(AccountManager.GetUserId() == 0){
				                RemoveMasterAsset();
			                }else{
								UchihimeGameService.Instance.LoadUserStatus(
									() => {
										RemoveMasterAsset();
									},
									(errorInfo) => {
										_onButton = false;
									});
			                }
		                });
		confWin.Open();
	}

	private void OnMigrationButton()
	{
		if( _onButton ) 
		{
			return;
		}
		_onButton = true;
		SoundManager.PlaySE("Common", "tap");
		// The migration window is built in the option window's endAction, so it appears only after
		// the option window has closed; its back button rebuilds a new option window with the same
		// _type under the same parent.
		_option.endAction = () => {
				var confWin = CommonWindowBase.Create<ConfirmWindowMigration>(_option.gameObject.transform.parent.gameObject);
				confWin.ParentGameObject = _option.gameObject.transform.parent.gameObject;
				confWin.OnClickBackButton += (_migrationWindow) => {
					_migrationWindow.endAction = () => {
						var old = OptionWindow.CreateOptionWIndow(confWin.ParentGameObject, this._type);
						old.Open();
					};
					_migrationWindow.Close();
				};
				confWin.Open();
		};
		_option.Close();
		
	}

	/// <summary>
	/// Returns while another flow holds the guard; otherwise opens the user policy page in a web
	/// view under the top UI root, without taking the guard.
	/// </summary>
	private void OnUserPolicyButton()
	{
		if( _onButton ) 
		{
			return;
		}
		SoundManager.PlaySE("Common", "tap");

		WebViewWindow webViewWindow = WebViewWindow.Create(
			GameUtility.GetTopUIRootObject(),
			GameDefine.USER_POLICY_PARROT_URL,
			Localize.Get( "web_view_title_user_policy" )
		);
		webViewWindow.Open();
	}

	#endregion
	
	/// <summary>
	/// Sets the sprite from the stored flag so the toggle matches saved state when the panel opens.
	/// </summary>
	private void InitSliderChangeLoadFullSizeHimeImage()
	{
		if ( DataManager.IsLoadFullSizeHimeImage() )
		{
			sprite_changeLoadFullSizeHimeImage.spriteName = "option_OnButton";	
		}
		else
		{
			sprite_changeLoadFullSizeHimeImage.spriteName = "option_OffButton";	
		}
	}
	
	private void InitSliderChangeLoadVoiceEneble()
	{
		if ( DataManager.IsVoiceEnable() )
		{
			sprite_changeLoadVoiceEnable.spriteName = "option_OnButton";	
		}
		else
		{
			sprite_changeLoadVoiceEnable.spriteName = "option_OffButton";	
		}
	}
	
	private void OnChangeLoadFullSizeHimeImage ()
	{
		SoundManager.PlaySE("Common", "tap");
		// The new value is the stored flag inverted, not the sprite state, so the sprite always
		// ends up matching what was saved.
		var isOn = !DataManager.IsLoadFullSizeHimeImage();
		Debug.Log("OnChangeLoadFullSizeHimeImage to  =" + isOn);
		DataManager.SetLoadFullSizeHimeImageFlag(isOn);
		sprite_changeLoadFullSizeHimeImage.spriteName = isOn ? "option_OnButton" : "option_OffButton";
	}
	
	private void OnChangeVoiceSetting ()
	{
		SoundManager.PlaySE("Common", "tap");
		var isOn = !DataManager.IsVoiceEnable();
		Debug.Log("OnChangeVoiceSetting to  =" + isOn);
		DataManager.SetVoiceEnable(isOn);
		sprite_changeLoadVoiceEnable.spriteName = isOn ? "option_OnButton" : "option_OffButton";
	}

	private void OnResetButton()
	{
		if( _onButton ) 
		{
			return;
		}
		_onButton = true;
		SoundManager.PlaySE("Common", "tap");
		ConfirmWindowDataReset resetWindow = CommonWindowBase.Create<ConfirmWindowDataReset>(this.gameObject);
		resetWindow.SetRenderQ(3600);
		// On OK the reset runs in endAction after the dialog closes: it clears the user token,
		// removes all data, and shows a completion popup whose button closes it and attaches the
		// move to the Title scene as its endAction.
		resetWindow.OnClickOkButton += () =>
		{
			resetWindow.endAction = () =>
			{
				NativePlatformManager.Instance.user_token = string.Empty;
				DataManager.RemoveAllData();
				
				ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(this.gameObject);
				confirmWindow.SetRenderQ(3600);
				confirmWindow.MainText = GameDefine.GetLocalString("OPTION_RESET_COMP");
				confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,(ConfirmWindow win) =>
				{
					win.Close();
					// 閉じたらタイトル画面に遷移
					win.endAction = () =>
					{
						GameManager.ChangeScene(GameManager.Scenes.Title);
					};
					
					_onButton = false;
				});
				confirmWindow.Open();
			};
			resetWindow.Close();
		};
		
		// Cancel releases the guard only after the reset dialog has finished closing.
		resetWindow.OnClickCancelButton += () =>
		{
			resetWindow.endAction = () =>
			{
				_onButton = false;
			};
			resetWindow.Close();
		};
		resetWindow.Open();
	}
}
