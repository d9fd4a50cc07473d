/*
 * Runs the home screen's bottom tab bar. Start picks the highlighted tab from the requested home
 * display and shows the footer. SetFooterState tweens the tab, badge group and frame between shown
 * and hidden positions. Update polls once a second for gacha, quest, shop and league counts and
 * updates the badges. The colour methods pass tab tinting to HomeFooterTab and give each matching
 * badge white or grey.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Home画面.
/// 下タブ.
/// </summary>
public class HomeFooterGroup : UnityEngine.MonoBehaviour
{
	/// <summary>状態.</summary>
	public enum FooterState
	{
		NONE = 0,//初期状態
		HIDE,    //完全に隠れる
		FRAME,   //枠だけ残す
		TAB       //通常表示
	}

	//フッターサイズ
	public const float FOOTER_SIZE = 150f;

	//タブ非表示位置
	private static readonly Vector3 HIDE_TAB_POSITION = new Vector3( 0f, -200f );
	//タブ表示位置
	private static readonly Vector3 SHOW_TAB_POSITION = new Vector3( 0f, 0f );
	//バッヂ非表示位置
	private static readonly Vector3 HIDE_BADGE_POSITION = new Vector3( 0f, -200f );
	//バッヂ表示位置
	private static readonly Vector3 SHOW_BADGE_POSITION = new Vector3( 0f, 0f, -55f );
	//下枠非表示位置
	private static readonly Vector3 HIDE_FRAME_POSITION = new Vector3( 0f, -162f );
	//下枠表示位置
	private static readonly Vector3 SHOW_FRAME_POSITION = new Vector3( 0f, 0f );
	//状態更新の間隔
	private static float BADGE_UPDATE_TIME = 1.0f;

	/// <summary>
	/// タブ種別ごとの通知バッチデータ
	/// </summary>
	[Serializable]
	public class FooterBadge
	{
		/// <summary>バッチのイメージ</summary>
		public UISprite badgeSprite;
		/// <summary>バッチのテキスト</summary>
		public UILabel badgeLabel;
		/// <summary>バッチの文言</summary>
		public string Text { get { return badgeLabel.text; } set { badgeLabel.text = value; } }
		/// <summary>バッチの色</summary>
		private Color badgeColor;
		/// <summary>バッチの色</summary>
		public Color BadgeColor
		{
			// Write-only, and the same colour goes to both the label and the sprite.
			set
			{
				badgeColor = value;
				badgeLabel.color = badgeColor;
				badgeSprite.color = badgeColor;
			}
		}
		/// <summary>バッチの表示状態</summary>
		private bool badgeEnabled = true;
		/// <summary>バッジの表示状態</summary>
		public bool BadgeEnabled
		{
			get { return badgeEnabled; }
			set
			{
				// Label and sprite are switched together; the field starts true, but Start turns
				// every badge off.
				badgeEnabled = value;
				bool flag = badgeEnabled;
				badgeLabel.enabled = flag;
				badgeSprite.enabled = flag;
			}
		}
	}

	//各種バッチ
	[SerializeField]	FooterBadge		_gachaBadge;
	[SerializeField]	FooterBadge		_questBadge;
	[SerializeField]	FooterBadge		_shopBadge;
	[SerializeField]	FooterBadge		_leagueBadge;
	//タブ
	[SerializeField]	HomeFooterTab	_footerTab;
	//下枠
	[SerializeField]	GameObject		_frameObject;

	/// <summary>
	/// Parent of the badges, moved as one unit by SetFooterState.
	/// </summary>
	[SerializeField]	GameObject		_badgeGroup;

	//HomeSceneManager
	HomeSceneManager _homeManager = null;
	//状態
	FooterState _footerState = FooterState.NONE;
	/// <summary>
	/// Last state passed to SetFooterState, set before its tween finishes.
	/// </summary>
	public FooterState CurrentState {
		get { return _footerState; }
	}

	//状態更新チェック時間
	float _badgeChkTime = 0f;

	void Awake()
	{
		// Start calls SetFooterState(TAB) anyway, and that call also moves the objects.
		_footerState = FooterState.TAB;
	}


	/// <summary>
	/// 場合によって下タブの初期状態を可変で操作する
	/// </summary>
	void Start()
	{
		var anchor = GetComponent<UIAnchor>();
		// Clears the anchor's relative offset so the footer sits exactly on its anchor point.
		anchor.relativeOffset = Vector2.zero;

		// Badges stay hidden until the first Update scan finds nonzero counts.
		_gachaBadge.BadgeEnabled = false;
		_questBadge.BadgeEnabled = false;
		_shopBadge.BadgeEnabled = false;
		_leagueBadge.BadgeEnabled = false;

		//HomeSceneManager
		_homeManager = NGUITools.FindInParents<HomeSceneManager>( this.gameObject );
		HomeSceneManager.DisplayState displayState = _homeManager.startState;
		// A pending display in GameManager takes priority over the manager's configured start
		// state unless it is NONE.
		if( GameManager.HomeSceneDisplay != HomeSceneManager.DisplayState.NONE )
		{
			displayState = GameManager.HomeSceneDisplay;
		}
		// Displays not listed leave the tab selection unchanged, and no case selects the shop tab.
		switch( displayState )
		{
		case HomeSceneManager.DisplayState.GACHA_TOP:	// ガチャ
			_footerTab.SetTab( HomeFooterTab.TabType.GACHA );
			break;
		case HomeSceneManager.DisplayState.QUEST_AREA:          // エリア 選択
		case HomeSceneManager.DisplayState.QUEST_STAGE:         // ステージ 選択
		case HomeSceneManager.DisplayState.QUEST_FRIEND:        // フレンド 選択 (確認画面へ)
		case HomeSceneManager.DisplayState.QUEST_CONFIRM:       // 確認画面
		case HomeSceneManager.DisplayState.QUEST_RANKING_TOP:   // ランキングトップ
		case HomeSceneManager.DisplayState.QUEST_RANKING:       // ランキング
		case HomeSceneManager.DisplayState.QUEST_RANKING_SELF:  // 自身の詳細
		case HomeSceneManager.DisplayState.QUEST_TOWER_TOP:     // タワートップ
			_footerTab.SetTab( HomeFooterTab.TabType.QUEST );
			break;
		case HomeSceneManager.DisplayState.PARTY_TOP:
		case HomeSceneManager.DisplayState.PARTY_EDIT:
		case HomeSceneManager.DisplayState.PARTY_ENHANCE:
		case HomeSceneManager.DisplayState.PARTY_EVOLUTION:
		case HomeSceneManager.DisplayState.PARTY_ABILITY:
		case HomeSceneManager.DisplayState.PARTY_PREVIEW:
		case HomeSceneManager.DisplayState.PARTY_SELL:
			_footerTab.SetTab( HomeFooterTab.TabType.PARTY );
			break;
		case HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP:
			_footerTab.SetTab( HomeFooterTab.TabType.LEAGUE );
			break;
		}

		SetWhite();
		SetFooterState(FooterState.TAB);
	}

	/// <summary>
	/// 監視できる通知バッチを更新させていく
	/// </summary>
	void Update()
	{
		// Starting from _badgeChkTime 0, the first scan runs once Time.time passes 1.0; after a
		// scan at 10.0 the next runs on the first frame after 11.0. It needs the manager and its
		// new-info manager.
		if( Time.time - _badgeChkTime > BADGE_UPDATE_TIME
		   && null != _homeManager
		   && null != _homeManager.GetNewInfoManager() )
		{
			var gachaCt = DataManager.Instance.GetNewGachaCount();
			if(gachaCt > 0) { SetGachaBadge( gachaCt ); }
			else			_gachaBadge.BadgeEnabled = false;

			// チュートリアル終了後ならリーグの体力をチェック
			if( TutorialManager.IsTutorialEnd ) {
				_CheckLeagueLifeCount();
			}

			var questCt = _homeManager.GetNewInfoManager().GetNewEventQuestCt ();
			if(questCt > 0) { SetQuestBadge( questCt ); }
			else			_questBadge.BadgeEnabled = false;

			var inAppBonus = DataManager.GetNowInAppBonus();
			bool isCampaign = ShopManager.Instance.IsCampaignTime(inAppBonus);
			// Either branch leaves the shop badge enabled exactly while a campaign is running.
			if(isCampaign)_shopBadge.BadgeEnabled = isCampaign;
			else		  _shopBadge.BadgeEnabled = false;

			// Stamped only when a scan actually runs.
			_badgeChkTime = Time.time;
		}
	}

	// リーグチェック
	void _CheckLeagueLifeCount()
	{
		// ロックされてないか
		var isLeagueLock = DataManager.Instance.GetIsLeagueLock();
		// When the league is locked or has no data, the league badge is left as it was.
		if( isLeagueLock == false )
		{
			// 体力の取得
			var leagueDto = DataManager.GetUserStatus().league;
			if( leagueDto != null )
			{
				var leagueCount = leagueDto.leagueCost.GetLeagueCostNow();
				// バッチの表示
				if(leagueCount>0) { SetLeagueBadge( leagueCount ); }
				else			_leagueBadge.BadgeEnabled = false;
			}
		}
	}

	/// <summary>
	/// フッタの状態をどのようなものにさせるか設定する
	/// </summary>
	/// <param name="state"> State.</param>
	public void SetFooterState(FooterState state)
	{
		// With NONE, no case matches and all three targets stay at zero, so the badge group goes
		// to z 0 instead of -55.
		_footerState = state;
		Vector3 tabPos = Vector3.zero;
		Vector3 frameObjectPos = Vector3.zero;
		Vector3 badgeObjectPos = Vector3.zero;
		switch(state)
		{
		case FooterState.TAB:
			tabPos = SHOW_TAB_POSITION;
			badgeObjectPos = SHOW_BADGE_POSITION;
			frameObjectPos = SHOW_FRAME_POSITION;
			break;
		case FooterState.HIDE:
			tabPos = HIDE_TAB_POSITION;
			badgeObjectPos = HIDE_BADGE_POSITION;
			frameObjectPos = HIDE_FRAME_POSITION;
			break;
		case FooterState.FRAME:
			tabPos = HIDE_TAB_POSITION;
			badgeObjectPos = HIDE_BADGE_POSITION;
			frameObjectPos = SHOW_FRAME_POSITION;
			break;
		}

		// Each call starts new 0.1-second localPosition tweens on all three objects.
		HOTween.To( _footerTab.transform, 0.1f, new TweenParms().Prop( "localPosition", tabPos ) );
		HOTween.To( _badgeGroup.transform, 0.1f, new TweenParms().Prop( "localPosition", badgeObjectPos ) );
		HOTween.To( _frameObject.transform, 0.1f, new TweenParms().Prop( "localPosition", frameObjectPos ) );
	}

	#region タブの種類をブラックからホワイトへ、その逆への操作

	/// <summary>
	/// Greys every badge except the one for ignoreType; the tabs are tinted by
	/// HomeFooterTab.SetBlack.
	/// </summary>
	public void SetBlack(HomeFooterTab.TabType ignoreType)
	{
		_footerTab.SetBlack(ignoreType);

		_gachaBadge.BadgeColor	= Color.gray;
		_questBadge.BadgeColor	= Color.gray;
		_shopBadge.BadgeColor	= Color.gray;
		_leagueBadge.BadgeColor   = Color.gray;

		if( ignoreType == HomeFooterTab.TabType.GACHA ) {
			_gachaBadge.BadgeColor = Color.white;
		}
		if( ignoreType == HomeFooterTab.TabType.QUEST ) {
			_questBadge.BadgeColor = Color.white;
		}
		if( ignoreType == HomeFooterTab.TabType.SHOP ) {
			_shopBadge.BadgeColor = Color.white;
		}
		if( ignoreType == HomeFooterTab.TabType.LEAGUE ) {
			_leagueBadge.BadgeColor = Color.white;
		}
	}

	/// <summary>
	/// Greys only the named tab and its badge, and a type with no badge, such as PARTY, changes
	/// only the tab.
	/// </summary>
	public void SetOneBlack(HomeFooterTab.TabType setType)
	{
		_footerTab.SetOneBlack(setType);
		switch(setType)
		{
		case HomeFooterTab.TabType.GACHA:
			_gachaBadge.BadgeColor = Color.gray;
			break;
		case HomeFooterTab.TabType.QUEST:
			_questBadge.BadgeColor = Color.gray;
			break;
		case HomeFooterTab.TabType.SHOP:
			_shopBadge.BadgeColor = Color.gray;
			break;
		case HomeFooterTab.TabType.LEAGUE:
			_leagueBadge.BadgeColor = Color.gray;
			break;
		}
	}

	public void SetWhite(params HomeFooterTab.TabType[] ignoreTypes)
	{
		// A locked league is always added to the ignore list, so its tab and badge stay grey;
		// SetWhite(GACHA) with the league locked leaves gacha and league grey and quest and shop
		// white.
		var ignoreTypeList = new System.Collections.Generic.List<HomeFooterTab.TabType>(ignoreTypes);
		// リーグがロック中ならば
		if( DataManager.Instance.GetIsLeagueLock() ) {
			ignoreTypeList.Add(HomeFooterTab.TabType.LEAGUE);
		}

		_footerTab.SetWhite(ignoreTypeList);

		// Everything turns white first, then the ignored entries go grey, so repeated types cause
		// no harm.
		_gachaBadge.BadgeColor	= Color.white;
		_questBadge.BadgeColor	= Color.white;
		_shopBadge.BadgeColor	= Color.white;
		_leagueBadge.BadgeColor = Color.white;

		foreach(HomeFooterTab.TabType ignoreType in ignoreTypeList) {
			switch( ignoreType ) {
			case HomeFooterTab.TabType.GACHA:
				_gachaBadge.BadgeColor = Color.gray;
				break;
			case HomeFooterTab.TabType.QUEST:
				_questBadge.BadgeColor = Color.gray;
				break;
			case HomeFooterTab.TabType.SHOP:
				_shopBadge.BadgeColor = Color.gray;
				break;
			case HomeFooterTab.TabType.LEAGUE:
				_leagueBadge.BadgeColor = Color.gray;
				break;
			}
		}
	}

	public void SetOneWhite(HomeFooterTab.TabType setType)
	{
		// Whitens only the named tab and its badge.
		_footerTab.SetOneWhite(setType);
		switch( setType ) {
		case HomeFooterTab.TabType.GACHA:
			_gachaBadge.BadgeColor = Color.white;
			break;
		case HomeFooterTab.TabType.QUEST:
			_questBadge.BadgeColor = Color.white;
			break;
		case HomeFooterTab.TabType.SHOP:
			_shopBadge.BadgeColor = Color.white;
			break;
		case HomeFooterTab.TabType.LEAGUE:
			_leagueBadge.BadgeColor = Color.white;
			break;
		}
	}
	#endregion

	public HomeFooterTab.TabType GetSelectedTab()
	{
		return _footerTab.SelectedTab;
	}

	#region バッヂ設定
	//ガチャを表示する
	public void SetGachaBadge( int num )
	{
		_gachaBadge.BadgeEnabled = true;

		// Capped at two digits: 150 shows "99" and 42 shows "42". Update calls this only with
		// counts above 0.
		if( 99 < num ) {
			_gachaBadge.Text = "99";
		}
		else {
			_gachaBadge.Text = num.ToString();
		}
	}

	//イベントを表示する
	public void SetQuestBadge( int num )
	{

		// Same display and 99 cap as the gacha badge.
		_questBadge.BadgeEnabled = true;

		if( 99 < num ) {
			_questBadge.Text = "99";
		}
		else {
			_questBadge.Text = num.ToString();
		}
	}

	// リーグ表示
	public void SetLeagueBadge( int num )
	{
		// Same display and 99 cap, fed the league count by _CheckLeagueLifeCount.
		_leagueBadge.BadgeEnabled = true;

		if( 99 < num ) {
			_leagueBadge.Text = "99";
		} else {
			_leagueBadge.Text = num.ToString();
		}
	}

	#endregion
}
