/*
 * Displays one recycled row of a follow list. Awake builds the level, HP and strength plates, the
 * last-play title and the last-play time from prefabs for this row, and Start adds a box collider
 * sized to the list cell. Each time the list hands the row new data, UpdateCellView stores the
 * FollowVirtualCell, reuses or creates the icon, and then fills the name, crown count,
 * follow-state sprite and time displays from its Status. SetUp supplies the click and long-press
 * handlers and should be called before the first UpdateCellView, because the icon copies the
 * long-press handler only when it is created.
 */
using UnityEngine;
using System;

public class FollowRealCell : TalsaRa.ListRealCellBase
{
	[SerializeField]
	private CommonPlateGroup _platePrefab;

	[SerializeField]
	private CommonPlate _titlePlatePrefab;

	[SerializeField]
	private LastPlayTime _lastPlayTimePrefab;

	[SerializeField]
	private UILabel _userNameLabel; //プリンス名

	[SerializeField]
	private UILabel _crownCount;

	[SerializeField]
	private UISprite _followTypeSprite; //友好状態表示Sprite

	[SerializeField]
	private GameObject _followTimeObject; //期間表示オブジェクト

	[SerializeField]
	private UILabel _followTimeTitle; //期間表示タイトル

	[SerializeField]
	private UILabel _followTimeNumber; //期間表示数値

	[SerializeField]
	private UILabel _followTimeUnit; //期間表示単位

	private CommonPlateGroup _lvPlate;
	private CommonPlateGroup _hpPlate;
	private CommonPlateGroup _strPlate;
	private CommonPlate _lastPlayTitle;
	private LastPlayTime _lastPlayTime;

    //アイコン
    private PrincessIconController _icon;
	private static readonly Vector3 ICON_POSITION = new Vector3( -223f, 2f, -1f );

	private FollowVirtualCell _cell;

	public System.Action<TalsaRa.ListRealCellBase> IconClickAction{ get; private set; }

    public System.Action<PrincessIconController> IconLongPressAction { get; private set; }

	void Awake(){
		// Level and HP share x = -98 at y -4 and -33, while strength and the last-play title sit
		// at x = 91 on the same two rows, which gives a two-by-two grid.
		_lvPlate = GameObject.Instantiate( _platePrefab, new Vector3( -98f, -4f, 0f ), Quaternion.identity ) as CommonPlateGroup;
		_lvPlate.Initialize( gameObject, Localization.Get("follow_cell_lv") );

		_hpPlate = GameObject.Instantiate( _platePrefab, new Vector3( -98f, -33f, 0f ), Quaternion.identity ) as CommonPlateGroup;
		_hpPlate.Initialize( gameObject, Localization.Get("follow_cell_hp") );

		_strPlate = GameObject.Instantiate( _platePrefab, new Vector3( 91f, -33f, 0f ), Quaternion.identity ) as CommonPlateGroup;
		_strPlate.Initialize( gameObject, Localization.Get("follow_cell_str"),106 );
		_strPlate.LabelLeftMargin = 98f;

		_lastPlayTitle = GameObject.Instantiate( _titlePlatePrefab, new Vector3( 91f, -4f ), Quaternion.identity ) as CommonPlate;
		_lastPlayTitle.Initialize( gameObject, Localization.Get("follow_cell_last_play"), 106 );

		_lastPlayTime = GameObject.Instantiate( _lastPlayTimePrefab, new Vector3( 165f, -31f ), Quaternion.identity ) as LastPlayTime;
		_lastPlayTime.MoveParentWithLocalTransform( gameObject );
	}

	void Start(){
        NGUITools.AddWidgetCollider (gameObject);

		// AddWidgetCollider must run first so that this cast finds a collider, which is then
		// centred and sized to the drag area's cell width and height so that the whole row takes
		// touches.
		BoxCollider col = collider as BoxCollider;
		col.center = Vector3.zero;
		col.size = new Vector3( _dragArea.CellWidth, _dragArea.CellHeight, 1f );
	}

	private void LoadIcon()
	{
		UnloadIcon();
		_icon = PrincessIconController.CreateFull(gameObject, _cell.Work, PrincessIconController.IconMode.LV);
		_icon.transform.localPosition = ICON_POSITION;
        // The icon's click is forwarded as a click on this row, so the list handler receives the
        // row rather than the icon.
        _icon.ClickAction = (icon) => ClickAction(this);
		// The long-press handler is copied only here, and UpdateCellView does not assign it again
		// for an icon that already exists.
		_icon.LongPressAction = IconLongPressAction;
	}

