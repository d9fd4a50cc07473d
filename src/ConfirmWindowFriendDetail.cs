/*
 * Shows a friend-detail dialog for one guest. SetUp must supply the guest and a change callback
 * before the window starts, because OnConfirmStart loads the prefab, routes its button messages
 * here and calls ChangeDetail to fill the labels and buttons from the guest's follow state. The
 * follow handler calls the game service directly, and the two release handlers first ask for
 * confirmation. On success an OK window opens whose end action runs the change callback and
 * redraws the detail. On failure only the error callback runs, and isDataChanged records that a
 * request succeeded.
 */
using UnityEngine;
using System;

public class ConfirmWindowFriendDetail : ConfirmWindow 
{
	private UILabel _nameLabel;
	private UILabel _followStateLabel;
	private UILabel _followerStateLabel;
	private GameObject _followBtn;
	private GameObject _followReleaseBtn;
	private GameObject _followerReleaseBtn;
	private UISprite _spriteReration;

	private IGuestHimeStatus _guestHime;
	private Action _changeAction;

	private Action _errorAction;

	public bool isDataChanged;

	protected override void OnConfirmStart()
	{
		GameObject mainObject = (GameObject)Instantiate( 
			Resources.Load("Shared/Prefabs/ConfirmWindowFriendDetail") );
		GameUtility.InitializeLocalTransform( _mainObject, mainObject );

		// Each UIButtonMessage in the prefab is pointed at this object, so its messages reach this
		// component's handlers.
		foreach(UIButtonMessage uibm in mainObject.GetComponentsInChildren<UIButtonMessage>())
		{
			uibm.target = gameObject;
		}

		_nameLabel = mainObject.transform.Find("UserName").GetComponent<UILabel>();
		_followStateLabel = mainObject.transform.Find("FollowText").GetComponent<UILabel>();
		_followerStateLabel = mainObject.transform.Find("FollowerText").GetComponent<UILabel>();
		_followBtn = mainObject.transform.Find("FollowBTN").gameObject;
		_followReleaseBtn = mainObject.transform.Find("FollowReleaseBTN").gameObject;
		_followerReleaseBtn = mainObject.transform.Find("FollowerReleaseBTN").gameObject;
		_spriteReration = mainObject.transform.Find("SpriteFriendRelation").GetComponent<UISprite>();

		// ChangeDetail needs the lookups above and the guest from SetUp; without SetUp it logs an
		// error and leaves the prefab's labels and buttons as they are.
		ChangeDetail();

		size = new Vector2( 518f, 454f );
		yoffset = 0f;
	}

	private void ChangeDetail()
	{
		if( _guestHime == null ) 
		{
			Debug.LogError("ConfirmWindowFriendDetail - hime nothing!");
			return;
		}

		_nameLabel.text = _guestHime.userName;
		
		bool isFollow = false;
		bool isFollower = false;
		string relationStr;
		
		// For example, FOLLOW_MUTUAL sets both flags and picks the sprite
		// "friend_plate_relation_bestfriend". An unlisted value falls to default like NONE, with
		// both flags false and the "guest" sprite.
		switch(_guestHime.followState)
		{
		case GameDefine.FollowHimeState.NONE :
		default:
			relationStr = "guest";
			break;
		case GameDefine.FollowHimeState.FOLLOW :
			isFollow = true;
			relationStr = "follow";
			break;
		case GameDefine.FollowHimeState.FOLLOWER :
			isFollower = true;
			relationStr = "follower";
			break;
		case GameDefine.FollowHimeState.FOLLOW_MUTUAL :
			isFollow = true;
			isFollower = true;
			relationStr = "bestfriend";
			break;
		}
		
		_spriteReration.spriteName = "friend_plate_relation_" + relationStr;
		
		string onText = GameDefine.GetLocalString("friend_wnd_info_on");
		string offText = GameDefine.GetLocalString("friend_wnd_info_off");

		
		// The follow button and the follow-release button are shown exclusively, so only the
		// action that fits the current state is offered.
		if(isFollow)
		{
			_followBtn.SetActive(false);
			_followReleaseBtn.SetActive(true);
		}
		else
		{
			_followBtn.SetActive(true);
			_followReleaseBtn.SetActive(false);
		}
		
		// The follower-release button is shown only for FOLLOWER and FOLLOW_MUTUAL.
		if(isFollower)
		{
			_followerReleaseBtn.SetActive(true);
		}
		else
		{
			_followerReleaseBtn.SetActive(false);
		}

		_followStateLabel.text = GameDefine.GetLocalString("friend_wnd_info_follow_state"
		                                              , isFollow ? onText : offText);
		_followerStateLabel.text = GameDefine.GetLocalString("friend_wnd_info_follower_state"
		                                                , isFollower ? onText : offText);
	}

