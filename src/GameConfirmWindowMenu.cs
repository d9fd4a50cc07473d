/*
 * Fills the in-game pause menu. OnConfirmStart adds the menu container, shows the leader and guest
 * skill messages, sends the info button's messages to this object and registers the retire and
 * continue buttons, which hand off to GameNGUIManager. OnChangeView switches between the skill
 * frame and an image panel, and isChangeView records which one is showing. OpenWindow schedules
 * the stage name and battle counter through Delayed.Execute, then opens the window.
 */
using UnityEngine;

public class GameConfirmWindowMenu : GameConfirmWindow
{
	UILabel battleNum;
	UILabel stageName;

	bool isChangeView;
	GameObject changeViewA;
	GameObject changeViewB;

	protected override void OnConfirmStart()
	{
		Debug.Log("GameConfirmWindowMenu_OnConfirmStart");
		InGameUtility.InstantiateAddChild( _mainObject, Resources.Load ( "Game/Prefabs/GUI/Window/MenuContainer" ) as GameObject );
		size = new Vector2(518f, 645f);
		yoffset = 100f;

		//// メニュー項目
		string basePath = "Main/MenuContainer/";
		battleNum = transform.FindChild( basePath + "Labels/BattleNum" ).GetComponent< UILabel >();
		stageName = transform.FindChild( basePath + "Labels/StageName" ).GetComponent< UILabel >();

		UILabel LeaderSkillMesseText = transform.FindChild( basePath + "SkillFrame/LeaderText" ).GetComponent< UILabel >();
		LeaderSkillMesseText.text = GameCommonReference.PlayerController.GetLeaderSkillController().LeaderSkillMesg;

		UILabel GuestSkillMesseText = transform.FindChild( basePath + "SkillFrame/FriendText" ).GetComponent< UILabel >();
		GuestSkillMesseText.text = GameCommonReference.PlayerController.GetLeaderSkillController().GuestLeaderSkillMesg;

		UIButtonMessage messageChagne = transform.FindChild( basePath + "ChangeInfoBtn" ).GetComponent< UIButtonMessage >();
		// Sends the info button's message to this component rather than to the button's default
		// target.
		messageChagne.target = this.gameObject;

		changeViewA = transform.FindChild( basePath + "SkillFrame" ).gameObject;
		changeViewB = transform.FindChild( basePath + "Image" ).gameObject;
		// The menu starts on the skill frame, with panel B hidden and the flag false, which
		// matches what OnChangeView expects on its first call.
		changeViewB.SetActive( false );
		isChangeView = false;

		AddButtonData( ConfirmWindow.ButtonData.ButtonType.RETIRE, this.gameObject, "OnGameOverWindow", 0.134f);
		AddButtonData( ConfirmWindow.ButtonData.ButtonType.CONTINUE, this.gameObject, "OnMenuBackButton" , 0.134f);
	}
	
	/// <summary>
	/// Each call swaps which of the two panels is active. The flag has to stay in step with the
	/// panels' real active states, or the next call shows the wrong one.
	/// </summary>
	void OnChangeView() 
	{

		if( isChangeView == true )
		{
			changeViewA.SetActive( true );
			changeViewB.SetActive( false );
			isChangeView = false;
		}
		else
		{
			changeViewA.SetActive( false );
			changeViewB.SetActive( true );
			isChangeView = true;
		}
		
	}

	public override void OpenWindow()
	{

		Delayed.Execute( MenuData , 0f );
		Open();
	}

	public override void CloseWindow()
	{
		Close();
	}

	void MenuData()
	{
		stageName.text = DataManager.GetQuestStageName();
		// One is added to the serial number for display, so a serial of 0 with a maximum of 3
		// shows "1 / 3".
		battleNum.text = ( GameInGameDataManager.GetTempQuestStatus().GetNormalBattleSerialNo() + 1 ) + " / " + GameInGameDataManager.GetTempQuestStatus().GetNormalBattleMax( );

	}

	private void OnMenuBackButton()
	{
		GameNGUIManager.Instance.OnMenuBackButton();
	}

	private void OnGameOverWindow()
	{
		GameNGUIManager.Instance.OnGameOverWindow();
	}
}