	private void UnloadIcon()
	{
		if (_icon != null) {
			_icon.UnLoadIconImage();
		}
	}

	public void SetUp( System.Action<TalsaRa.ListRealCellBase> clickAction, System.Action<PrincessIconController> longPressAction ){
		IconLongPressAction = longPressAction;
		ClickAction = clickAction;
	}

	//データを取得
	public FollowVirtualCell GetVirtualCellInfo(){
		return _cell;
	}

	//セル情報表示
	private void UpdateCellInfo(){
		_userNameLabel.text = _cell.Status.userName;
		_lvPlate.UpdateParam( _cell.Status.userLevel );
		_hpPlate.UpdateParam( _cell.Status.totalHp );
		_strPlate.UpdateParam( _cell.Status.totalStr );
		_crownCount.text = _cell.Status.crownCount.ToString();
		// Any follow state not listed keeps the previous sprite name, and MakePixelPerfect then
		// resizes the widget to the sprite in use.
		switch ( _cell.Status.followState )
		{
		case GameDefine.FollowHimeState.NONE:
			_followTypeSprite.spriteName = "icon_gest";
			break;
		case GameDefine.FollowHimeState.FOLLOW:
			_followTypeSprite.spriteName = "icon_follow";
			break;
		case GameDefine.FollowHimeState.FOLLOWER:
			_followTypeSprite.spriteName = "icon_follower";
			break;
		case GameDefine.FollowHimeState.FOLLOW_MUTUAL:
			_followTypeSprite.spriteName = "icon_bestfriend";
			break;
		}
		_followTypeSprite.MakePixelPerfect();

		UpdateTime();
	}

	private void UpdateTime(){
		if ( _cell == null && _cell.Status == null ) {
			_lastPlayTime.gameObject.SetActive( false );
			_followTimeObject.SetActive( false );
			return;
		}

		_lastPlayTime.gameObject.SetActive( true );
		UInt64 playTime = _cell.Status.GetTimeFromLastLogin();
		int time;
		string unit;
		// The time and unit returned here are not used any further; only LastPlayTime shows the
		// value.
		_lastPlayTime.UpdateTime( playTime, out time, out unit );

		// Mutual follows show no period display, and every other state shows the remaining follow
		// time.
		if ( _cell.Status.followState != GameDefine.FollowHimeState.FOLLOW_MUTUAL )
		{
			_followTimeObject.SetActive( true );
			SetFollowViewTime();
		}
		else
		{
			_followTimeObject.SetActive( false );
		}
	}

	//期間表示
	private void SetFollowViewTime()
	{
		// The remaining time is taken from the start and limit times and then split into a number
		// and a unit, and the unit builds the localization key, so "hour" becomes
		// "common_unit_hour".
		UInt64 remainingTime = DataManager.GetRemainingTime( _cell.Status.startFollowTime, _cell.Status.limitFollowTime );

		int time;
		string unit;

		DataManager.GetViewTime(remainingTime, out time, out unit );

		_followTimeNumber.text = time.ToString();
		_followTimeUnit.text = Localize.Get( "common_unit_" + unit );

		// Hour and minute units are shown in red, and any other unit returned is shown in yellow.
		if ( unit.Equals( "hour" ) || unit.Equals( "minute" ) ) {
			_followTimeTitle.color = Color.red;
			_followTimeNumber.color = Color.red;
			_followTimeUnit.color = Color.red;
		} else {
			_followTimeTitle.color = Color.yellow;
			_followTimeNumber.color = Color.yellow;
			_followTimeUnit.color = Color.yellow;
		}
	}

	protected override void UpdateCellView( TalsaRa.ListVirtualCellBase newCellData ){
		FollowVirtualCell cell = newCellData as FollowVirtualCell;
		_cell = cell;

		// A recycled row keeps its icon, releases the old image and redraws it from the new Work,
		// and only a row without an icon creates one.
		if ( _icon != null ) {
			UnloadIcon();
			_icon.UpdateIcon(_cell.Work, PrincessIconController.IconMode.LV);
		} else {
			LoadIcon();
		}

		UpdateCellInfo();
	}
}
