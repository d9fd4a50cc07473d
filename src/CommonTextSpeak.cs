/*
 * Drives a popup speech window: static factories instantiate a prefab, set the speech mode, title,
 * parsed text and voice, and return the component, and Unity's Start then branches on the mode.
 * Each branch builds tween sequences that scale the window open, type the text out and play the
 * voice, and most modes later close the window and destroy the object. SpeakText splits the source
 * string into SpeakTextData pages at <next> tags and reads inline tags for line breaks, portraits,
 * active speaker, title, events, sound and voice. OnClick either finishes the running text tween
 * or clears _wait, which the coroutines poll to move on. OnSkip raises tweenerTimeScale, and every
 * duration computed after that divides by it.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Text;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

public partial class CommonTextSpeak : MonoBehaviour
{
	/// <summary>
	/// Chooses which branch Start runs; NONE has no case there, so only the shared step at the end
	/// of Start applies.
	/// </summary>
	public enum SpeakType
	{
		NONE,
		HIME,
		GAME,
		GAMEOVER,
		NORMAL,
		NEW,
		BIRTHDAY,
		HOME_HIME,
	}
	
	public enum SkipBtnLocation
	{
		Default,
		LeftUp_Near
	}
	
	/// <summary>
	/// Seconds of reveal per 20 characters of text; at scale 1 a 40-character page takes 40 / 20 *
	/// 1.0 = 2 seconds.
	/// </summary>
	public const float TEXT_READ_TIME = 1.0f;
	/// <summary>
	/// Base duration for window open/close and portrait fades, divided by tweenerTimeScale wherever
	/// it is used.
	/// </summary>
	public const float OPEN_TIME = 0.2f;
	/// <summary>
	/// Value OnSkip writes into tweenerTimeScale, so after a skip an open tween lasts 0.2 / 4 =
	/// 0.05 seconds.
	/// </summary>
	private const float SkipTweenerTimeScale = 4f;
	
	private const int PRINCESS_IMAGE_MAX = 3;
	
	[SerializeField] private GameObject _windowObject;
	[SerializeField] private UIAnchor _sippoAnchor;
	[SerializeField] private UIAnchor _titleAnchor;
	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UILabel _speakLabel;
	[SerializeField] private UISprite _baseSprite;
	[SerializeField] private UISprite _baseCheckSprite; // 会話終了の確認用スプライト
	[SerializeField] private UISprite _sippoSprite;
	[SerializeField] private UISprite _nextSprite; //次にをもとめるためのスプライト
	[SerializeField] private GameObject _skipBtn;
	[SerializeField] private UIAnchor _skipBtnAnchor;

	// nextOnly
	[SerializeField] private GameObject _normalSet;
	[SerializeField] private GameObject _homeHimeSet;
    [SerializeField] private UILabel _homeHimeSetTitleLabel;
	
	// 立ち絵画像集
	SortedDictionary<int, PrincessFullController> _fullController = new SortedDictionary<int, PrincessFullController>();
	
	/// <summary>
	/// True while a coroutine waits for a tap; OnClick and Next clear it, and each coroutine sets
	/// it back to true after it moves on.
	/// </summary>
	private bool _wait = true;
	/// <summary>
	/// Set only by OnSkip and never reset here, so once set every later wait loop stops waiting for
	/// taps.
	/// </summary>
	private bool isSkip;
	private bool titleHide;
	
	private SpeakType _windowType;
	private string _titleString;
	private string _speakString;
	/// <summary>
	/// Parsed pages; NormalCoroutine reads all of them through GetNext, while the other modes read
	/// only the first.
	/// </summary>
	private SpeakText _speakText;
	/// <summary>
	/// Assigned only in NormalCoroutine, so the tap and skip handling of an unfinished text tween
	/// applies only to NORMAL windows.
	/// </summary>
	private Tweener _speakTweener;
	private GameDefine.HimeVoiceType _voiceType;
	private string _voiceName;
	/// <summary>
	/// Layer of the last sound started by the delayed coroutines; OnSkip stops it unless it is -1.
	/// It stays 0 until one of them runs.
	/// </summary>
	private int _seLayer;

	private Sequence _seq;
	/// <summary>
	/// Given by the factories and copied into the tail anchor in Start, where its signs also pick
	/// how the tail is flipped.
	/// </summary>
	private Vector2 _sippoOffset;

	/// <summary>
	/// Called just before the object is destroyed in the GAME, GAMEOVER, NORMAL and BIRTHDAY flows;
	/// the NEW flow destroys the object without calling it.
	/// </summary>
	public System.Action endAction { get; set;}
	/// <summary>
	/// Called in NormalCoroutine after each page has been tapped past, before the next page is
	/// fetched.
	/// </summary>
	public System.Action stepEndAction { get; set;}

	/// <summary>
	/// Receives the name from an &lt;event=...&gt; tag each time SetSpeakData applies a page that
	/// carries one.
	/// </summary>
	public System.Action<string> eventAction {get ; set; }

	/// <summary>
	/// Character used for voice preload and playback and for the GAME and BIRTHDAY portraits;
	/// OpenTalk never sets it, so it stays null there.
	/// </summary>
	public HimeWork Work { get; private set; }

	// あまり綺麗な処理じゃないのでメモ
	// 王子も使う王女会話の立ち絵暗転時のスピードが一定だと今読んでいる台詞と王子の暗転アニメーションが被ってしまう為にスピードを調整する処理
	private float tweenerTimeScale = 1f;

	/// <summary>
	/// Sets the use skip button active.
	/// </summary>
	/// <param name='isActive'>
	/// Active.
	/// </param>
	public void SetUseSkipBtnActive(bool isActive, SkipBtnLocation skipBtnLocation = SkipBtnLocation.Default) 
	{
		var panel = gameObject.GetComponent<UIPanel>();
		
		// LeftUp_Near anchors the button to this object's own panel with a vertical relative
		// offset of 0.53; Default clears the container and the offset.
		switch(skipBtnLocation)
		{
		case SkipBtnLocation.LeftUp_Near:
			_skipBtnAnchor.container = panel.gameObject;
			_skipBtnAnchor.side = UIAnchor.Side.BottomRight;
			_skipBtnAnchor.relativeOffset = new Vector2(0,0.53f);
			break;
		case SkipBtnLocation.Default:
		default:
			_skipBtnAnchor.container = null;
			_skipBtnAnchor.side = UIAnchor.Side.BottomRight;
			_skipBtnAnchor.relativeOffset = new Vector2(0,0);
			break;
		}
		
		NGUITools.SetActive(_skipBtn, isActive);
	}
	
	/// <summary>
	/// アクリベートされたときに設定された値を返します
	/// （主に立ち絵UIの会話時アニメーションスピード調整に使用）
	/// </summary>
	/// <returns>The current tween time scale.</returns>
	public float GetCurrentTweenTimeScale()
	{
		// Stays 1 until OnSkip sets it to SkipTweenerTimeScale.
		return tweenerTimeScale;		
	}
	
	#region Unity

	/// <summary>
	/// Starts with the skip button hidden and the normal frame shown; Start swaps to the home frame
	/// for HOME_HIME.
	/// </summary>
	private void Awake()
	{
		SetUseSkipBtnActive(false, SkipBtnLocation.Default);
		_homeHimeSet.SetActive(false);
		_normalSet.SetActive(true);
	}
	
	/// <summary>
	/// Applies one page: the page's own title wins, otherwise _titleString is used. In
	/// NormalCoroutine, UpdatePrincess runs first, so the active speaker's name is already in
	/// _titleString.
	/// </summary>
	private void SetSpeakData(SpeakTextData data)
	{
		_speakString = data.text;
		
		if (string.IsNullOrEmpty(data.title))
		{
			_titleLabel.text = _titleString;
		}
		else
		{
			_titleLabel.text = data.title;
		}
		
		if(string.IsNullOrEmpty(data.eventName) == false
			&& this.eventAction != null)
		{
			this.eventAction(data.eventName);
		}
	}
	
	/// <summary>
	/// Tweens the label's text from empty to the full string so it appears character by character.
	/// The duration is length / 20 * TEXT_READ_TIME / scale, so 60 characters after a skip take 60
	/// / 20 * 1 / 4 = 0.75 seconds.
	/// </summary>
	private Tweener GetTextAnimationTweener()
	{
		_speakLabel.text = string.Empty;
		Tweener ret = HOTween.To(
				_speakLabel, 
				_speakString.Length / 20f * TEXT_READ_TIME / tweenerTimeScale,
				new TweenParms()
				.Prop("text", _speakString)
				.Ease(EaseType.Linear)
				.OnUpdate 
				(
					() => 
					{
						// When the partly revealed text ends inside an open '[' with no later ']',
						// the text is cut at the '[' so half-typed bracket markup is not shown;
						// "abc[ff" becomes "abc".
						var i = _speakLabel.text.LastIndexOf('[');
						if (i > _speakLabel.text.LastIndexOf(']')) 
						{
							_speakLabel.text = _speakLabel.text.Remove (i);
						}
					}
				)
				.OnStepComplete(
					() => 
					{
						// Puts back the full string in case the trimming above left the last frame
						// short, then runs the optional step callback.
						_speakLabel.text = _speakString;
						if (_textStepEndAction != null)
						{
							_textStepEndAction();
						}
					}
				)
			);	
		
		return ret;
	}
	
	/// <summary>
	/// Grows the window to full scale; the window must already be set small (0.01) for the open to
	/// be visible.
	/// </summary>
	private Tweener GetOpenWindowTweener()
	{
		Tweener ret = HOTween.To(
				_windowObject.transform, 
				OPEN_TIME / tweenerTimeScale, 
				new TweenParms()
				.Prop("localScale", Vector3.one)
				.Ease(EaseType.EaseOutBack)
			);
		
		return ret;
	}	
	
	/// <summary>
	/// Shrinks the window to 0.01 rather than 0. Some callers wait OPEN_TIME / scale seconds
	/// instead of waiting on the returned tween.
	/// </summary>
	private Tweener GetCloseWindowTweener()
	{
		Tweener ret = HOTween.To(
				_windowObject.transform, 
				OPEN_TIME / tweenerTimeScale, 
				new TweenParms()
				.Prop("localScale", (Vector3.one * 0.01f))
				.Ease(EaseType.EaseInBack)
			);
		
		return ret;
	}

	/// <summary>
	/// Starts a sound effect after the page's wait time and keeps its layer so OnSkip can stop it.
	/// </summary>
	private IEnumerator delayedSE(float waitTime, string seGroup, string seName)
	{
		yield return new WaitForSeconds(waitTime);

		_seLayer = SoundManager.PlaySE(seGroup, seName, PrincessVoiceManager.VoiceDefaultLayer);
	}

	/// <summary>
	/// Delayeds the voice.
	/// </summary>
	/// <returns>The voice.</returns>
	/// <param name='waitTime'>Wait time.</param>
	/// <param name='voiceType'>Voice type.</param>
	/// <param name='voiceName'>Voice name.</param>
	private IEnumerator delayedVoice(float waitTime, int voiceHimeId, GameDefine.HimeVoiceType voiceType, string voiceName)
	{
		// Plays a voice after the wait time; the default voice layer is recorded because PlayVoice
		// returns no layer.
		yield return new WaitForSeconds(waitTime);
		
		PrincessVoiceManager.PlayVoice(voiceHimeId, voiceType, voiceName);
		_seLayer = PrincessVoiceManager.VoiceDefaultLayer;
	}

	/// <summary>
	/// Shows the next arrow bouncing 5 units down and back in an endless yoyo loop, then waits for
	/// a tap or a skip. After that it plays the tap sound, closes the window, calls endAction and
	/// destroys the object.
	/// </summary>
	public IEnumerator GameOverCoroutine()
	{
		_nextSprite.enabled = true;
		_nextSprite.transform.localPosition = 	new Vector3(-41, 38.5f, 0);
		
		Tweener nextTween = HOTween.To
		(
			_nextSprite.transform, 
			0.3f / tweenerTimeScale, 
			new TweenParms().
			Prop("localPosition", new Vector3(0, -5, 0), true).
			Ease(EaseType.EaseInOutCirc).
			Loops(-1,LoopType.Yoyo)
		);

		// Leaves the loop when a tap clears _wait or when isSkip is set.
		while (_wait)
		{
			if (isSkip)
			{
				// アニメーションのスピードを早める
				nextTween.timeScale = tweenerTimeScale;
				break;
			}

			yield return 0;
		}
		
		// まばたき用キー再生
		SoundManager.PlaySE("Common", "tap", false);
		
		nextTween.Kill();
		_nextSprite.enabled = false;
		// Put back so later waits start blocked again.
		_wait = true;
		
		GetCloseWindowTweener();
		// Waits the close duration instead of the tween, so the object is destroyed just as the
		// shrink ends.
		yield return new WaitForSeconds(OPEN_TIME / tweenerTimeScale);
			
		if (endAction != null)
		{
			endAction();
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Same tap-to-close flow as GameOverCoroutine, but it ends by destroying the object without
	/// calling endAction.
	/// </summary>
	public IEnumerator NewGetCoroutine()
	{
		_nextSprite.enabled = true;
		
		// 会話表示中の次にいけるような記号の動作作成
		_nextSprite.transform.localPosition = new Vector3(-41, 38.5f, 0);
		
		var nextTween = HOTween.To(
				_nextSprite.transform, 
				0.3f / tweenerTimeScale, 
				new TweenParms()
					.Prop("localPosition", new Vector3(0, -5, 0), true)
					.Ease(EaseType.EaseInOutCirc)
					.Loops(-1,LoopType.Yoyo)
			);
		
		yield return null;
				
		if (_voiceType != GameDefine.HimeVoiceType.NONE && Work != null)
		{
		}
		
		while (_wait)
		{
			if (isSkip)
			{
				// アニメーションのスピードを早める
				nextTween.timeScale = tweenerTimeScale;
				break;
			}
			
			yield return 0;
		}
		
		// まばたき用キー再生
		SoundManager.PlaySE("Common", "tap", false);
		
		nextTween.Kill();
		_nextSprite.enabled = false;
		
		_wait = true;
		
		GetCloseWindowTweener();
        yield return new WaitForSeconds(OPEN_TIME / tweenerTimeScale);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// 通常会話: <next>で区切ったページを順に出し、タップで次へ。最後のページの後に閉じる
	/// </summary>
	private IEnumerator NormalCoroutine()
	{
		// Runs page by page until GetNext returns null. Per page it updates the portraits, applies
		// the text, schedules sound, opens or closes the window, waits for a tap and then fires
		// stepEndAction.
		SpeakTextData data = _speakText.GetNext();
		while (data != null)
		{
			// Each idx slot on the page goes to UpdatePrincess together with any portrait already
			// stored under that slot key, which may be none.
			foreach (KeyValuePair<int, SpeakTextData.HimeData> pair in data.himeDataList)
			{
				PrincessFullController full;
				_fullController.TryGetValue(pair.Key, out full);
				UpdatePrincess(full, pair, data.activeKey);
			}
			SetSpeakData(data);
			if (!string.IsNullOrEmpty(data.seName))
			{
				// The sound effect and the voice share the page's single waitTime, so one page's
				// tags set one delay for both.
				StartCoroutine(delayedSE(data.waitTime, data.seGroup, data.seName));
			}
			if (data.voiceType != GameDefine.HimeVoiceType.NONE)
			{
				StartCoroutine(delayedVoice(data.waitTime, data.voiceHimeId, data.voiceType, data.voiceName));
			}
			
			if (data.open)
			{
				// Opens only when the window is not already at full width, which happens at the
				// start and after a <close> page.
				if (_windowObject.transform.localScale.x < 1f)
				{
					yield return StartCoroutine(GetOpenWindowTweener().WaitForCompletion());
				}
				_speakTweener = GetTextAnimationTweener();
				yield return StartCoroutine(_speakTweener.WaitForCompletion());
			}
			else
			{
				// A <close> page shows no text but still waits for a tap before the next page.
				yield return StartCoroutine(GetCloseWindowTweener().WaitForCompletion());
			}
			
			_nextSprite.enabled = true;
			_wait = true;
			// Once isSkip is set this wait is skipped, so the remaining pages run back to back,
			// each still spending its sped-up reveal time.
			while (_wait && !isSkip)
			{
				yield return 0;
			}
			// Needed because the skip path leaves the loop with _wait still true or false,
			// whichever it was.
			_wait = true;
			_nextSprite.enabled = false;
			
			if (stepEndAction != null)
			{
				stepEndAction();
			}
			data = _speakText.GetNext();
		}
		
		// After the last page the window is shrunk before endAction runs and the object is
		// destroyed.
		yield return StartCoroutine(GetCloseWindowTweener().WaitForCompletion());
		if (endAction != null)
		{
			endAction();
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Creates, updates or removes the portrait in one slot and tints it by whether that slot is
	/// the active speaker. A himeId of 0 or less means the character leaves.
	/// </summary>
	private void UpdatePrincess(
		PrincessFullController full, 
		KeyValuePair<int, SpeakTextData.HimeData> pair, 
		int activeKey
	)
	{
		HimeWork hime = null;
		SpeakTextData.HimeData hd = pair.Value;
		
		Debug.Log("UpdatePrincess!!!!!!!!!!!!!!!!!!");
		
		if (hd.himeId > 0)
		{
			hime = new HimeWork(hd.himeId, HimeWork.IdType.HIME);
		}
		
		// A new portrait starts clear at y -80 once loaded and slides to y 0 while fading to white
		// over 0.5 / scale seconds; it is stored under the slot key.
		if (full == null)
		{
			full = PrincessFullController.Create(new HimeWork(hd.himeId, HimeWork.IdType.HIME), gameObject, 
				() => 
				{
					full.SetDepth(3206, 0);
					full.color = Color.clear;
					full.localPosition = new Vector3(hd.posX, -80, 0);
					full.localScale = Vector3.one;
					
					HOTween.To
					(
						full,
						0.5f / tweenerTimeScale ,
						new TweenParms().Prop("localPosition", new Vector3(hd.posX, 0, 0)).Ease(EaseType.EaseOutQuart)
					);
					
					HOTween.To
					(
						full,
						0.5f / tweenerTimeScale ,
						new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutQuart)
					);
					full.LoadedAction = null;
				}
			);
			_fullController[pair.Key] = full;
		}
		else
		{
			if (hime == null)
			{
				// 退場
				HOTween.To(
					full, 
					OPEN_TIME / tweenerTimeScale, 
					new TweenParms()
					.Prop("color", Color.clear)
					.OnComplete(() => 
					{
						Destroy(full.gameObject);
					})
				);
			}
			else
			{
				// 立ち絵更新
				full.UpdateFull(hime);
			}
			
			// Slides the portrait to the page's posX only when it already shows the character the
			// tag names.
			if (full.Work != null && full.Work.HimeId == hd.himeId)
			{
				HOTween.To
				(
					full,
					0.5f / tweenerTimeScale,
					new TweenParms()
					.Prop("localPosition", new Vector3(hd.posX, 0, 0))
					.Ease(EaseType.EaseOutQuart)
				);
			}
		}
		
		// The active slot's character name becomes the window title and its portrait turns white;
		// the other slots turn gray. Portraits still loading skip the tint.
		if (pair.Key == activeKey)
		{
			// アクティブ
			if (hime != null)
			{
				_titleString = hime.GetHimeWord(GameDefine.HimeWordType.NAME);	
			}
			
			if (full.IsLoaded)
			{
				HOTween.To
				(
					full,
					OPEN_TIME  / tweenerTimeScale,
					new TweenParms()
					.Prop("color", Color.white)
				);
			}
		}
		else
		{
			// 非アクティブ
			if (full.IsLoaded)
			{
				HOTween.To
				(
					full, 
					OPEN_TIME / tweenerTimeScale, 
					new TweenParms()
					.Prop("color", Color.gray)
				);
				
			}
		}
	}
	
	private void Start()
	{
		// The collider starts off so the window ignores taps; among the modes here, only NORMAL
		// turns it back on.
		collider.enabled = false;
		_sippoAnchor.relativeOffset = _sippoOffset;
		
		// A negative x flips the tail sideways, then the y test assigns the whole scale again, so
		// the final scale follows the sign of y alone.
		if(_sippoAnchor.relativeOffset.x < 0.0f)
		{
			_sippoAnchor.transform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
			_sippoAnchor.transform.localScale = new Vector3(1, 1, 1);
		}
		
		if(_sippoAnchor.relativeOffset.y < 0.0f)
		{
			_sippoAnchor.transform.localScale = new Vector3(1, -1, 1);
		}
		else
		{
			_sippoAnchor.transform.localScale = new Vector3(1, 1, 1);
		}
		
		// 王女のVoicePreload
		if (_voiceType != GameDefine.HimeVoiceType.NONE && Work != null)
		{
			// Loads the voice early so later PlayVoice calls in the sequences can start right
			// away.
			PrincessVoiceManager.LoadVoice(Work.HimeId, _voiceType);
		}
		
		switch (_windowType)
		{
		// Home layout: the text goes on the home frame with a 550-wide label. The sequence opens
		// the window, starts the voice, scales the tail and types the text. Nothing here closes or
		// destroys this window.
		case SpeakType.HOME_HIME:
			_homeHimeSet.SetActive(true);
			_normalSet.SetActive(false);
			_speakLabel.pivot = UIWidget.Pivot.TopLeft;	
			_speakLabel.transform.localPosition = new Vector3(48, 27, -1);
			
			_speakLabel.width = 550;
			
			var homeHimeData = _speakText.GetNext();
			_speakString = homeHimeData.text;
			if (string.IsNullOrEmpty(homeHimeData.title))
			{
				_homeHimeSetTitleLabel.text = _titleString;
			}
			else
			{
				_homeHimeSetTitleLabel.text = homeHimeData.title;
			}
			
			_seq = new Sequence(new SequenceParms());
			_windowObject.transform.localScale = Vector3.one * 0.01f;
			_seq.Append(GetOpenWindowTweener());
			
			if (_voiceType != GameDefine.HimeVoiceType.NONE && Work != null)
			{
				_seq.AppendCallback(()=>PrincessVoiceManager.PlayVoice(Work.HimeId, _voiceType));
			}
			
			var sippoBaseScale = _sippoSprite.transform.localScale;
			
			// Tweens the tail to the scale it already has, so unlike HIME there is no visible
			// growth unless something else changed it.
			_seq.Append((HOTween.To(
				_sippoSprite.transform,
				OPEN_TIME / tweenerTimeScale,
				new TweenParms().Prop("localScale", sippoBaseScale).Ease(EaseType.EaseOutBack)
				)));
			
			_seq.Append(GetTextAnimationTweener());
			_seq.Play();
			break;	
		// Tail hidden but still set up. The window opens, the voice plays, the tail grows back
		// from a flattened 0.01 height, and the text types out; the window stays open afterwards.
		case SpeakType.HIME:
			_speakLabel.pivot = UIWidget.Pivot.TopLeft;	
			_speakLabel.transform.localPosition = new Vector3(37, 30, -1);
			
			SetSpeakData(_speakText.GetNext());
			
			_baseSprite.transform.localScale = Vector3.one;
			_sippoSprite.enabled = false;
			_nextSprite.enabled = false;
			_titleAnchor.gameObject.SetActive(!titleHide);

			_sippoAnchor.side = UIAnchor.Side.Bottom; 
			_sippoSprite.pivot = UIWidget.Pivot.Bottom;
			_sippoSprite.spriteName = "text_balloon_sippo";
			_sippoSprite.transform.localPosition = new Vector3(0, -6, 0);
			_sippoSprite.MakePixelPerfect();
								
			_seq = new Sequence(new SequenceParms());
			_windowObject.transform.localScale = Vector3.one * 0.01f;
			_seq.Append(GetOpenWindowTweener());
			
			if (_voiceType != GameDefine.HimeVoiceType.NONE && Work != null)
			{
				//本当は-０．３でちょうどよきタイミング
				_seq.AppendCallback(()=>PrincessVoiceManager.PlayVoice(Work.HimeId, _voiceType, "main", false, false, true));
			}
			
			var sippoScale = _sippoSprite.transform.localScale;
			_sippoSprite.transform.localScale = new Vector3(sippoScale.x, 0.01f, 1.0f);
			
			_seq.Append((HOTween.To(
				_sippoSprite.transform,
				OPEN_TIME / tweenerTimeScale,
				new TweenParms().Prop("localScale", sippoScale).Ease(EaseType.EaseOutBack)
				)));
			
			_seq.Append(GetTextAnimationTweener());
			_seq.Play();
			
			break;
		case SpeakType.GAME:
			_speakLabel.pivot = UIWidget.Pivot.Left;
			_speakLabel.transform.localPosition = new Vector3(37, 0, -1);
			
			SetSpeakData(_speakText.GetNext());
			
			_baseSprite.transform.localScale = Vector3.one;
			_sippoSprite.enabled = false;
			_nextSprite.enabled = false;
			_titleAnchor.gameObject.SetActive(!titleHide);
			
			// Slot 0 portrait; once loaded it plays the voice and rises to y 150 while fading in.
			_fullController[0] = PrincessFullController.Create(Work, gameObject, 
				() => 
				{
					if (_voiceType != GameDefine.HimeVoiceType.NONE)
					{
						PrincessVoiceManager.PlayVoice(Work.HimeId, _voiceType, "main", false, false, true);
					}
					
					_fullController[0].color = Color.clear;
					_fullController[0].localPosition = new Vector3(0, 0, 0);
					// なんかフルから立ち絵に変わったときに大きさが変わってしまう現象毎回起きるので
					_fullController[0].localScale = Vector3.one;
					
					HOTween.To
					(
						_fullController[0],
						0.5f / tweenerTimeScale ,
						new TweenParms().Prop("localPosition", new Vector3(0, 150, 0)).Ease(EaseType.EaseOutBack)
					);
					
					HOTween.To
					(
						_fullController[0],
						0.5f / tweenerTimeScale ,
						new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutQuart)
					);
				});
			
			// Timeline: wait OPEN_TIME, open, type text, hold 1.5 s, close and fade the portrait,
			// wait OPEN_TIME, then endAction and destroy. The plain intervals are not divided by
			// tweenerTimeScale.
			_seq = new Sequence(new SequenceParms().OnComplete(
						(p)=>{
							if (endAction != null)
							{
								endAction();
							}
							Destroy(gameObject);
						}
				));
			_seq.AppendInterval(OPEN_TIME);
			_windowObject.transform.localScale = Vector3.one * 0.01f;
			_seq.Append(GetOpenWindowTweener());
			
			if (_speakString != null)
			{
				_seq.Append(GetTextAnimationTweener());
			}
			
			_seq.AppendInterval(1.5f);
			_seq.AppendCallback(() => 
			    {
			    	GetCloseWindowTweener();
			
			        HOTween.To(
			            _fullController[0],
			            OPEN_TIME / tweenerTimeScale ,
			            new TweenParms().Prop("localPosition", Vector3.zero)
			        );
			
			        HOTween.To(
			            _fullController[0],
			            OPEN_TIME / tweenerTimeScale ,
			            new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f))
			        );
			    }
			);
			_seq.AppendInterval(OPEN_TIME);
			_seq.Play();
			break;
		
		// The tail uses the balloon sprite here. The sequence only opens the window and types the
		// text, while GameOverCoroutine, started at once, shows the arrow and handles the tap,
		// close and destroy.
		case SpeakType.GAMEOVER:
			_speakLabel.pivot = UIWidget.Pivot.Left;
			_speakLabel.transform.localPosition = new Vector3(37, 0, -1);
			
			SetSpeakData(_speakText.GetNext());
			
			_baseSprite.transform.localScale = Vector3.one;
			_sippoSprite.enabled = true;
			_sippoSprite.spriteName = "balloon_sippo";
			_sippoSprite.MakePixelPerfect();
			_sippoSprite.transform.localPosition = new Vector3(_sippoSprite.transform.localPosition.x, -11, 0);
			_nextSprite.enabled = false;
			_titleAnchor.gameObject.SetActive(!titleHide);
			
			_seq = new Sequence(new SequenceParms().OnComplete(
						(p)=>{
						}
				));
			_seq.AppendInterval(OPEN_TIME);
			_windowObject.transform.localScale = Vector3.one * 0.01f;
			_seq.Append(GetOpenWindowTweener());
		
			if (_voiceType != GameDefine.HimeVoiceType.NONE && Work != null)
			{
				//本当は-０．３でちょうどよきタイミング
				_seq.AppendCallback(()=>PrincessVoiceManager.PlayVoice(Work.HimeId, _voiceType, "main", false, false, true));
			}
			
			if (_speakString != null)
			{
				_seq.Append(GetTextAnimationTweener());
			}
			
			_seq.Play();
			
			StartCoroutine(GameOverCoroutine());
			break;
		case SpeakType.NORMAL:
			
			// Keeps the collider's existing z and turns taps on, which the page loop depends on.
			SetColliderActive(true);
			
			_baseSprite.transform.localScale = Vector3.one;
			_sippoSprite.enabled = false;
			_nextSprite.enabled = false;
			_titleAnchor.gameObject.SetActive(!titleHide);
			_speakLabel.pivot = UIWidget.Pivot.TopLeft;	
			_speakLabel.transform.localPosition = new Vector3(37, 30, -1);
			
			StartCoroutine(NormalCoroutine());
			
			break;		
		// The arrow coroutine starts before the open sequence, so the arrow shows while the text
		// is still typing.
		case SpeakType.NEW:
			_speakLabel.pivot = UIWidget.Pivot.TopLeft;	
			_speakLabel.transform.localPosition = new Vector3(37, 30, -1);
		
			SetSpeakData(_speakText.GetNext());
			
			_baseSprite.transform.localScale = Vector3.one;
			_sippoSprite.enabled = false;
			_nextSprite.enabled = true;
			_titleAnchor.gameObject.SetActive(!titleHide);
			
			// 会話が始まってからアニメーション開始
			StartCoroutine(NewGetCoroutine());
			
			_seq = new Sequence(
				new SequenceParms().OnComplete(
					() => 
					{
					}
				)
			);
			
			_windowObject.transform.localScale = Vector3.one * 0.01f;
			_seq.Append(GetOpenWindowTweener());
			
			if (_voiceType != GameDefine.HimeVoiceType.NONE && Work != null)
			{
				//本当は-０．３でちょうどよきタイミング
				_seq.AppendCallback(()=>PrincessVoiceManager.PlayVoice(Work.HimeId, _voiceType, "main", false, false, true));
			}
			
			_seq.Append(GetTextAnimationTweener());
			_seq.Play();
			break;
		// The window object is switched off at once, so only the portrait shows; the page is still
		// applied for its title and event. The portrait leaves after 7 + 1 seconds and a fade,
		// then endAction runs and the object is destroyed.
		case SpeakType.BIRTHDAY:
			_speakLabel.pivot = UIWidget.Pivot.Left;
			_speakLabel.transform.localPosition = new Vector3(37, 0, -1);
			
			// GetNextを呼び出して情報を取得する。
			SetSpeakData(_speakText.GetNext());
			
			_baseSprite.transform.localScale = Vector3.one;
			_sippoSprite.enabled = false;
			_nextSprite.enabled = false;
			_titleAnchor.gameObject.SetActive(!titleHide);
			
			_fullController[0] = PrincessFullController.Create(Work, gameObject, 
				() => 
				{
					_fullController[0].color = Color.clear;
					_fullController[0].localPosition = new Vector3(0, 0, 0);
					// なんかフルから立ち絵に変わったときに大きさが変わってしまう現象毎回起きるので
					_fullController[0].localScale = Vector3.one;
					
					HOTween.To
					(
						_fullController[0],
						0.5f / tweenerTimeScale ,
						new TweenParms().Prop("localPosition", new Vector3(0, 150, 0)).Ease(EaseType.EaseOutBack)
					);
					
					HOTween.To
					(
						_fullController[0],
						0.5f / tweenerTimeScale ,
						new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutQuart)
					);
				});
			
			
			_seq = new Sequence(new SequenceParms().OnComplete(
						(p)=>{
							if (endAction != null)
			                {
			                    endAction();
			                }
							Destroy(gameObject);
						}				
				));
			//なっがーーーーーーーい待ち時間を作ってみよう
			_seq.AppendInterval(7.0f);
			_windowObject.SetActive(false);
			_seq.AppendInterval(1.0f);
			
			_seq.AppendCallback(() => 
				{
					HOTween.To(
						_fullController[0],
						OPEN_TIME / tweenerTimeScale ,
						new TweenParms().Prop("localPosition", Vector3.zero)
					);
			
					HOTween.To(
						_fullController[0],
						OPEN_TIME / tweenerTimeScale ,
						new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f))
					);
				}
			);
			_seq.AppendInterval(OPEN_TIME);
			_seq.Play();
			break;

		}
		
		// Runs for every window type, NONE included.
		_baseCheckSprite.transform.localScale = Vector3.one;
	}
	
	#endregion
	
	#region InputEvents
	
	private void Update()
	{
	}
	
	/// <summary>
	/// The first tap finishes a running text tween so the full page shows; a tap on a finished page
	/// stops the voice layer and releases the wait.
	/// </summary>
	private void OnClick()
	{
		if (_speakTweener != null && _speakTweener.isComplete == false)
		{
			_speakTweener.Complete();
			Debug.Log("OnClick speakTween.Complete()");
		}
		else
		{
			// 王女の声を消す
			SoundManager.StopSE(PrincessVoiceManager.VoiceDefaultLayer);
			
			_wait = false;
		
			Debug.Log("OnClick _wait = false;");		

		}
	}
	
	#endregion
	
	/// <summary>
	/// Lets code advance the current wait the same way a tap does, without stopping the voice.
	/// </summary>
	public void Next()
	{
		_wait = false;
	}
	
	/// <summary>
	/// Keeps the collider's current z center so only the enabled state changes.
	/// </summary>
	public void SetColliderActive(bool active)
	{
		float zPos = 0.0f;
		if (collider != null)
		{
			//現在のzPosを残して成る可く早く判定できるようにしています。
			zPos = ((BoxCollider)collider).center.z;
		}
		SetColliderActive(active, zPos);
	}

	/// <summary>
	/// Does nothing when the object has no collider.
	/// </summary>
	public void SetColliderActive(bool active, float zPos)
	{
		//こっちのSetColliderActiveは引数にzPosも含める
		if (collider == null)
		{
			return;
		}
		
		BoxCollider boxCollider = (BoxCollider)collider;
		boxCollider.enabled = active;
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, zPos);
	}
	
	/// <summary>
	/// The faster scale affects only tweens created from now on, plus the running text tween, which
	/// is sped up and completed. It also stops the last sound, frees every later wait loop and
	/// hides the button.
	/// </summary>
	private void OnSkip()
	{
		Debug.Log("Time = " + Time.time);
		tweenerTimeScale = SkipTweenerTimeScale;
		
		if (_speakTweener != null && _speakTweener.isComplete == false)
		{
			SpeedUpSpeak(tweenerTimeScale);
			_speakTweener.Complete();
		}
		
		if (_seLayer != -1)
		{
			SoundManager.StopSE(_seLayer);
		}
		
		isSkip = true;
		NGUITools.SetActive(_skipBtn, false);
	}
	
	// スキャップ時に速度変更する
	private void SpeedUpSpeak(float speakSpeedRate)
	{
		_speakTweener.timeScale = speakSpeedRate;
	}
	
	/// <summary>
	/// Shows a message for 1.5 seconds and then puts back the text the label held before,
	/// overwriting anything written in between.
	/// </summary>
	public IEnumerator UpDateText(string text)
	{
		string prevText = _speakLabel.text;
		_speakLabel.text = text;
		yield return new WaitForSeconds(TEXT_READ_TIME + 0.5f);
		_speakLabel.text = prevText;	
	}

	private Action _textStepEndAction;
	/// <summary>
	/// A null argument is ignored, so a set callback cannot be cleared through this method.
	/// </summary>
	public void SetTextStepEndAction(Action act)
	{
		if (act != null)
			_textStepEndAction = act;
	}

	#region static

	/// <summary>
	/// Home window for one character line; the voice comes from the word type only when playVoice
	/// is true.
	/// </summary>
	public static CommonTextSpeak HomeHimeTalk(
		GameObject parent,
		HimeWork hime,
		GameDefine.HimeWordType wordType,
		bool playVoice,
		string voiceName = "main")
	{
		CommonTextSpeak controller = CreateController(parent);
		controller._windowType = SpeakType.HOME_HIME;
		controller._titleString = hime.GetHimeWord(GameDefine.HimeWordType.NAME);
		controller._speakText = new SpeakText(hime.GetHimeWord(wordType));
		controller.Work = hime;
		controller.titleHide = false;
		controller._voiceType = playVoice ? hime.GetHimeVoice(wordType) : GameDefine.HimeVoiceType.NONE;
		controller._voiceName = voiceName;
		
		return controller;
	}
	
	public static CommonTextSpeak OpenHimeTalk(
		GameObject parent,
		Vector2 sippoRelativeOffset,
		HimeWork hime,
		GameDefine.HimeWordType wordType,
		bool playVoice,
		string voiceName = "main")
	{
		CommonTextSpeak controller = CreateController(parent);
		controller._windowType = SpeakType.HIME;
		controller._sippoOffset = sippoRelativeOffset;
		controller._titleString = hime.GetHimeWord(GameDefine.HimeWordType.NAME);
		controller._speakText = new SpeakText(hime.GetHimeWord(wordType));
		controller.Work = hime;
		controller.titleHide = false;
		controller._voiceType = playVoice ? hime.GetHimeVoice(wordType) : GameDefine.HimeVoiceType.NONE;
		controller._voiceName = voiceName;
		
		return controller;
	}
	
	/// <summary>
	/// Unlike HomeHimeTalk, the voice type is always taken from the word type.
	/// </summary>
	public static CommonTextSpeak OpenGameTalk(
		GameObject parent,
		float sippoRelativeOffsetX,
		HimeWork hime,
		GameDefine.HimeWordType wordType,
		bool titleHide = false,
		string voiceName = "main")
	{
		CommonTextSpeak controller = CreateController(parent);
		controller._windowType = SpeakType.GAME;
		controller._sippoOffset = new Vector2(sippoRelativeOffsetX, 0);
		controller._titleString = hime.GetHimeWord(GameDefine.HimeWordType.NAME);
		controller._speakText = new SpeakText(hime.GetHimeWord(wordType));
		controller.Work = hime;
		controller.titleHide = titleHide;
		controller._voiceType = hime.GetHimeVoice(wordType);
		controller._voiceName = voiceName;
		
		return controller;
	}
	
	/// <summary>
	/// Uses the BATTLE_LOSE word and voice with the title hidden.
	/// </summary>
	public static CommonTextSpeak OpenGameOverTalk(
		GameObject parent,
		Vector2 sippoRelativeOffset,
		HimeWork hime)
	{
		CommonTextSpeak controller = CreateController(parent);
		controller._windowType = SpeakType.GAMEOVER;
		controller._sippoOffset = sippoRelativeOffset;
		controller._titleString = hime.GetHimeWord(GameDefine.HimeWordType.NAME);
		controller._speakText = new SpeakText(hime.GetHimeWord(GameDefine.HimeWordType.BATTLE_LOSE));
		controller.Work = hime;
		controller.titleHide = true;
		controller._voiceType = GameDefine.HimeVoiceType.BATTLE_LOSE;
		controller._voiceName = "main";
		
		return controller;
	}
	public static CommonTextSpeak OpenNewGetTalk(
		GameObject parent,
		float sippoRelativeOffsetX,
		HimeWork hime,
		GameDefine.HimeWordType wordType)
	{
		CommonTextSpeak controller = CreateController(parent);
		controller._windowType = SpeakType.NEW;
		controller._sippoOffset = new Vector2(sippoRelativeOffsetX, 0);
		controller._titleString = hime.GetHimeWord(GameDefine.HimeWordType.NAME);
		controller._speakText = new SpeakText(hime.GetHimeWord(wordType));
		controller.Work = hime;
		controller.titleHide = false;
		controller._voiceType = hime.GetHimeVoice(wordType);
		controller._voiceName = "main";
		
		return controller;
	}
	
	/// <summary>
	/// Plain text window placed 200 units down. The skip button appears only when the text has more
	/// than one page. No character or title is set, so titles come from &lt;title=&gt; or active
	/// speaker tags.
	/// </summary>
	public static CommonTextSpeak OpenTalk(
		GameObject parent,
		string talkText,
		SkipBtnLocation skipBtnLocation = SkipBtnLocation.Default,
		GameDefine.HimeVoiceType voiceType = GameDefine.HimeVoiceType.NONE,
		string voiceName = "main")
	{
		CommonTextSpeak controller = CreateController(parent);
		controller.transform.localPosition = new Vector3(0, -200, 0);
		controller._windowType = SpeakType.NORMAL;
		controller._speakText = new SpeakText(talkText);
		
		Debug.Log(talkText);
		
		bool next = talkText.Contains("<next>");
		
		controller.SetUseSkipBtnActive(next, skipBtnLocation);
		controller.titleHide = false;
		controller._voiceType = voiceType;
		controller._voiceName = voiceName;
		
		return controller;
	}
	
	private static CommonTextSpeak CreateController(GameObject parent)
	{
		// Loads the prefab from Resources, parents it under parent with GameUtility and returns
		// its component.
		GameObject go = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/TextSpeakController"));
		GameUtility.InitializeLocalTransform(parent, go);
		go.name = "TextSpeakController";
		
		return go.GetComponent<CommonTextSpeak>();
	}
	
	//バースデイ専用バージョンを作る
	public static CommonTextSpeak OpenBirthdayTalk(
		GameObject parent,
		float sippoRelativeOffsetX,
		HimeWork hime,
		GameDefine.HimeWordType wordType,
		bool titleHide = false,
		string voiceName = "main")
	{
		CommonTextSpeak controller = CreateController(parent);
		controller._windowType = SpeakType.BIRTHDAY;
		controller._sippoOffset = new Vector2(sippoRelativeOffsetX, 0);
		controller._titleString = hime.GetHimeWord(GameDefine.HimeWordType.NAME);
		controller._speakText = new SpeakText(hime.GetHimeWord(wordType));
		controller.Work = hime;
		controller.titleHide = titleHide;
		controller._voiceType = hime.GetHimeVoice(wordType);
		controller._voiceName = voiceName;
		
		return controller;
	}
	
	public class SpeakTextData
	{
		public struct HimeData
		{
			public int himeId;
			public float posX;
		}
		
		public string title;
		public string text;
		public int activeKey;
		public bool open;
		public SortedDictionary<int, HimeData> himeDataList;
		public string seGroup;
		public string seName;
		public float waitTime;
		public int voiceHimeId;
		public string voiceName;
		public GameDefine.HimeVoiceType voiceType;
		public string eventName;
		
		/// <summary>
		/// Defaults: visible page with the window open, active key 0, no portraits and no event.
		/// </summary>
		public SpeakTextData()
		{
			title = string.Empty;
			text = string.Empty;
			activeKey = 0;
			open = true;
			himeDataList = new SortedDictionary<int, HimeData>();
			eventName = string.Empty;
		}
	}
	
	// 音声でも問題ない様にClass化
	public class SpeakText
	{
		List<SpeakTextData> _data;
		int _index = 0;
		
		static string[] _voiceTypeString = null;
		private string _parseString = null;
		
		/// <summary>
		/// The do-while parses at least one block, so an empty source still yields one empty page.
		/// "A&lt;next&gt;B" gives pages "A" and "B", and a trailing &lt;next&gt; adds no extra
		/// page.
		/// </summary>
		public SpeakText(string srcText)
		{
			_data = new List<SpeakTextData>();
			string next = srcText;
			
			do
            {
                next = ParseBlock(next);
            }while(next.Length != 0);
		}
		
		//静的プロパティ
		private static string[] voiceTypeString
		{
			// Enum names are cached in a static array shared by every SpeakText.
			get
			{
				if(_voiceTypeString == null)
				{
					_voiceTypeString = Enum.GetNames(typeof(GameDefine.HimeVoiceType));
				}
				return _voiceTypeString;
			}
		}
	
		// 音声タグパース用
		private string getVoiceRegexString()
		{
			if (string.IsNullOrEmpty(_parseString))
			{
				// 正規表現
				_parseString = "voice=(?<id>\\d{5}?),(?<type>";
				
				for (int i = 0; i < voiceTypeString.Length;i++)
				{
					_parseString += voiceTypeString[i];
					if (i != voiceTypeString.Length - 1)
					{	
						_parseString += "|";
					}
				}
				
				_parseString += "?)[,]*(?<name>[a-z0-9_]*)[,]*(?<wait>[0-9.]*)";
			}
			
			return _parseString;
		}
		
        /// <summary>
        /// Returns pages in order and null once they are used up, which is how NormalCoroutine
        /// knows to stop.
        /// </summary>
        public SpeakTextData GetNext()
		{
			SpeakTextData ret = null;
			
			if (_index < _data.Count)
			{
				ret = _data[_index++];
			}
			
			return ret;
		}
		
		/// <summary>
		/// Adds a new page at once, collects plain text between tags, and returns the rest after a
		/// &lt;next&gt; tag or an empty string at the end. A tag runs from the first '&lt;' to the
		/// first '&gt;'.
		/// </summary>
		private string ParseBlock(string currentStr)
		{
			StringBuilder text = new StringBuilder();
			
			var data = new SpeakTextData();
			_data.Add(data);
			
			while (currentStr.Length != 0)
			{
				int tagStart = currentStr.IndexOf('<');
                if (tagStart >= 0)
                {
					text.Append(currentStr.Substring(0, tagStart));
					
                    int tagEnd = currentStr.IndexOf('>');
					string tag = currentStr.Substring(tagStart, tagEnd - tagStart + 1);

                    // The checks run in this order and use Contains, so a tag that includes an
                    // earlier keyword anywhere, such as a title with "br" in it, is handled by
                    // that earlier branch.
                    if (tag.Contains("br"))
                    {
                        text.Append("\n");
                    }
                    else if (tag.Contains("next"))
                    {
						data.text = text.ToString();
                        return currentStr.Substring(tagEnd + 1);
                    }
                    else if (tag.Contains("idx="))
                    {
						// Removes "<idx=" and ">", so "<idx=1,10001,-120>" gives slot 1, himeId
						// 10001 and posX -120; a repeated slot on one page keeps the last value.
						string[] param = tag.Substring(5, tag.Length - 6).Split(',');
						if (param.Length != 3)
						{
							Debug.LogError("ParseText : index attribute size invalid");
						}
						else
						{
							SpeakTextData.HimeData d = new SpeakTextData.HimeData();
							d.himeId = int.Parse(param[1]);
							d.posX = float.Parse(param[2]);
							data.himeDataList[int.Parse(param[0])] = d;
						}
                    }
					else if (tag.Contains("active="))
					{
						// "<active=" is 8 characters, so "<active=2>" sets the active slot to 2;
						// title and event strip their 7-character prefixes the same way.
						data.activeKey = int.Parse(tag.Substring(8, tag.Length - 9));
					}
					else if (tag.Contains("title="))
					{
						data.title = tag.Substring(7, tag.Length - 8);
					}
					else if (tag.Contains("event="))
					{
						data.eventName = tag.Substring(7, tag.Length - 8);
					}
					else if (tag.Contains("close"))
                    {
						data.open = false;
                    }
                    else if (tag.Contains("Player"))
                    {
                        text.Append(DataManager.GetUserStatus().name);
                    }

					// このタグが含まれてたら特殊処理を行う
					// 本来はこの他のタグもクラス別で別れているべき
					else if(tag.Contains("se="))
					{										
						try
						{
							Debug.Log("tag : " + tag);
							string regChar = "<se=(?<group>[a-zA-Z0-9_-][a-zA-Z0-9_-]*?),(?<name>[a-zA-Z0-9_-][a-zA-Z0-9_-]*?),(?<wait>[0-9.]*?)>";
							
							// 正規表現オブジェクトの作成
							Regex r = new Regex(regChar);
							// Matchオブジェクトの作成
							Match m = r.Match(tag);
							
							
							if(m.Success == true)
							{
								// 入力文字列に対する正規表現が、表現と一致した時の処理
								Debug.Log("Regex Match - group : " + m.Groups["group"].Value + 
								          "  name : " + m.Groups["name"].Value
								         );
								
								data.seGroup = m.Groups["group"].Value;
								data.seName = m.Groups["name"].Value;
								data.waitTime = (float)Convert.ToDouble(m.Groups["wait"].Value);
							}
						}
						catch(Exception ex)
						{
							Debug.LogError(ex.ToString());
						}
					}
					// このタグが含まれてたら特殊処理を行う
					// 本来はこの他のタグもクラス別で別れているべき
					else if(tag.Contains("voice="))
					{
						// voice専用のRegexクラスを呼ぶ
						Regex r = new Regex(getVoiceRegexString());
						Match m = r.Match(tag);
						
						// 正規表現にマッチ（今回の用途だととりあえず必ずとおるはず）
						if (m.Success == true)
						{
							Debug.Log("reglex match! voice Play --- ID:" + m.Groups["id"].Value + "  type:" + m.Groups["type"].Value + "  name:" + m.Groups["name"].Value);
							
							try
							{
								// Fields are set in this order, so a failure partway through keeps
								// the earlier ones; an empty name becomes "main" only when every
								// step succeeds.
								data.voiceHimeId 	= Convert.ToInt32(m.Groups["id"].Value);
								data.voiceType 		= (GameDefine.HimeVoiceType)Enum.Parse(typeof(GameDefine.HimeVoiceType), m.Groups["type"].Value);
								data.voiceName 		= m.Groups["name"].Value;
								data.waitTime 		= (float)Convert.ToDouble(m.Groups["wait"].Value);
								
								if (string.IsNullOrEmpty(data.voiceName))
								{
									data.voiceName = "main";
								}
							}
							catch
							{
								Debug.LogError("CommonTextData Voice ParseFail!! -- id=" + m.Groups["id"].Value + " type=" + m.Groups["type"].Value);
							}
						}
						// ここに来るのはおかしいでしょうって
						else
						{
							Debug.LogError("CommonTextData VoiceData Match Fail!!");
						}
					}
					
					// Moves past the tag; tags that match no branch are dropped with no output.
					currentStr = currentStr.Substring(tagEnd + 1);
				}
				else
				{
		            text.Append(currentStr);
					currentStr = string.Empty;
		        }
			}
			
			// The last page runs to the end of the source; returning empty ends the constructor's
			// loop.
			data.text = text.ToString();
			return string.Empty;
		}
	}
	
	#endregion
}
