/*
 * Drives two header buttons that slide between an open and a closed x position with HOTween tweens
 * on localPosition. Callers set leftType/rightType and leftAction/rightAction, then call
 * StartAction. StartAction slides out any button whose shown type changes, restyles it through
 * SetLeftSprite/SetRightSprite, slides it in and records the new types as current. HideButton and
 * ShowButton move only buttons whose current type is not NONE. Inputs stay disabled while a button
 * moves; tween completion callbacks re-enable them from LeftActive/RightActive.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HomeHeaderButton : MonoBehaviour
{
	[SerializeField]
	private UISprite _leftBtn;
	/// <summary>
	/// The left button is open at x = -320 and hidden at x = -500, 180 units further left; the
	/// right side mirrors this at +320/+500.
	/// </summary>
	private readonly Vector3 LEFT_OPEN_POSITION = new Vector3 (-320f, 0f, 0f);
	private readonly Vector3 LEFT_CLOSE_POSITION = new Vector3 (-500f, 0f, 0f);

	/// <summary>
	/// Requested type: it takes effect only when StartAction runs, which copies it into
	/// _currentLeftType, the type actually shown.
	/// </summary>
	public HomeHeaderButton.LeftType leftType { get; set; }
	public Action leftAction { get; set; }
	private HomeHeaderButton.LeftType _currentLeftType = HomeHeaderButton.LeftType.NONE;

	[SerializeField]
	private UchihimeBadgeButton _rightTopBtn;
	[SerializeField]
	private UISprite _RightBtn1Base;
	[SerializeField]
	private UISprite _rightIconSprite;
	[SerializeField]
	private UILabel _rightLabel;
	private readonly Vector3 RIGHT_OPEN_POSITION = new Vector3 (320f, 0f, 0f);
	private readonly Vector3 RIGHT_CLOSE_POSITION = new Vector3 (500f, 0f, 0f);

	/// <summary>
	/// Default label placement; SetRightSprite restores it on every call before any case can move
	/// the label.
	/// </summary>
	private readonly Vector3 RIGHT_BUTTON_LABEL_POSITION = new Vector3 (-75f, 11f, -1f);
	private readonly Vector3 RIGHT_BUTTON_LABEL_SCALE = new Vector3 (35f, 35f, 1f);
	/// <summary>
	/// Used instead of the default label position by MISSION_ON, MISSION_OFF and FRIEND_SCORE.
	/// </summary>
	private readonly Vector3 RIGHT_BUTTON_MISSION_LABEL_POSITION = new Vector3 (-70f, 8f, -1f);

	public HomeHeaderButton.RightType rightType { get; set; }
	public Action rightAction { get; set; }
	/// <summary>
	/// Read by tween completion callbacks to choose between enabling and disabling the right
	/// button; SetRightSprite sets it false only for RANKING_SELF_DISABLE.
	/// </summary>
	public bool RightActive{ get; private set;}
	/// <summary>
	/// Decides whether the left collider is re-enabled when a tween completes; SetLeftSprite and
	/// Awake set it true.
	/// </summary>
	public bool LeftActive{ get; private set;}

	private HomeHeaderButton.RightType _currentRightType = HomeHeaderButton.RightType.NONE;

	[SerializeField]
	private Transform _rightGroup;
	private HomeSceneManager _homeManager;

	/// <summary>
	/// Starts with nothing requested or shown and both buttons marked active, so the first
	/// StartAction decides what appears.
	/// </summary>
	private void Awake(){
		leftType = HomeHeaderButton.LeftType.NONE;
		_currentLeftType = HomeHeaderButton.LeftType.NONE;
		leftAction = null;
		LeftActive = true;

		rightType = HomeHeaderButton.RightType.NONE;
		_currentRightType = HomeHeaderButton.RightType.NONE;
		rightAction = null;
		RightActive = true;

		// Clears the right label so no stale text shows before the first SetRightSprite.
		this._rightLabel.text = string.Empty;
	}


	void Start(){
		// Routes right-button clicks through OnRightButton, so the NONE guard and tap sound apply.
		this._rightTopBtn.clickAction = new Action (OnRightButton);
		this._rightTopBtn.badgePosition = new Vector3 (-29f, 41f);
		this._rightTopBtn.SetBadgeDepth (40);

		this.HideBadge ();

		// The manager is found up the hierarchy and may be null; the EVENT badge lookup checks
		// this.
		this._homeManager = NGUITools.FindInParents<HomeSceneManager> (base.gameObject);
		// Both buttons begin at their closed positions, so the first StartAction slides them in.
		_leftBtn.transform.localPosition = this.LEFT_CLOSE_POSITION;
		_rightGroup.localPosition = this.RIGHT_CLOSE_POSITION;
	}

	/// <summary>
	/// Each tween lasts 0.1 s. Inputs are disabled here and not restored, so buttons stay inert
	/// until ShowButton or StartAction completes.
	/// </summary>
	public void HideButton(){
		float num = 0.1f;
		if (this._currentLeftType != HomeHeaderButton.LeftType.NONE) {
			this._leftBtn.collider.enabled = false;

			HOTween.To (this._leftBtn.transform, num, new TweenParms ().Prop ("localPosition", this.LEFT_CLOSE_POSITION).Ease (EaseType.EaseOutQuad));

		}
		if (this._currentRightType != HomeHeaderButton.RightType.NONE) {
			_rightTopBtn.ButtonDisable ();
			HOTween.To(this._rightGroup, num,  new TweenParms().Prop("localPosition", this.RIGHT_CLOSE_POSITION).Ease(EaseType.EaseOutQuad));
		}
	}

	public void ShowButton(){
		float num = 0.1f;
		if (this._currentLeftType != HomeHeaderButton.LeftType.NONE) {
			_leftBtn.collider.enabled = false;
			// Waits 0.1 s, the length of HideButton's tween, before sliding in; the collider comes
			// back only on completion, and only if LeftActive.
			HOTween.To(this._leftBtn.transform, num,  new TweenParms().Delay(num).Prop("localPosition", this.LEFT_OPEN_POSITION).Ease(EaseType.EaseOutQuad).OnComplete( delegate{
				this._leftBtn.collider.enabled = LeftActive;
			}));

		}
		if (this._currentRightType != HomeHeaderButton.RightType.NONE) {
			_rightTopBtn.ButtonDisable ();
			// On completion the right button is enabled or kept disabled according to RightActive
			// at that moment, not at call time.
			HOTween.To(this._rightGroup, num, new TweenParms().Delay(num).Prop("localPosition", this.RIGHT_OPEN_POSITION).Ease(EaseType.EaseOutQuad).OnComplete( delegate{
				if(RightActive){
					_rightTopBtn.ButtonEnable ();
				}else{
					_rightTopBtn.ButtonDisable ();
				}
			}));
		}
	}

	private void HideBadge(){
		this._rightTopBtn.showableBadge = false;
	}

	/// <summary>
	/// Each side gets a two-step Sequence that always lasts 0.2 s. Step one slides out if the shown
	/// type is not NONE and differs from the requested one, else waits 0.1 s. Step two slides in if
	/// the requested type is not NONE, else waits. Example: shown NORMAL, requested NONE gives
	/// slide out, then wait, leaving the button hidden. Shown EVENT, requested EVENT gives wait,
	/// then a tween to the position it already holds.
	/// </summary>
	public void StartAction(){
		float num = 0.1f;
		// The collider stays off for the whole sequence and is restored from LeftActive in the
		// completion callback.
		_leftBtn.collider.enabled = false;

		Sequence sequence = new Sequence (new SequenceParms ().OnComplete (delegate(TweenEvent p) {
			_leftBtn.collider.enabled = LeftActive;
		}, new object[0]));
		if (this._currentLeftType != HomeHeaderButton.LeftType.NONE && this._currentLeftType != this.leftType) {
			sequence.Append (HOTween.To(this._leftBtn.transform, num, new TweenParms ().Prop ("localPosition", this.LEFT_CLOSE_POSITION).Ease (EaseType.EaseOutQuad)));
		} else {
			sequence.AppendInterval (num);
		}
		if (this.leftType != HomeHeaderButton.LeftType.NONE) {
			// Restyling happens as the sequence is built, before it plays, so the new sprite is
			// already visible during any slide-out.
			this.SetLeftSprite (this.leftType);
			sequence.Append(HOTween.To(this._leftBtn.transform, num, new TweenParms().Prop("localPosition", this.LEFT_OPEN_POSITION).Ease(EaseType.EaseInQuad)));
		} else {
			sequence.AppendInterval (num);
		}

		_rightTopBtn.ButtonDisable ();
		Sequence sequence2 = new Sequence (new SequenceParms().OnComplete(delegate(TweenEvent p) {
			if(RightActive){
				_rightTopBtn.ButtonEnable ();
			}else{
				_rightTopBtn.ButtonDisable ();
			}
		}, new object[0]));
		if (this._currentRightType != HomeHeaderButton.RightType.NONE && this._currentRightType != this.rightType) {
			// Clears the badge only when a different right type replaces a shown one; for EVENT,
			// SetRightSprite may set it again on the next line's path.
			HideBadge ();
			sequence2.Append(HOTween.To(this._rightGroup, num, new TweenParms().Prop("localPosition", this.RIGHT_CLOSE_POSITION).Ease(EaseType.EaseOutQuad)));
		} else {
			sequence2.AppendInterval (num);
		}
		if (this.rightType != HomeHeaderButton.RightType.NONE) {
			this.SetRightSprite (this.rightType);
			sequence2.Append(HOTween.To(this._rightGroup, num, new TweenParms().Prop("localPosition", this.RIGHT_OPEN_POSITION).Ease(EaseType.EaseInQuad)));
		} else {
			sequence2.AppendInterval (num);
		}
		sequence.Play ();
		sequence2.Play ();
		// Current types are updated at once, not when the tweens finish, so clicks and
		// Hide/ShowButton act on the new types even mid-animation.
		this._currentLeftType = this.leftType;
		this._currentRightType = this.rightType;
	}

	/// <summary>
	/// Plays the back sound and invokes leftAction if set; does nothing while the shown left type
	/// is NONE, whatever leftType requests.
	/// </summary>
	private void OnLeftButton(){
		if (this._currentLeftType != HomeHeaderButton.LeftType.NONE) {
			SoundManager.PlaySE("Common", "back", false);
			if (this.leftAction != null)
			{
				this.leftAction();
			}
		}
	}

	/// <summary>
	/// Same guard as the left handler but keyed on the shown right type, with the tap sound.
	/// </summary>
	private void OnRightButton(){
		if (this._currentRightType != HomeHeaderButton.RightType.NONE) {
			SoundManager.PlaySE("Common", "tap", false);
			if (this.rightAction != null)
			{
				this.rightAction();
			}
		}
	}

	/// <summary>
	/// First resets to a neutral look: empty text, icon hidden (alpha 0), white tint, active and
	/// default label position. Each case then overrides only what it needs, so types without an
	/// icon keep it hidden. NONE matches no case and leaves the button blank. Also overwrites
	/// rightType with rt.
	/// </summary>
	public void SetRightSprite(HomeHeaderButton.RightType rt){
		this.rightType = rt;
		this._rightLabel.text = string.Empty;
		this._rightIconSprite.alpha = 0f;
		this._RightBtn1Base.color = Color.white;
		this._rightLabel.color = Color.white;
		this.RightActive = true;
		this._rightLabel.transform.localPosition = this.RIGHT_BUTTON_LABEL_POSITION;

		switch (rt) {
		case HomeHeaderButton.RightType.CHANGE:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightIconSprite.spriteName = "quest_icon_nomal";
			this._rightIconSprite.alpha = 1.0f;
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_change");
			break;
		case HomeHeaderButton.RightType.NORMAL:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightIconSprite.spriteName = "quest_icon_nomal";
			this._rightIconSprite.alpha = 1.0f;
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_normal");
			break;
		case HomeHeaderButton.RightType.EVENT:
			// The badge is set only when the manager and its info manager exist and the new event
			// quest count is above zero; otherwise the previous badge state is left as it was.
			if (this._homeManager != null && this._homeManager.GetNewInfoManager () != null) {
				if (this._homeManager.GetNewInfoManager ().GetNewEventQuestCt () > 0) {
					this.SetBadge (this._homeManager.GetNewInfoManager ().GetNewEventQuestCt ());
				}
			}
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightIconSprite.spriteName = "quest_icon_event";
			this._rightIconSprite.alpha = 1.0f;
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_event");
			break;
		case HomeHeaderButton.RightType.RANKING_TOP:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightIconSprite.spriteName = "quest_icon_ranking";
			this._rightIconSprite.alpha = 1.0f;
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_ranking");
			break;
		case HomeHeaderButton.RightType.RANKING_TOTAL:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_ranking_total");
			break;
		case HomeHeaderButton.RightType.RANKING_SELF:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_ranking_self");
			break;
		case HomeHeaderButton.RightType.RANKING_SELF_DISABLE:
			// The only type that makes the button inactive: it is tinted gray, and the tween
			// callbacks keep it disabled after sliding in.
			this.RightActive = false;
			this._RightBtn1Base.color = Color.gray;
			this._rightLabel.color = Color.gray;
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_ranking_self");
			break;
		case HomeHeaderButton.RightType.TOWER:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightIconSprite.spriteName = "quest_icon_tower";
			this._rightIconSprite.alpha = 1.0f;
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_tower");
			break;
		case HomeHeaderButton.RightType.SORT_NO:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_sort_no");
			break;
		case HomeHeaderButton.RightType.SORT_GET:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_sort_get");
			break;
		case HomeHeaderButton.RightType.SORT_LV:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_sort_lv");
			break;
		case HomeHeaderButton.RightType.SORT_HP:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_sort_hp");
			break;
		case HomeHeaderButton.RightType.SORT_STR:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_sort_str");
			break;
		case HomeHeaderButton.RightType.SORT_ATR:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_sort_atr");
			break;
		case HomeHeaderButton.RightType.SORT_FAV:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_sort_fav");
			break;
		case HomeHeaderButton.RightType.SORT:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_sort");
			break;
		case HomeHeaderButton.RightType.MENU:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightIconSprite.spriteName = "menu_icon";
			this._rightIconSprite.alpha = 1.0f;
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_menu");
			break;
		case HomeHeaderButton.RightType.MISSION_ON:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_mission_on");
			this._rightLabel.transform.localPosition = this.RIGHT_BUTTON_MISSION_LABEL_POSITION;
			break;
		case HomeHeaderButton.RightType.MISSION_OFF:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_mission_off");
			this._rightLabel.transform.localPosition = this.RIGHT_BUTTON_MISSION_LABEL_POSITION;
			break;
		case HomeHeaderButton.RightType.FRIEND_SCORE:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_friend_score");
			this._rightLabel.transform.localPosition = this.RIGHT_BUTTON_MISSION_LABEL_POSITION;
			break;
		case HomeHeaderButton.RightType.HELP:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_help");
			break;
		case HomeHeaderButton.RightType.LEAGUE_EVENT:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightIconSprite.spriteName = "quest_icon_event";
			this._rightIconSprite.alpha = 1.0f;
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_league_event");
			break;
		case HomeHeaderButton.RightType.RANKING_SELF_YESTERDAY:
			this._RightBtn1Base.spriteName = "common_btn_quest";
			this._rightLabel.text = GameDefine.GetLocalString ("ui_header_rbutton_msg_ranking_self_yesterday");
			break;
		}
	}

	/// <summary>
	/// Only BACK changes the sprite; NONE leaves the last sprite in place while marking the button
	/// active.
	/// </summary>
	public void SetLeftSprite(HomeHeaderButton.LeftType lt)
	{
		this.LeftActive = true;
		switch (lt) {
		case HomeHeaderButton.LeftType.BACK:
			this._leftBtn.spriteName = "common_btn_back";
			return;
		}
	}

	/// <summary>
	/// Shows the badge and caps the count at 99: 150 displays 99, 42 displays 42. The only caller
	/// passes counts above zero.
	/// </summary>
	private void SetBadge(int num){
		this._rightTopBtn.showableBadge = true;
		if (num >= 99) {
			this._rightTopBtn.UpdateBadgeCount (99);
		} else {
			this._rightTopBtn.UpdateBadgeCount (num);
		}
	}

	/// <summary>
	/// NONE means no left button: it is not shown, and clicks and Hide/ShowButton ignore that side.
	/// </summary>
	public enum LeftType
	{
		NONE,
		BACK
	}
	/// <summary>
	/// NONE means no right button; the other values select a look in SetRightSprite.
	/// </summary>
	public enum RightType
	{
		NONE,
		NORMAL,
		EVENT,
		RANKING_TOP,
		RANKING_TOTAL,
		RANKING_SELF,
		RANKING_SELF_DISABLE,
		TOWER,
		CHANGE,
		SORT_NO,
		SORT_GET,
		SORT_LV,
		SORT_HP,
		SORT_STR,
		SORT_ATR,
		SORT_FAV,
		SORT,
		MENU,
		MISSION_ON,
		MISSION_OFF,
		FRIEND_SCORE,
		HELP,
		LEAGUE_EVENT,
		RANKING_SELF_YESTERDAY
	}
}
