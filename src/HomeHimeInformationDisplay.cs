/*
 * Shows one princess's detail screen on the home scene. A header carries her rarity, attribute,
 * evolution pips and name; a footer holds status, description, magic and voice panels; and a
 * full-size image can be enlarged into a free mode. OpenInfo must run before the screen is
 * enabled, because OnEnableStart reads Work and Data to fill the header and footers and to create
 * the image controller. OnEnableComplete slides the anchors in and starts FirstAnimeCoroutine,
 * which waits for the image to load and then plays an entrance chosen by the view type. In free
 * mode, OnUpdate, the image-preview callbacks and ShowBackButton share the wait state and idle
 * timer that fade the back-button group out and in, and the back button hands control to the
 * manager with the header, footer and return display stored in Data.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class HomeHimeInformationDisplay : DisplayBase
{
	/// <summary>
	/// Used both as a tween duration in seconds and as the vertical relativeOffset that parks the
	/// header anchor off-screen in OnEnableStart and OnBackButton.
	/// </summary>
	private const float OPEN_TIME = 0.2f;
	/// <summary>
	/// Duration of the tab-area slide and of the elastic last step of the image entrance; also the
	/// wait after the love badges slide out.
	/// </summary>
	private const float showAreaTime = 0.3f;

	/// <summary>
	/// Found in the parents during OnStart; supplies the back, header, footer and power-info
	/// components and receives the return transition.
	/// </summary>
	private HomeSceneManager _manager;
	
	/// <summary>
	/// Created anew in each OnEnableStart and destroyed in OnDisableStart.
	/// </summary>
	private PrincessFullController _full;

	/// <summary>
	/// The first placeholder takes the rarity base from GetRarelityString; the second takes the
	/// attribute or the rarity count.
	/// </summary>
	private static readonly string BACK_IMAGE = "Shared/Image/party_princess_{0}_{1}_back";
	private static readonly string SPRITE_RARELITY = "common_txt_rare_{0}{1}";
	private static readonly string SPRITE_ATTRIBUTE = "common_element_{0}";
	private static readonly string SPRITE_GET = "party_parameter_1st_{0}";

	/// <summary>
	/// Set only through OpenInfo, from Data.himeWork.
	/// </summary>
	public HimeWork Work
	{
		get;
		private set;
	}

	public HimeInformationData Data
	{
		get;
		private set;
	}

	/// <summary>
	/// Added to the image's object in the creation callback; it is enabled only in free mode, once
	/// the zoom tween has finished.
	/// </summary>
	private UIImagePreview _imagePreview;

	/// <summary>
	/// Visible footer panel: 0 status, 1 description, 2 voice, -1 none. prevViewIndex records the
	/// panel to return to when the voice panel is closed.
	/// </summary>
	private int currentViewIndex = -1;
	private int prevViewIndex = -1;
	private InfoType _type;

	/// <summary>
	/// True while the image is enlarged and the header and tab area are moved away.
	/// </summary>
	private bool _freeMode;

	[SerializeField]
	private UISprite _getSprite;
	[SerializeField]
	private UISprite _loveAchievementSprite;
	[SerializeField]
	private UISprite _loveAchievementValueSprite;

	/// <summary>
	/// _frontHitArea is switched on while animations and mode changes run, and switched off when
	/// they end.
	/// </summary>
	[SerializeField]
	private BoxCollider _backHitArea;
	[SerializeField]
	private BoxCollider _frontHitArea;

	[SerializeField]
	private UIAnchor _headerAnchor;
	[SerializeField]
	private GameObject _headerStatus;

	[SerializeField]
	private UISprite _headerBaseSprite;
	[SerializeField]
	private UILabel _headerNameLabel;
	[SerializeField]
	private UISprite _headerAttributeSprite;
	[SerializeField]
	private UISprite _headerRarelitySprite;
	[SerializeField]
	private UISprite[] _headerEvolutionRank;

	[SerializeField]
	private UIAnchor _speakAnchor;

	[SerializeField]
	private UIAnchor _footerAnchor;
	[SerializeField]
	private UISprite _footerCornerLeftSprite;
	[SerializeField]
	private UISprite _footerCornerRightSprite;
	[SerializeField]
	private UISprite _headerCornerLeftSprite;
	[SerializeField]
	private UISprite _headerCornerRightSprite;

	[SerializeField]
	private GameObject _saveHimeImageBtn;

	[SerializeField]
	private GameObject _footerTabArea;
	[SerializeField]
	private HomeHimeInformationStatus _footerStatus;
	[SerializeField]
	private HomeHimeInformationDescription _footerDescription;
	[SerializeField]
	private HomeHimeInformationMagic _footerMagic;
	[SerializeField]
	private HomeHimeInformationVoice _footerVoice;

	[SerializeField]
	private GameObject _footerTabGroupBackground;
	[SerializeField]
	private GameObject _buttonGroup;

	[SerializeField]
	private UISprite _button_ChangeFreeMode;

	[SerializeField]
	private GameObject changeViewObject;
	[SerializeField]
	private UILabel changeViewButtonLabel;

	[SerializeField]
	private UISprite _voiceSprite;

	[SerializeField]
	private GameObject _voiceButton;

	[SerializeField]
	private ShareButton _shareButton;

	/// <summary>
	/// Idle seconds before the back group fades in free mode: 0.5 right after a tab-area animation,
	/// then 3.
	/// </summary>
	private float _autoHiddenBackButtonTime;

	private const float AutoHiddenBackButtonTimeFirst = 0.5f;
	private const float AutoHiddenBackButtonTimeOther = 3f;
	private const float AutoShowHimeDefaultTime = 3f;
	/// <summary>
	/// Idle timer shared by both wait states in OnUpdate. It is reset when a fade finishes and when
	/// an image gesture starts or ends.
	/// </summary>
	public float reaadyToHideBackBtnTime = 0;

	/// <summary>
	/// OnUpdate starts a fade-out only while this is false and a fade-in only while it is true.
	/// </summary>
	public bool isBackBtnHidden = false;
	public bool isLibrary;
	
	//####################### FREE MODE
	private Vector3 _backButton_HidePos = new Vector3(0, -200.0f, 0);
	private Vector3 _backButton_ShowPos = new Vector3(0, 0, 0);

	/// <summary>
	/// The tab area slides between these two positions; z stays at -1.
	/// </summary>
	private Vector3 showTabAreaPos = new Vector3(0, 0, -1);
	private Vector3 hiddenTabAreaPos = new Vector3(0, -800, -1);

	private CommonTextSpeak _speak;

	/// <summary>
	/// Free-mode states for OnUpdate. WaitForHiddenBackBtn fades the back group out after idle
	/// time, WaitForShowHimeDefault fades it back in after AutoShowHimeDefaultTime, and
	/// WaitForNothing, set on a press, pauses both.
	/// </summary>
	public enum FreeModeWaitType
	{
		WaitForNothing = 0,
		WaitForHiddenBackBtn,
		WaitForShowHimeDefault
	}

	public FreeModeWaitType freeModeWaitType = FreeModeWaitType.WaitForNothing;

	/// <summary>
	/// Set by PlayHomeHimeSpeakAnimation; ShowHomeHimeAnimation maps it to a speech word type.
	/// </summary>
	private GameDefine.HimeVoiceType _playHomeHimeVoiceType;

	/// <summary>
	/// Both flags are cleared while a tab-area or back-button animation runs and set again when it
	/// ends. OnBackButton and OnUpdate do nothing while either one is false.
	/// </summary>
	private bool _enableBackAction = false;
	private bool _tabAreaEnable = false;


	public override void OnAwake()
	{
	}

	public override void OnStart()
	{
		// Registering under HIME_INFO lets the manager switch to this display. The object then
		// stays inactive until it is enabled.
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		_manager.RegistDisplay(HomeSceneManager.DisplayState.HIME_INFO, this);

		SetActive(false);
	}

	/// <summary>
	/// Example: after a tab-area animation the limit is 0.5, so about half a second of idle frames
	/// with the group visible starts a fade-out, and the limit then becomes 3. In
	/// WaitForShowHimeDefault, 3 idle seconds with the group hidden fade it back in and switch the
	/// state to WaitForHiddenBackBtn.
	/// </summary>
	public override void OnUpdate()
	{
		if (_freeMode && _enableBackAction)
		{
			if (freeModeWaitType == FreeModeWaitType.WaitForHiddenBackBtn)
			{
				if (!isBackBtnHidden)
				{
					reaadyToHideBackBtnTime += Time.deltaTime;

					if (reaadyToHideBackBtnTime > _autoHiddenBackButtonTime)
					{
						_autoHiddenBackButtonTime = AutoHiddenBackButtonTimeOther;

						// Set before the coroutine starts, so later frames do not start a second
						// fade while this one runs.
						isBackBtnHidden = true;

						// onReady blocks back and tab input for the length of the fade; onComplete
						// restores input and restarts the idle timer.
						StartCoroutine(ShowBackButton(false, true, () =>
											{
												_tabAreaEnable = false;
												_enableBackAction = false;
											},
											() =>
											{
												_tabAreaEnable = true;
												_enableBackAction = true;
												reaadyToHideBackBtnTime = 0f;
											}));
					}
				}
			}
			else if (freeModeWaitType == FreeModeWaitType.WaitForShowHimeDefault)
			{
				if (isBackBtnHidden)
				{
					reaadyToHideBackBtnTime += Time.deltaTime;
					if (reaadyToHideBackBtnTime > AutoShowHimeDefaultTime)
					{
						isBackBtnHidden = false;
						StartCoroutine(ShowBackButton(true, true, () =>
											{
												isBackBtnHidden = false;
												_tabAreaEnable = false;
												_enableBackAction = false;
											},
											() =>
											{
												_tabAreaEnable = true;
												_enableBackAction = true;
												reaadyToHideBackBtnTime = 0f;
												freeModeWaitType = FreeModeWaitType.WaitForHiddenBackBtn;
											}));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Resets the mode flags, hides the button group and parks the tab area below the screen. It
	/// then fills the header, footers, voice button and image controller from Work and Data, so
	/// OpenInfo must already have set them.
	/// </summary>
	public override void OnEnableStart()
	{
		_autoHiddenBackButtonTime = AutoHiddenBackButtonTimeFirst;

		_type = InfoType.NONE;

		_freeMode = false;
		_tabAreaEnable = false;
		_enableBackAction = false;

		_freeMode = false;
		isBackBtnHidden = true;

		_buttonGroup.transform.localPosition = _backButton_HidePos;
		_footerTabArea.transform.localPosition = hiddenTabAreaPos;

		SetActive(true);
		// The group goes to alpha 0 with its colliders off before it returns to the show position.
		// It therefore sits in place invisible until ShowBackButton fades it in.
		CommonNGUIFadeInOut.SetAplha(_buttonGroup.gameObject, 0);
		CommonNGUIFadeInOut.SetColliderEnable(_buttonGroup.gameObject, false);
		_buttonGroup.transform.localPosition = _backButton_ShowPos;

		_button_ChangeFreeMode.spriteName = _freeMode ? "common_button_scaleUp" : "common_button_scaleDown";

		string rareBase, rareCount;
		// Example: R2 gives "r" and "1", so the rarity sprite becomes common_txt_rare_r1 and
		// SetEvolutionRank receives 1. Types not listed in GetRarelityString leave rareCount
		// empty, and int.Parse throws FormatException on an empty string.
		GetRarelityString(Work.Rarelity, out rareBase, out rareCount);

		Debug.Log("##### rareBase:" + rareBase + " rareCount:" + rareCount);
		Debug.Log(string.Format(BACK_IMAGE, rareBase, Work.Attribute.ToString()));
		_manager.GetBackComponent().SetTextureBack(null, Work);

		// The header starts 0.2 of relative offset above its anchor and the footer starts 0.1
		// below; OnEnableComplete tweens both to zero.
		_headerAnchor.relativeOffset = new Vector2(0.0f, OPEN_TIME);
		_headerStatus.transform.localPosition = Vector3.one;

		_headerRarelitySprite.spriteName = string.Format(SPRITE_RARELITY, rareBase, rareCount);
		_headerAttributeSprite.spriteName = string.Format(SPRITE_ATTRIBUTE, GetAttributeString(Work.Attribute));
		SetEvolutionRank(int.Parse(rareCount));

		// NGUI colour markup tints the degree line, and "[-]" ends the tint before the full name.
		_headerNameLabel.text = "[fefa68]" + Work.GetHimeWord(GameDefine.HimeWordType.DEGREE) + "[-]\n" +
								Work.GetHimeWord(GameDefine.HimeWordType.FULL_NAME);

		_footerAnchor.relativeOffset = new Vector2(0.0f, -0.1f);
		{
			_footerStatus.UpdateParamter(Work, Data);
			_footerMagic.UpdateParamter(Work, Data);
			_footerDescription.UpdateParamter(Work);
			_footerVoice.UpdateParamter(Work, this);

			// Level-up and awakening views fill the panels from enhancePrevHime, so the footer
			// status animations start from the values before enhancement.
			switch (Data.infoViewType)
			{
				case ViewType.NORMAL:
				case ViewType.FRIEND:
				case ViewType.NEW:
				case ViewType.NOT_USER:
				case ViewType.LOVE_TALK:
					_footerStatus.UpdateParamter(Work, Data);
					_footerMagic.UpdateParamter(Work, Data);
					_footerDescription.UpdateParamter(Work);
					break;
				case ViewType.LVUP:
				case ViewType.ABILITY_AWAKE:
					_footerStatus.UpdateParamter(Data.enhancePrevHime, Data);
					_footerMagic.UpdateParamter(Data.enhancePrevHime, Data);
					_footerDescription.UpdateParamter(Data.enhancePrevHime);
					break;
			}

			// A Y scale of 0.001 collapses each panel until OnChangeTab sets scale 1 again.
			_footerStatus.transform.localScale = new Vector3(1, 0.001f, 1);
			_footerMagic.transform.localScale = new Vector3(1, 0.001f, 1);
			_footerDescription.transform.localScale = new Vector3(1, 0.001f, 1);
			_footerVoice.transform.localScale = new Vector3(1, 0.001f, 1);

			_footerDescription.gameObject.SetActive(false);
			_footerMagic.gameObject.SetActive(false);
			_footerVoice.gameObject.SetActive(false);
		}

		_getSprite.enabled = false;
		_getSprite.transform.localPosition = new Vector3(640, 0, 0);
		_getSprite.transform.localEulerAngles = new Vector3(70, 25, 0);

		_loveAchievementSprite.enabled = false;
		_loveAchievementSprite.transform.localPosition = new Vector3(640, 16, -1);
		_loveAchievementSprite.transform.localEulerAngles = new Vector3(0, 0, 0);

		_loveAchievementValueSprite.enabled = false;
		_loveAchievementValueSprite.transform.localPosition = new Vector3(640, -16, -2);
		_loveAchievementValueSprite.transform.localEulerAngles = new Vector3(0, 0, 0);

		List<Pair<GameDefine.HimeVoiceType, GameDefine.VoiceUnlockStatus>> voice_list =
			Work.BaseInfo.GetAllVoice(Work.Love, Data.isEncyclopedia);

		// The voice button appears only when this love level unlocks at least one voice and the
		// view is not FRIEND.
		if (voice_list != null && voice_list.Count > 0 && Data.infoViewType != ViewType.FRIEND)
		{
			_voiceButton.SetActive(true);
		}
		else
		{
			_voiceButton.SetActive(false);
		}

		// The callback makes the image transparent and applies ZoomData (x and y as position, z
		// and w as scale). It also routes the preview's press, drag, release and tap events to the
		// free-mode handlers.
		_full = PrincessFullController.Create(Work, gameObject, () =>
		{
			_full.color = new Color(1, 1, 1, 0);
			_full.localPosition = new Vector3(0, 0, 1);
			_full.fixedPosition = new Vector3(_full.ZoomData.x, _full.ZoomData.y, 0.0f);
			_full.fixedScale = new Vector3(_full.ZoomData.z, _full.ZoomData.w, 1.0f);

			_imagePreview = _full.gameObject.AddComponent<UIImagePreview>();
			_imagePreview.imageTrans = _full.transform.Find("Image");
			_imagePreview.enabled = false;
			_imagePreview.OnStartMoveImage = OnStartMoveImage;
			_imagePreview.OnTapImage = OnTapHimeImage;
			_imagePreview.OnFinishMoveImage = OnFinishMoveImage;
			_imagePreview.OnPressDown = OnPressDown;
		});

		_full.SetDepth(3015, 0);

		// Empty title with no left or right header buttons.
		_manager.GetHeaderComponent().SetTitleBar(string.Empty,
												  HomeHeaderButton.LeftType.NONE, null,
												  HomeHeaderButton.RightType.NONE, null);

		ShareButtonSetup();
		DisableChangeFreeModeBtn();
	}

	/// <summary>
	/// Picks a message key from Data.shareDisplay and builds the share text from the princess name,
	/// plus her level for enhancement. The button is hidden during the tutorial and for any share
	/// type not listed.
	/// </summary>
	public void ShareButtonSetup()
	{
		if (!TutorialManager.IsTutorialEnd)
		{
			_shareButton.gameObject.SetActive(false);

			return;
		}

		string entryKey = string.Empty;
		string shareEntryKey = string.Empty;

		string himeName = Data.himeWork.BaseInfo.GetName();
		GameDefine.RarelityType currentRarelity = Data.himeWork.Rarelity;


		switch (Data.shareDisplay)
		{
			case GameDefine.ShareDisplay.PARTY_ENHANCE:

				// A princess at maximum love gets a separate message key.
				entryKey = Data.himeWork.IsLoveMax() ? "share_tweet_enhance_lovemax" : "share_tweet_enhance";

				shareEntryKey = TwitterUtils.BuildMessageWithInviteId(
					entryKey,
					himeName,
					Data.himeWork.Lv);

				break;
			case GameDefine.ShareDisplay.PARTY_EVOLUTION:

				GameDefine.RarelityType nextRarelity = GameDefine.NextRarelityType(currentRarelity);

				entryKey = "share_tweet_evolution";

				shareEntryKey = TwitterUtils.BuildMessageWithInviteId(
					entryKey,
					himeName);

				break;
			case GameDefine.ShareDisplay.PARTY_ENCYCLOPEDIA:
				entryKey = "share_tweet_encyclopedia";

				shareEntryKey = TwitterUtils.BuildMessageWithInviteId(entryKey, himeName);

				break;

			case GameDefine.ShareDisplay.POINT_GACHA_EXECUTE:
				entryKey = "share_tweet_new_princess";

				shareEntryKey = TwitterUtils.BuildMessageWithInviteId(entryKey, himeName);

				break;

			case GameDefine.ShareDisplay.MONEY_GACHA_EXECUTE:
				entryKey = "share_tweet_new_princess";

				shareEntryKey = TwitterUtils.BuildMessageWithInviteId(entryKey, himeName);

				break;

			default:
				_shareButton.gameObject.SetActive(false);

				break;
		}

		// Only this object's own active flag is checked, so the button is set up unless it was
		// switched off just above.
		if (_shareButton.gameObject.activeSelf)
		{
			_shareButton.Setup(_manager.gameObject, Data.shareDisplay, shareEntryKey);
		}
	}

	/// <summary>
	/// Slides the header and footer to rest over OPEN_TIME. It opens the status panel except for
	/// NEW and LOVE_TALK, which show it after their own animation. It then starts the entrance with
	/// love running from enhancePrevHime's value (0 when there is none) to Work.Love.
	/// </summary>
	public override void OnEnableComplete()
	{
		HOTween.To(_headerAnchor, OPEN_TIME,
				   new TweenParms().Prop("relativeOffset", Vector2.zero));

		HOTween.To(_footerAnchor, OPEN_TIME,
				   new TweenParms().Prop("relativeOffset", Vector2.zero));


		_type = InfoType.STATUS;

		if (Data.infoViewType != ViewType.NEW && Data.infoViewType != ViewType.LOVE_TALK)
		{
			OpenStatus(() =>
						{
						});
		}
		else
		{
			_footerStatus.gameObject.SetActive(false);
		}

		var prev_love = (Data.enhancePrevHime == null ? 0 : Data.enhancePrevHime.Love);
		var love = Work.Love;

		StartCoroutine(FirstAnimeCoroutine(Data.infoViewType, InfoType.STATUS, prev_love, love));

		Debug.Log("###### on enable complete");
	}

	/// <summary>
	/// Removes the image controller created in OnEnableStart and restores the main background.
	/// </summary>
	public override void OnDisableStart()
	{
		if (_full != null)
		{
			Destroy(_full.gameObject);
		}

		_manager.GetBackComponent().SetMainBack();
	}

	/// <summary>
	/// Voices are unloaded by princess id only after the closing transition has finished.
	/// </summary>
	public override void OnDisableComplete()
	{
		if (Work != null)
		{
			PrincessVoiceManager.UnLoadAllVoice(Work.HimeId);
		}

		SetActive(false);
	}

	/// <summary>
	/// From y -1000 the image fades to white (0.15 s), rises to y 60 (0.19 s), then drops to 0
	/// while squashing to 0.92 high and 1.08 wide (0.15 s). It springs back to scale 1 (0.3 s),
	/// about 0.79 s in all. On completion it requests the full-resolution texture except in FRIEND
	/// view, and it returns the running sequence so callers can wait for it.
	/// </summary>
	Sequence ShowHimeAnimation()
	{
		Sequence s = new Sequence(new SequenceParms().OnComplete(delegate()
		{
			if (_full != null)
			{
				if (Data.infoViewType != ViewType.FRIEND)
				{
					_full.RequestFullResolution();
				}
			}
		}));

		_full.localPosition = new Vector3(0, -1000.0f, 1);

		s.Append(HOTween.To(_full, 0.15f,
							new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutExpo)));
		s.Append(HOTween.To(_full, 0.19f,
							new TweenParms().Prop("localPosition",
												  new PlugVector3Y(60.0f, EaseType.EaseInExpo))));
		s.Append(HOTween.To(_full, 0.15f,
							new TweenParms().Prop("localPosition",
												  new PlugVector3Y(0.0f, EaseType.EaseInOutBack))
								.Prop("localScale",
									  new PlugVector3Y(0.92f, EaseType.EaseOutCirc))
								.Prop("localScale", new PlugVector3X(1.08f, EaseType.EaseOutCirc))));
		s.Append(HOTween.To(_full, showAreaTime,
							new TweenParms().Prop("localScale", Vector3.one)
								.Ease(EaseType.EaseOutElastic)));

		s.Play();

		return s;
	}

	/// <summary>
	/// With the default -1 the love range runs from enhancePrevHime to Work. Otherwise it is love-1
	/// to love, so only a milestone at exactly love can be crossed; for example 30 gives the range
	/// 29 to 30.
	/// </summary>
	public void PlayHimeSpeakAnimation(ViewType viewType, int love = -1)
	{
		if (love == -1)
		{
			var prev_love = (Data.enhancePrevHime == null ? 0 : Data.enhancePrevHime.Love);
			var himeLove = Work.Love;

			StartCoroutine(SpeakAnimation(viewType, prev_love, himeLove));
		}
		else
		{
			StartCoroutine(SpeakAnimation(viewType, love - 1, love));
		}
	}


	/// <summary>
	/// The voice type is stored before the HOME entrance starts so that ShowHomeHimeAnimation can
	/// read it.
	/// </summary>
	public void PlayHomeHimeSpeakAnimation(GameDefine.HimeVoiceType voiceType)
	{
		_playHomeHimeVoiceType = voiceType;

		var prev_love = (Data.enhancePrevHime == null ? 0 : Data.enhancePrevHime.Love);
		var love = Work.Love;

		StartCoroutine(SpeakAnimation(ViewType.HOME, prev_love, love));
	}

	/// <summary>
	/// Raises the header status by 200 units, hides the tab area and free-mode button, and replays
	/// the entrance for viewType on the voice tab. Afterwards it restores the header and scroll bar
	/// and fades the free-mode button back in.
	/// </summary>
	private IEnumerator SpeakAnimation(ViewType viewType, int prev_love, int love)
	{
		_frontHitArea.enabled = true;
		if (currentViewIndex == 2)
		{
			_footerVoice.HideScrollBar(showAreaTime);
		}

		HOTween.To(_headerStatus.transform, OPEN_TIME,
				   new TweenParms().Prop("localPosition", new Vector3(0, 200.0f, 0)));

		yield return new WaitForSeconds(OPEN_TIME);

		_button_ChangeFreeMode.gameObject.SetActive(false);
		StartCoroutine(ShowTabAreaAnimation(false));

		// Waiting here holds the header in its raised position until the entrance and any speech
		// bubble have finished.
		yield return StartCoroutine(FirstAnimeCoroutine(viewType, InfoType.VOICE, prev_love, love));

		_footerVoice.ShowScrollBar(showAreaTime);

		HOTween.To(_headerStatus.transform, OPEN_TIME,
				   new TweenParms().Prop("localPosition", Vector3.zero)
					   .OnComplete(() =>
					   			   {
					   			   }));

		_button_ChangeFreeMode.gameObject.SetActive(true);
		CommonNGUIFadeInOut.SetAplha(_button_ChangeFreeMode.transform.parent.gameObject, 0);
		CommonNGUIFadeInOut.AddFadeAnimation(_button_ChangeFreeMode.transform.parent.gameObject, true,
											 OPEN_TIME);
	}

	/// <summary>
	/// Blocks taps with the front hit area, hides the badges, and waits for
	/// Data.firstAnimationWaitTime and for the image to load. Each view type then orders the image
	/// entrance before or after its tab and status animations. At the end it waits for the image
	/// sequence and lifts the block.
	/// </summary>
	private IEnumerator FirstAnimeCoroutine(ViewType viewType, InfoType infoType, int prev_love,
											int love)
	{
		_frontHitArea.enabled = true;

		_getSprite.enabled = false;
		_loveAchievementSprite.enabled = false;
		_loveAchievementValueSprite.enabled = false;

		yield return new WaitForSeconds(Data.firstAnimationWaitTime);

		while (!_full.IsLoaded)
		{
			yield return 0;
		}

		Sequence himeImageSequence = null;

		// 遊び、みんなのアリスから遷移(初回)
		if (viewType == ViewType.HOME)
		{
			himeImageSequence = ShowHimeAnimation();

			OnChangeTab(infoType);

			yield return StartCoroutine(ShowHomeHimeAnimation());
			yield return StartCoroutine(ShowTabAreaAnimation(true));
		}
		else if (viewType == ViewType.ABILITY_AWAKE)
		{
			OnChangeTab(infoType);
			yield return StartCoroutine(ShowTabAreaAnimation(true));

			// This is a reference comparison. When awakening leaves the same work object as
			// enhancePrevHime, the failure animation plays and the success steps are skipped.
			if (Data.himeWork == Data.enhancePrevHime)
			{
				himeImageSequence = ShowHimeAnimation();
				yield return StartCoroutine(_footerStatus.AbilityFailedAnimation());
			}
			else
			{
				yield return StartCoroutine(_footerStatus.AbilityAwakeSuccessAnimation());

				himeImageSequence = ShowHimeAnimation();

				yield return StartCoroutine(_footerStatus.AbilityAwakeAnimation());
				yield return StartCoroutine(_footerStatus.BarAnimation());
			}
		}
			// パーティの画面から遷移(初回)
		else if (viewType == ViewType.LVUP)
		{
			OnChangeTab(infoType);

			yield return StartCoroutine(ShowTabAreaAnimation(true));

			Debug.Log("##### Call Success Animation");
			yield return StartCoroutine(_footerStatus.SuccessAnimation());

			himeImageSequence = ShowHimeAnimation();

			yield return StartCoroutine(_footerStatus.BarAnimation());

			// The love talk after a level-up plays only when IsShowLoveTalk accepts the range from
			// prev_love to love.
			if (ResultLoveCell.IsShowLoveTalk(Work.BaseInfo, prev_love, love))
			{
				yield return StartCoroutine(ShowLoveTextAnimation(prev_love, love));
			}
		}
			// 新規ゲット
		else if (viewType == ViewType.NEW)
		{
			himeImageSequence = ShowHimeAnimation();
			OnChangeTab(infoType);

			yield return StartCoroutine(ShowNewHimeAnimation());
			yield return StartCoroutine(ShowTabAreaAnimation(true));
		}
			// 親密度演出
		else if (viewType == ViewType.LOVE_TALK)
		{
			himeImageSequence = ShowHimeAnimation();

			yield return StartCoroutine(ShowLoveAchievementAnimation(prev_love, love));

			OnChangeTab(infoType);

			yield return StartCoroutine(ShowTabAreaAnimation(true));
		}
		else if (viewType == ViewType.FRIEND)
		{
			himeImageSequence = ShowHimeAnimation();
			OnChangeTab(infoType);
			// FRIEND shows the tab area without turning the free-mode button back on.
			yield return StartCoroutine(ShowTabAreaAnimationOrignal(true, false));
		}
		else
		{
			himeImageSequence = ShowHimeAnimation();

			OnChangeTab(infoType);

			yield return StartCoroutine(ShowTabAreaAnimation(true));
		}

		// Waits for the image entrance even if the tab and status animations finished first.
		if (himeImageSequence != null)
		{
			yield return StartCoroutine(himeImageSequence.WaitForCompletion());
		}

		_frontHitArea.enabled = false;

		yield return new WaitForSeconds(0.1f);
	}
	
	/// <summary>
	/// Maps the stored voice type to a word type, using NONE for any other type. The bubble becomes
	/// tappable 0.8 s after it opens. The loop ends when _speak compares equal to null, which for a
	/// Unity object is also true once it has been destroyed.
	/// </summary>
	private IEnumerator ShowHomeHimeAnimation()
	{
		_loveAchievementSprite.enabled = false;
		_loveAchievementValueSprite.enabled = false;

		GameDefine.HimeWordType _wordType;

		if (_playHomeHimeVoiceType == GameDefine.HimeVoiceType.HOME_1)
		{
			_wordType = GameDefine.HimeWordType.HOME_1;
		}
		else if (_playHomeHimeVoiceType == GameDefine.HimeVoiceType.HOME_2)
		{
			_wordType = GameDefine.HimeWordType.HOME_2;
		}
		else if (_playHomeHimeVoiceType == GameDefine.HimeVoiceType.HOME_3)
		{
			_wordType = GameDefine.HimeWordType.HOME_3;
		}
		else if (_playHomeHimeVoiceType == GameDefine.HimeVoiceType.TOUCH)
		{
			_wordType = GameDefine.HimeWordType.TOUCH;
		}
		else
		{
			_wordType = GameDefine.HimeWordType.NONE;
		}

		_speak = CommonTextSpeak.OpenNewGetTalk(_speakAnchor.gameObject, 0f - 0.3f, Work, _wordType);
		_speak.transform.localPosition = new Vector3(0, 0f, 0f - 5f);

		yield return new WaitForSeconds(0.8f);

		_speak.SetColliderActive(true, -150);

		while (_speak != null)
		{
			yield return 0;
		}

		yield return 0;
	}

	/// <summary>
	/// The get badge slides from x 640 to 0 while its rotation tweens, and the bubble opens 0.4 s
	/// in. After 0.8 s more the badge slides off to -640, and then the bubble takes taps until it
	/// is closed.
	/// </summary>
	private IEnumerator ShowNewHimeAnimation()
	{
		_loveAchievementSprite.enabled = false;
		_loveAchievementValueSprite.enabled = false;

		_getSprite.enabled = true;

		string rareBase, rareCount;
		GetRarelityString(Work.Rarelity, out rareBase, out rareCount);

		// Only the rarity base goes into the name, so all three counts of a tier share one badge.
		_getSprite.spriteName = string.Format(SPRITE_GET, rareBase);
		_getSprite.MakePixelPerfect();
		_getSprite.color = Color.white;

		HOTween.To(_getSprite.transform, OPEN_TIME,
				   new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutCirc));

		HOTween.To(_getSprite.transform, 0.1f,
				   new TweenParms().Prop("rotation", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutQuint)
					   .Delay(0.1f));

		yield return new WaitForSeconds(0.4f);

		_speak = CommonTextSpeak.OpenNewGetTalk(_speakAnchor.gameObject, 0f - 0.3f, Work, GameUtility.GetTalkType(Work, 0));
		_speak.transform.localPosition = new Vector3(0, 0f, 0f - 5f);

		yield return new WaitForSeconds(0.8f);

		HOTween.To(_getSprite.transform, OPEN_TIME,
				   new TweenParms().Prop("localPosition", new Vector3(-640, 0, 0)));

		yield return new WaitForSeconds(OPEN_TIME);

		_speak.SetColliderActive(true, -150);

		while (_speak != null)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Steps through GameDefine.HimeLoveUp from index 1 and plays one badge for each threshold in
	/// the range (prev_love, love] that IsShowLoveTalk accepts. Example: if the table held 30 and
	/// 60, a range from 20 to 65 would play both, in order.
	/// </summary>
	private IEnumerator ShowLoveAchievementAnimation(int prev_love, int love)
	{
		var loveLength = GameDefine.HimeLoveUp.Length;

		for (int i = 1; i < loveLength; ++i)
		{
			int _up = GameDefine.HimeLoveUp[i];
			if (prev_love < _up && love >= _up && ResultLoveCell.IsShowLoveTalk(Work.BaseInfo, _up - 1, _up))
			{
				yield return StartCoroutine(_ShowLoveAchievementAnimation(_up));
			}
		}
	}

	/// <summary>
	/// The value sprite depends on the band: 30–59, 60–99, 100–199, or 200 and up. For 100 the
	/// sprite is party_loveParam_100 with target x -16. Below 30 the sprite name and the default
	/// target are left as they were.
	/// </summary>
	private IEnumerator _ShowLoveAchievementAnimation(int love)
	{
		_getSprite.enabled = false;
		_loveAchievementSprite.transform.localPosition = new Vector3(640, 16, -1);
		_loveAchievementValueSprite.transform.localPosition = new Vector3(640, -16, -2);
		_loveAchievementSprite.enabled = true;
		_loveAchievementValueSprite.enabled = true;

		var valueSpriteTargetPos = new Vector3(7.0f, 35, -2);


		if (love >= 30 && love < 60)
		{
			_loveAchievementValueSprite.spriteName = "party_loveParam_30";
			valueSpriteTargetPos = new Vector3(7, 35, -2);
		}
		else if (love >= 60 && love < 100)
		{
			_loveAchievementValueSprite.spriteName = "party_loveParam_60";
			valueSpriteTargetPos = new Vector3(7, 35, -2);
		}
		else if (love >= 100 && love < 200)
		{
			_loveAchievementValueSprite.spriteName = "party_loveParam_100";
			valueSpriteTargetPos = new Vector3(-16, 35, -2);
		}
		else if (love >= 200)
		{
			_loveAchievementValueSprite.spriteName = "party_loveParam_200";
			valueSpriteTargetPos = new Vector3(-16, 35, -2);
		}

		_loveAchievementValueSprite.MakePixelPerfect();

		HOTween.To(_loveAchievementSprite.transform, OPEN_TIME,
				   new TweenParms().Prop("localPosition", new Vector3(0, 16, -1)).Ease(EaseType.EaseInOutCirc));

		HOTween.To(_loveAchievementValueSprite.transform, OPEN_TIME,
				   new TweenParms().Prop("localPosition", valueSpriteTargetPos).Ease(EaseType.EaseInOutQuint)
					   .Delay(OPEN_TIME));

		// The label arrives at 0.2 s and the value, delayed by OPEN_TIME, at 0.4 s, so the bubble
		// opens as the value settles.
		yield return new WaitForSeconds(0.4f);

		_speak = CommonTextSpeak.OpenNewGetTalk(_speakAnchor.gameObject, 0f - 0.3f, Work, GameUtility.GetTalkType(Work, love));
		_speak.transform.localPosition = new Vector3(0, 0f, 0f - 5f);

		yield return new WaitForSeconds(1.0f);

		_speak.SetColliderActive(true, -150);

		while (_speak != null)
		{
			yield return 0;
		}

		HOTween.To(_loveAchievementSprite.transform, OPEN_TIME,
				   new TweenParms().Prop("localPosition", new Vector3(-640, 16, -1)));

		HOTween.To(_loveAchievementValueSprite.transform, OPEN_TIME,
				   new TweenParms().Prop("localPosition", new Vector3(-640, -16, -2)));

		// The 0.2 s slide-out ends inside this 0.3 s wait, before the sprites are disabled.
		yield return new WaitForSeconds(showAreaTime);

		_loveAchievementSprite.enabled = false;
		_loveAchievementValueSprite.enabled = false;
	}

	/// <summary>
	/// The tab area and free-mode button are hidden while the badges play, and shown again after.
	/// </summary>
	private IEnumerator ShowLoveTextAnimation(int prev_love, int love)
	{
		yield return StartCoroutine(ShowTabAreaAnimation(false));
		
		DisableChangeFreeModeBtn();
		
		yield return StartCoroutine(ShowLoveAchievementAnimation(prev_love, love));
		
		EnableChangeFreeModeBtn();

		yield return StartCoroutine(ShowTabAreaAnimation(true));
	}
	
	/// <summary>
	/// Splits a tier into its letter group and a count from "0" to "2". Any type not listed leaves
	/// both strings empty.
	/// </summary>
	public static void GetRarelityString(GameDefine.RarelityType type, out string baseStr, out string countStr)
	{
		baseStr = string.Empty;
		countStr = string.Empty;

		switch (type)
		{
			case GameDefine.RarelityType.N1:
				baseStr = "n";
				countStr = "0";
				break;
			case GameDefine.RarelityType.N2:
				baseStr = "n";
				countStr = "1";
				break;
			case GameDefine.RarelityType.N3:
				baseStr = "n";
				countStr = "2";
				break;
			case GameDefine.RarelityType.R1:
				baseStr = "r";
				countStr = "0";
				break;
			case GameDefine.RarelityType.R2:
				baseStr = "r";
				countStr = "1";
				break;
			case GameDefine.RarelityType.R3:
				baseStr = "r";
				countStr = "2";
				break;
			case GameDefine.RarelityType.HR1:
				baseStr = "hr";
				countStr = "0";
				break;
			case GameDefine.RarelityType.HR2:
				baseStr = "hr";
				countStr = "1";
				break;
			case GameDefine.RarelityType.HR3:
				baseStr = "hr";
				countStr = "2";
				break;
			case GameDefine.RarelityType.SR1:
				baseStr = "sr";
				countStr = "0";
				break;
			case GameDefine.RarelityType.SR2:
				baseStr = "sr";
				countStr = "1";
				break;
			case GameDefine.RarelityType.SR3:
				baseStr = "sr";
				countStr = "2";
				break;
		}
	}

	private void HOTweenCornerSpriteAnimation(bool isToCenter)
	{
	}

	/// <summary>
	/// This is the usual form of the tab-area animation, which also restores the free-mode button.
	/// </summary>
	private IEnumerator ShowTabAreaAnimation(bool isShow)
	{
		yield return StartCoroutine(ShowTabAreaAnimationOrignal(isShow, true));
	}

	/// <summary>
	/// Locks input first. When showing, it fades the back group out if it is visible, then slides
	/// the tab area up over 0.3 s. When hiding, it slides the tab area down, then fades the back
	/// group in if it is hidden, so the two take turns on screen. At the end it unlocks input and
	/// resets the idle limit to 0.5 s.
	/// </summary>
	private IEnumerator ShowTabAreaAnimationOrignal(bool isShow, bool isShowChangeFreeModeBtn)
	{
		_tabAreaEnable = false;
		_enableBackAction = false;

		if (isShow && !isBackBtnHidden)
		{
			// ShowBackButton is called with !isShow, which here means hide.
			yield return StartCoroutine(ShowBackButton(!isShow, false, null, null));
		}

		_footerTabArea.transform.localPosition = isShow ? hiddenTabAreaPos : showTabAreaPos;

		HOTween.To(_footerTabArea.transform, showAreaTime,
				   new TweenParms().Prop("localPosition", isShow ? showTabAreaPos : hiddenTabAreaPos));

		yield return new WaitForSeconds(showAreaTime);

		if (isShowChangeFreeModeBtn)
		{
			CommonNGUIFadeInOut.SetAplha(_button_ChangeFreeMode.gameObject, 1);
		}

		// Snaps to the end position in case the tween stopped short.
		_footerTabArea.transform.localPosition = isShow ? showTabAreaPos : hiddenTabAreaPos;
		yield return null;

		if (!isShow && isBackBtnHidden)
		{
			yield return StartCoroutine(ShowBackButton(!isShow, false, null, null));
		}

		if (isShowChangeFreeModeBtn)
		{
			CommonNGUIFadeInOut.SetColliderEnable(_button_ChangeFreeMode.transform.parent.gameObject, true);
		}

		_tabAreaEnable = true;
		_enableBackAction = true;
		reaadyToHideBackBtnTime = 0f;
		_autoHiddenBackButtonTime = AutoHiddenBackButtonTimeFirst;
	}

	/// <summary>
	/// Alpha and collider change together on the free-mode button's parent, so the hidden button
	/// also takes no taps.
	/// </summary>
	private void DisableChangeFreeModeBtn()
	{
		CommonNGUIFadeInOut.SetAplha(_button_ChangeFreeMode.transform.parent.gameObject, 0);
		CommonNGUIFadeInOut.SetColliderEnable(_button_ChangeFreeMode.transform.parent.gameObject, false);
	}

	private void EnableChangeFreeModeBtn()
	{
		CommonNGUIFadeInOut.SetAplha(_button_ChangeFreeMode.transform.parent.gameObject, 1);
		CommonNGUIFadeInOut.SetColliderEnable(_button_ChangeFreeMode.transform.parent.gameObject, true);
	}

	/// <summary>
	/// Waits for the image to load. In free mode the image is centred in x at scale 1, with y =
	/// min(halfHeight - imageHeight/2, -halfHeight + imageHeight/2); for a half height of 480 and
	/// an image 1200 high that is min(-120, 120) = -120. Otherwise it returns to ZoomData. Preview
	/// gestures resume on completion only if free mode is still on.
	/// </summary>
	private IEnumerator SetFullPrincessTransform()
	{
		while (!_full.IsLoaded)
		{
			yield return 0;
		}

		Vector3 pos = Vector3.zero;
		Vector3 scale = Vector3.one;

		if (_freeMode)
		{
			pos.y = Mathf.Min(UIRootScreenAdjust.ScreenHalfSize.y - _imagePreview.imageSize.y*0.5f,
							  -UIRootScreenAdjust.ScreenHalfSize.y + _imagePreview.imageSize.y*0.5f);

			if (_imagePreview != null)
			{
				_imagePreview.enabled = false;
			}
		}
		else
		{
			pos = new Vector3(_full.ZoomData.x, _full.ZoomData.y, 0.0f);
			scale = new Vector3(_full.ZoomData.z, _full.ZoomData.w, 1.0f);
		}

		HOTween.To(_full, OPEN_TIME,
				   new TweenParms().Prop("fixedPosition", pos).Ease(EaseType.EaseInOutCubic));
		HOTween.To(_full, OPEN_TIME, new TweenParms().Prop("fixedScale", scale).OnComplete(() =>
		{
			if (_imagePreview != null && _freeMode)
			{
				_imagePreview.enabled = true;
				_frontHitArea.enabled = false;
			}
		}));
	}

	/// <summary>
	/// Any press in free mode pauses both auto-fade states.
	/// </summary>
	public void OnPressDown()
	{
		if (_freeMode)
		{
			freeModeWaitType = FreeModeWaitType.WaitForNothing;
		}
	}

	/// <summary>
	/// On release the group returns after 3 idle seconds, and the later hide limit also becomes 3.
	/// </summary>
	public void OnFinishMoveImage()
	{
		Debug.Log("On Finish Hime Image ||  Time = " + Time.time);

		if (_freeMode)
		{
			freeModeWaitType = FreeModeWaitType.WaitForShowHimeDefault;
			reaadyToHideBackBtnTime = 0.0f;
			_autoHiddenBackButtonTime = AutoHiddenBackButtonTimeOther;
		}
	}

	/// <summary>
	/// A drag start hides the free-mode button and marks the back group as hidden, so the fade-in
	/// branch of OnUpdate can run after release.
	/// </summary>
	public void OnStartMoveImage()
	{
		Debug.Log("On Start Hime Image ||  Time = " + Time.time);

		if (_freeMode)
		{
			DisableChangeFreeModeBtn();

			_tabAreaEnable = true;
			_enableBackAction = true;
			reaadyToHideBackBtnTime = 0f;
			isBackBtnHidden = true;
		}
	}

	/// <summary>
	/// A tap brings the free-mode button back and leaves free mode through OnChangeShowStatusView.
	/// It then sets the wait state to WaitForHiddenBackBtn, and that same coroutine clears it again
	/// when it leaves free mode.
	/// </summary>
	public void OnTapHimeImage()
	{
		Debug.Log("On Tap Hime Image ||  Time = " + Time.time);

		if (_freeMode)
		{
			EnableChangeFreeModeBtn();
			OnChangeShowStatusView();

			freeModeWaitType = FreeModeWaitType.WaitForHiddenBackBtn;
			reaadyToHideBackBtnTime = 0.0f;
		}
	}

	/// <summary>
	/// Ignored while a tab or back animation holds input. The anchors slide off while BackComplete
	/// runs at once, without waiting for the tweens.
	/// </summary>
	private void OnBackButton()
	{
		if (!_tabAreaEnable || !_enableBackAction)
		{
			return;
		}

		_freeMode = false;
		isBackBtnHidden = false;
		_frontHitArea.enabled = true;

		SoundManager.PlaySE("Common", "back");

		HOTween.To(_headerAnchor, OPEN_TIME,
				   new TweenParms().Prop("relativeOffset", new Vector2(0.0f, OPEN_TIME)));
		HOTween.To(_footerAnchor, OPEN_TIME,
				   new TweenParms().Prop("relativeOffset", new Vector2(0.0f, -0.1f)));

		OnChangeTab(InfoType.NONE);

		BackComplete();
	}

	/// <summary>
	/// Outside free mode, a tap on this catch-all area counts as the back button.
	/// </summary>
	private void OnAllButton()
	{
		if (!_freeMode)
		{
			OnBackButton();
		}
	}


	#region TAB Function

	private void OnChangeShowStatusView()
	{
		StartCoroutine(OnChangeShowStatusViewAnim());
	}

	/// <summary>
	/// Switches free mode on or off. Both directions need _enableBackAction and a non-FRIEND view.
	/// Leaving also needs the free-mode button's collider on and a tap press on the image, and it
	/// restores the header, tab area and last panel. Entering needs _tabAreaEnable, and it raises
	/// the header and hides the tab area. Both directions then swap the button sprite and tween the
	/// image.
	/// </summary>
	private IEnumerator OnChangeShowStatusViewAnim()
	{
		if (!_enableBackAction)
		{
			yield break;
		}

		// OnTapHimeImage turns this collider on through EnableChangeFreeModeBtn just before it
		// calls here.
		if (_freeMode && !_button_ChangeFreeMode.collider.enabled)
		{
			yield break;
		}


		if (Data.infoViewType == ViewType.FRIEND)
		{
			yield break;
		}

		if (_freeMode)
		{
			if (_imagePreview != null)
			{
				if (!_imagePreview.IsTapPress)
				{
					yield break;
				}
			}

			SoundManager.PlaySE("Common", "tap");

			if (currentViewIndex == 2)
			{
				_footerVoice.ShowScrollBar(showAreaTime, 0.5f);
			}

			_frontHitArea.enabled = true;

			if (_imagePreview != null)
			{
				_imagePreview.enabled = false;
			}

			HOTween.To(_headerStatus.transform, OPEN_TIME,
					   new TweenParms().Prop("localPosition", Vector3.zero)
						   .OnComplete(() =>
						   			   {
						   			   }));

			StartCoroutine(ShowTabAreaAnimation(true));

			OnShowCurrentView();

			_frontHitArea.enabled = false;

			_freeMode = false;
			freeModeWaitType = FreeModeWaitType.WaitForNothing;
		}
		else
		{
			if (!_tabAreaEnable)
			{
				yield break;
			}

			SoundManager.PlaySE("Common", "tap");

			_frontHitArea.enabled = true;

			if (currentViewIndex == 2)
			{
				_footerVoice.HideScrollBar(showAreaTime);
			}

			HOTween.To(_headerStatus.transform, OPEN_TIME,
					   new TweenParms().Prop("localPosition", new Vector3(0, 200.0f, 0)));
			StartCoroutine(ShowTabAreaAnimation(false));

			_freeMode = true;
			freeModeWaitType = FreeModeWaitType.WaitForHiddenBackBtn;
		}


		_button_ChangeFreeMode.spriteName = _freeMode ? "common_button_scaleUp" : "common_button_scaleDown";

		HOTweenCornerSpriteAnimation(!_freeMode);

		StartCoroutine(SetFullPrincessTransform());
	}


	/// <summary>
	/// Switches between status and description; from voice or from no panel it goes to status.
	/// </summary>
	private void OnChangeView()
	{
		SoundManager.PlaySE("Common", "tap");

		if (currentViewIndex == 0)
		{
			ActiveTabButton(1);
		}
		else
		{
			ActiveTabButton(0);
		}
	}

	/// <summary>
	/// A tap on the front hit area finishes the status bar animation at once.
	/// </summary>
	private void OnFrontButton()
	{
		_footerStatus.CompleteBarAnimation();

		if (!_footerStatus.IsAnimation)
		{
			HOTweenCornerSpriteAnimation(true);
		}
	}

	/// <summary>
	/// The voice button toggles the voice panel. Closing it returns to the panel recorded in
	/// prevViewIndex when it was opened.
	/// </summary>
	private void OnVoiceButton()
	{
		SoundManager.PlaySE("Common", "tap");

		if (currentViewIndex == 2)
		{
			ActiveTabButton(prevViewIndex);
		}
		else
		{
			prevViewIndex = currentViewIndex;
			ActiveTabButton(2);
		}
	}

	/// <summary>
	/// Opens the ability window for Work with one close button, which closes the window.
	/// </summary>
	private void OnAbilityButton()
	{
		if (Work != null)
		{
			SoundManager.PlaySE("Common", "tap");

			var sw = CommonWindowBase.Create<ConfirmWindowHimeInfoAbility>(gameObject);
			sw.InitAbilities(Work);

			sw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
							 compOk =>
							 {
								 sw.Close();
							 });
		}
	}

	/// <summary>
	/// onReady runs first. To show, the group fades in from alpha 0 and its colliders turn on only
	/// after OPEN_TIME. To hide, the colliders turn off first and then the group fades out, so it
	/// can be tapped only while fully visible. isBackBtnHidden updates after the fade, and
	/// onComplete runs last.
	/// </summary>
	private IEnumerator ShowBackButton(bool pIsShow, bool syncWithChangeFreeModeBtn,
									   System.Action onReady, System.Action onComplete)
	{
		if (onReady != null)
		{
			onReady();
		}

		if (pIsShow)
		{
			CommonNGUIFadeInOut.SetAplha(_buttonGroup.gameObject, 0);
			CommonNGUIFadeInOut.AddFadeAnimation(_buttonGroup.gameObject, true, OPEN_TIME);

			if (syncWithChangeFreeModeBtn)
			{
				CommonNGUIFadeInOut.SetAplha(_button_ChangeFreeMode.transform.parent.gameObject, 0);
				CommonNGUIFadeInOut.AddFadeAnimation(_button_ChangeFreeMode.transform.parent.gameObject, true,
													 OPEN_TIME);
			}

			yield return new WaitForSeconds(OPEN_TIME);

			isBackBtnHidden = !pIsShow;
			CommonNGUIFadeInOut.SetColliderEnable(_buttonGroup.gameObject, pIsShow);

			if (syncWithChangeFreeModeBtn)
			{
				CommonNGUIFadeInOut.SetColliderEnable(_button_ChangeFreeMode.transform.parent.gameObject, pIsShow);
			}
		}
		else
		{
			CommonNGUIFadeInOut.SetColliderEnable(_buttonGroup.gameObject, pIsShow);
			if (syncWithChangeFreeModeBtn)
			{
				CommonNGUIFadeInOut.SetColliderEnable(_button_ChangeFreeMode.transform.parent.gameObject, pIsShow);
			}

			CommonNGUIFadeInOut.SetAplha(_buttonGroup.gameObject, 1);
			CommonNGUIFadeInOut.AddFadeAnimation(_buttonGroup.gameObject, false, OPEN_TIME);

			if (syncWithChangeFreeModeBtn)
			{
				CommonNGUIFadeInOut.SetAplha(_button_ChangeFreeMode.transform.parent.gameObject, 1);
				CommonNGUIFadeInOut.AddFadeAnimation(_button_ChangeFreeMode.transform.parent.gameObject, false,
													 OPEN_TIME);
			}

			yield return new WaitForSeconds(OPEN_TIME);

			isBackBtnHidden = !pIsShow;
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// The action runs right after the status tab is opened, without waiting for any animation.
	/// </summary>
	private void OpenStatus(System.Action completeAction)
	{
		OnChangeTab(InfoType.STATUS);

		if (completeAction != null)
		{
			completeAction();
		}
	}

	/// <summary>
	/// Enables the last EvolutionCt pips (at least 1), spaced 46 apart. The first rareCount+1
	/// enabled pips are on; each later pip is off and placed after the previous one, 42 after the
	/// first change and 39 after that. Example: 3 pips, EvolutionCt 3, rareCount 1 gives on at x 0,
	/// on at x 46, and off at x 88.
	/// </summary>
	private void SetEvolutionRank(int rareCount)
	{
		int count = Work.EvolutionCt;
		int size = _headerEvolutionRank.Length;
		int on = 0;
		float lastOffset = 42;

		if (count == 0)
		{
			count = 1;
		}

		for (int i = 0; i < size; ++i)
		{
			var rank = _headerEvolutionRank[i];
			rank.transform.localPosition = new Vector3(46 * i, 0.0f, 0.0f);

			if (size - i <= count)
			{
				rank.enabled = true;

				if (on <= rareCount)
				{
					rank.spriteName = "revolutionRank_on";
				}
				else
				{
					rank.spriteName = "revolutionRank_off";
					rank.transform.localPosition = new Vector3(_headerEvolutionRank[i-1].transform.localPosition.x + lastOffset, 0.0f, 0.0f);
					lastOffset = 39;
				}

				on += 1;
			}
			else
			{
				rank.enabled = false;
			}
		}
	}
	#endregion

	/// <summary>
	/// Gives the status, description and voice panels back their full scale, then maps NONE, STATUS
	/// and DESCRIPTION to tabs -1, 0 and 1. VOICE opens no panel here, but it is still recorded in
	/// _type.
	/// </summary>
	private void OnChangeTab(InfoType type)
	{
		_footerStatus.transform.localScale = Vector3.one;
		_footerDescription.transform.localScale = Vector3.one;
		_footerVoice.transform.localScale = Vector3.one;

		switch (type)
		{
			case InfoType.NONE:
				ActiveTabButton(-1);
				break;

			case InfoType.STATUS:
				ActiveTabButton(0);
				break;
			case InfoType.DESCRIPTION:
				ActiveTabButton(1);
				break;
		}

		if (type != InfoType.NONE)
		{
			_type = type;
		}

		Debug.Log(" || parameter type= " + type.ToString() + " || current type=" + _type.ToString());
	}

	/// <summary>
	/// Indices 0 to 2 show exactly one panel and set the change-view label and voice icon. Any
	/// other index hides status and description but leaves the voice panel and currentViewIndex as
	/// they were.
	/// </summary>
	private void ActiveTabButton(int tabIndex)
	{
		if (tabIndex == 0)
		{
			NGUITools.SetActive(_footerStatus.gameObject, true);
			NGUITools.SetActive(_footerDescription.gameObject, false);
			NGUITools.SetActive(_footerVoice.gameObject, false);

			_type = InfoType.STATUS;
			currentViewIndex = 0;

			changeViewObject.SetActive(true);
			_voiceSprite.spriteName = "voice_btn";
			changeViewButtonLabel.text = Localize.Get("hime_info_btn_change_prof");
			changeViewButtonLabel.fontSize = 22;
		}
		else if (tabIndex == 1)
		{
			NGUITools.SetActive(_footerStatus.gameObject, false);
			NGUITools.SetActive(_footerDescription.gameObject, true);
			NGUITools.SetActive(_footerVoice.gameObject, false);

			_type = InfoType.DESCRIPTION;
			currentViewIndex = 1;

			changeViewObject.SetActive(true);
			_voiceSprite.spriteName = "voice_btn";
			changeViewButtonLabel.text = Localize.Get("hime_info_btn_change_status");
			changeViewButtonLabel.fontSize = 26;
		}
		else if (tabIndex == 2)
		{
			NGUITools.SetActive(_footerStatus.gameObject, false);
			NGUITools.SetActive(_footerDescription.gameObject, false);
			NGUITools.SetActive(_footerVoice.gameObject, true);

			_type = InfoType.VOICE;
			currentViewIndex = 2;

			changeViewObject.SetActive(false);

			_voiceSprite.spriteName = "voice_btn_close";
			changeViewButtonLabel.text = Localize.Get("hime_info_btn_change_prof");
		}
		else
		{
			NGUITools.SetActive(_footerStatus.gameObject, false);
			NGUITools.SetActive(_footerDescription.gameObject, false);

			_type = InfoType.NONE;

			changeViewObject.SetActive(false);

			_voiceSprite.spriteName = "voice_btn";
			changeViewButtonLabel.text = Localize.Get("hime_info_btn_change_prof");
		}
	}

	/// <summary>
	/// Re-applies the remembered panel after free mode ends.
	/// </summary>
	private void OnShowCurrentView()
	{
		ActiveTabButton(currentViewIndex);
	}

	/// <summary>
	/// Hides the anchors and shows the share button again once the tutorial is over. It applies
	/// Data's header and footer states, or NORMAL and TAB when Data gives NONE. After enhance
	/// execution it checks the party power-info stamp, then switches the manager to
	/// Data.backDisplay.
	/// </summary>
	private void BackComplete()
	{
		_headerAnchor.gameObject.SetActive(false);
		_footerAnchor.gameObject.SetActive(false);
		_footerStatus.gameObject.SetActive(false);

		if (TutorialManager.IsTutorialEnd)
		{
			_shareButton.gameObject.SetActive(true);
		}

		_getSprite.enabled = false;
		_frontHitArea.enabled = false;

		if (Data.headerState != HomeHeaderGroup.HeaderState.NONE)
		{
			_manager.GetHeaderComponent().SetHeaderState(Data.headerState);
		}
		else
		{
			_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
		}

		if (Data.footerState != HomeFooterGroup.FooterState.NONE)
		{
			_manager.GetFooterComponent().SetFooterState(Data.footerState);
		}
		else
		{
			_manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.TAB);
		}

		if (_manager.prevState == HomeSceneManager.DisplayState.PARTY_ENHANCE_EXECUTE)
		{
			_manager.GetPowerInfoGroup()
				.CheckPowerInfoStamp(PowerInfoGroup.PowerInfoPlace.PARTY);
		}

		_manager.SwitchBackHimeInformation(Data.backDisplay);

		Debug.Log("###### back");
	}

	#region Other Function
	
	/// <summary>
	/// Must be called before the display is enabled, because OnEnableStart and the coroutines read
	/// Work and Data.
	/// </summary>
	public void OpenInfo(HimeInformationData data)
	{
		Data = data;
		Work = Data.himeWork;
	}

	/// <summary>
	/// Returns the uppercase name for the attribute sprite, or an empty string for any type not
	/// listed.
	/// </summary>
	private string GetAttributeString(GameDefine.AttributeType type)
	{
		switch (type)
		{
			case GameDefine.AttributeType.FIRE:
				return "FIRE";
			case GameDefine.AttributeType.WIND:
				return "WIND";
			case GameDefine.AttributeType.WATER:
				return "WATER";
			case GameDefine.AttributeType.LIGHT:
				return "LIGHT";
			case GameDefine.AttributeType.DARK:
				return "DARK";
		}

		return string.Empty;
	}


	#endregion

	/// <summary>
	/// Footer panel kinds; OnChangeTab records VOICE without opening a panel.
	/// </summary>
	public enum InfoType
	{
		NONE,
		STATUS,
		DESCRIPTION,
		VOICE
	}

	/// <summary>
	/// Chooses the entrance branch in FirstAnimeCoroutine and the footer data source in
	/// OnEnableStart; PlayHomeHimeSpeakAnimation uses HOME.
	/// </summary>
	public enum ViewType
	{
		NONE,
		NORMAL,
		FRIEND,
		LVUP,
		NEW,
		NOT_USER,
		LOVE_TALK,
		ABILITY_AWAKE,
		HOME
	}
}