	/// <summary>
	/// The guest stored here is read by ChangeDetail and by all three service requests, so this
	/// must run before the window starts.
	/// </summary>
	public void SetUp(IGuestHimeStatus guestHime, Action changeAction)
	{
		_guestHime = guestHime;
		_changeAction = changeAction;
	}

	public void SetErrorAction(Action errorAction)
	{
		_errorAction = errorAction;
	}

	private void OnClose()
	{
		SoundManager.PlaySE("Common", "back");
		Close();
	}

	private void OnFollow()
	{
		SoundManager.PlaySE("Common", "decision");
		UchihimeGameService.Instance.Following(_guestHime,
		                                       delegate () {

			var homeSceneMgr = NGUITools.FindInParents<HomeSceneManager>(gameObject);
			if(homeSceneMgr != null)
			{
				homeSceneMgr.GetPowerInfoGroup().CheckPowerInfoStamp(PowerInfoGroup.PowerInfoPlace.FRIEND);
			}

			CreateOkWindow(GameDefine.GetLocalString("forllower_follow_confirm_comp"));
			// The flag is set when the request succeeds, whether or not the OK window is later
			// dismissed.
			isDataChanged = true;
		},
		                                       delegate(SgApiErrorInfo errorInfo) {
			// On failure no OK window opens, so neither the change callback nor the redraw runs.
			if(_errorAction != null)
			{
				_errorAction();
			}
		});
	}

	private void OnFollowRelease()
	{
		SoundManager.PlaySE("Common", "decision");

		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject ) as ConfirmWindow;
		cw.MainText = GameDefine.GetLocalString("follow_release_confirm_window");
		
		// NO only closes the prompt; the request is sent from the YES handler after its prompt
		// closes.
		cw.AddButtonData( ConfirmWindow.ButtonData.ButtonType.NO, 
		                 delegate(ConfirmWindow cwCancel) { cwCancel.Close(); } );
		cw.AddButtonData( ConfirmWindow.ButtonData.ButtonType.YES, 
		                 delegate(ConfirmWindow cwOk) {

			cwOk.Close();
			// _guestHime is read when YES is pressed, not when the prompt was built.
			UchihimeGameService.Instance.UnFollow(_guestHime,
			                                      delegate() {
				CreateOkWindow(GameDefine.GetLocalString("release_confirm_comp"));
				isDataChanged = true;
			},
			                                      delegate(SgApiErrorInfo errorInfo) {
				if(_errorAction != null)
				{
					_errorAction();
				}
			});

		} );

		cw.Open();
	}

	private void OnFollowerRelease()
	{
		SoundManager.PlaySE("Common", "decision");
		
		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject ) as ConfirmWindow;
		// Same confirm-then-request flow as OnFollowRelease, but calling ReleaseFollower.
		cw.MainText = GameDefine.GetLocalString("follower_release_confirm_window");
		
		cw.AddButtonData( ConfirmWindow.ButtonData.ButtonType.NO, 
		                 delegate(ConfirmWindow cwCancel) { cwCancel.Close(); } );
		cw.AddButtonData( ConfirmWindow.ButtonData.ButtonType.YES, 
		                 delegate(ConfirmWindow cwOk) {
			cwOk.Close();
			
			UchihimeGameService.Instance.ReleaseFollower(_guestHime,
			                                      delegate() {
				CreateOkWindow(GameDefine.GetLocalString("release_confirm_comp"));
				isDataChanged = true;
			},
			                                      delegate(SgApiErrorInfo errorInfo) {
				if(_errorAction != null)
				{
					_errorAction();
				}
			});
			
		} );
		
		cw.Open();
	}

	/// <summary>
	/// Used only after a successful request; the OK window ties the refresh to its own closing.
	/// </summary>
	private void CreateOkWindow(string str)
	{
		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject ) as ConfirmWindow;
		cw.MainText = str;
		
		cw.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, 
		                 delegate(ConfirmWindow cwEnd) {
			
			cwEnd.Close();
			// The end action calls _changeAction if one was given, then ChangeDetail re-reads
			// _guestHime to redraw the labels and buttons.
			cwEnd.endAction = delegate() {
				if(_changeAction != null)
				{
					_changeAction();
				}
				ChangeDetail();
			};
		});
		
		cw.Open();
	}
}
