/*
 * Drives the league top screen while it is enabled. When no league master data exists,
 * OnEnableStart opens a dialog that returns to the my-page screen. Otherwise it configures the
 * header, seeds the quest manager with an area and a placeholder stage built from the player's
 * league rank, fills the point labels and starts a polling loop for the three-slot life indicator.
 * The entry button checks life and cost before loading friends and switching to the friend screen.
 * OnDisableComplete resets the scroll, stops the polling loop and deactivates the screen.
 */
using System.Collections;
using UnityEngine;

public class LeagueTopDisplay : QuestDisplayBase
{
	private UISimpleDraggablePanel _draggablePanel;
	private UITexture _bannerTexture;
	/// <summary>
	/// Cached in OnEnableStart. UpdateLife reads the league cost from it every five seconds, so it
	/// must be set before that coroutine starts.
	/// </summary>
	private IUserStatus _userStatus;
	/// <summary>
	/// The last life value drawn, so the sprites are reassigned only when the value changes.
	/// </summary>
	private int _lastLife;

	public override void OnEnableStart()
	{
		SetActive( true );

		_draggablePanel = GetComponentInChildren<UISimpleDraggablePanel>();

		if( DataManager.GetMasterData().league == null )
		{
			StartCoroutine( OpenLeagueEmptyWindow() );
			// The list is hidden behind the dialog. Returning here leaves _userStatus unset and
			// never starts the life loop.
			_draggablePanel.gameObject.SetActive( false );
			return;
		}

		var activeLeagueQuest = DataManager.Instance.GetActiveLeagueEventQuest();
		// The right header button leading to the league event top appears only when an active
		// league event quest exists and is viewable.
		if( activeLeagueQuest == null || !activeLeagueQuest.IsViewLeagueEvent() ) {
			questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
				Localize.Get( "league_top_title" ),
				HomeHeaderButton.LeftType.NONE,
				null,
				HomeHeaderButton.RightType.NONE,
				null
			);
		}
		else
		{
			questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
				Localize.Get( "league_top_title" ),
				HomeHeaderButton.LeftType.NONE,
				null,
				HomeHeaderButton.RightType.LEAGUE_EVENT,
				()=>{
					var leagueEventTopDisplay = questManager.GetHomeSceneManager().GetDisplay( HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_TOP ) as LeagueEventTopDisplay;
					// Tells the event screen that its back display is this league top.
					leagueEventTopDisplay.BackDisplay = HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP;
					questManager.GetHomeSceneManager().SwitchLeagueEventTop( -1f, HomeSceneManager.DisplayState.MYPAGE_TOP);
				}
			);
		}

		_userStatus = DataManager.GetUserStatus();

		var leagueRank = DataManager.GetMasterData().league.GetMasterLeagueRank( _userStatus.league.leagueRankId );
		var area = DataManager.GetQuestInformation( leagueRank.areaId );
		var areaData = new QuestManagerData.AreaData( null, area, null );
		questManager.AreaStatus = areaData;

		// 自動でステージを決められないので無理やりセットする。
		var stage = new QuestStageInfo();
		// The stage name joins the rank's league name and the localized league title with a space.
		stage.id = 0;
		stage.name = string.Format( "{0} {1}", leagueRank.leagueRankName, Localize.Get( "league_title" ) );
		var stageData = new QuestManagerData.StageData( null, stage, area.id );
		questManager.StageStatus = stageData;

		var go = transform.Find( "DragPanel/List/Main" ).gameObject;
		go.transform.Find( "Logo" ).GetComponent<UISprite>().spriteName = leagueRank.logoSpriteName;
		go.transform.Find( "LeaguePoint/PointNum" ).GetComponent<UILabel>().text = _userStatus.league.totalLeaguePoint.ToString();
		// The needed-points block is shown only for a positive requirement; zero or a negative
		// value hides it.
		if( _userStatus.league.necessaryLeaguePoint > 0 )
		{
			go.transform.Find( "NeedPoint/Labels/NeedPoint" ).GetComponent<UILabel>().text = _userStatus.league.necessaryLeaguePoint.ToString();
			go.transform.Find( "NeedPoint" ).gameObject.SetActive( true );
		}
		else
		{
			go.transform.Find( "NeedPoint" ).gameObject.SetActive( false );
		}

		var lifeCost = _userStatus.league.leagueCost.GetLeagueCostNow();
		SetLifeSprite( lifeCost );
		_lastLife = lifeCost;

		// The coroutine is started by name so that OnDisableComplete can stop it with
		// StopCoroutine(string).
		StartCoroutine( "UpdateLife" );

		go.transform.Find( "Banner" ).gameObject.SetActive( false ); // バナー非表示にしとく
		_bannerTexture = go.transform.Find( "Banner/Texture" ).GetComponent<UITexture>();
	}

	public override void OnEnableComplete()
	{
		_draggablePanel.scrollEnable = true;
	}

	private IEnumerator UpdateLife()
	{
		// Polls every five seconds and never ends on its own. It relies on the name-based
		// StopCoroutine in OnDisableComplete.
		while( true )
		{
			var currentLife = _userStatus.league.leagueCost.GetLeagueCostNow();
			if( currentLife != _lastLife )
			{
				SetLifeSprite( currentLife );
				_lastLife = currentLife;
			}

			yield return new WaitForSeconds( 5f );
		}
	}

	private void SetLifeSprite( int life )
	{
		var go = transform.Find( "DragPanel/List/Buttons/EntryButton/Life/Icons" ).gameObject;
		var life_1 = go.transform.Find( "Life_1" ).GetComponent<UISprite>();
		var life_2 = go.transform.Find( "Life_2" ).GetComponent<UISprite>();
		var life_3 = go.transform.Find( "Life_3" ).GetComponent<UISprite>();

		// Life is shown as three slots filled from the left. Any value outside 1 to 3, including a
		// negative value or one above 3, shows all slots off.
		switch( life )
		{
			case 3:
			{
				life_1.spriteName = "icon_life_on";
				life_2.spriteName = "icon_life_on";
				life_3.spriteName = "icon_life_on";
				break;
			}
			case 2:
			{
				life_1.spriteName = "icon_life_on";
				life_2.spriteName = "icon_life_on";
				life_3.spriteName = "icon_life_off";
				break;
			}
			case 1:
			{
				life_1.spriteName = "icon_life_on";
				life_2.spriteName = "icon_life_off";
				life_3.spriteName = "icon_life_off";
				break;
			}
			case 0:
			default:
			{
				life_1.spriteName = "icon_life_off";
				life_2.spriteName = "icon_life_off";
				life_3.spriteName = "icon_life_off";
				break;
			}
		}
	}

	private IEnumerator LoadBanner()
	{
		string imageUrl = string.Empty;
		using( var www = new WWW( imageUrl ) )
		{
			yield return www;
			if( !string.IsNullOrEmpty( www.error ) )
			{
				yield break;
			}

			_bannerTexture.mainTexture = www.texture;
		}
	}

	public void OnClickEntryButton()
	{
		SoundManager.PlaySE( "Common" , "tap" );

		// The first callback receives the life check result. The second redraws the life sprites
		// from freshly fetched user status.
		questManager.CheckLeagueLife(
			( result ) =>
			{
				// The switch to the friend screen happens only when the life check passes and the
				// cost check also succeeds.
				if( result && questManager.GetHomeSceneManager().CheckCost() )
				{
					StartCoroutine( SwitchToFriend() );
				}
			},
			() =>
			{
				var life = DataManager.GetUserStatus().league.leagueCost.GetLeagueCostNow();
				SetLifeSprite( life );
			}
		);
	}

	private IEnumerator SwitchToFriend()
	{
		var friendDisplay = transform.parent.GetComponentInChildren<QuestFriendDisplay>();
		// Friends are fully loaded before the sort is applied and the display switches.
		yield return StartCoroutine( friendDisplay.SetFriend() );

		friendDisplay.SetSort( QuestFriendDisplay.SortType.DEFAULT );
		questManager.GetHomeSceneManager().SwitchDisplay( HomeSceneManager.DisplayState.QUEST_FRIEND, -1f );
	}

	public void OnClickRuleButton()
	{
		SoundManager.PlaySE( "Common" , "tap" );
		questManager.GetHomeSceneManager().CreateAndOpenWebViewWindow( GameDefine.LEAGUE_RULE_URL, Localize.Get( "web_view_title_league_rule" ) );
	}

	public void OnClickLeagueListButton()
	{
		SoundManager.PlaySE( "Common" , "tap" );
		questManager.GetHomeSceneManager().CreateAndOpenWebViewWindow( GameDefine.LEAGUE_LIST_URL, Localize.Get( "web_view_title_league_list" ) );
	}

	public void OnClickExchangeButton()
	{
		SoundManager.PlaySE( "Common" , "tap" );
		var leagueExchangeDisplay = questManager.GetHomeSceneManager().GetDisplay( HomeSceneManager.DisplayState.LEAGUE_EXCHANGE ) as LeagueExchangeDisplay;
		leagueExchangeDisplay.SetBackDisplay( HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP );
		questManager.GetHomeSceneManager().SwitchDisplay( HomeSceneManager.DisplayState.LEAGUE_EXCHANGE, -1f );
	}

	private IEnumerator OpenLeagueEmptyWindow()
	{
		// Waits 0.3 s before creating the dialog.
		yield return new WaitForSeconds( 0.3f );

		var window = CommonWindowBase.Create<ConfirmWindow>( questManager.GetHomeSceneManager().gameObject );
		window.MainText = Localize.Get( "league_top_league_empty" );
		window.MainTextAlign = ConfirmWindow.Align.CENTER;
		window.AddButtonData(
			ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
			( _window ) =>
			{
				questManager.GetHomeSceneManager().SwitchDisplay( HomeSceneManager.DisplayState.MYPAGE_TOP, -1f );
				_window.Close();
			}
		);

		window.Open();
	}

	public override void OnDisableComplete()
	{
		// Resets the scroll panel's y position to 0 while keeping its x and z.
		_draggablePanel.transform.localPosition = new Vector3( _draggablePanel.transform.localPosition.x, 0, _draggablePanel.transform.localPosition.z );
		StopCoroutine( "UpdateLife" );
		SetActive( false );
	}
}
