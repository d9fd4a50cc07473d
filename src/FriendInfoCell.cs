/*
 * Fills one friend or guest row from an IGuestHimeStatus. SetUp stores the status, builds a
 * HimeWork from it, wires the callbacks and creates the princess icon. The Start coroutine then
 * fills the labels and sprites from that status. Start waits until the icon reports IsLoaded
 * before setting Ready, so SetUp has to run before Start, or _icon is still null there. UpdateTime
 * can be called again to refresh the remaining-time display, and UpdateHimeIconBySort swaps the
 * HimeWork and redraws the icon after a re-sort.
 */
using UnityEngine;
using System;
using System.Collections;

public class FriendInfoCell : CommonCellBase
{
	[SerializeField]
	private UILabel _userNameLabel; //プリンス名
	[SerializeField]
	private UISprite _friendTypeSprite; //友好状態表示Sprite
	[SerializeField]
	private GameObject _timeObject; //期間表示オブジェクト
	[SerializeField]
	private UILabel _timeNumberLabel; //期間表示数値
	[SerializeField]
	private UILabel _timeUnitLabel; //期間表示単位
	[SerializeField]
	private GameObject _princeLevelObject; //プリンスレベル表示オブジェクト
	[SerializeField]
	private UILabel _princeLevelLabel; //プリンスレベル
	[SerializeField]
	private UISprite _princeIcon; //right特殊アイコン
	[SerializeField]
	private UILabel _friendLeaderSkillLabel; //リーダースキル説明
	[SerializeField]
	private UILabel _pointLabel;
	[SerializeField]
	private UISprite _baseL;
	[SerializeField]
	private UISprite _baseR;
	[SerializeField]
	private UILabel _leagueNameLabel; //所属リーグ名
	[SerializeField]
	private UISprite _leagueNameBackgroundSprite;

	/// <summary>
	/// Prefix completed with a relation suffix in Start, for example
	/// "friend_plate_relation_follow".
	/// </summary>
	private static readonly string RELATION_SPRITE_NAME = "friend_plate_relation_";

	public HimeWork Work{ get; private set; }
	public IGuestHimeStatus Status{ get; private set; }

	private PrincessIconController _icon;
	private System.Action<PrincessIconController> _longIconPress;
	private static readonly Vector3 ICON_POSITION = new Vector3( -218f, -4f, -1f );
	private static readonly Vector2 ICON_SCALE = new Vector2( 138f, 138f );

	void Awake()
	{

	}
	// Use this for initialization
	IEnumerator Start () {
		SetCellArea();
		// The collider is re-centred on the cell after SetCellArea has run.
		BoxCollider col = collider as BoxCollider;
		col.center = Vector3.zero;

		string userName = Status.userName;

		// Names longer than 10 characters keep their first 10 plus "...", so a 12-character name
		// shows as 13 characters.
		if (userName.Length > 10){
			userName = userName.Substring(0, 10) + "...";
		}

		//UI情報設定を行う
		_userNameLabel.text = userName;
		_princeLevelLabel.text = GameUtility.ConvertCommaNumberString(Status.userLevel);

		//リーダースキル説明部分
		if (Work.BaseInfo.leaderSkill != null){
			// Only a mutual follow shows the real leader skill text; one-way follows and guests
			// get the not-best-friend message instead.
			if (Status.followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL){
				_friendLeaderSkillLabel.text = Work.BaseInfo.leaderSkill.mesg;
			} else {
				_friendLeaderSkillLabel.text = HimeLeaderSkillInfo.LeaderSkillNotBestFriendMesg();
			}
		} else {
			_friendLeaderSkillLabel.text = HimeLeaderSkillInfo.LeaderSkillNoneMesg();
		}

		//獲得点数
		if (Status.point > 0){
			_pointLabel.enabled = true;

			string colorCode = string.Empty;
			if (Status.point == GameDefine.QuestUserPoint[1]){
				colorCode = "[cd841b]";
			} else if (Status.point == GameDefine.QuestUserPoint[2]){
				colorCode = "[a6a6a7]";
			} else if (Status.point == GameDefine.QuestUserPoint[3]){
				colorCode = "[fcc70e]";
			}

			_pointLabel.text = string.Format(Localize.Get("friend_point"), colorCode + "+" + Status.point, "[-]");
		} else {
			_pointLabel.enabled = false;
		}

		//リレーション部分
		switch ( Status.followState ){
			case GameDefine.FollowHimeState.FOLLOW:
				_friendTypeSprite.spriteName = RELATION_SPRITE_NAME + "follow";
				_princeIcon.spriteName = "icon_follow";
				_baseR.spriteName = _baseL.spriteName = "friend_plate_silver";
			break;

			case GameDefine.FollowHimeState.FOLLOWER:
				_friendTypeSprite.spriteName = RELATION_SPRITE_NAME + "follower";
				_princeIcon.spriteName = "icon_follower";
				_baseR.spriteName = _baseL.spriteName = "friend_plate_silver";
			break;

			case GameDefine.FollowHimeState.FOLLOW_MUTUAL:
				_friendTypeSprite.spriteName = RELATION_SPRITE_NAME + "bestfriend";
				_princeIcon.spriteName = "icon_bestfriend";
				_baseR.spriteName = _baseL.spriteName = "friend_plate_gold";
			break;

			case GameDefine.FollowHimeState.NONE:
				_friendTypeSprite.spriteName = RELATION_SPRITE_NAME + "guest";
				_princeIcon.spriteName = "icon_gest";
				_baseR.spriteName = _baseL.spriteName = "friend_plate_copper";
			break;
		}

		_princeIcon.MakePixelPerfect();
		_friendTypeSprite.MakePixelPerfect();

		MasterLeagueDto league = DataManager.GetMasterData().league;
		// Without league master data both league widgets are hidden. A rank id missing from that
		// data only logs an error and leaves the label and background untouched.
		if (league != null){
			MasterLeagueRankDto leagueRank = league.GetMasterLeagueRank(Status.leagueRankId);
			if (leagueRank != null){
				_leagueNameBackgroundSprite.spriteName = GetLeagueRankBackgroundSpriteName(leagueRank.leagueRankId);
				_leagueNameLabel.text = leagueRank.leagueRankName + Localize.Get("league_title");
			} else {
				Debug.LogError("Error : leagueRank is Null Status.leagueRankId :" + Status.leagueRankId);
			}
		} else {
			_leagueNameBackgroundSprite.gameObject.SetActive(false);
			_leagueNameLabel.gameObject.SetActive(false);
		}

		//アイコン読み込みまちー
		while ( !_icon.IsLoaded ){
			yield return 0;
		}
		UpdateTime();

        Ready = true;
	}

