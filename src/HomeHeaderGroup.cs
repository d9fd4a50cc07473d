/*
 * Runs the home screen's header: a status panel, two frame sprites, the left and right title
 * buttons, and a mission button with a badge. SetHeaderState records the state and tweens the
 * status panel and both frames toward fixed local offsets over 0.1 seconds. Start clears the
 * anchor offset, applies NORMAL and wires up the mission button. SetTitleBar refreshes the mission
 * button, copies the button types and actions into the header button, starts it and sets the
 * title; GetTitleBar reads the same values back. The mission button shows only in some display
 * states of the parent HomeSceneManager, and gets a badge when a normal, daily or special mission
 * is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeHeaderGroup : MonoBehaviour
{
	public const float HEADER_SIZE = 250f;

	[SerializeField]
	private HomeHeaderStatus _status;

	[SerializeField]
	private HomeHeaderButton _button;

	[SerializeField]
	private UchihimeBadgeButton missionBtn;

	[SerializeField]
	private UISprite _frameSpriteL;

	[SerializeField]
	private UISprite _frameSpriteR;


	/// <summary>
	/// The hidden offsets lift the panel and frames 220 units up in local Y. In NORMAL the frames
	/// sit at -24 so they line up under the shown status panel.
	/// </summary>
	private static readonly Vector3 HIDE_STATUS_POSITION = new Vector3( 0f, 220f, 0f);
	private static readonly Vector3 SHOW_STATUS_POSITION = Vector3.zero;
	private static readonly Vector3 HIDE_FRAME_POSITION = new Vector3( 0f, 220f, 0f);
	private static readonly Vector3 SHOW_FRAME_POSITION = new Vector3( 0f, 0, 0f);
	private static readonly Vector3 STATUS_FRAME_POSITION = new Vector3( 0f, -24f, 0f);

	private HeaderState _headerState = HeaderState.NORMAL;
	private HomeSceneManager _manager;

	public HeaderState CurrentState
	{
		get{
			return _headerState;
		}
	}


	/// <summary>
	/// The manager is found by searching the parent objects and then cached. If no manager is
	/// found, the field stays null and the search runs again on the next access.
	/// </summary>
	private HomeSceneManager homeManager
	{
		get {
			if (null == _manager) {
				_manager	= NGUITools.FindInParents<HomeSceneManager>(gameObject);
			}

			return _manager;
		}
	}

	void Start()
	{
		UIAnchor anchor = this.GetComponent<UIAnchor>();
		anchor.relativeOffset = Vector2.zero;
		// This applies the NORMAL layout through the same tweens used later, so the panel and
		// frames move to their shown positions.
		this.SetHeaderState (HeaderState.NORMAL);

		this.missionBtn.badgePosition = new Vector3 (-29f, -87f);
		this.missionBtn.seType = UchihimeButtonBase.ButtonSEType.TAP;
		this.missionBtn.SetBadgeDepth (40);
		this.missionBtn.clickAction = new System.Action (this.OnMissionButton);
	}

	private void UpdateMissionBtn(){
		// The button is hidden when there is no manager, or when targetState is anything other
		// than NONE, EMPTY or MYPAGE_TOP.
		if (ShowableMissionButton() == false) {
			this.missionBtn.gameObject.SetActive (false);
			return;
		}

		this.missionBtn.gameObject.SetActive (true);
		if (this.IsReceiveItems () == true) {
			this.missionBtn.showableBadge = true;
			this.missionBtn.x = 3f + Random.Range (0.1f, 0.2f);
			this.missionBtn.ShowEx ();
		} else {
			this.missionBtn.showableBadge = false;
		}
	}

	private bool ShowableMissionButton(){
		if (this.homeManager == null) {
			return false;
		}

		switch (this.homeManager.targetState) {
		case HomeSceneManager.DisplayState.NONE:
		case HomeSceneManager.DisplayState.EMPTY:
		case HomeSceneManager.DisplayState.MYPAGE_TOP:
			return true;
		default:
			break;
		}

		return false;	
	}


	/**
	 * ヘッダーボタンの状態設定とアクションを設定する
	 * @param	title			: タイトルバーの字
	 * @param	leftType 		: 左ボタンのスプライト
	 * @param	leftAction		: 左ボタンを押した時のデリゲート
	 * @param 	rightType		: 右ボタンのスプライト
	 * @param	rightAction		: 右ボタンを押した時のデリゲート
	 */
	public void SetTitleBar(string title
	                        , HomeHeaderButton.LeftType leftType = HomeHeaderButton.LeftType.NONE, System.Action leftAction = null
	                        , HomeHeaderButton.RightType rightType = HomeHeaderButton.RightType.NONE, System.Action rightAction = null)
	{
		// The mission button is refreshed on every title change, so its visibility follows the
		// manager's current targetState.
		this.UpdateMissionBtn ();
		_button.leftType	= leftType;
		_button.leftAction	= leftAction;
		_button.rightType	= rightType;
		_button.rightAction	= rightAction;
		
		// StartAction runs only after all four fields are set, so it works with the new types and
		// actions.
		_button.StartAction();
		_status.SetTitleText( title );
	}

	/// <summary>
	/// This returns the same values SetTitleBar takes, so a caller can pass them back later to
	/// restore the header.
	/// </summary>
	public void GetTitleBar(out string title
	                        , out HomeHeaderButton.LeftType leftType, out System.Action leftAction
	                        , out HomeHeaderButton.RightType rightType, out System.Action rightAction)
	{
		leftType	= _button.leftType;	
		leftAction	= _button.leftAction;;
		rightType	= _button.rightType;
		rightAction	= _button.rightAction;;
		
		title		= _status.title.GetText();
	}

	public void SetTitleLeftButton( HomeHeaderButton.LeftType lt ){
		_button.SetLeftSprite ( lt );
	}
	public void SetTitleRightButton( HomeHeaderButton.RightType rt ){
		_button.SetRightSprite ( rt );
	}

	/**
	 * ボタンだけを表示する
	 */
	public void ShowTitleButton()
	{
		_button.ShowButton();
	}

	/**
	 * ボタンを非表示にする
	 */
	public void HideTitleButton()
	{
		_button.HideButton();
	}

	/**
	 * クラウン数を加算する
	 * @param　addNum	: 足す数
	 */
	public void SetCrownCount( int addNum )
	{
		_status.SetCrownCount( addNum );
	}

	/**
	 * 表示/非表示の設定
	 * @param state : ヘッダーの状態
	 */
	public void SetHeaderState( HeaderState state )
	{
		// The state is stored before the tweens start, so CurrentState gives the target state
		// right away while the 0.1 second move is still running. NONE matches no case, so both
		// targets stay Vector3.zero: the status panel is shown and the frames sit at 0.
		_headerState		= state;
		Vector3 statusPos	= Vector3.zero;
		Vector3 framePos	= Vector3.zero;

		switch ( state ) {
		case HeaderState.NORMAL:
			statusPos 	= SHOW_STATUS_POSITION;
			framePos	= STATUS_FRAME_POSITION;
			break;
			
		case HeaderState.STATUS_HIDE:
			statusPos 	= HIDE_STATUS_POSITION;
			framePos	= SHOW_FRAME_POSITION;
			break;

		case HeaderState.HIDE:
			statusPos 	= HIDE_STATUS_POSITION;
			framePos	= HIDE_FRAME_POSITION;
			break;
		}
		
		// Status Region
		Holoville.HOTween.HOTween.To (_status.transform
		                              , 0.1f
		                              , new Holoville.HOTween.TweenParms()
		                              .Prop( "localPosition", statusPos ));
		
		// Frame Region
		Holoville.HOTween.HOTween.To (_frameSpriteL.transform
		                              , 0.1f
		                              , new Holoville.HOTween.TweenParms()
		                              .Prop( "localPosition", framePos ));
		
		// Both frame sprites get the same target and duration, so they move together.
		Holoville.HOTween.HOTween.To (_frameSpriteR.transform
		                              , 0.1f
		                              , new Holoville.HOTween.TweenParms()
		                              .Prop( "localPosition", framePos ));
	}

	public void UpdateStatus() {
		if (_status != null) {
			_status.UpdateStatus ();
		}
	}

	private void OnMissionButton(){
		// This reads the cached _manager field directly. It is filled only once homeManager has
		// been accessed, for example through UpdateMissionBtn in SetTitleBar.
		this._manager.SwitchDisplay (HomeSceneManager.DisplayState.MENU_MISSIONS, -1f);
	}

	/// <summary>
	/// The lists are checked in the order NORMAL, DAILY, SPECIAL. A null list is skipped, the first
	/// CLEARED mission found returns true, and the result is false when nothing is cleared.
	/// </summary>
	private bool IsReceiveItems(){
		if (DataManager.GetMissionInfoList (GameDefine.MissionType.NORMAL) != null) {
			List<MissionInfoDto> missionInfoList = DataManager.GetMissionInfoList (GameDefine.MissionType.NORMAL);
			foreach (MissionInfoDto current in missionInfoList) {
				if (DataManager.GetMissionStatus (current.id) == GameDefine.MissionHistoryStatusType.CLEARED) {
					return true;
				}
			}
		}
		if (DataManager.GetMissionInfoList (GameDefine.MissionType.DAILY) != null) {
			List<MissionInfoDto> missionInfoList2 = DataManager.GetMissionInfoList (GameDefine.MissionType.DAILY);
			foreach (MissionInfoDto current2 in missionInfoList2) {
				if (DataManager.GetMissionStatus (current2.id) == GameDefine.MissionHistoryStatusType.CLEARED) {
					return true;
				}
			}
		}
		if (DataManager.GetMissionInfoList (GameDefine.MissionType.SPECIAL) != null) {
			List<MissionInfoDto> missionInfoList3 = DataManager.GetMissionInfoList (GameDefine.MissionType.SPECIAL);
			foreach (MissionInfoDto current3 in missionInfoList3) {
				if (DataManager.GetMissionStatus (current3.id) == GameDefine.MissionHistoryStatusType.CLEARED) {
					return true;
				}
			}
		}
		return false;
	}

	public enum HeaderState
	{
		NONE,
		NORMAL,
		STATUS_HIDE,
		HIDE,
	}
}
