/*
 * Plays the battle reaction overlays: score judgements, reward counts, stage clear, game over,
 * boss and mid-boss alerts, turn counters and sliding text banners. Each one is a HOTween sequence
 * over serialized NGUI widgets. Awake prepares shared objects first: it parks the game-over pieces
 * above the screen, pools eight banner clones and shrinks the skill-appear sprite. Start then
 * hides every section, so a motion should only be triggered after both have run. Several motions
 * activate their section, tween it in, hold, tween it out, then call the caller's end action from
 * the sequence's OnComplete. The clear motions share animeEndAction and mainSeq, so a newer clear
 * call replaces the action that an earlier, still running clear will invoke.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

public class GameReactionObjectContainer : MonoBehaviour
{
	/// <summary>
	/// Picks the sprite set and mark handling in _BossMotion. MIDDLE_BOSS matches neither the rare
	/// branch nor the plain branch there, so the mark sprite and eyes keep whatever state they were
	/// last left in.
	/// </summary>
	public enum BossActionType
	{
		BOSS = 0,
		RARE_BOSS,
		MIDDLE_BOSS
	}

	/// <summary>
	/// Rest scale of the Image child, used by Start and TweenScale. Because it is Vector3.one, it
	/// equals the scale that TweenScale grows the image to.
	/// </summary>
	private static readonly Vector3 DEFAULT_SCALE = Vector3.one;

	/// <summary>
	/// Delay before ClearBossMotion starts the character clear animations. It is also the trailing
	/// interval of ClearMotion's own sequence.
	/// </summary>
	private static readonly float PLAYER_ANIM_WAIT_TIME = 1f;

	/// <summary>
	/// Short interval appended after each callback step in ClearNormal. It is counted twice in the
	/// clear timing sums.
	/// </summary>
	private static readonly float FOR_CALLBACK_TIME = 0.01f;

	/// <summary>
	/// Fade-in length of each clear sprite. Its parent's scale overshoots to 1.2 over BRINGIN_TIME
	/// - 0.05 and settles back to 1 in the final 0.05 s.
	/// </summary>
	private static readonly float BRINGIN_TIME = 0.3f;

	/// <summary>
	/// Length of the fade-out and shrink of each clear sprite when it is dismissed.
	/// </summary>
	private static readonly float DISMISS_TIME = 0.3f;

	/// <summary>
	/// How long a normal clear stays on screen before dismissal begins. WAIT_TIME_BOSS replaces it
	/// for boss clears.
	/// </summary>
	private static readonly float WAIT_TIME = 3f;

	private static readonly float WAIT_TIME_BOSS = 4f;

	/// <summary>
	/// Stagger between the five clear sprites. Sprite k (0 to 4) starts k × 0.1 s late and holds (6
	/// − k) × 0.1 s beyond the base hold, so all five begin dismissing together.
	/// </summary>
	private static readonly float CLEAR_TIME_LAG = 0.1f;

	/// <summary>
	/// Number-label y positions for the reward panel. Index 0 is the single-row layout; index 1
	/// holds the coin row, then the tower row, for when both rewards show.
	/// </summary>
	private static readonly List<float[]> REWARD_POS_Y = new List<float[]>
	{
		new float[1] { -22f },
		new float[2] { 8f, -62f }
	};

	/// <summary>
	/// Icon y positions that match REWARD_POS_Y row for row.
	/// </summary>
	private static readonly List<float[]> REWARD_POS_Y_ICON = new List<float[]>
	{
		new float[1] { -15f },
		new float[2] { 15f, -55f }
	};

	/// <summary>
	/// End action for the clear motions, set by ClearMotion or ClearBossMotion. It is read only
	/// when ClearNormal's main sequence or TweenScale completes, so whatever value is stored at
	/// that moment is the one invoked.
	/// </summary>
	private Action animeEndAction;

	/// <summary>
	/// The Image child and its first child sprite are resolved in Start, so any method that uses
	/// them needs Start to have run.
	/// </summary>
	private Transform image;

	private UISprite sprite;

	[SerializeField]
	private GameObject _warningObject;

	[SerializeField]
	private UISprite _warningSprite;

	[SerializeField]
	private UISprite _warningBgSprite;

	[SerializeField]
	private GameObject _goodObject;

	[SerializeField]
	private UISprite _goodSprite;

	[SerializeField]
	private GameObject _greatObject;

	[SerializeField]
	private UISprite _greatSprite;

	[SerializeField]
	private GameObject _perfectObject;

	[SerializeField]
	private GameObject _scoreObject;

	[SerializeField]
	private GameObject _clearObject;

	[SerializeField]
	private UISprite _clearSprite1;

	[SerializeField]
	private UISprite _clearSprite2;

	[SerializeField]
	private UISprite _clearSprite3;

	[SerializeField]
	private UISprite _clearSprite4;

	[SerializeField]
	private UISprite _clearSprite5;

	[SerializeField]
	private GameObject _effectStars;

	/// <summary>
	/// Fireworks player, started 0.6 s into ClearNormal.
	/// </summary>
	[SerializeField]
	private ClearHanabiMotionPlayer _clearHanabi;

	[SerializeField]
	private GameObject _rewardObject;

	[SerializeField]
	private GameObject _rewardCoinObject;

	[SerializeField]
	private GameObject _rewardTowerObject;

	[SerializeField]
	private UISprite _rewardBoxSprite;

	[SerializeField]
	private UILabel _rewardCoinNumber;

	[SerializeField]
	private UILabel _rewardTowerNumber;

	[SerializeField]
	private UISprite _rewardCoinIcon;

	[SerializeField]
	private UISprite _rewardTowerIcon;

	[SerializeField]
	private GameObject _bossObject;

	[SerializeField]
	private UISprite _bossASprite;

	[SerializeField]
	private UISprite _bossBSprite;

	[SerializeField]
	private UISprite _bossC1Sprite;

	[SerializeField]
	private UISprite _bossC2Sprite;

	[SerializeField]
	private UISprite _bossBgSprite;

	[SerializeField]
	private UISprite _bossMarkSprite;

	[SerializeField]
	private GameObject _bossMarkEyes;

	[SerializeField]
	private GameObject _turnObject;

	[SerializeField]
	private UISprite _turnBattleSprite;

	[SerializeField]
	private GameObject _turnNumberObject;

	/// <summary>
	/// Numerator and denominator digits written by CountMotion before the turn banner appears.
	/// </summary>
	[SerializeField]
	private UIDrawNumber _numeratorNumber;

	[SerializeField]
	private UIDrawNumber _denominatorNumber;

	/// <summary>
	/// Parent of the game-over pieces. Awake moves each direct child to the parked y.
	/// </summary>
	[SerializeField]
	private GameObject _gameOverObjects;

	[SerializeField]
	private UISprite _gameOverSprite1;

	[SerializeField]
	private UISprite _gameOverSprite2;

	[SerializeField]
	private UISprite _gameOverSprite3;

	[SerializeField]
	private UISprite _gameOverSprite4;

	[SerializeField]
	private UISprite _gameOverSprite5;

	[SerializeField]
	private UISprite _gameOverSprite6;

	[SerializeField]
	private UISprite _gameOverSprite7;

	[SerializeField]
	private UISprite _gameOverSprite8;

	[SerializeField]
	private GameObject _textLineBackObject;

	[SerializeField]
	private UISprite _textLineBackInner;

	[SerializeField]
	private GameObject _textLinePassiveBackObject;

	[SerializeField]
	private UISprite _textLinePassiveBackInner;

	/// <summary>
	/// Template that Awake clones eight times to fill the text banner pool.
	/// </summary>
	[SerializeField]
	private GameObject textBossSkillPrefab;

	/// <summary>
	/// These three lists run in parallel: index i in each refers to the same banner clone and to
	/// its "Label" and "Sprite" children.
	/// </summary>
	private List<GameObject> textBossSkills;

	private List<UILabel> textBossSkillLabels;

	private List<UISprite> textBossSkillSprites;

	[SerializeField]
	private GameObject _textBossSkillAppear;

	[SerializeField]
	private UISprite _textBossSkillAppearInner;

	/// <summary>
	/// Scale the skill-appear sprite grows back to. Awake captures it before shrinking the sprite
	/// to 0.001.
	/// </summary>
	private Vector3 _textBossSkillAppearInnerDefaultSca;

	/// <summary>
	/// Off-screen y for the game-over pieces: half the adjusted screen height plus 100, e.g. 740 on
	/// a screen 1280 high.
	/// </summary>
	private float gameOverSpY;

	/// <summary>
	/// Game-over sprite transforms keyed 1 to 8. The open and close loops look them up as i + 1.
	/// </summary>
	private Dictionary<int, Transform> gameOverTFDict;

	/// <summary>
	/// Most recently opened speech bubble, advanced by TalkClose. Nothing here clears it.
	/// </summary>
	private CommonTextSpeak reactionSpeak;

	/// <summary>
	/// Timing sequence of the latest ClearNormal call. Its OnComplete hides the clear object when
	/// dismissing and fires animeEndAction.
	/// </summary>
	private Sequence mainSeq;

	/// <summary>
	/// Cached skill-appear sequence. It is built lazily and kept alive with AutoKill(false) so
	/// Restart can replay it.
	/// </summary>
	private Sequence bossSkillTextAppear;

	/// <summary>
	/// Sets up state that the motions rely on before any of them run: the parked game-over
	/// positions, the banner pool, the shrunk skill-appear sprite and the game-over lookup.
	/// </summary>
	private void Awake()
	{
		Vector2 screenSize = UIRootScreenAdjust.ScreenSize;
		gameOverSpY = screenSize.y * 0.5f + 100f;
		gameOverTFDict = new Dictionary<int, Transform>();
		// Every direct child moves to the parked y; x and z are kept.
		foreach (Transform item in _gameOverObjects.transform)
		{
			Vector3 localPosition = item.localPosition;
			localPosition.y = gameOverSpY;
			item.localPosition = localPosition;
		}
		// Both text-line backgrounds start transparent and inactive.
		_textLineBackInner.alpha = 0f;
		_textLineBackObject.SetActive(false);
		_textLinePassiveBackInner.alpha = 0f;
		_textLinePassiveBackObject.SetActive(false);
		textBossSkills = new List<GameObject>();
		textBossSkillLabels = new List<UILabel>();
		textBossSkillSprites = new List<UISprite>();
		// Each clone is given the template's local position and scale explicitly once it has been
		// added under this object.
		GameObject gameObject = textBossSkillPrefab;
		Vector3 localPosition2 = gameObject.transform.localPosition;
		Vector3 localScale = gameObject.transform.localScale;
		// The pool size is fixed at eight. CommonTextBGLine shows nothing once all eight clones
		// are active.
		for (int i = 0; i < 8; i++)
		{
			GameObject gameObject2 = InGameUtility.InstantiateAddChild(base.gameObject, gameObject);
			gameObject2.transform.localPosition = localPosition2;
			gameObject2.transform.localScale = localScale;
			// The index suffix keeps clone names distinct; e.g. the third clone's name ends in 2.
			gameObject2.name += i;
			textBossSkills.Add(gameObject2);
			// Each clone must contain children named "Label" and "Sprite". If one is missing,
			// FindChild yields null and the GetComponent call on it throws.
			UILabel component = gameObject2.transform.FindChild("Label").GetComponent<UILabel>();
			textBossSkillLabels.Add(component);
			UISprite component2 = gameObject2.transform.FindChild("Sprite").GetComponent<UISprite>();
			textBossSkillSprites.Add(component2);
			gameObject2.SetActive(false);
		}
		_textBossSkillAppearInnerDefaultSca = _textBossSkillAppearInner.transform.localScale;
		// Shrunk to near zero and disabled, so it stays invisible until BossSkillTextAppearMotion
		// enables it and the sequence scales it back up.
		_textBossSkillAppearInner.transform.localScale = Vector3.one * 0.001f;
		_textBossSkillAppearInner.enabled = false;
		gameOverTFDict.Add(1, _gameOverSprite1.transform);
		gameOverTFDict.Add(2, _gameOverSprite2.transform);
		gameOverTFDict.Add(3, _gameOverSprite3.transform);
		gameOverTFDict.Add(4, _gameOverSprite4.transform);
		gameOverTFDict.Add(5, _gameOverSprite5.transform);
		gameOverTFDict.Add(6, _gameOverSprite6.transform);
		gameOverTFDict.Add(7, _gameOverSprite7.transform);
		gameOverTFDict.Add(8, _gameOverSprite8.transform);
	}

	/// <summary>
	/// Runs after Awake. It hides every section, so each motion starts from an inactive state and
	/// activates only its own part.
	/// </summary>
	private void Start()
	{
		image = base.transform.Find("Image");
		sprite = image.GetComponentInChildren<UISprite>();
		image.localScale = DEFAULT_SCALE;
		sprite.enabled = false;
		_clearObject.SetActive(false);
		_goodObject.SetActive(false);
		_greatObject.SetActive(false);
		_perfectObject.SetActive(false);
		_scoreObject.SetActive(false);
		_rewardObject.SetActive(false);
		_turnObject.SetActive(false);
		_bossObject.SetActive(false);
		_gameOverObjects.SetActive(false);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Keyboard shortcuts that fire motions with null end actions: A perfect, S good, D clear, F
	/// game over, G mid-boss.
	/// </summary>
	private void TestAnimation()
	{
		if (Input.GetKeyUp(KeyCode.A))
		{
			PerfectMotion(null);
		}
		if (Input.GetKeyUp(KeyCode.S))
		{
			GoodMotion(null);
		}
		if (Input.GetKeyUp(KeyCode.D))
		{
			ClearMotion(null);
		}
		if (Input.GetKeyUp(KeyCode.F))
		{
			GameOverMotion(null);
		}
		if (Input.GetKeyUp(KeyCode.G))
		{
			MidBossMotion(null);
		}
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Hides the time-limit gauge, plays the perfect effect and a score pop at the centre. The end
	/// action is handed to PerfectMotionPlayer rather than run here.
	/// </summary>
	public void PerfectMotion(Action endAction)
	{
		GameNGUIManager.HideLimitTimeGauge();
		SoundManager.PlaySE("Game", "reward_perfect");
		_perfectObject.SetActive(true);
		_perfectObject.GetComponent<PerfectMotionPlayer>().PlayMotion(base.gameObject, endAction);
		_scoreObject.GetComponent<ScoreMotionPlayer>().PlayMotion(base.gameObject, new Vector3(0f, 0f, 0f), 1.2f, 0.5f, 0.7f);
	}

	/// <summary>
	/// Reverses PerfectMotion: shows the gauge again, hides the perfect object, then runs
	/// endAction. endAction must be non-null here because it is invoked directly.
	/// </summary>
	public void OnPerfectMotionEnd(Action endAction)
	{
		GameNGUIManager.ShowLimitTimeGauge();
		_perfectObject.SetActive(false);
		endAction();
	}

	public void OnScoreMotionEnd(Action endAction)
	{
	}

	/// <summary>
	/// Great judgement, using the shared zoom motion with its own sound.
	/// </summary>
	public void GreatMotion(Action endAction)
	{
		_Motion(_greatObject, _greatSprite, endAction, "reward_great");
	}

	/// <summary>
	/// Shared judgement pop. The target starts at 10× scale and transparent, zooms to 1× with an
	/// EaseOutBack overshoot over 0.3 s, holds 1 s, then zooms back to 10× while it fades. The
	/// score pop plays 140 units above centre.
	/// </summary>
	private void _Motion(GameObject target, UISprite targetSprite, Action endAction, string soundName)
	{
		target.SetActive(true);
		_scoreObject.GetComponent<ScoreMotionPlayer>().PlayMotion(base.gameObject, new Vector3(0f, 140f, 0f), 0.7f, 0.1f, 0.2f);
		target.transform.localScale = new Vector3(10f, 10f, 1f);
		targetSprite.alpha = 0f;
		SoundManager.PlaySE("Game", soundName);
		// OnComplete runs the caller's action first, then hides the target.
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (endAction != null)
			{
				endAction();
			}
			target.SetActive(false);
		}));
		// Tweens are started from callbacks so they begin when the sequence reaches that point,
		// not when the sequence is built.
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(target.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
			HOTween.To(targetSprite, 0.3f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutBack));
		});
		sequence.AppendInterval(1f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(target.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(10f, 10f, 1f)).Ease(EaseType.EaseOutExpo));
			HOTween.To(targetSprite, 0.3f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
		});
		sequence.Play();
	}

	/// <summary>
	/// Shows the "+N" coin and tower rewards on a panel that pops in, holds and fades. A count
	/// above zero shows its row; with two rows the layout stacks them, with one row it centres it.
	/// </summary>
	public void RewardMotion(int coinNum, int towerNum, Action endAction)
	{
		// Nothing to show: the end action runs at once and the panel is never activated.
		if (coinNum <= 0 && towerNum <= 0)
		{
			if (endAction != null)
			{
				endAction();
			}
			return;
		}
		// Enlargement applied to the coin group when coins are the only reward.
		float num = 1.2f;
		_rewardObject.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		_rewardObject.SetActive(true);
		_rewardBoxSprite.alpha = 0f;
		// The coin number's outline starts as transparent white.
		_rewardCoinNumber.effectColor = new Color(1f, 1f, 1f, 0f);
		Color color = _rewardCoinNumber.color;
		Color color2 = _rewardTowerNumber.color;
		// Numbers and icons start fully transparent, and only the rows being shown are faded back
		// in. A zero-count row therefore stays invisible even though its label still reads e.g.
		// "+0".
		color.a = 0f;
		color2.a = 0f;
		_rewardCoinNumber.color = color;
		_rewardCoinIcon.color = color;
		_rewardTowerNumber.color = color2;
		_rewardTowerIcon.color = color2;
		_rewardCoinNumber.text = "+" + coinNum;
		_rewardTowerNumber.text = "+" + towerNum;
		// Only the number labels' positions are saved. The OnComplete restores them, while the
		// icons keep the layout y values.
		Vector3 orgPosCoinNum = _rewardCoinNumber.transform.localPosition;
		Vector3 orgPosTowerNum = _rewardTowerNumber.transform.localPosition;
		bool coinActive = coinNum > 0;
		bool towerActive = towerNum > 0;
		// Both rewards: the coin row goes to y 8 (icon 15), the tower row to y -62 (icon -55), and
		// the coin group to unit scale. Coins alone: the coin group scales to 1.2 with its row at
		// -22 (icon -15). Tower alone: the tower row takes the single-row -22/-15 spot, and the
		// coin group's scale is left unchanged.
		if (coinActive && towerActive)
		{
			_rewardCoinObject.transform.localScale = Vector3.one;
			_rewardCoinNumber.transform.localPosition = new Vector3(_rewardCoinNumber.transform.localPosition.x, REWARD_POS_Y[1][0], _rewardCoinNumber.transform.localPosition.z);
			_rewardCoinIcon.transform.localPosition = new Vector3(_rewardCoinIcon.transform.localPosition.x, REWARD_POS_Y_ICON[1][0], _rewardCoinIcon.transform.localPosition.z);
			_rewardTowerNumber.transform.localPosition = new Vector3(_rewardTowerNumber.transform.localPosition.x, REWARD_POS_Y[1][1], _rewardTowerNumber.transform.localPosition.z);
			_rewardTowerIcon.transform.localPosition = new Vector3(_rewardTowerIcon.transform.localPosition.x, REWARD_POS_Y_ICON[1][1], _rewardTowerIcon.transform.localPosition.z);
		}
		else if (coinActive)
		{
			_rewardCoinObject.transform.localScale = Vector3.one * num;
			_rewardCoinNumber.transform.localPosition = new Vector3(_rewardCoinNumber.transform.localPosition.x, REWARD_POS_Y[0][0], _rewardCoinNumber.transform.localPosition.z);
			_rewardCoinIcon.transform.localPosition = new Vector3(_rewardCoinIcon.transform.localPosition.x, REWARD_POS_Y_ICON[0][0], _rewardCoinIcon.transform.localPosition.z);
		}
		else if (towerActive)
		{
			_rewardTowerNumber.transform.localPosition = new Vector3(_rewardTowerNumber.transform.localPosition.x, REWARD_POS_Y[0][0], _rewardTowerNumber.transform.localPosition.z);
			_rewardTowerIcon.transform.localPosition = new Vector3(_rewardTowerIcon.transform.localPosition.x, REWARD_POS_Y_ICON[0][0], _rewardTowerIcon.transform.localPosition.z);
		}
		// Completion runs the caller's action first, then restores the label positions and hides
		// the panel.
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (endAction != null)
			{
				endAction();
			}
			_rewardCoinNumber.transform.localPosition = orgPosCoinNum;
			_rewardTowerNumber.transform.localPosition = orgPosTowerNum;
			_rewardObject.SetActive(false);
		}));
		// The panel grows from 0.3 to full scale while the box fades in, both over 0.25 s.
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_rewardObject.transform, 0.25f, new TweenParms().Prop("localScale", Vector3.one * 1f).Ease(EaseType.EaseOutBack));
			HOTween.To(_rewardBoxSprite, 0.25f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutBack));
		});
		// The fade-in tweens target each row's layout y, which is where the row was just placed,
		// so the rows fade in place.
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			if (coinActive)
			{
				Color color4 = _rewardCoinNumber.color;
				color4.a = 1f;
				HOTween.To(_rewardCoinNumber, 0.2f, new TweenParms().Prop("color", color4).Ease(EaseType.Linear));
				HOTween.To(_rewardCoinIcon, 0.2f, new TweenParms().Prop("color", color4).Ease(EaseType.Linear));
				HOTween.To(_rewardCoinNumber.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(_rewardCoinNumber.transform.localPosition.x, towerActive ? REWARD_POS_Y[1][0] : REWARD_POS_Y[0][0], _rewardCoinNumber.transform.localPosition.z)).Ease(EaseType.Linear));
				HOTween.To(_rewardCoinIcon.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(_rewardCoinIcon.transform.localPosition.x, towerActive ? REWARD_POS_Y_ICON[1][0] : REWARD_POS_Y_ICON[0][0], _rewardCoinIcon.transform.localPosition.z)).Ease(EaseType.Linear));
			}
			if (towerActive)
			{
				Color color5 = _rewardTowerNumber.color;
				color5.a = 1f;
				HOTween.To(_rewardTowerNumber, 0.2f, new TweenParms().Prop("color", color5).Ease(EaseType.Linear));
				HOTween.To(_rewardTowerIcon, 0.2f, new TweenParms().Prop("color", color5).Ease(EaseType.Linear));
				HOTween.To(_rewardTowerNumber.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(_rewardTowerNumber.transform.localPosition.x, coinActive ? REWARD_POS_Y[1][1] : REWARD_POS_Y[0][0], _rewardTowerNumber.transform.localPosition.z)).Ease(EaseType.Linear));
				HOTween.To(_rewardTowerIcon.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(_rewardTowerIcon.transform.localPosition.x, coinActive ? REWARD_POS_Y_ICON[1][1] : REWARD_POS_Y_ICON[0][0], _rewardTowerIcon.transform.localPosition.z)).Ease(EaseType.Linear));
			}
		});
		// A 1.2 s hold, then a 0.2 s fade-out; the sequence spans 1.4 s in all.
		sequence.AppendInterval(1.2f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_rewardBoxSprite, 0.2f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
			if (coinActive)
			{
				Color color3 = _rewardCoinNumber.color;
				color3.a = 0f;
				HOTween.To(_rewardCoinNumber, 0.2f, new TweenParms().Prop("color", color3).Ease(EaseType.EaseOutBack));
				HOTween.To(_rewardCoinIcon, 0.2f, new TweenParms().Prop("color", color3).Ease(EaseType.EaseOutBack));
			}
			if (towerActive)
			{
				Color color4 = _rewardTowerNumber.color;
				color4.a = 0f;
				HOTween.To(_rewardTowerNumber, 0.2f, new TweenParms().Prop("color", color4).Ease(EaseType.EaseOutBack));
				HOTween.To(_rewardTowerIcon, 0.2f, new TweenParms().Prop("color", color4).Ease(EaseType.EaseOutBack));
			}
		});
		sequence.AppendInterval(0.2f);
		sequence.Play();
	}

	/// <summary>
	/// Softer judgement: grows from 0.7 to 1 with EaseOutCirc, holds 1.5 s, shrinks back while
	/// fading, and waits 0.2 s more before the end action and hiding. No sound is played here.
	/// </summary>
	public void GoodMotion(Action endAction)
	{
		_goodObject.SetActive(true);
		_goodObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		_goodSprite.alpha = 0f;
		_scoreObject.GetComponent<ScoreMotionPlayer>().PlayMotion(base.gameObject, new Vector3(0f, 140f, 0f), 1f, 0.1f, 0.2f);
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (endAction != null)
			{
				endAction();
			}
			_goodObject.SetActive(false);
		}));
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_goodObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutCirc));
			HOTween.To(_goodSprite, 0.3f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutCirc));
		});
		sequence.AppendInterval(1.5f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_goodObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0.7f, 0.7f, 1f)).Ease(EaseType.EaseOutExpo));
			HOTween.To(_goodSprite, 0.3f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
		});
		sequence.AppendInterval(0.2f);
		sequence.Play();
	}

	/// <summary>
	/// Starts the character clear animations, moves the camera to the stage-clear view over 1.5 s
	/// and hides the battle UI, then after 1 s runs ClearNormal. The end action is stored in
	/// animeEndAction and fired by ClearNormal's main sequence, not by this sequence.
	/// </summary>
	public void ClearMotion(Action endAction, bool dismiss = true)
	{
		animeEndAction = endAction;
		Sequence sequence = new Sequence();
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			GameCommonAnimation.PlayerAnimation("clear1");
			GameCommonAnimation.AnnaAnimation("clear1");
			GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseOutQuart);
			GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.STAGE_CLEAR, 1.5f, 0f, null);
			GameNGUIManager.UIHide();
		});
		sequence.AppendInterval(1f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			ClearNormal(dismiss);
		});
		// This trailing wait only pads the sequence; it has no OnComplete.
		sequence.AppendInterval(PLAYER_ANIM_WAIT_TIME);
		sequence.Play();
	}

	/// <summary>
	/// Boss variant. The clear text starts immediately with the longer boss hold; the character
	/// animations and UI hiding follow after PLAYER_ANIM_WAIT_TIME (1 s). No camera move is made
	/// here.
	/// </summary>
	public void ClearBossMotion(Action endAction, bool dismiss = true)
	{
		animeEndAction = endAction;
		ClearBoss(dismiss);
		Delayed.Execute(delegate
		{
			GameCommonAnimation.PlayerAnimation("clear1");
			GameCommonAnimation.AnnaAnimation("clear1");
			GameNGUIManager.UIHide();
		}, PLAYER_ANIM_WAIT_TIME);
	}

	/// <summary>
	/// Drops the eight game-over pieces from the parked y to y 300, one after another. The end
	/// action runs when the sequence's first callback fires, before the drops start, and nothing is
	/// called when they finish.
	/// </summary>
	public void GameOverMotion(Action endAction)
	{
		int objCount = 8;
		_gameOverObjects.SetActive(true);
		Sequence sequence = new Sequence();
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			endAction();
			// Stagger: piece i + 1 waits 0.12 × i. Piece 8 therefore starts at 0.84 s and, with
			// the 0.4 s tween, lands at 1.24 s.
			float num = 0f;
			for (int i = 0; i < objCount; i++)
			{
				HOTween.To(gameOverTFDict[i + 1], 0.4f, new TweenParms().Prop("localPosition", new PlugVector3Y(300f)).Ease(EaseType.EaseOutBack).Delay(num));
				num += 0.12f;
			}
		});
		sequence.Play();
	}

	/// <summary>
	/// Sends all eight pieces back to the parked y together, using EaseInBack over 0.3 s. The
	/// parent object is left active, and endAction is null-checked.
	/// </summary>
	public void CloseGameOverMotion(Action endAction = null)
	{
		int objCount = 8;
		_gameOverObjects.SetActive(true);
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (endAction != null)
			{
				endAction();
			}
		}));
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			for (int i = 0; i < objCount; i++)
			{
				HOTween.To(gameOverTFDict[i + 1], 0.3f, new TweenParms().Prop("localPosition", new PlugVector3Y(gameOverSpY)).Ease(EaseType.EaseInBack));
			}
		});
		sequence.Play();
	}

	/// <summary>
	/// Opens a game speech bubble with fixed extra arguments and keeps it for TalkClose.
	/// </summary>
	public CommonTextSpeak OpenGameTalk(GameObject parent, float sippoRelativeOffsetX, HimeWork hime, GameDefine.HimeWordType wordType, bool titleHide = false)
	{
		reactionSpeak = CommonTextSpeak.OpenGameTalk(parent, sippoRelativeOffsetX, hime, wordType, false, "main");
		return reactionSpeak;
	}

	/// <summary>
	/// Opens the game-over speech bubble and keeps it for TalkClose.
	/// </summary>
	public CommonTextSpeak OpenGameOverTalk(GameObject parent, Vector2 sippoRelativeOffset, HimeWork hime)
	{
		reactionSpeak = CommonTextSpeak.OpenGameOverTalk(parent, sippoRelativeOffset, hime);
		return reactionSpeak;
	}

	/// <summary>
	/// Advances the last opened bubble. It does nothing if none has been opened.
	/// </summary>
	public void TalkClose()
	{
		if (reactionSpeak != null)
		{
			reactionSpeak.Next();
		}
	}

	/// <summary>
	/// Boss alert. Two text halves slide in from opposite sides over a background band while two
	/// copies of a third text drift across. After a 1.7 s stay the halves slide out the other way.
	/// Everything lasts 2 s, after which the gauge returns, the end action runs and the boss object
	/// is hidden.
	/// </summary>
	private void _BossMotion(Action endAction, BossActionType type)
	{
		// These default names serve BOSS and MIDDLE_BOSS. RARE_BOSS swaps in the rare set below
		// and adds a mark sprite.
		string spriteName = "text_bossalert_a";
		string spriteName2 = "text_bossalert_b";
		string spriteName3 = "text_bossalert_c";
		string spriteName4 = "text_bossalert_c";
		string spriteName5 = "boss_reaction_bg";
		string spriteName6 = string.Empty;
		// Every eye sprite under the mark is hidden up front; only the rare branch shows them
		// later.
		List<UISprite> eyesList = new List<UISprite>();
		foreach (Transform item in _bossMarkEyes.transform)
		{
			UISprite component = item.GetComponent<UISprite>();
			component.alpha = 0f;
			component.enabled = false;
			eyesList.Add(component);
		}
		if (type == BossActionType.RARE_BOSS)
		{
			spriteName = "text_bossalert_a2";
			spriteName2 = "text_bossalert_b2";
			spriteName3 = "text_bossalert_c2";
			spriteName4 = "text_bossalert_c2";
			spriteName5 = "boss_reaction_bg_rare";
			spriteName6 = "boss_reaction_mark_rare";
		}
		GameNGUIManager.HideLimitTimeGauge();
		_bossASprite.spriteName = spriteName;
		_bossBSprite.spriteName = spriteName2;
		_bossC1Sprite.spriteName = spriteName3;
		_bossC2Sprite.spriteName = spriteName4;
		// MakePixelPerfect resizes each sprite to match the image just assigned to it.
		_bossASprite.MakePixelPerfect();
		_bossBSprite.MakePixelPerfect();
		_bossC1Sprite.MakePixelPerfect();
		_bossC2Sprite.MakePixelPerfect();
		_bossBgSprite.spriteName = spriteName5;
		if (type == BossActionType.RARE_BOSS)
		{
			_bossMarkSprite.enabled = true;
			_bossMarkSprite.alpha = 0f;
			_bossMarkSprite.spriteName = spriteName6;
		}
		else if (type == BossActionType.BOSS)
		{
			_bossMarkSprite.enabled = false;
			_bossMarkEyes.SetActive(false);
		}
		// Start positions are off-screen: A from the left, B from the right, the background from
		// the left. C1 and C2 start transparent at opposite corners.
		_bossObject.SetActive(true);
		_bossASprite.transform.localPosition = new Vector3(-600f, 60f, 0f);
		_bossBSprite.transform.localPosition = new Vector3(600f, -60f, 0f);
		_bossC1Sprite.transform.localPosition = new Vector3(320f, 160f, 0f);
		_bossBgSprite.transform.localPosition = new Vector3(-600f, 0f, 0f);
		_bossC1Sprite.color = new Color(1f, 1f, 1f, 0f);
		_bossC2Sprite.transform.localPosition = new Vector3(-320f, -160f, 0f);
		_bossC2Sprite.color = new Color(1f, 1f, 1f, 0f);
		// The background slides in over 0.1 s and is never slid back out; it disappears when the
		// boss object is deactivated at the end.
		HOTween.To(_bossBgSprite.transform, 0.1f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.Linear));
		if (type == BossActionType.RARE_BOSS)
		{
			HOTween.To(_bossMarkSprite, 1f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutQuad));
			// At 0.7 s the eyes blink three times. Alpha rises over 0 to 0.2 s, falls at 0.2 to
			// 0.3 s, rises at 0.3 to 0.38 s, falls at 0.38 to 0.43 s, rises at 0.43 to 0.51 s and
			// falls at 0.51 to 0.56 s.
			Delayed.Execute(delegate
			{
				_bossMarkEyes.SetActive(true);
				foreach (UISprite eyes in eyesList)
				{
					eyes.enabled = true;
					HOTween.To(eyes, 0.2f, new TweenParms().Prop("alpha", 1f));
					HOTween.To(eyes, 0.1f, new TweenParms().Prop("alpha", 0f).Delay(0.2f));
					HOTween.To(eyes, 0.08f, new TweenParms().Prop("alpha", 1f).Delay(0.3f));
					HOTween.To(eyes, 0.05f, new TweenParms().Prop("alpha", 0f).Delay(0.38f));
					HOTween.To(eyes, 0.08f, new TweenParms().Prop("alpha", 1f).Delay(0.43f));
					HOTween.To(eyes, 0.05f, new TweenParms().Prop("alpha", 0f).Delay(0.51f));
				}
			}, 0.7f);
		}
		// C1 and C2 drift for 2 s, the full length of the sequence below (0.3 + 1.4 + 0.3).
		HOTween.To(_bossC1Sprite.transform, 2f, new TweenParms().Prop("localPosition", new Vector3(1100f, 160f, 0f)).Ease(EaseType.Linear));
		HOTween.To(_bossC2Sprite.transform, 2f, new TweenParms().Prop("localPosition", new Vector3(-1100f, -160f, 0f)).Ease(EaseType.Linear));
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			GameNGUIManager.ShowLimitTimeGauge();
			if (endAction != null)
			{
				endAction();
			}
			_bossObject.SetActive(false);
		}));
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_bossASprite.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, 60f, 0f)).Ease(EaseType.EaseOutElastic));
			HOTween.To(_bossBSprite.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, -60f, 0f)).Ease(EaseType.EaseOutElastic));
			HOTween.To(_bossC1Sprite, 0.3f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutQuad));
			HOTween.To(_bossC2Sprite, 0.3f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutQuad));
		});
		// These two intervals give a 1.7 s stay, measured from the start of the slide-in, before
		// the exit step.
		sequence.AppendInterval(0.3f);
		sequence.AppendInterval(1.4f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_bossASprite.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(600f, 60f, 0f)).Ease(EaseType.EaseInQuint));
			HOTween.To(_bossBSprite.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-600f, -60f, 0f)).Ease(EaseType.EaseInQuint));
			if (type == BossActionType.RARE_BOSS)
			{
				_bossMarkEyes.SetActive(false);
				HOTween.To(_bossMarkSprite, 0.3f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutQuad));
			}
			HOTween.To(_bossC1Sprite, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutQuad));
			HOTween.To(_bossC2Sprite, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutQuad));
		});
		sequence.AppendInterval(0.3f);
		sequence.Play();
		// Sent right after the sequence starts, so the parent updates at once, not when the alert
		// ends. With Unity's default SendMessage options, a missing receiver logs an error.
		base.transform.parent.SendMessage("UpdateBattleTurnInfo");
	}

	public void BossMotion(Action endAction)
	{
		_BossMotion(endAction, BossActionType.BOSS);
	}

	public void RareBossMotion(Action endAction)
	{
		_BossMotion(endAction, BossActionType.RARE_BOSS);
	}

	/// <summary>
	/// Mid-boss warning: a background band opens vertically, then the warning text rushes in from
	/// the right, drifts slightly and exits to the left. The end action runs when the sequence ends
	/// at 1.4 s.
	/// </summary>
	public void MidBossMotion(Action endAction)
	{
		_warningObject.SetActive(true);
		_warningSprite.enabled = true;
		_warningSprite.transform.localPosition = new Vector3(900f, 0f, 0f);
		_warningBgSprite.alpha = 0f;
		_warningBgSprite.enabled = true;
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (endAction != null)
			{
				endAction();
			}
		}));
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			Vector3 localScale = _warningBgSprite.transform.localScale;
			localScale.y = 0f;
			_warningBgSprite.transform.localScale = localScale;
			// PlugVector3Y tweens only the y component, here from 0 to 1, so the band opens
			// vertically from a flat line.
			HOTween.To(_warningBgSprite.transform, 0.1f, new TweenParms().Prop("localScale", new PlugVector3Y(1f, EaseType.EaseOutSine)));
			HOTween.To(_warningBgSprite, 0.15f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.Linear));
		});
		sequence.AppendInterval(0.1f);
		// Timeline: at 0.1 s the text rushes to x 13; from 0.3 s to 1.3 s it drifts to x -13; it
		// then exits to x -1000; at 1.4 s the background fade starts.
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_warningSprite.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(13f, 0f, 0f)).Ease(EaseType.EaseOutExpo));
		});
		sequence.AppendInterval(0.2f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_warningSprite.transform, 1f, new TweenParms().Prop("localPosition", new Vector3(-13f, 0f, 0f)).Ease(EaseType.Linear));
		});
		sequence.AppendInterval(1f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_warningSprite.transform, 0.25f, new TweenParms().Prop("localPosition", new Vector3(-1000f, 0f, 0f)).Ease(EaseType.EaseInExpo));
		});
		sequence.AppendInterval(0.1f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			// Both sprites are disabled when the fade finishes. _warningObject itself stays
			// active.
			HOTween.To(_warningBgSprite, 0.15f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.Linear).OnComplete((TweenDelegate.TweenCallback)delegate
			{
				_warningSprite.enabled = false;
				_warningBgSprite.enabled = false;
			}));
		});
		sequence.Play();
		base.transform.parent.SendMessage("UpdateBattleTurnInfo");
	}

	/// <summary>
	/// Shows the battle turn banner with "numerator/denominator" and tells the parent to refresh
	/// its turn info.
	/// </summary>
	public void CountMotion(int numerator, int denominator, Action motionEndAction = null)
	{
		_turnObject.SetActive(true);
		_numeratorNumber._number = numerator;
		_denominatorNumber._number = denominator;
		_turnBattleSprite.transform.localPosition = new Vector3(-320f, 0f, 0f);
		_turnBattleSprite.transform.localScale = Vector3.one;
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (motionEndAction != null)
			{
				motionEndAction();
			}
			_turnObject.SetActive(false);
		}));
		// The banner enters from x -320 to x -23 in 0.2 s, takes a 0.1 s scale step, holds 1.5 s,
		// and leaves the same way. Counting the 0.2 s tail, that is 2.3 s before the end action
		// runs and the turn object is hidden.
		sequence.Append(HOTween.To(_turnBattleSprite.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(-23f, 0f, 0f)).Ease(EaseType.EaseOutQuint)));
		sequence.Append(HOTween.To(_turnBattleSprite.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)));
		sequence.AppendInterval(1.5f);
		sequence.Append(HOTween.To(_turnBattleSprite.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)));
		sequence.Append(HOTween.To(_turnBattleSprite.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(-320f, 0f, 0f)).Ease(EaseType.EaseInQuint)));
		sequence.AppendInterval(0.2f);
		sequence.Play();
		// The number group is flattened to y scale 0.001. A second, unlinked sequence opens it at
		// 0.3 s, holds 1.5 s and closes it by 2.2 s, which is 0.1 s before the first sequence
		// deactivates the turn object.
		_turnNumberObject.transform.localScale = new Vector3(1f, 0.001f, 1f);
		Sequence sequence2 = new Sequence();
		sequence2.AppendInterval(0.3f);
		sequence2.Append(HOTween.To(_turnNumberObject.transform, 0.2f, new TweenParms().Prop("localScale", new PlugVector3Y(1f, EaseType.EaseOutBack))));
		sequence2.AppendInterval(1.5f);
		sequence2.Append(HOTween.To(_turnNumberObject.transform, 0.2f, new TweenParms().Prop("localScale", new PlugVector3Y(0.001f, EaseType.EaseInBack))));
		sequence2.Play();
		base.transform.parent.SendMessage("UpdateBattleTurnInfo");
	}

	/// <summary>
	/// Fades the Image sprite in over 0.3 s, holds 1.4 s and fades it out. A parallel scale
	/// sequence of the same 2.0 s length fires animeEndAction when it ends. Start must have
	/// resolved image and sprite first.
	/// </summary>
	private void TweenScale()
	{
		sprite.enabled = true;
		sprite.alpha = 0f;
		image.localScale = DEFAULT_SCALE;
		Sequence sequence = new Sequence();
		sequence.Append(HOTween.To(sprite, 0.3f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutBack)));
		sequence.AppendInterval(1.4f);
		sequence.Append(HOTween.To(sprite, 0.3f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo)));
		sequence.Play();
		Sequence sequence2 = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (animeEndAction != null)
			{
				animeEndAction();
			}
		}));
		sequence2.Append(HOTween.To(image, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
		sequence2.AppendInterval(1.4f);
		sequence2.Append(HOTween.To(image, 0.3f, new TweenParms().Prop("localScale", DEFAULT_SCALE).Ease(EaseType.EaseOutExpo)));
		sequence2.Play();
	}

	/// <summary>
	/// Shows the five clear sprites in a 0.1 s cascade, holds them, then dismisses them together,
	/// while a separate main sequence times the end callback. The boss flag lengthens the hold from
	/// 3 s to 4 s. With dismiss false nothing fades or deactivates, so the text stays on screen
	/// until something like HideClear shrinks it.
	/// </summary>
	private void ClearNormal(bool dismiss, bool isBoss = false)
	{
		float num;
		if (isBoss)
		{
			num = WAIT_TIME_BOSS;
		}
		else
		{
			num = WAIT_TIME;
		}
		_clearObject.SetActive(true);
		// Resets the scale in case HideClear shrank the clear object earlier.
		_clearObject.transform.localScale = Vector3.one;
		mainSeq = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				_clearObject.SetActive(false);
			}
			if (animeEndAction != null)
			{
				animeEndAction();
			}
		}));
		// Main timing is 0.01 + 3 + 0.4 + 0.01 + 0.3 = 3.72 s for a normal clear and 4.72 s for a
		// boss clear. The end action fires after that.
		float time = FOR_CALLBACK_TIME + num + CLEAR_TIME_LAG * 4f + FOR_CALLBACK_TIME + DISMISS_TIME;
		mainSeq.AppendInterval(time);
		mainSeq.Play();
		// Fireworks start 0.6 s in, after the fifth sprite has begun entering at 0.4 s.
		Delayed.Execute(delegate
		{
			_clearHanabi.HanabiPlay();
		}, CLEAR_TIME_LAG * 6f);
		// Each sprite is enabled but transparent. Its parent, which carries the scale animation,
		// starts at 0.01.
		_clearSprite1.enabled = true;
		_clearSprite1.alpha = 0f;
		_clearSprite1.transform.parent.localScale = Vector3.one * 0.01f;
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				_clearSprite1.transform.parent.gameObject.SetActive(false);
			}
		}));
		// Sprite 1 uses lag 0 and hold num + 0.6, and each later sprite trades 0.1 s of hold for
		// 0.1 s of lag. All five therefore begin dismissing at 0.01 + num + 0.6 (e.g. 3.61 s for a
		// normal clear) and finish at 3.92 s.
		sequence.AppendInterval(CLEAR_TIME_LAG * 0f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_clearSprite1, BRINGIN_TIME, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutBack));
			// Scale overshoots to 1.2, then a delayed 0.05 s tween settles it to 1 just as the
			// fade-in ends.
			HOTween.To(_clearSprite1.transform.parent, BRINGIN_TIME - 0.05f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite1.transform.parent, 0.05f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCubic).Delay(BRINGIN_TIME - 0.05f));
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(num + CLEAR_TIME_LAG * 6f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				// The stars are switched off together with the first sprite's dismissal.
				_effectStars.SetActive(false);
				HOTween.To(_clearSprite1, DISMISS_TIME, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
				HOTween.To(_clearSprite1.transform.parent, DISMISS_TIME, new TweenParms().Prop("localScale", Vector3.one * 0.01f).Ease(EaseType.EaseOutExpo));
			}
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(DISMISS_TIME);
		sequence.Play();
		_clearSprite2.enabled = true;
		_clearSprite2.alpha = 0f;
		_clearSprite2.transform.parent.localScale = Vector3.one * 0.01f;
		sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				_clearSprite2.transform.parent.gameObject.SetActive(false);
			}
		}));
		// Same pattern as sprite 1 with lag 0.1 s and hold num + 0.5; sprites 3 to 5 continue it
		// with lags 0.2, 0.3 and 0.4 s.
		sequence.AppendInterval(CLEAR_TIME_LAG * 1f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_clearSprite2, BRINGIN_TIME, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite2.transform.parent, BRINGIN_TIME - 0.05f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite2.transform.parent, 0.05f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCubic).Delay(BRINGIN_TIME - 0.05f));
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(num + CLEAR_TIME_LAG * 5f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				HOTween.To(_clearSprite2, DISMISS_TIME, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
				HOTween.To(_clearSprite2.transform.parent, DISMISS_TIME, new TweenParms().Prop("localScale", Vector3.one * 0.01f).Ease(EaseType.EaseOutExpo));
			}
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(DISMISS_TIME);
		sequence.Play();
		_clearSprite3.enabled = true;
		_clearSprite3.alpha = 0f;
		_clearSprite3.transform.parent.localScale = Vector3.one * 0.01f;
		sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				_clearSprite3.transform.parent.gameObject.SetActive(false);
			}
		}));
		sequence.AppendInterval(CLEAR_TIME_LAG * 2f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_clearSprite3, BRINGIN_TIME, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite3.transform.parent, BRINGIN_TIME - 0.05f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite3.transform.parent, 0.05f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCubic).Delay(BRINGIN_TIME - 0.05f));
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(num + CLEAR_TIME_LAG * 4f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				HOTween.To(_clearSprite3, DISMISS_TIME, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
				HOTween.To(_clearSprite3.transform.parent, DISMISS_TIME, new TweenParms().Prop("localScale", Vector3.one * 0.01f).Ease(EaseType.EaseOutExpo));
			}
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(DISMISS_TIME);
		sequence.Play();
		_clearSprite4.enabled = true;
		_clearSprite4.alpha = 0f;
		_clearSprite4.transform.parent.localScale = Vector3.one * 0.01f;
		sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				_clearSprite4.transform.parent.gameObject.SetActive(false);
			}
		}));
		sequence.AppendInterval(CLEAR_TIME_LAG * 3f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_clearSprite4, BRINGIN_TIME, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite4.transform.parent, BRINGIN_TIME - 0.05f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite4.transform.parent, 0.05f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCubic).Delay(BRINGIN_TIME - 0.05f));
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(num + CLEAR_TIME_LAG * 3f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				HOTween.To(_clearSprite4, DISMISS_TIME, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
				HOTween.To(_clearSprite4.transform.parent, DISMISS_TIME, new TweenParms().Prop("localScale", Vector3.one * 0.01f).Ease(EaseType.EaseOutExpo));
			}
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(DISMISS_TIME);
		sequence.Play();
		_clearSprite5.enabled = true;
		_clearSprite5.alpha = 0f;
		_clearSprite5.transform.parent.localScale = Vector3.one * 0.01f;
		sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				_clearSprite5.transform.parent.gameObject.SetActive(false);
			}
		}));
		sequence.AppendInterval(CLEAR_TIME_LAG * 4f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_clearSprite5, BRINGIN_TIME, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite5.transform.parent, BRINGIN_TIME - 0.05f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).Ease(EaseType.EaseOutBack));
			HOTween.To(_clearSprite5.transform.parent, 0.05f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCubic).Delay(BRINGIN_TIME - 0.051f));
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(num + CLEAR_TIME_LAG * 2f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			if (dismiss)
			{
				HOTween.To(_clearSprite5, DISMISS_TIME, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
				HOTween.To(_clearSprite5.transform.parent, DISMISS_TIME, new TweenParms().Prop("localScale", Vector3.one * 0.01f).Ease(EaseType.EaseOutExpo));
			}
		});
		sequence.AppendInterval(FOR_CALLBACK_TIME);
		sequence.AppendInterval(DISMISS_TIME);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
		});
		sequence.Play();
	}

	/// <summary>
	/// Boss clear text: ClearNormal with the 4 s hold.
	/// </summary>
	private void ClearBoss(bool dismiss)
	{
		bool isBoss = true;
		ClearNormal(dismiss, isBoss);
	}

	/// <summary>
	/// Shrinks the whole clear object to 0.001 over 0.5 s without deactivating it. The next
	/// ClearNormal restores unit scale.
	/// </summary>
	public void HideClear()
	{
		HOTween.To(_clearObject.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseOutQuart).OnComplete((TweenDelegate.TweenCallback)delegate
		{
		}));
	}

	/// <summary>
	/// Builds the shared sequence on first use and returns its length, 0.7 s (the 0.2 and 0.5
	/// intervals). The shakes and the shrink it starts can run past that point.
	/// </summary>
	public float BossSkillTextAppearDurationTime()
	{
		if (bossSkillTextAppear == null)
		{
			bossSkillTextAppear = _BossSkillTextAppearMotion();
		}
		return bossSkillTextAppear.duration;
	}

	/// <summary>
	/// endAction is scheduled by the sequence's duration rather than its completion, so it runs 0.7
	/// s after this call. The sprite is enabled before the restart so the grow-in is visible.
	/// </summary>
	public void BossSkillTextAppearMotion(Action endAction = null)
	{
		if (endAction != null)
		{
			Delayed.Execute(endAction, BossSkillTextAppearDurationTime());
		}
		if (bossSkillTextAppear == null)
		{
			bossSkillTextAppear = _BossSkillTextAppearMotion();
		}
		_textBossSkillAppearInner.enabled = true;
		bossSkillTextAppear.Restart();
	}

	private Sequence _BossSkillTextAppearMotion()
	{
		// AutoKill(false) keeps the sequence alive after it completes so Restart can replay it.
		Sequence sequence = new Sequence(new SequenceParms().AutoKill(false));
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_textBossSkillAppearInner.transform, 0.2f, new TweenParms().Prop("localScale", _textBossSkillAppearInnerDefaultSca).Ease(EaseType.EaseOutSine));
		});
		sequence.AppendInterval(0.2f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			// Three 1 s shakes of up to 10 units of relative offset, started 0, 1.1 and 2.2 s
			// after this step.
			Vector3 vector = Vector3.one * 10f;
			HOTween.Shake(_textBossSkillAppearInner.transform, 1f, new TweenParms().Prop("localPosition", vector, true), 0.1f, 0.12f);
			HOTween.Shake(_textBossSkillAppearInner.transform, 1f, new TweenParms().Prop("localPosition", vector, true).Delay(1.1f), 0.1f, 0.12f);
			HOTween.Shake(_textBossSkillAppearInner.transform, 1f, new TweenParms().Prop("localPosition", vector, true).Delay(2.2f), 0.1f, 0.12f);
		});
		sequence.AppendInterval(0.5f);
		// At 0.7 s the sprite shrinks back to 0.001 over 0.2 s, while later shakes may still be
		// running.
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(_textBossSkillAppearInner.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseOutSine));
		});
		return sequence;
	}

	/// <summary>
	/// Uses the first inactive pooled banner. If all eight are active, the text and callBack are
	/// dropped.
	/// </summary>
	public void CommonTextBGLine(string txt, Action callBack = null)
	{
		int count = textBossSkills.Count;
		for (int i = 0; i < count; i++)
		{
			if (!textBossSkills[i].activeInHierarchy)
			{
				textBossSkills[i].SetActive(true);
				float num = 1000f;
				// Even slots get a reset position of x -1000 and odd slots x 1000, both at y -320.
				// That position is applied only when a banner finishes, so a slot's first use
				// starts from the template's position.
				if (i % 2 == 0)
				{
					num *= -1f;
					Debug.LogWarning("GUUSUU!!!!!!!!!");
				}
				_TextBGLine(txt, textBossSkills[i], textBossSkillLabels[i], textBossSkillSprites[i], new Vector3(num, -320f), callBack);
				break;
			}
		}
	}

	/// <summary>
	/// Slides the banner to x 0 over 0.25 s while its line fades in, holds 1.4 s, then sends it
	/// toward x -1000 and fades it out.
	/// </summary>
	private void _TextBGLine(string txt, GameObject textLineObj, UILabel textLabel, UISprite textLine, Vector3 defaultPos, Action endAction = null)
	{
		textLineObj.SetActive(true);
		textLabel.text = txt;
		// Completion runs the callback, then resets and deactivates the slot, which frees it for
		// CommonTextBGLine.
		Sequence sequence = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
		{
			if (endAction != null)
			{
				endAction();
			}
			textLineObj.transform.localPosition = defaultPos;
			textLineObj.SetActive(false);
		}));
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			// PlugVector3X moves only x, so the slot keeps its y.
			HOTween.To(textLineObj.transform, 0.25f, new TweenParms().Prop("localPosition", new PlugVector3X(0f, EaseType.EaseOutSine)));
			HOTween.To(textLine, 0.35f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.Linear));
		});
		sequence.AppendInterval(1.4f);
		sequence.AppendCallback((TweenDelegate.TweenCallback)delegate
		{
			HOTween.To(textLineObj.transform, 0.25f, new TweenParms().Prop("localPosition", new PlugVector3X(-1000f, EaseType.EaseInSine)));
			HOTween.To(textLine, 0.35f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.Linear));
		});
		sequence.Play();
	}
}
