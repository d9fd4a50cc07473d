/*
 * Builds and drives a mission detail popup. SetUp or SetUpForOnlyLook stores the mission, its
 * type, its cleared and received flags and the callbacks, and OnConfirmStart then instantiates the
 * prefab, looks up its child widgets and fills them from that stored data. The reward icon and
 * count come from the first item entry, the progress counter comes from the mission history, and
 * the badge comes from the mission type. UpdateWindowByStatus picks which of the challenge,
 * receive and close buttons are shown; for a mission that is cleared but not yet received, it runs
 * only after a one-second clear-mark effect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class ConfirmWindowMissionDetail : ConfirmWindow
{
	/// <summary>
	/// NORMAL lets UpdateWindowByStatus offer the challenge and receive buttons; ONLY_LOOK always
	/// ends in the close-only layout.
	/// </summary>
	private enum DisplayType
	{
		NORMAL,
		ONLY_LOOK,
	}
	
	private GameObject closeBtn;
	private GameObject receiveBtn;
	private GameObject challengeBtn;
	private UILabel label_title;
	private UILabel label_content;
	private UILabel label_itemCount;
	private UILabel label_itemCount_multiplier;
	private UILabel label_CurretnStep;
	private UILabel label_MaxStep;
	private UILabel label_slash;
	private UISprite label_condition_mark;
	private UISprite icon;
	private UISprite typeMark;
    private UISprite clearMark;

    private MissionInfoDto _missionData;
	private GameDefine.MissionType _missionType;
	private bool _isCleared;
	private bool _isReceived;
	/// <summary>
	/// SetUpForOnlyLook assigns only _OnClose, so the other two callbacks keep whatever they held
	/// before; each callback is checked for null before it is invoked.
	/// </summary>
	private Action _OnChanllenge;
	private Action _OnReceive;
	private Action _OnClose;
    private GameObject _himeIconParent;
    private PrincessIconController _himeIcon;

	public float conditionMark_AnimTime = 0.4f;

	private Transform step;
	private GameObject _iconBase;
	public ConfirmWindowItemCount.ItemType Item { get; set; }
	private DisplayType displayType = DisplayType.NORMAL;
    /// <summary>
    /// Created once by ShowConditionMarkAnim and killed in OnClose.
    /// </summary>
    private Tweener conditionMark_AnimTweener;

	/// <summary>
	/// Reads _missionData, _missionType and both status flags, so SetUp or SetUpForOnlyLook must
	/// have run first; a null _missionData fails at the first itemData access.
	/// </summary>
	protected override void OnConfirmStart()
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowMissionDetail"));
		GameUtility.InitializeLocalTransform (_mainObject, obj);
		
		//全てのUIButtonMesageのターゲットを書き換えます
		foreach (UIButtonMessage mesage in obj.GetComponentsInChildren<UIButtonMessage>())
		{
			mesage.target = this.gameObject;
		}
		
		
		// Children are found by exact name, so a renamed prefab child makes Find return null and
		// the following .gameObject or GetComponent call throw.
		closeBtn = obj.transform.Find ("CloseBTN").gameObject;
		receiveBtn = obj.transform.Find ("ReceiveBTN").gameObject;
		challengeBtn = obj.transform.Find ("ChanllengeBTN").gameObject;
		step = obj.transform.Find ("StepContainer");
		
		label_title = obj.transform.Find ("Title").GetComponent<UILabel> ();
		label_content = obj.transform.Find ("Content").GetComponent<UILabel> ();
		icon = obj.transform.Find("Icon").GetComponent<UISprite>();
		label_CurretnStep = step.Find ("CurrentStep").GetComponent<UILabel> ();
		label_MaxStep = step.Find ("MaxStep").GetComponent<UILabel> ();
		label_slash = step.Find ("Slash").GetComponent<UILabel> ();
		
		label_itemCount = obj.transform.Find ("ItemCount").GetComponent<UILabel> ();
		label_itemCount_multiplier = obj.transform.Find ("ItemCount_multiplier").GetComponent<UILabel> ();
		label_condition_mark = obj.transform.Find ("Condition_mark").gameObject.GetComponent<UISprite> ();
		typeMark = obj.transform.Find ("TypeMark").gameObject.GetComponent<UISprite> ();
        clearMark = obj.transform.Find("ClearMark/Sprite").gameObject.GetComponent<UISprite>();
		_himeIconParent = obj.transform.Find ("HimeIcon").gameObject;
		_iconBase = obj.transform.Find ("Icon_base").gameObject;
		
		
		icon.enabled = true;
		
		// id stays -1 unless the reward is a princess, and num stays 0 when there is no item,
		// which later hides the count labels.
		int id = -1;
		int num = 0;
		// Only the first itemData entry is displayed; a second entry is logged as an error and
		// otherwise ignored.
		if (_missionData.itemData!=null && _missionData.itemData.Count > 0 && _missionData.itemData[0] != null) {
			Item = ConfirmWindowItemCount.GetType(_missionData.itemData[0].type);
			if(_missionData.itemData.Count >= 2)
				Debug.LogError("Item Data Count >= 2 .");

			if (Item == ConfirmWindowItemCount.ItemType.HIME)
				id = _missionData.itemData[0].id;
			
			num = _missionData.itemData[0].num;
		} else {
			Item = ConfirmWindowItemCount.ItemType.NONE;
		}
		
		switch (Item) {
		case ConfirmWindowItemCount.ItemType.GAME_MONEY:
			icon.spriteName = "shop_icon_kero";
			break;
		case ConfirmWindowItemCount.ItemType.MEDAL:
			icon.spriteName = "shop_icon_medal";
			break;
		case ConfirmWindowItemCount.ItemType.STAR:
			icon.spriteName = "shop_icon_star";
			break;
		case ConfirmWindowItemCount.ItemType.RANKING_UP:
			icon.spriteName = "shop_icon_perfume";
			break;
		case ConfirmWindowItemCount.ItemType.MOON:
			icon.spriteName = "shop_icon_moon";
			break;
		case ConfirmWindowItemCount.ItemType.HIME:
			icon.enabled = false;
			_iconBase.SetActive (false);
            // For a princess reward the plain sprite and its base are hidden, and a full princess
            // icon is built under the HimeIcon object and placed at z -1.
            _himeIcon = PrincessIconController.CreateFull(_himeIconParent, new HimeWork(id, HimeWork.IdType.HIME, null), PrincessIconController.IconMode.LV, true);
			_himeIcon.transform.localPosition = new Vector3(0f,0f,-1f);
			break;
		case ConfirmWindowItemCount.ItemType.NONE:
			icon.enabled = false;
			break;
		}

		// The count is shown only above one: num 5 displays "5" with its multiplier label, while 1
		// or 0 hides both labels.
		if (num > 1) {
			label_itemCount.text = "" + num;
			label_itemCount.enabled = true;
			label_itemCount_multiplier.enabled = true;
		} else {
			label_itemCount.enabled = false;
			label_itemCount_multiplier.enabled = false;
		}
		
		label_title.text = _missionData.title;
		label_content.text = _missionData.message;
		
		// These condition types never show a step counter. For other types with a value above
		// zero, the current step is the stateValue of the history entry whose id matches the
		// mission, or "0" when there is none; for value 10 and stateValue 3 the labels read 3 /
		// 10.
		if (_missionData.missionConditionType.Equals (GameDefine.MissionConditionType.COMBO.ToString ()) 
			|| _missionData.missionConditionType.Equals (GameDefine.MissionConditionType.QUEST_CLEAR.ToString ())
			|| _missionData.missionConditionType.Equals (GameDefine.MissionConditionType.VERSION_UP.ToString ())
			|| _missionData.missionConditionType.Equals (GameDefine.MissionConditionType.PRINCE_LV.ToString ())
			||_missionData.missionConditionType.Equals(GameDefine.MissionConditionType.CROWN.ToString ())) {
			label_CurretnStep.enabled = false;
			label_MaxStep.enabled = false;
			label_slash.enabled = false;
		}else if (_missionData.value > 0) {
			label_CurretnStep.enabled = true;
			label_MaxStep.enabled = true;
			label_slash.enabled = true;
			UserMissionHistory result = DataManager.GetMissionHistory ().Find (history => history.id == _missionData.id);
			label_CurretnStep.text = result != null ? "" + result.stateValue : "0";
			label_MaxStep.text = "" + _missionData.value;
		} else {
			label_CurretnStep.enabled = false;
			label_MaxStep.enabled = false;
			label_slash.enabled = false;
		}
		
		// DAILY and SPECIAL get a badge resized to the sprite's native size; NORMAL and any other
		// type hide it.
		switch (_missionType) {
		case GameDefine.MissionType.NORMAL:
			typeMark.enabled = false;
			break;
		case GameDefine.MissionType.DAILY:
			typeMark.enabled = true;
			typeMark.spriteName = "mission_day_mark";
			typeMark.MakePixelPerfect ();
			break;
		case GameDefine.MissionType.SPECIAL:
			typeMark.enabled = true;
			typeMark.spriteName = "mission_sp_mark";
			typeMark.MakePixelPerfect ();
			break;
		default:
			typeMark.enabled = false;
			break;
		}
		
		this.size = new Vector2 (532, 525);
		this.yoffset = -24;
		
		// クリアしていなかったらマークのアニメーションをセットする。
		if ( _isCleared == false ) {
			ShowConditionMarkAnim( true );
		}
		
        // アニメーション後触らせないように、クリア済み受取済みの場合はアニメーションできない。
        if (_isCleared == true && _isReceived == true) {
            clearMark.enabled = true;
            UpdateWindowByStatus(_isCleared, _isReceived);
        }
        else if (_isCleared == true) {
            // A cleared but unreceived mission hides every button during the clear-mark effect,
            // and PlayClearMarkAnimation restores them one second later.
            clearMark.enabled = true;
            StartCoroutine(PlayClearMarkAnimation());
        }
        else {
            clearMark.enabled = false;
            UpdateWindowByStatus(_isCleared, _isReceived);
        }
	}
	
	/// <summary>
	/// The tween is built only once: the mark is reset to (-160, -25, -20), then moves relatively
	/// by (0, -10, 0) and back, looping forever. Each leg takes conditionMark_AnimTime, so with 0.4
	/// one down-and-up cycle lasts 0.8 seconds. Later calls only play or pause the tween and toggle
	/// the sprite.
	/// </summary>
	private void ShowConditionMarkAnim(bool isActive)
	{
		if (conditionMark_AnimTweener == null) {
			label_condition_mark.transform.localPosition = new Vector3 (-160, -25, -20);
			conditionMark_AnimTweener = HOTween.To (label_condition_mark.transform, conditionMark_AnimTime, 
				new TweenParms().Prop ("localPosition", new Vector3 (0, -10, 0), true).Ease(EaseType.EaseInOutSine).Loops (-1, LoopType.Yoyo));
		}
		
		if (isActive) {
			conditionMark_AnimTweener.Play ();
			label_condition_mark.enabled = true;
		} else {
			conditionMark_AnimTweener.Pause ();
			label_condition_mark.enabled = false;
		}
	}
	
	public void SetUp (MissionInfoDto missionData, GameDefine.MissionType missionType, bool isCleared, bool isReceived, Action OnChanllenge, Action OnReceive, Action OnClose)
	{
		this._missionData = missionData;
		this._missionType = missionType;
		this._isCleared = isCleared;
		this._isReceived = isReceived;
		this._OnChanllenge = OnChanllenge;
		this._OnReceive = OnReceive;
		this._OnClose = OnClose;
		this.displayType = DisplayType.NORMAL;
	}
	
	/// <summary>
	/// With ONLY_LOOK the flags no longer choose the buttons, because UpdateWindowByStatus always
	/// shows the centred close button.
	/// </summary>
	public void SetUpForOnlyLook (MissionInfoDto missionData, GameDefine.MissionType missionType, bool isCleared, bool isReceived = false, Action OnClose = null)
	{
		this._missionData = missionData;
		this._missionType = missionType;
		this._isCleared = isCleared;
		this._isReceived = isReceived;
		this._OnClose = OnClose;
		this.displayType = DisplayType.ONLY_LOOK;
	}
	
	/// <summary>
	/// Hiding all three buttons first keeps them out of reach while EffectScaleImpact plays during
	/// the one-second wait.
	/// </summary>
	private IEnumerator PlayClearMarkAnimation()
	{
		challengeBtn.SetActive(false);
        receiveBtn.SetActive(false);
        closeBtn.SetActive(false);

        // エフェクトの適用を追加。
        clearMark.gameObject.AddComponent<EffectScaleImpact>();

        yield return new WaitForSeconds(1);

		UpdateWindowByStatus (_isCleared, _isReceived);
	}
	
	/// <summary>
	/// The flags are stored first, so a call from outside changes what the window remembers as well
	/// as its buttons. An uncleared NORMAL mission shows challenge beside a right-shifted close
	/// button, unless its display state is NONE or is a ranking or tower state whose area is not in
	/// view; in those cases close appears alone and centred. A cleared but unreceived NORMAL
	/// mission shows only receive. Every other case gets a centred close button.
	/// </summary>
	public void UpdateWindowByStatus (bool isCleared, bool isReceived)
	{
        _isCleared = isCleared;
        _isReceived = isReceived;

        // topScene is used only when the display state is the ranking or tower state, because the
        // || and && checks short-circuit before reaching it otherwise.
        HomeSceneManager topScene = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
		if (_isCleared == false && displayType == DisplayType.NORMAL) {
			if (_missionData.missionDisplayState.Equals (HomeSceneManager.DisplayState.NONE.ToString ())
					|| (_missionData.missionDisplayState.Equals (HomeSceneManager.DisplayState.QUEST_RANKING_TOP.ToString ()) 
						&& topScene.GetQuestManager().IsRankingAreaView () == false)
					|| (_missionData.missionDisplayState.Equals (HomeSceneManager.DisplayState.QUEST_TOWER_TOP.ToString ()) 
						&& topScene.GetQuestManager().IsTowerAreaView () == false)) {
				challengeBtn.SetActive(false);
				receiveBtn.SetActive(false);
				closeBtn.SetActive(true);
				closeBtn.transform.localPosition = new Vector3(0, -217, 0);	
			} else {
				challengeBtn.SetActive(true);
				receiveBtn.SetActive(false);
				closeBtn.SetActive(true);
				closeBtn.transform.localPosition = new Vector3(110, -217, 0);	
			}
		} else if (_isReceived == false && displayType == DisplayType.NORMAL) {
			challengeBtn.SetActive(false);
			receiveBtn.SetActive(true);
			closeBtn.SetActive(false);
		} else {
			challengeBtn.SetActive(false);
			receiveBtn.SetActive(false);
			closeBtn.SetActive(true);
			closeBtn.transform.localPosition = new Vector3(0, -217, 0);
		}
	}
	
	/// <summary>
	/// Stops and kills the looping tween, then invokes the callback before Close is called.
	/// </summary>
	void OnClose ()
	{
		if (conditionMark_AnimTweener != null) {
			conditionMark_AnimTweener.Pause();
			conditionMark_AnimTweener.Kill();
			
		}
		SoundManager.PlaySE("Common","back");
		if (_OnClose != null)
			_OnClose();
		
		this.Close ();
	}
	
	/// <summary>
	/// Plays the sound and invokes the callback but does not close the window itself.
	/// </summary>
	void OnChanllenge ()
	{
		SoundManager.PlaySE("Common","decision");
		Debug.Log ("_mission id = " + _missionData.id);
		if (_OnChanllenge != null)
			_OnChanllenge ();
	}
	
	/// <summary>
	/// Set on the first receive press and never cleared in this class, so each window instance
	/// forwards at most one receive.
	/// </summary>
	bool pressedReceiveBtn = false;
	
	void OnReceive ()
	{
		if( pressedReceiveBtn )
		{
			return;
		}
		pressedReceiveBtn = true;
		
		SoundManager.PlaySE("Common","decision");
		Debug.Log ("On Receive Mission item. _mission id = " + _missionData.id);
		if (_OnReceive != null)
		{
			_OnReceive ();
		}
		
		
	}
}