	/// <summary>
	/// Must be called before Start runs, since Start reads Status and Work and waits on the icon
	/// created here.
	/// </summary>
	public void SetUp( IGuestHimeStatus status, System.Action<CommonCellBase> c, System.Action<PrincessIconController> longIconPress ){
		Status = status;
		Work = new HimeWork( status );

		ClickAction = c;
		_longIconPress = longIconPress;

		LoadIcon();
		UpdateTime();
	}

	public void LoadIcon()
	{
		UnloadIcon();
		// UnloadIcon first destroys any previous icon's GameObject, so repeated calls do not stack
		// icons. A click on the icon is forwarded to the cell's own ClickAction with this cell as
		// argument, while a long press goes straight to the callback given in SetUp.
		_icon = PrincessIconController.CreateFull( gameObject, Work, PrincessIconController.IconMode.LV );
		_icon.transform.localPosition = ICON_POSITION;
		_icon.IconSize = ICON_SCALE;
		_icon.ClickAction = delegate( PrincessIconController callicon ) {
			if ( ClickAction != null ) {
				ClickAction( this );
			}

		};
		_icon.LongPressAction = _longIconPress;
	}

	public void UnloadIcon()
	{
		if ( _icon != null ) {
			GameObject.Destroy( _icon.gameObject );
		}
	}
	
	public void UpdateTime(){
		if ( Status == null ){
			_timeObject.SetActive( false );
			return;
		}

		// Only the three follow relations show a remaining time; NONE and a null Status hide it.
		// The alive time is multiplied by 1000 because GetViewTime works in milliseconds.
		if ( Status.followState == GameDefine.FollowHimeState.FOLLOW
			|| Status.followState == GameDefine.FollowHimeState.FOLLOWER
			|| Status.followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL ){
			_timeObject.SetActive( true );
			UInt64 remain = Status.GetAliveTime();
			remain *= 1000;
			int time;
			string unit;

			GetViewTime( remain, out time, out unit );

			_timeNumberLabel.text = time.ToString();
			_timeUnitLabel.text = Localize.Get( "common_unit_" + unit );
		}else{
			_timeObject.SetActive( false );
		}
	}

	/// <summary>
	/// たいっへんわかりづらいのでコメントをつけます
	/// フォロー終了まで残り５日 などの時はremainに432000000 が入ってきます
	/// </summary>
	private void GetViewTime( UInt64 remain, out int time, out string unit ){
		// Adding 59999 before dividing rounds up to whole minutes, so 1 ms shows as 1 minute,
		// while hours and days are truncated. For 90 minutes (5400000 ms): 5459999/1000=5459,
		// /60=90, not under 60, /60=1, so the result is 1 hour.
		remain += 59999;
		//ミリ秒からまず
		remain /= 1000;
		remain /= 60;

		if ( remain < 60 )
		{
			time = (int)remain;
			unit = "minute";
			return;
		}

		//分から
		remain /= 60;

		if ( remain < 24 ){
			time = (int)remain;
			unit = "hour";
			return;
		}

		// Anything from 24 hours up is shown in whole days, truncated, so 47 hours shows as 1 day.
		remain /= 24;
		time = (int)remain;
		unit = "day";
	}

	//ソートによるアイコン更新対応
	public void UpdateHimeIconBySort( HimeWork work, PrincessIconController.IconMode mode ){
		// Work is replaced even with null, but the icon is only redrawn when both the new work and
		// an icon exist.
		Work = work;
		if ( work != null && _icon != null ){
			_icon.UpdateIcon( work, mode );
		}
	}

	//リーグランクによるレベルプレートの背景を変更する
	private string GetLeagueRankBackgroundSpriteName(int leagueRankId){
		// 17 gives gold, 14 to 16 give silver because 17 is already caught above, 11 to 13 give
		// bronze, and every other id, above 17 or below 11, gives blue.
		if (leagueRankId == 17){
			return "plate_gold";
		} else if (leagueRankId <= 17 && leagueRankId >= 14) {
			return "plate_silver";
		} else if (leagueRankId <= 13 && leagueRankId >= 11) {
			return "plate_bronze";
		} else {
			return "plate_blue";
		}
	}

}
