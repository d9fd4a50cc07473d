/*
 * Drives the top screen of a tower quest: it shows the player's tower score, the next point
 * reward, any daily area bonus and the button that starts the quest. OnEnableStart loads the
 * active tower quest and score and builds the reward and bonus display, then OnUpdate calls
 * UpdateInformations about once a second to re-check whether the tower is open. OnEnableComplete
 * adds the banner and re-sizes the scroll range once the banner texture's height is known.
 * OnDisableStart and OnDisableComplete stop the tweens and put moved objects back in place, so the
 * next enable starts from the same layout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Holoville.HOTween;

public class QuestTowerTopDisplay : QuestDisplayBase 
{
	/// <summary>
	/// Header and footer heights are taken from the UIRoot's manual height in ResetDragRange to get
	/// the visible scroll area.
	/// </summary>
	public const float HEADER_AREA_SIZE = 200f;
	public const float FOOTER_AREA_SIZE = 140f;
	public const float PURFUME_WAIT_TIME = 1f;

	public const float POINT_POS_TOP    = -27f;
	/// <summary>
	/// Y position used for the point display when there is no tower data, so it sits centred once
	/// the next-bonus block is hidden.
	/// </summary>
	public const float POINT_POS_CENTER = -76f;

	public float ui_size_without_banner = 200f;
	public float ui_size_banner         = 400f;
	[SerializeField]
	private GameObject		_topArea			= null;

	[SerializeField]
	private UILabel 		_pointLabel			= null;
	[SerializeField]
	private GameObject		_pointObject		= null;

	[SerializeField]
	private GameObject		_nextBonusObject	= null;
	[SerializeField]
	private UILabel 		_nextBonusPointLabel= null;
	[SerializeField]
	private UISprite		_nextBonusSprite	= null;
	[SerializeField]
	private GameObject		_noNextBonusObject	= null;

	[SerializeField]
	private HomeTopBannerCell _banner			= null;
	
	[SerializeField]
	private UISprite		_confirmBtn			= null;
	[SerializeField]
	private UILabel 		_confirmLabel		= null;

	[SerializeField]
	private UISprite		_areaBonusInfo 		= null;
	[SerializeField]
	private Transform		_areaBonusObject	= null;
	[SerializeField]
	private Transform		_footerBtnGroup		= null;


	[SerializeField]
	private UISimpleScrollBar	_scrollBar		= null;


	/// <summary>
	/// Built in OnEnableStart from the server status and the active tower quest; it keeps the value
	/// from an earlier enable if no quest is found.
	/// </summary>
	public	QuestManagerData.AreaData	Status { get; set; }

	QuestAreaInfo _area = null;

	/// <summary>
	/// Time.time of the last refresh; OnUpdate compares against it so UpdateInformations runs at
	/// most once per PURFUME_WAIT_TIME seconds.
	/// </summary>
	float _lastPurfumeTime;

	Holoville.HOTween.Sequence _seq;

	/// <summary>
	/// Set by AreaBonusUpdate when a daily bonus exists; OnEnableStart reads it to decide whether
	/// to start the bobbing tween.
	/// </summary>
	bool				_areaBonusFlag 		= false;
	/// <summary>
	/// Rest position of the bonus object, saved in OnQuestStart and restored in OnDisableStart
	/// after the relative yoyo tween is killed.
	/// </summary>
	Vector3				_areaBonusObjPos	= new Vector3();
	Holoville.HOTween.Tweener				_areaBonusAnim		= null;

	PrincessIconController _bonusPrincessIcon	= null;

	bool _active = false;

	/// <summary>
	/// Not reset on enable, so with no tower data the label shows whatever value was last loaded (0
	/// on the first enable).
	/// </summary>
	int towerScore;

	DailyAreaBonusInfo bonus;

	protected override void OnQuestStart()
	{
		_areaBonusObjPos = _areaBonusObject.transform.localPosition;
	}

	public override void OnUpdate()
	{
		// Screen is hidden, so no periodic refresh.
		if( !_active )
			return;

		// ウロチョロしてる人Ａ更新
		if( Time.time - _lastPurfumeTime > PURFUME_WAIT_TIME )
		{
			_lastPurfumeTime = Time.time;
			UpdateInformations();
		}
	}

	//--------------------------------------------------

	void UpdateInformations()
	{
		if( _area == null )
			return;

		// 塔クエストの開放日時
		if( !_area.IsOpenTower() )
		{
			// 開放日時の前であれば
			// 進むボタン	塗りつぶし＆当たり判定なし
			// ボーナス		表示なし
			_confirmBtn.collider.enabled				= false;
			_confirmBtn.color							= Color.gray;
			_confirmLabel.color							= Color.gray;

			UIWidget[] objs = _areaBonusObject.GetComponentsInChildren<UIWidget>();
			foreach( UIWidget a in objs )
			{
				a.enabled								= false;
			}
			// The footer goes back to -205 because no bonus plate is shown; AreaBonusUpdate uses
			// -240 when one is shown.
			_footerBtnGroup.transform.localPosition		= new Vector3( 0, -205, 0 );
		}
		else
		{
			// 開放日時の後であれば
			// 進むボタン	通常表示＆当たり判定あり
			// ボーナス	もし対象のものがあれば表示
			_confirmBtn.collider.enabled				= true;
			_confirmBtn.color							= Color.white;
			_confirmLabel.color							= Color.white;

			// 地方クエストボーナス
			AreaBonusUpdate();			
		}
	}

	void ResetDragRange()
	{
		Bounds objectBound = NGUIMath.CalculateRelativeWidgetBounds(transform);
		var drag   = transform.FindChild("DragPanel").GetComponent<UISimpleDraggablePanel>();
		var myRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);

		if (drag != null)
		{
			// Scroll range is the content height minus the visible height. Example: manualHeight
			// 960 leaves 960-200-140 = 620 visible, so 800 of content gives a range of 180; 600 of
			// content gives -20 and scrolling is turned off.
			var range = objectBound.size.y - ( myRoot.manualHeight - HEADER_AREA_SIZE - FOOTER_AREA_SIZE );
			// Screens taller than 3:2 get a vertical offset. Example: 640x1136 gives an aspect of
			// 1.775, so (640*1.775 - 960)*0.5 = 88, and the drag edges become 88 and 88+180.
			float centering = (1f * Screen.height) / Screen.width < 1.5f ? 0f : ( 640f * ( (1f*Screen.height) / Screen.width ) - 960f ) * 0.5f;

			if (range > 0)
			{
				drag.scrollEnable = true;

				drag.edgeStart = centering;
				drag.edgeEnd   = centering + range;
				drag.transform.localPosition = new Vector3( 0, centering, 0 );
			}
			else
			{
				drag.transform.localPosition = new Vector3( 0, centering, 0 );
				drag.scrollEnable = false;
			}
		}
	}

	//--------------------------------------------------

	public override void OnEnableStart()
	{
		_active = true;
        SetActive(true);

		// 地方クエスト情報の取得
		_area					  = DataManager.GetActiveTowerQuest();
		QuestAreaInfo	pArea;
		UserQuestAreaStatus	pStatus;

		if( _area != null )
		{
			DataManager.GetQuestInformation( _area.id, out pArea, out pStatus );

			Status						= new QuestManagerData.AreaData( pStatus, _area, null );
		}

		// HomeSceneManagerの状態変更
		HomeSceneManager	pheador = questManager.GetHomeSceneManager();
		if( pheador != null )
			pheador.questState	  = HomeSceneManager.DisplayState.QUEST_TOWER_TOP;

		ResetDragRange();

		if (_area!=null && _area.tower!=null)
		{
			towerScore = DataManager.GetTowerScoreNum (_area.tower.towerId);
		}

		// ナイスポイント
		_pointLabel.text			  = "" + towerScore;

		// 宝箱ボーナス
		if( _area != null && _area.tower != null )
		{
			// Must run after towerScore is loaded, because the next reward is picked against that
			// score.
			IncentiveUpdate();
			ConfirmBtnUpdate();
		}
		else
		{
			_nextBonusObject.SetActive( false );

			_pointObject.transform.localPosition
				= new Vector3( _pointObject.transform.localPosition.x, POINT_POS_CENTER, _pointObject.transform.localPosition.z );

			// 不正値を入れるとこにはやっておく
			UIWidget[] objs = _areaBonusObject.GetComponentsInChildren<UIWidget>();
			foreach( UIWidget a in objs )
			{
				a.enabled						= false;
			}
		}

		// 各表示物の更新
		UpdateInformations();

		// ウロチョロしてる人Ａ更新
		if( _areaBonusFlag )
		{
			// Relative tween: it moves 10 units up and back forever (-1 loops, yoyo) from the
			// current position, which is why OnDisableStart restores the saved position.
			_areaBonusAnim								= HOTween.To( _areaBonusObject.transform, 0.4f, new TweenParms()
				.Prop( "localPosition", new Vector3( 0f, 10f, 0f ), true )
				.Ease( EaseType.EaseInOutSine )
				.Loops( -1, LoopType.Yoyo )
				);
		}

		// ヘッダーにタイトル表示
		questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar( Localize.Get( "quest_tower_top_title" ),
			HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.NORMAL, () =>
			{
				// The header's right button leaves for the area list; -1 is passed as the second
				// SwitchDisplay argument.
				questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA, -1);
			});
	}

	public override void OnEnableComplete()
	{
		// チュートリアル中はバナーの表示をやめる
		if( TutorialManager.IsTutorialEnd )
		{

			// バナー登録
			System.Collections.Generic.List<BannerInfo> bannerInfos = DataManager.GetBannerAddressList( DataManager.Banner.TOWER );
			_banner.SetBanner( bannerInfos );
			// Runs when the banner texture is loaded, so the layout can be set from its real
			// height.
			_banner.SetOnTextureResize( ( tex ) =>
			{
				// Integer division happens before the float conversion: a height of 201 gives
				// -201/2 = -100.
				float centeringHeadBanner = -tex.height / 2;
				Vector3 vec = _topArea.transform.localPosition;
				//高さによってサイズが変わるのはバチバチになって目を痛めます
				HOTween.To( _topArea.transform, 0.08f, new TweenParms()
					.Prop( "localPosition", new Vector3( vec.x, centeringHeadBanner, vec.z ) )
					.Ease( EaseType.EaseInCubic )
					);

				ui_size_banner = tex.height;
				// The banner changes the content bounds, so the scroll range is worked out again.
				ResetDragRange();
			});

		}
	}

	public override void OnDisableStart()
	{
		if( _areaBonusAnim != null )
		{
			// Killing stops the infinite loop; without it the tween would keep running while the
			// screen is hidden.
			_areaBonusAnim.Kill();
			_areaBonusAnim = null;
			_areaBonusObject.transform.localPosition = _areaBonusObjPos;
		}
	}

	public override void OnDisableComplete()
	{
		if( _seq != null )
		{
			_seq.Kill();
			_seq				 = null;

			Transform trans		 = _pointObject.transform;
			trans.localPosition  = new Vector3( trans.localPosition.x, 0, trans.localPosition.z );
		}

		_active = false;
		_banner.DisableBanner();

		var drag = transform.FindChild("DragPanel").GetComponent<UISimpleDraggablePanel>();
		// Scroll offset goes back to 0 so the next ResetDragRange starts from a known position.
		drag.transform.localPosition = new Vector3( drag.transform.localPosition.x, 0, drag.transform.localPosition.z );

		SetActive(false);
	}

	/**
	 * 挑戦するボタン
	 */
	void OnConfirmBtn()
	{
		// 現在のエリア一覧
		IList<QuestManagerData.AreaData> areaList = questManager.GetTowerEventAreaList();
		QuestManagerData.AreaData area			  = null;

		// 挑戦するエリアを選定
		foreach( QuestManagerData.AreaData a in areaList )
		{
			// Looks for the tower event entry whose quest matches the active tower quest, using
			// ==.
			if( a.Quest == _area )
			{
				area = a;
				break;
			}
		}

		// 挑戦
		if( area != null )
		{
			// The matched entry is passed on so the quest manager starts that area.
			questManager.OnAreaCell( area );
		}
		else
		{
			Debug.LogError( "Area Data Null" );
		}
	}

	/**
	 * ルールボタン
	 */
	void OnRuleBtn()
	{
		SoundManager.PlaySE( "Common", "tap" );
		CreateAndOpenWebViewWindow( GameDefine.TOWER_RULE_URL, Localize.Get( "web_view_title_tower_rule" ) );
	}


	/**
	 * ボーナスボタン
	 */
	void OnPointBonusBtn()
	{
		SoundManager.PlaySE( "Common", "tap" );
		CreateAndOpenWebViewWindow( GameDefine.TOWER_REWARD_URL, Localize.Get( "web_view_title_tower_reward" ) );
	}

	//--------------------------------------------------

	void CreateAndOpenWebViewWindow(string url, string title)
	{
		WebViewWindow window = WebViewWindow.Create( GameUtility.GetTopUIRootObject(), url, title );
		window.Open();
	}

	void OnConfirmClose( ConfirmWindow w )
	{
		w.Close();
	}

	void OnConfirmOk( ConfirmWindow w )
	{
		// Fires the ranking-point-up item use with an empty error handler, and closes the window
		// without waiting for the reply.
		UchihimeGameService.Instance.ItemUseRankingPointUp( null, ( SgApiErrorInfo errorInfo ) =>
			{
			} );
		w.Close();
	}

	void ToShop( ConfirmWindow w )
	{
		w.Close();
		// The window is closed before switching, so it does not stay over the shop screen.
		questManager.GetHomeSceneManager().SwitchDisplay( HomeSceneManager.DisplayState.SHOP_TOP, 1 );
	}

	void OnGotoExchange()
	{
		SoundManager.PlaySE( "Common", "tap" );
		DisplayBase dp		= questManager.GetHomeSceneManager().GetDisplay( HomeSceneManager.DisplayState.SHOP_EXCHANGE_BIDAMA );
		if( dp != null )
		{
			BidamaExchangeDisplay bd = dp as BidamaExchangeDisplay;
			// Tells the exchange screen to return here instead of its default back target.
			bd.SetBackDisplay( HomeSceneManager.DisplayState.QUEST_TOWER_TOP );

			questManager.GetHomeSceneManager().SwitchDisplay( HomeSceneManager.DisplayState.SHOP_EXCHANGE_BIDAMA, 1 );
		}
		else
		{
			Debug.LogError( "Can't found BidamaExchangeDisplay" );
		}
	}

	void IncentiveUpdate()
	{
		_noNextBonusObject.SetActive( false );

		// 宝箱ボーナス・UpPがなければおしまい
		List<PointIncentiveInfo>			incentive = _area.tower.pointIncentive;
		PointIncentiveInfo					target = null;
		if( incentive != null && incentive.Count > 0 )
		{
			// データがバラけているので、昇順に並べる
			incentive.Sort( (PointIncentiveInfo a, PointIncentiveInfo b) =>
				{
					return a.point - b.point;
				} );

			// ポイントボーナスの取得
			foreach( PointIncentiveInfo info in incentive )
			{
				// 自分のポイントよりいっこ大きいやつを有効
				if( info.point > towerScore )
				{
					if( info.item == null )
						continue;
					if( info.item.Count <= 0 )
						continue;
					
					target	= info;
					break;
				}
			}
		}


		// 取得可能ボーナスがあれば表示。なければ「ない」を表示
		if( target != null )
		{
			_nextBonusObject.SetActive( true );

			// Shows the points still needed: 300 - 250 = 50.
			_nextBonusPointLabel.text		   = "" + (target.point - towerScore);
			_nextBonusSprite.enabled		   = true;

			if( _bonusPrincessIcon != null )
			{
				// Hidden by default; only the HIME case below shows it again.
				_bonusPrincessIcon.gameObject.SetActive( false );
			}

			// PoP画像 取得報酬に応じて画像を変える
			switch( target.item[0].type )
			{
				case GameDefine.ItemType.GAME_MONEY:
					_nextBonusSprite.spriteName		= "shop_icon_kero";
					break;

				case GameDefine.ItemType.HIME:
					const string NORMAL_VISUAL_IMAGE_NAME = "icon_crystal_";
					HimeWork work      = new HimeWork( target.item[0].id, HimeWork.IdType.HIME, null );
					GameDefine.ItemVisualType type =  ( work != null ) ? GameDefine.GetVisualTypeByRarelity( work.Rarelity ) : GameDefine.ItemVisualType.NONE; 
					if( work != null )
					{
						_nextBonusSprite.enabled		= false;
						if( _bonusPrincessIcon == null )
						{
							// The icon is created once and reused on later enables through
							// UpdateInformations-free calls to UpdateIcon.
							_bonusPrincessIcon				= PrincessIconController.CreateFull( _nextBonusObject, work, PrincessIconController.IconMode.NONE, true );
							_bonusPrincessIcon.IconSize		= new Vector2( 86, 86 );
						}
						else
						{
							_bonusPrincessIcon.gameObject.SetActive( true );
							_bonusPrincessIcon.UpdateIcon( work, PrincessIconController.IconMode.NONE );
						}
					}
					// Position and depth are reapplied each time so the icon sits over the
					// next-bonus block, whether it was just created or reused.
					_bonusPrincessIcon.transform.localPosition = new Vector3( -107.484f, -56.181f, 0 );
					_bonusPrincessIcon.SetDepth( 3 );
					// The crystal sprite name gets the rarity grade as a suffix; a rarity without
					// a grade hides the whole next-bonus block and the icon.
					switch( type )
					{
						case GameDefine.ItemVisualType.C1:
							_nextBonusSprite.spriteName  = NORMAL_VISUAL_IMAGE_NAME + "C1";
							break;
						case GameDefine.ItemVisualType.C2:
							_nextBonusSprite.spriteName  = NORMAL_VISUAL_IMAGE_NAME + "C2";
							break;
						case GameDefine.ItemVisualType.C3:
							_nextBonusSprite.spriteName  = NORMAL_VISUAL_IMAGE_NAME + "C3";
							break;
						case GameDefine.ItemVisualType.C4:
							_nextBonusSprite.spriteName  = NORMAL_VISUAL_IMAGE_NAME + "C4";
							break;
						default:
							_nextBonusObject.SetActive(false);
							_bonusPrincessIcon.gameObject.SetActive( false );
							break;
					}
					break;

				case GameDefine.ItemType.POINT:
					_nextBonusSprite.spriteName		= "shop_icon_medal";
					break;

				case GameDefine.ItemType.RANKING_POINT_UP:
					_nextBonusSprite.spriteName		= "shop_icon_perfume";
					break;

				case GameDefine.ItemType.RANK_POINT:
					// This reward type is shown with no sprite.
					_nextBonusSprite.spriteName		= "";
					break;

				case GameDefine.ItemType.REAL_MONEY:
					_nextBonusSprite.spriteName		= "shop_icon_star";
					break;

				case GameDefine.ItemType.MOON_PIECE:
					_nextBonusSprite.spriteName		= "shop_icon_moon";
					break;

				default:
					// Unknown item types hide the block, while the "no next bonus" object stays
					// hidden.
					_nextBonusObject.SetActive( false );
					break;
			}
		}
		else
		{
			_nextBonusObject.SetActive( false );
			// Shown when no reward is above the score, or when the tower has no rewards.
			_noNextBonusObject.SetActive( true );
		}
	}

	void AreaBonusUpdate()
	{
		// Fetched again on each once-a-second refresh, so a bonus that starts or ends while the
		// screen is open updates the plate.
		bonus = DataManager.GetQuestAreaBonus( _area.id );
		if( bonus != null && bonus.type != GameDefine.QuestAreaBonusType.NONE )
		{
			string sprName							= "stage_plate_";
			UIWidget[] widget						= _areaBonusObject.GetComponentsInChildren<UIWidget>();
			switch( bonus.type )
			{
				case GameDefine.QuestAreaBonusType.COST_HALF:
					_areaBonusInfo.spriteName		= sprName + "yarukihalf";
					// Resizes the widget to the new sprite's native size, because bonus plates
					// differ in size.
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;
				case GameDefine.QuestAreaBonusType.GET_RATE:
					_areaBonusInfo.spriteName		= sprName + "crystal150";
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;
				case GameDefine.QuestAreaBonusType.MONEY_GET_PLUS:
					_areaBonusInfo.spriteName		= sprName + "kero150";
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;
				case GameDefine.QuestAreaBonusType.EXP_PLUS:
					_areaBonusInfo.spriteName		= sprName + "princeexp150";
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;
				case GameDefine.QuestAreaBonusType.LOVE_UP:
					_areaBonusInfo.spriteName		= sprName + "loveup";
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;
				case GameDefine.QuestAreaBonusType.LOVE_MAX_UP:
					_areaBonusInfo.spriteName		= sprName + "lovemaxup";
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;
				case GameDefine.QuestAreaBonusType.RARE_BOSS_UP:
					_areaBonusInfo.spriteName		= sprName + "rareBossup";
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;
				case GameDefine.QuestAreaBonusType.TOWER_ITEM_UP:
					_areaBonusInfo.spriteName		= sprName + "bdama150";
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;
				case GameDefine.QuestAreaBonusType.TOWER_SCORE_UP:
					_areaBonusInfo.spriteName		= "txt_hightup";
					_areaBonusInfo.MakePixelPerfect();
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= true;
					}
					break;

				default:
					// An unknown bonus type hides the plate, but the footer still moves to -240
					// and the flag is still set below.
					foreach( UIWidget obj in widget )
					{
						obj.enabled					= false;
					}
					break;
			}
			// The footer is pushed down to leave room for the bonus plate.
			_footerBtnGroup.transform.localPosition	= new Vector3( 0, -240f, 0 );

			_areaBonusFlag							= true;
		}
		else
		{
			// 不正値を入れるとこにはやっておく
			UIWidget[] widget						= _areaBonusObject.GetComponentsInChildren<UIWidget>();
			foreach( UIWidget obj in widget )
			{
				obj.enabled							= false;
			}
			_footerBtnGroup.transform.localPosition	= new Vector3( 0, -205f, 0 );

			_areaBonusFlag							= false;
		}
	}
	
	void ConfirmBtnUpdate()
	{
		// Uses IsOpen here, while the once-a-second refresh uses IsOpenTower and sets the button
		// again.
		if( _area.IsOpen() )
		{	
			_confirmBtn.collider.enabled				= true;
			_confirmBtn.color							= Color.white;
			_confirmLabel.color							= Color.white;
		}
		else
		{
			_confirmBtn.collider.enabled				= false;
			_confirmBtn.color							= Color.gray;
			_confirmLabel.color							= Color.gray;
		}
	}
}
