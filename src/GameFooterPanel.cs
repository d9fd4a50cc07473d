/*
 * Drives the in-battle footer. Awake finds and caches the widgets under the FooterWrapper child,
 * plus DamageFrame directly under this object, and the getters hand them out. The wrapper is shown
 * or hidden either by toggling it active or by tweening its position with HOTween and then setting
 * its scale to one or 0.001. A four-widget perfect badge starts transparent and fades in or out as
 * a group, showing a score ratio to one decimal. Show, Hide, HideExDown and ShowExUp read the
 * cached wrapper field, so they rely on Awake having run first.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class GameFooterPanel : MonoBehaviour
{
	GamePrincessContainer princessContainer;		// プリンセスコンテナ

	GameFooterHP playerHP;							// HP

	GameDamageFrame				damageFrame;		// ダメージフレーム

	GameFooterAttribute			footerAttibute;	// 背景属性エフェクト

	/// <summary>
	/// Cached by GetFooterWrapper; Show, Hide and the Ex moves read this field directly.
	/// </summary>
	private Transform footerWrapper;
	
	/// <summary>
	/// Badge parts fade together, but only this sprite's alpha decides whether a fade starts.
	/// </summary>
	private UISprite			perfectMiniBadge;

	private UILabel				perfectMiniBadgeLabel;

	private UISprite			scoreIconSprite;

	private UILabel				mulLavel;

	UILabel leaderSkillText;
	public UILabel GetLeaderSkillLabel(){ return leaderSkillText; }
	UILabel friendSkillText;
	public UILabel GetFriendSkillLabel(){ return friendSkillText; }

	void Awake ()
	{
		princessContainer = GetFooterWrapper().Find ("PrincessContainer").GetComponent<GamePrincessContainer> ();

		footerAttibute = GetFooterWrapper().Find ("BG").GetComponent<GameFooterAttribute>();
		
		playerHP = GetFooterWrapper().Find ("HPGroup").GetComponent<GameFooterHP> ();
		
		// DamageFrame is looked up under this object itself, not under the wrapper.
		damageFrame = transform.Find("DamageFrame").GetComponent<GameDamageFrame>();
		
		Transform leaderSkillTransform = GetFooterWrapper().Find ("LeaderSkillTextContainer").transform;
		leaderSkillText = leaderSkillTransform.FindChild("LeaderSkillText").GetComponent<UILabel>();
		friendSkillText = leaderSkillTransform.FindChild("FriendSkillText").GetComponent<UILabel>();

		perfectMiniBadge = GetFooterWrapper().FindChild("PerfectMiniBadgeContainer").FindChild("PerfectMiniBadgeImage").GetComponent<UISprite>();
		perfectMiniBadgeLabel = GetFooterWrapper().FindChild("PerfectMiniBadgeContainer").FindChild("PerfectMiniBadgeLabel").GetComponent<UILabel>();
		scoreIconSprite = GetFooterWrapper().FindChild("PerfectMiniBadgeContainer").FindChild("ScoreIcon").GetComponent<UISprite>();
		mulLavel = GetFooterWrapper().FindChild("PerfectMiniBadgeContainer").FindChild("mulLabel").GetComponent<UILabel>();
		// The badge starts invisible until ShowPerfectMiniBadge fades it in.
		perfectMiniBadge.alpha = 0;
		perfectMiniBadgeLabel.alpha = 0;
		scoreIconSprite.alpha = 0;
		mulLavel.alpha = 0;
	}
	
	void Start ()
	{
	}

	void Update ()
	{
	
	}

	/// <summary>
	/// A missing child leaves the field null, so the search runs again on the next call.
	/// </summary>
	public Transform GetFooterWrapper () {
		if (footerWrapper == null) {
			footerWrapper = transform.FindChild ("FooterWrapper");
		}

		return footerWrapper;
	}

	public void Show (bool isSmooth = false) {
		if (false == isSmooth) {
			footerWrapper.gameObject.SetActive (true);
		} else {
			// A relative move by a zero vector leaves the position unchanged, so the lasting
			// effect after 0.25 s is the scale going back to one, which undoes the shrink from
			// Hide or HideExDown.
			HOTween.To (footerWrapper, 0.25f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0), true).Ease (EaseType.EaseInBack).OnComplete(delegate {
					footerWrapper.localScale = Vector3.one;
				}));
		}
	}

	public void Hide (bool isSmooth = false) {
		if (false == isSmooth) {
			footerWrapper.gameObject.SetActive (false);
		} else {
			// Slides 100 units down from the current spot, then shrinks to 0.001 so the footer
			// vanishes while staying active; each further call slides it lower.
			HOTween.To (footerWrapper, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, -100, 0), true).Ease (EaseType.EaseInBack).OnComplete(delegate {
					footerWrapper.localScale = Vector3.one * 0.001f;
				}));
		}
	}

	public GameFooterHP					GetPlayerHP() { return playerHP; }
	public GameFooterAttribute			GetFooterAttribute()					{ return footerAttibute; }
	public GamePrincessContainer		GetPrincessContainer()					{ return princessContainer; }
	public GameDamageFrame				GetDamageFrame()						{ return damageFrame; }

	public void ShowPerfectMiniBadge (bool isDelayLabel = false) {
		// Trace with battle serial 3: if IsLastLog, score reads entry 4 and oldscore entry 3;
		// otherwise score reads 3 and oldscore 2, so oldscore is the battle before score.
		float score = GameInGameDataManager.GetTempQuestStatus().GetScoreRatio(GameInGameDataManager.GetTempQuestStatus().GetBattleSerialNo() - (GameInGameDataManager.IsLastLog() ? -1 : 0));
		float oldscore = GameInGameDataManager.GetTempQuestStatus().GetScoreRatio(GameInGameDataManager.GetTempQuestStatus().GetBattleSerialNo() - (GameInGameDataManager.IsLastLog() ? 0 : 1));

		// The badge appears only after the tutorial and for a ratio above 1.0; a ratio of exactly
		// 1.0 hides it.
		if (false == TutorialManager.IsTutorialEnd || 1.0f >= score) {
			HidePerfectMiniBadge();
			return;
		}
		
		// Delayed mode shows the previous ratio first. After 1.315 s it pulses the label, growing
		// X and Y by 3 and yoyoing back, and switches to the new ratio.
		if (isDelayLabel) {
			perfectMiniBadgeLabel.text = oldscore.ToString("F1");
			Delayed.Execute( () => {
				HOTween.To(perfectMiniBadgeLabel.transform, 0.15f, new TweenParms().Prop("localScale", new PlugVector3X(3.0f, EaseType.EaseInOutSine, true)).Prop("localScale", new PlugVector3Y(3.0f, EaseType.EaseInOutSine, true)).Loops(2, LoopType.Yoyo)); 
				perfectMiniBadgeLabel.text = score.ToString("F1"); 
			}, 1.315f);
		} else {
			perfectMiniBadgeLabel.text = score.ToString("F1");
		}
		
		// The fade-in starts after 0.3 s and runs only when the badge is not fully shown, so a
		// visible badge is left as it is.
		if (perfectMiniBadge.alpha < 1) {
			HOTween.To(perfectMiniBadge, 0.3f, new TweenParms().Prop("alpha", 1.0f).Delay(0.3f));
			HOTween.To(perfectMiniBadgeLabel, 0.3f, new TweenParms().Prop("alpha", 1.0f).Delay(0.3f)); 
			HOTween.To(scoreIconSprite, 0.3f, new TweenParms().Prop("alpha", 1.0f).Delay(0.3f)); 
			HOTween.To(mulLavel, 0.3f, new TweenParms().Prop("alpha", 1.0f).Delay(0.3f)); 
		}
	}
	
	public void HidePerfectMiniBadge () {
		// Nothing is tweened when the main sprite is already transparent.
		if (perfectMiniBadge.alpha > 0) {
			HOTween.To(perfectMiniBadge, 0.1f, new TweenParms().Prop("alpha", 0.0f)); 
			HOTween.To(perfectMiniBadgeLabel, 0.1f, new TweenParms().Prop("alpha", 0.0f)); 
			HOTween.To(scoreIconSprite, 0.1f, new TweenParms().Prop("alpha", 0.0f)); 
			HOTween.To(mulLavel, 0.1f, new TweenParms().Prop("alpha", 0.0f)); 
		}
	}

	/// <summary>
	/// Y offset for HideExDown and ShowExUp. Both move relatively, so calls must alternate to bring
	/// the wrapper back to its start, e.g. down 500 then up 500.
	/// </summary>
	int _hideAndShowPos = 500;
	public void HideExDown () {
		HOTween.To (footerWrapper, 0.3f, new TweenParms().Prop("localPosition", new PlugVector3Y(-_hideAndShowPos, EaseType.EaseOutBack, true)).OnComplete(delegate {
			footerWrapper.localScale = Vector3.one * 0.001f;
		}));
	}
	public void ShowExUp () {
		// Scale is restored at tween start, so the wrapper can be seen while it slides up.
		HOTween.To (footerWrapper, 0.3f, new TweenParms().OnStart(delegate {
			footerWrapper.localScale = Vector3.one;
		}).Prop("localPosition", new PlugVector3Y(_hideAndShowPos, EaseType.EaseInBack, true)));
	}
}
