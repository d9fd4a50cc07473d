/*
 * Drives the row of princess icons on the in-game footer: it builds one content object per
 * princess in the quest, tracks whose turn it is, moves a highlight frame to that icon, and shows
 * attribute effects when the turn changes. It also manages each princess's skill gauge and bind
 * counts, which are stored in the shared temp quest status. Tapping an icon opens a confirm window
 * whose buttons call OnSkillNO or OnSkillYES by name. OnSkillYES plays a cut-in, and CutInCheck
 * waits for it to end before OnSkill fires the skill and resets the gauge. StartGame must run
 * before the turn, gauge and bind methods, because they index into the list it fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class GamePrincessContainer : MonoBehaviour
{
	private const string ABILITY_TEXT_PATH = "ability_info_";

	[SerializeField]
	private GameObject _effectContainer;

	[SerializeField]
	private GameObject _skillCounterContainer;

	/// <summary>
	/// Contents in the order given by the quest status hime list, so a list index is the same as a
	/// princess serial number.
	/// </summary>
	private List<GamePrincessContent> himeList;

	/// <summary>
	/// Index of the princess whose turn it is; UpdateGame and MoveSequence advance it modulo count.
	/// </summary>
	private int selected;

	private bool tapEnable = true;

	/// <summary>
	/// Index of the last tapped icon; the skill window and OnSkill() act on this princess.
	/// </summary>
	private int tapIndex;

	/// <summary>
	/// Number of princesses, taken from the quest status in StartGame; every modulo and loop bound
	/// in this class uses it.
	/// </summary>
	private int count;

	private string attributeColor;

	private float iconRatioSize;

	private Transform mainTrans;

	private Transform activeFrame;

	private Transform activeIcon;

	private Vector3 activeFrameDefaultScale;

	private Vector3 activeIconDefaultScale;

	private GamePrincessActiveAttribute princessAttribute;

	private InGameNumberCounter skillCounter;

	private GamePrincessActiveCover activeCover;

	private GamePrincessBindDisplay bindDisplay;

	private GameDefine.AttributeType nowAttributeType;

	/// <summary>
	/// OnSkill calls for skills that still had a duration gauge when StartGame ran;
	/// ContinuePrincessSkill runs them once and then drops the list.
	/// </summary>
	private List<Action> actions;

	private static Action bnt;

	private GameConfirmWindow confirmSkill;

	/// <summary>
	/// Set once TutorialCutInAfter has run, so CutInCheck starts that coroutine only after the
	/// first skill cut-in.
	/// </summary>
	private bool isSkillExplanation;

	private TutorialCursor pullCursor;

	private Action tutorialCallBack;

	private int tutorialSkillIndex;

	private GamePlayerContainer GetPlayerContainer()
	{
		return GameCommonReference.QuestUnitManager.PlayerContainer;
	}

	private GamePlayerController GetPlayerController()
	{
		return GameCommonReference.PlayerController;
	}

	/// <summary>
	/// Destroys every child of the effect and skill counter containers, which removes effects
	/// spawned under them.
	/// </summary>
	public void Reset()
	{
		foreach (object obj in this._effectContainer.transform)
		{
			UnityEngine.Object.Destroy(((Transform)obj).gameObject);
		}
		foreach (object obj2 in this._skillCounterContainer.transform)
		{
			UnityEngine.Object.Destroy(((Transform)obj2).gameObject);
		}
	}

	public void SetAttributeType(GameDefine.AttributeType type)
	{
		// An unchanged type returns early. The new type is only stored here; ChangeAttribute and
		// MoveActiveFrame apply it on the next frame move.
		if (this.nowAttributeType == type)
		{
			return;
		}
		this.nowAttributeType = type;
	}

	public GamePrincessActiveAttribute GetPrincessAttribute()
	{
		// Looks up the frame, its icon and the attribute component on first use and caches them.
		// Awake depends on this call to fill activeFrame and activeIcon.
		if (this.princessAttribute == null)
		{
			this.activeFrame = base.transform.FindChild("Cover/ActiveFrame");
			this.activeIcon = this.activeFrame.FindChild("icon");
			this.princessAttribute = this.activeFrame.GetComponent<GamePrincessActiveAttribute>();
		}
		return this.princessAttribute;
	}

	private void Awake()
	{
		this.himeList = new List<GamePrincessContent>();
		this.mainTrans = base.transform.Find("Main");
		this.GetPrincessAttribute();
		// Keeps the authored scales before shrinking both parts to 0.001, which hides them.
		// DefaultSizeActiveFrame and MoveActiveFrame tween back to these saved values.
		this.activeFrameDefaultScale = this.activeFrame.localScale;
		this.activeIconDefaultScale = this.activeIcon.localScale;
		this.activeFrame.localScale = Vector3.one * 0.001f;
		this.activeIcon.localScale = Vector3.one * 0.001f;
		this.attributeColor = "FIRE";
		this.selected = 0;
		this.nowAttributeType = GameDefine.AttributeType.NONE;
	}

	public void StartGame()
	{
		// Destroys contents left from a previous start so that restarting does not stack icons.
		if (this.himeList != null)
		{
			foreach (GamePrincessContent gamePrincessContent in this.himeList)
			{
				if (gamePrincessContent != null)
				{
					UnityEngine.Object.Destroy(gamePrincessContent.gameObject);
				}
			}
		}
		this.himeList.Clear();
		this.count = GameInGameDataManager.GetTempQuestStatus().hime.Count;
		this.skillCounter = base.transform.FindChild("RestSkillCounterContainer").GetComponent<InGameNumberCounter>();
		this.skillCounter.Generate(this.count);
		GameObject gameObject = base.transform.FindChild("SkillTurnCounterContainer").gameObject;
		// Icons are drawn at 0.84375 of their 128-unit size, 108 units. With a 14-unit gap, each
		// slot is 122 units wide.
		this.iconRatioSize = 0.84375f;
		this.selected = GameInGameDataManager.GetTempQuestStatus().turnHimeSerialNo;
		GameNGUIManager.FooterBGChangeAttribute(GameCommonReference.NowAttributeType);
		for (int i = 0; i < this.count; i++)
		{
			GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Game/Prefabs/GUI/Princess/PrincessContent"));
			gameObject2.name = GameInGameDataManager.GetTempQuestStatus().hime[i].himeStatus.id.ToString();
			GameUtility.InitializeLocalTransform(this.mainTrans.gameObject, gameObject2);
			// Each icon is spawned off screen, 128 units past the right edge. SetData receives the
			// slot position x = 122 * i; for example, i = 2 gives 244.
			Vector3 localPosition = new Vector3(128f + (float)UIRootScreenAdjust.ScreenSize.x, -3f);
			gameObject2.transform.localPosition = localPosition;
			gameObject2.transform.localScale = Vector3.one * this.iconRatioSize;
			GamePrincessContent component = gameObject2.GetComponent<GamePrincessContent>();
			localPosition.x = (128f * this.iconRatioSize + 14f) * (float)i;
			component.SetData(new HimeWork(GameInGameDataManager.GetTempQuestStatus().hime[i].himeStatus), localPosition);
			this.himeList.Add(component);
			component.Generate(GameInGameDataManager.GetTempQuestStatus().hime[i], i, gameObject);
			// The icon controller is renamed to its index so that TapCallBack can recover the
			// index with int.Parse on the name.
			component.GetPrincessIconController().name = i.ToString();
			// Only skills with a gauge show a counter. A skill that still has duration left is
			// marked on the footer and queued to run again through ContinuePrincessSkill.
			if (component.GetSkillData().GetMaxGauge() > 0)
			{
				component.NumberCounter(component.GetSkillData().GetNowGauge());
				if (component.GetSkillData().NowDurationGauge > 0)
				{
					GameNGUIManager.PrincessSetSkillCounter(component.GetSkillData().NowDurationGauge, i);
					Debug.LogWarning("content.GetSkillData().NowDurationGauge: " + component.GetSkillData().NowDurationGauge);
					if (this.actions == null)
					{
						this.actions = new List<Action>();
					}
					// Copies the loop index so that each queued closure keeps its own princess
					// rather than the final value of i.
					int current = i;
					this.actions.Add(delegate()
					{
						this.OnSkill(current);
					});
				}
			}
			component.GetPrincessIconController().ClickAction = new Action<PrincessIconController>(this.TapCallBack);
		}
		this.activeCover = base.transform.FindChild("Cover/ActiveCover").GetComponent<GamePrincessActiveCover>();
		this.activeCover.InitCover(this.GetPrincessContentCount());
		// Called for its side effect: it creates an all-zero bind list in the quest status if none
		// exists yet.
		this.GetBindPrincessList();
		this.bindDisplay = base.transform.FindChild("Bind").GetComponent<GamePrincessBindDisplay>();
	}

	public void ContinuePrincessSkill()
	{
		if (this.actions != null)
		{
			foreach (Action action in this.actions)
			{
				action();
			}
			this.actions.Clear();
			this.actions = null;
		}
	}

	public void SetTapEnable(bool flag)
	{
		this.tapEnable = flag;
	}

	private void TapCallBack(PrincessIconController icon)
	{
		// Taps are ignored unless it is the player's turn in game tap state and no slash or
		// break-in is running. OnSkillWindow switches the tap state to UI, so while the window is
		// open further taps fall out here.
		if (GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_TURN || GameCommonStatus.TapState != GameCommonStatus.GameTapState.GAME || GameCommonStatus.IsPlayerSlash || GameCommonStatus.IsBreakInto)
		{
			return;
		}
		if (!this.tapEnable)
		{
			return;
		}
		this.SetPrincessTapNumber(int.Parse(icon.name));
		Debug.Log("Bind::" + this.GetBindPrincessList()[this.tapIndex]);
		// An unbound princess gets a cover over her icon and the skill window. A bound princess
		// only plays a blocked sound.
		if (this.GetBindPrincessList()[this.tapIndex] <= 0)
		{
			this.OnCover(this.GetPrincessTapNumber(), 0.7f);
			this.OnSkillWindow(this.GetTapSkillData().SkillName, this.GetTapSkillData().SkillMessage);
		}
		else
		{
			SoundManager.PlaySE("Game", "obstacle_needle", false);
		}
	}

	public void SmallActiveFrame()
	{
		HOTween.To(this.activeFrame, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseInBack));
	}

	public void DefaultSizeActiveFrame()
	{
		HOTween.To(this.activeFrame, 0.2f, new TweenParms().Prop("localScale", this.activeFrameDefaultScale).Ease(EaseType.EaseOutBack));
		HOTween.To(this.activeIcon, 0.2f, new TweenParms().Prop("localScale", this.activeIconDefaultScale).Ease(EaseType.EaseOutBack));
	}

	public void UpdateGame()
	{
		// During a multiple attack the turn does not advance.
		if (GameCommonStatus.IsMultipleAttack)
		{
			return;
		}
		GameCommonStatus.GameAttackPattern attackPattern = GameCommonStatus.AttackPattern;
		switch (attackPattern)
		{
		case GameCommonStatus.GameAttackPattern.NONE:
		case GameCommonStatus.GameAttackPattern.NORMAL_HIT:
			// Only a miss or a normal hit passes the turn. For example, with count 4 and selected
			// 3, the next index is 0; BindSelectedCheck may then move it further to skip bound
			// princesses. Skill, slash, all and ability hits keep the same princess.
			this.selected = (this.selected + 1) % this.count;
			this.selected = this.BindSelectedCheck(this.selected);
			Debug.Log(InGameLogUtility.Impotant("Update Hime Index = " + this.selected));
			GameInGameDataManager.GetTempQuestStatus().TurnHimeSerialNo(this.selected);
			break;
		case GameCommonStatus.GameAttackPattern.SKILL_HIT:
		case GameCommonStatus.GameAttackPattern.SLASH_HIT:
		case GameCommonStatus.GameAttackPattern.ALL_HIT:
		case GameCommonStatus.GameAttackPattern.ABILITY_HIT:
			break;
		}
	}

	public void MoveActiveFrame()
	{
		// A scale below 1 is taken to mean the icon was shrunk. It is snapped back to full size
		// with the current attribute before the frame grows again.
		if (this.activeIcon.localScale.x < 1f)
		{
			this.princessAttribute.SetAttributeType(this.nowAttributeType);
			this.activeIcon.localScale = this.activeIconDefaultScale;
		}
		HOTween.To(this.activeFrame, 0.4f, new TweenParms().Prop("localScale", this.activeFrameDefaultScale).Ease(EaseType.EaseOutBack));
		base.StartCoroutine(this.MoveSequence(0.1f));
	}

	private IEnumerator MoveSequence(float moveDuration)
	{
		bool isLoop = true;
		Vector3 movePos = this.activeFrame.localPosition;
		// If the selected princess is still bound, counts forward to the first unbound one. For
		// example, count 4, selected 1 and binds [0,2,1,0] give skipCount 2 and selected 3. If all
		// are bound, skipCount equals count and selected stays the same.
		int restBindCount = this.GetBindPrincessList()[this.selected];
		Debug.Log(InGameLogUtility.Log("restBindCount=" + restBindCount + " selected=" + this.selected));
		if (restBindCount > 0)
		{
			int skipCount = 0;
			for (int i = 0; i < this.count; i++)
			{
				if (this.GetBindPrincessList()[(this.selected + i) % this.count] <= 0)
				{
					Debug.Log(InGameLogUtility.Log(string.Concat(new object[]
					{
						"||| selected ",
						this.selected + i,
						" ||| ",
						this.GetBindPrincessList()[(this.selected + i) % this.count]
					})));
					break;
				}
				skipCount++;
			}
			if (skipCount > 0)
			{
				this.selected = (this.selected + skipCount) % this.count;
				Debug.Log(InGameLogUtility.UpdateValue(string.Concat(new object[]
				{
					"selected=",
					this.selected,
					" count=",
					this.count
				})));
			}
		}
		// Uses the same 122-unit slot spacing as StartGame, so the frame lands on the selected
		// icon.
		movePos.x = ((this.selected != 0) ? ((128f * this.iconRatioSize + 14f) * (float)this.selected) : 0f);
		// The loop body runs exactly once. The frame slides first; 0.2 s later the attribute
		// effects play; after a further 0.1 s the icon grows back to its saved scale.
		while (isLoop)
		{
			HOTween.To(this.activeFrame, 0.4f, new TweenParms().Prop("localPosition", movePos).Ease(EaseType.EaseInBack));
			yield return new WaitForSeconds(0.2f);
			this.ChangeAttribute();
			GameNGUIManager.FooterBGChangeAttribute(this.nowAttributeType);
			this.ChangePlayerAttribute();
			GameNGUIManager.RefreshAllSTRLabel();
			yield return new WaitForSeconds(0.1f);
			HOTween.To(this.activeIcon, 0.3f, new TweenParms().Prop("localScale", this.activeIconDefaultScale).Ease(EaseType.EaseOutBack));
			this.activeIcon.localScale = this.activeIconDefaultScale;
			isLoop = false;
		}
		yield break;
	}

	private void ChangeAttribute()
	{
		// Sets attributeColor, which ChangePlayerAttribute reads afterwards to pick its effect, so
		// this must run first.
		this.attributeColor = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(this.nowAttributeType);
		string fxDeckPath = GameCommonReference.FxDeckPath;
		string effectName = fxDeckPath + "FxDeck_Attribute_" + this.attributeColor;
		GameObject effect = GameCommonAnimation.PlayerEffect(effectName, this.activeFrame.gameObject);
		Vector3 localPosition = effect.transform.localPosition;
		// z = -1 places the effect in front of the frame.
		localPosition.z = -1f;
		effect.transform.localPosition = localPosition;
		// When the attribute has changed, the icon shrinks first and swaps its attribute only once
		// the shrink tween completes, so the swap is hidden while the icon is small.
		if (this.princessAttribute.GetAttributeType() != this.nowAttributeType)
		{
			HOTween.To(this.activeIcon, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseInBack).OnComplete(delegate()
			{
				this.princessAttribute.SetAttributeType(this.nowAttributeType);
			}));
		}
	}

	private void ChangePlayerAttribute()
	{
		Vector3 position = this.GetPlayerContainer().GetGamePlayer().transform.position;
		// The effect is raised 1 unit above the player's position.
		position.y += 1f;
		string path = "FxAttribute_" + this.attributeColor;
		GameCommonAnimation.GetEffectPool(path, GameCommonReference.FxPlayerPath, this.GetPlayerContainer().GetGamePlayer().gameObject).PlayEffect(position, 0f, 0.1f, 0f, 1);
		SoundManager.PlaySE("Game", "player_turn", false);
	}

	/// <summary>
	/// Unlike GaugeUpdateSingle, this does not check for a gauge; GaugeUpdateAll(int) checks before
	/// calling it.
	/// </summary>
	private void _GaugeUpdate(int index, int subPoint)
	{
		this.GetSelectedSkillData(index).GaugeController(subPoint);
		this.himeList[index].NumberCounter(this.GetSelectedSkillData(index).GetNowGauge());
	}

	public void GaugeUpdateAll(int sub)
	{
		int num = sub;
		// Skips princesses without a gauge or with a bind count above zero. A gauge whose skill is
		// running is reset instead of advanced, unless the quest status reports that index through
		// IsManeManeNum.
		for (int i = 0; i < this.count; i++)
		{
			if (this.GetSelectedSkillData(i).GetMaxGauge() >= 1)
			{
				if (this.GetBindPrincessList()[i] <= 0)
				{
					if (!this.GetPlayerController().IsSkillRun(i))
					{
						this._GaugeUpdate(i, num);
					}
					else if (GameInGameDataManager.GetTempQuestStatus().IsManeManeNum(i))
					{
						this._GaugeUpdate(i, num);
					}
					else
					{
						this.ResetGauge(i);
					}
				}
			}
		}
	}

	public void GaugeUpdateAll(float amount)
	{
		for (int i = 0; i < this.count; i++)
		{
			if (this.GetSelectedSkillData(i).GetMaxGauge() >= 1)
			{
				// Scales the step by each gauge's maximum and rounds down. For example, max 10 and
				// amount 0.25 give 2, while amount 0.05 gives 0. Bind counts are not checked here.
				int subPoint = Mathf.FloorToInt((float)this.GetSelectedSkillData(i).GetMaxGauge() * amount);
				this.GaugeUpdateSingle(i, subPoint);
			}
		}
	}

	public void GaugeUpdateSingle(int index, int subPoint = 1)
	{
		if (this.GetSelectedSkillData(index).GetMaxGauge() < 1)
		{
			return;
		}
		this.GetSelectedSkillData(index).GaugeController(subPoint);
		this.himeList[index].NumberCounter(this.GetSelectedSkillData(index).GetNowGauge());
	}

	public void GaugeUpdateSingleAmount(int index, float amount)
	{
		if (this.GetSelectedSkillData(index).GetMaxGauge() < 1)
		{
			return;
		}
		// Rounds up and never goes below 1. For example, max 10 and amount 0.05 give 1, and amount
		// 0.25 gives 3.
		int subPoint = Mathf.Max(1, Mathf.CeilToInt((float)this.GetSelectedSkillData(index).GetMaxGauge() * amount));
		this.GaugeUpdateSingle(index, subPoint);
	}

	public void RefreshGauge(int index)
	{
		// During a continue the saved gauge is kept; otherwise it is reset. In both cases the
		// counter is redrawn.
		if (!GameCommonStatus.IsContinue)
		{
			this.ResetGauge(index);
		}
		this.himeList[index].NumberCounter(this.GetSelectedSkillData(index).GetNowGauge());
	}

	public void ResetGauge(int index)
	{
		if (this.GetSelectedSkillData(index).GetMaxGauge() < 1)
		{
			return;
		}
		this.GetSelectedSkillData(index).ResetGauge();
		this.himeList[index].NumberCounter(this.GetSelectedSkillData(index).GetNowGauge());
	}

	private bool CheckGauge()
	{
		bool result = false;
		// True only when the tapped skill's gauge is full, no slash is in progress, and that
		// princess's skill is not already running.
		if (this.GetTapSkillData().IsMax)
		{
			if (!GameCommonStatus.IsPlayerSlash)
			{
				if (!this.GetPlayerController().IsSkillRun(this.GetPrincessTapNumber()))
				{
					result = true;
				}
			}
		}
		return result;
	}

	public void BlinkSkillTurnCounter(int index, Color blinkColor, float displayTime)
	{
		this.GetPrincessContent(index).BlinkSkillTurnCounter(blinkColor, displayTime);
	}

	public void ShowPrincessContentEffect(int index, string path, float displayTime = 0f)
	{
		this.GetPrincessContent(index).showEffect(path, displayTime);
	}

	private void SetPrincessTapNumber(int value)
	{
		this.tapIndex = value;
	}

	public InGameNumberCounter GetSkillCounter()
	{
		return this.skillCounter;
	}

	public int GetPrincessSerialNumber()
	{
		return this.selected;
	}

	public int GetPrincessTapNumber()
	{
		return this.tapIndex;
	}

	public GamePrincessContent GetPrincessContent(int index)
	{
		return this.himeList[index];
	}

	public int GetPrincessContentCount()
	{
		return this.himeList.Count;
	}

	public GameSkillData GetSelectedSkillData(int index)
	{
		return this.himeList[index].GetSkillData();
	}

	public GameSkillData GetCurrentSkillData()
	{
		return this.GetSelectedSkillData(this.selected);
	}

	public GameSkillData GetTapSkillData()
	{
		return this.GetSelectedSkillData(this.GetPrincessTapNumber());
	}

	public void OnCover(int index, float alp = 0.7f)
	{
		this.activeCover.OnCover(index, alp);
	}

	public void OffCover(bool isSmooth)
	{
		this.activeCover.OffCover(isSmooth);
	}

	public void OnCoverSingle(int index, float alp = 0.7f)
	{
		this.activeCover.OnCoverSingle(index, alp);
	}

	public void OffCoverSingle(int index, bool isSmooth)
	{
		this.activeCover.OffCoverSingle(index, isSmooth);
	}

	public List<int> GetBindPrincessList()
	{
		List<int> list = null;
		// Missing or empty lists are replaced by count zeros and stored in the quest status. Later
		// calls then return the stored list. With count 0, a new empty list is built on every
		// call.
		if (GameInGameDataManager.GetTempQuestStatus().himeBindList == null || GameInGameDataManager.GetTempQuestStatus().himeBindList.Count <= 0)
		{
			list = new List<int>();
			for (int i = 0; i < this.count; i++)
			{
				list.Add(0);
			}
			GameInGameDataManager.GetTempQuestStatus().SetBindList(list);
		}
		else
		{
			list = GameInGameDataManager.GetTempQuestStatus().himeBindList;
		}
		return list;
	}

	public void PrincessBindCover(bool isStrong)
	{
		this.bindDisplay.Init(this.count, isStrong);
		// A strong bind uses a darker cover, alpha 0.9 instead of 0.7. Only princesses with a bind
		// count above zero are covered and marked.
		float alp = (!isStrong) ? 0.7f : 0.9f;
		List<int> bindPrincessList = this.GetBindPrincessList();
		int count = this.GetBindPrincessList().Count;
		if (bindPrincessList == null || count <= 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			if (bindPrincessList[i] > 0)
			{
				this.OnCoverSingle(i, alp);
				this.bindDisplay.OnDisplay(i);
			}
		}
	}

	private int BindSelectedCheck(int selectIndex)
	{
		for (int i = 0; i < this.count; i++)
		{
			// Calls UpdateBindList(i, 1) for every princess before any count is read, so the
			// values read below are the updated ones.
			GameInGameDataManager.GetTempQuestStatus().UpdateBindList(i, 1);
		}
		int num = selectIndex;
		if (this.GetBindPrincessList()[num] > 0)
		{
			int num2 = 0;
			for (int j = 0; j < this.count; j++)
			{
				List<int> bindPrincessList = this.GetBindPrincessList();
				int num3 = (num + j) % this.count;
				Debug.Log(string.Concat(new object[]
				{
					"<color=red>index=",
					num3,
					" tempSelected=",
					num,
					" count=",
					this.count,
					"</color>"
				}));
				int num4 = bindPrincessList[num3];
				Debug.Log("<color=yellow>bindRestCount " + num4 + "</color>");
				// The count is tested modulo count, unlike in MoveSequence. With count 3, a bind
				// value of 3 gives 0 and is treated as free here.
				if (num4 % this.count <= 0)
				{
					break;
				}
				num2++;
			}
			if (num2 > 0)
			{
				num = (num + num2) % this.count;
			}
		}
		// Removes the cover and bind mark from every princess whose count is now zero or less.
		for (int k = 0; k < this.count; k++)
		{
			if (this.GetBindPrincessList()[k] <= 0)
			{
				this.OffCoverSingle(k, true);
				this.bindDisplay.OffDisplay(k, true);
			}
		}
		return num;
	}

	private void BindReset()
	{
		for (int i = 0; i < this.count; i++)
		{
			// Calls UpdateBindList with 999 for each princess that still has a bind, then removes
			// that princess's cover and mark.
			if (this.GetBindPrincessList()[i] > 0)
			{
				GameInGameDataManager.GetTempQuestStatus().UpdateBindList(i, 999);
				this.OffCoverSingle(i, true);
				this.bindDisplay.OffDisplay(i, true);
			}
		}
	}

	public void ForcedReset()
	{
		this.BindReset();
	}

	private void OnSkillWindow(string nameTxt, string txt)
	{
		SoundManager.PlaySE("Common", "tap", false);
		// UI tap state blocks TapCallBack until CloseEnd restores GAME.
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);
		this.confirmSkill = CommonWindowBase.Create<GameConfirmWindow>(GameNGUIManager.Instance.gameObject);
		this.confirmSkill.SetWindowAtlasName("ingame_popupwindow");
		GameConfirmWindow gameConfirmWindow = this.confirmSkill;
		gameConfirmWindow.TitleText = nameTxt;
		gameConfirmWindow.MainText = txt;
		List<HimeAbilityInfo> list = null;
		if (GameCommonReference.QuestUnitManager.AbilityController.GetHimeAbilitiesInfo() != null && GameCommonReference.QuestUnitManager.AbilityController.GetHimeAbilitiesInfo().Count > 0)
		{
			list = GameCommonReference.QuestUnitManager.AbilityController.GetHimeAbilitiesInfo()[this.GetPrincessTapNumber()];
			int num = 0;
			// Ability messages fill the window's four text slots in list order. Entries past the
			// fourth are not shown.
			foreach (HimeAbilityInfo himeAbilityInfo in list)
			{
				string text = himeAbilityInfo.type;
				if (text == null)
				{
					text = "None";
				}
				switch (num)
				{
				case 0:
					this.confirmSkill.AbilityText0 = himeAbilityInfo.mesg;
					break;
				case 1:
					this.confirmSkill.AbilityText1 = himeAbilityInfo.mesg;
					break;
				case 2:
					this.confirmSkill.AbilityText2 = himeAbilityInfo.mesg;
					break;
				case 3:
					this.confirmSkill.AbilityText3 = himeAbilityInfo.mesg;
					break;
				}
				num++;
			}
		}
		// ManeMane can be confirmed only when it is tapped on another princess. That princess's
		// skill must also differ in type from ManeMane, must not be AttackObstacle, and must have
		// a max gauge below the configured ManeMane limit. Any other case shows the disabled text.
		if (this.GetTapSkillData().SkillType != GameDefine.HimeSkillType.ManeMane)
		{
			this.CheckConfirmWindow(txt);
		}
		else if (this.GetPrincessTapNumber() != this.GetPrincessSerialNumber()
			&& this.GetCurrentSkillData().SkillType != this.GetTapSkillData().SkillType
			&& this.GetCurrentSkillData().SkillType != GameDefine.HimeSkillType.AttackObstacle
			&& this.GetCurrentSkillData().GetMaxGauge() < GameInGameDataManager.GetInGameDataRatio().GetManeManeLimitTurn())
		{
			this.CheckConfirmWindow(txt);
		}
		else
		{
			this.CheckConfirmWindowNone(Localize.Get("game_skill_disabled"));
		}
		this.confirmSkill.OpenWindow();
	}

	private void CheckConfirmWindow(string txt)
	{
		List<GameSkillCommonData.SkillGroupType> list = this.GetTapSkillData().SkillGroupList;
		// For ManeMane, the skill group list of the princess whose turn it is decides whether the
		// skill is disabled.
		if (this.GetTapSkillData().SkillType == GameDefine.HimeSkillType.ManeMane)
		{
			list = this.GetPlayerController().GetSkillController().GetSkillGroupList(this.selected);
		}
		// While the selected princess's skill runs, a tapped CheerSkillGaugeSingle shows only the
		// confirm text and a close button, and skips the checks below.
		if (this.GetPlayerController().IsSkillRun(this.selected))
		{
			Debug.LogWarning(this.GetTapSkillData().SkillType);
			if (this.GetTapSkillData().SkillType == GameDefine.HimeSkillType.CheerSkillGaugeSingle)
			{
				this.confirmSkill.MainText += Localize.Get("game_skill_confirm");
				// Buttons are bound by method name on this object, so these strings must match
				// OnSkillNO and OnSkillYES.
				this.confirmSkill.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, base.gameObject, "OnSkillNO");
				return;
			}
		}
		if (GameInGameDataManager.GetInGameChecker().SkillDisableCheck(list))
		{
			this.CheckConfirmWindowNone();
		}
		else if (this.GetTapSkillData().IsMax)
		{
			this.confirmSkill.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, base.gameObject, "OnSkillNO");
			this.confirmSkill.AddButtonData(ConfirmWindow.ButtonData.ButtonType.ON_SKILL, base.gameObject, "OnSkillYES");
		}
		else
		{
			// When the gauge is not full, the remaining count is appended if the gauge is above
			// zero, except for AttackObstacle. Only a close button is offered.
			if (this.GetTapSkillData().GetNowGauge() > 0 && this.GetTapSkillData().SkillType != GameDefine.HimeSkillType.AttackObstacle)
			{
				this.confirmSkill.MainText = txt + GameDefine.GetLocalString("game_skill_count", new object[]
				{
					this.GetTapSkillData().GetNowGauge()
				});
			}
			else
			{
				this.confirmSkill.MainText = txt;
			}
			this.confirmSkill.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, base.gameObject, "OnSkillNO");
		}
	}

	private void CheckConfirmWindowNone()
	{
		Debug.Log(string.Concat(new object[]
		{
			"CheckConfirmWindowNone tapIndex:   ",
			this.GetPrincessTapNumber(),
			"     /SkillType: ",
			this.GetTapSkillData().SkillType
		}));
		this.confirmSkill.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, base.gameObject, "OnSkillNO");
		// A skill with duration left gets the confirm text. Otherwise, the disabled or duplicate
		// text depends on whether the slash mode is CANNON and whether the skill type name
		// contains "AttackCannon". A match gives duplicate; a mismatch gives disabled.
		if (this.GetTapSkillData().NowDurationGauge > 0)
		{
			this.confirmSkill.MainText += Localize.Get("game_skill_confirm");
		}
		else
		{
			bool flag = this.GetTapSkillData().SkillType.ToString().Contains("AttackCannon");
			GameCommonStatus.GameSlashMode slashMode = GameCommonStatus.SlashMode;
			if (slashMode != GameCommonStatus.GameSlashMode.CANNON)
			{
				if (flag)
				{
					this.confirmSkill.MainText += Localize.Get("game_skill_disabled");
				}
				else
				{
					this.confirmSkill.MainText += Localize.Get("game_skill_duplicate");
				}
			}
			else if (flag)
			{
				this.confirmSkill.MainText += Localize.Get("game_skill_duplicate");
			}
			else
			{
				this.confirmSkill.MainText += Localize.Get("game_skill_disabled");
			}
		}
	}

	private void CheckConfirmWindowNone(string txt)
	{
		// Offers only a close button and appends the disabled text; the argument does not change
		// the message.
		this.confirmSkill.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, base.gameObject, "OnSkillNO");
		this.confirmSkill.MainText += Localize.Get("game_skill_disabled");
	}

	private void OnSkill()
	{
		this.OnSkill(this.GetPrincessTapNumber());
	}

	private void OnSkill(int serialNum)
	{
		Debug.LogWarning("OnSKill " + serialNum);
		// The skill is chosen at once, but the cut-in hide, collider re-enable and gauge effect
		// wait 0.2 s during a continue, otherwise 0 s. None of these run when the attack pattern
		// is ALL_HIT.
		this.GetPlayerController().SelectSkill(serialNum);
		Vector3 position = this.GetPlayerContainer().GetGamePlayer().transform.position;
		position.y = 2.5f;
		position.z += -1f;
		float start = 0f;
		if (GameCommonStatus.IsContinue)
		{
			Debug.LogWarning("IsContinue: " + GameCommonStatus.IsContinue);
			start = 0.2f;
		}
		Delayed.Execute(delegate()
		{
			if (GameCommonStatus.AttackPattern != GameCommonStatus.GameAttackPattern.ALL_HIT)
			{
				GameNGUIManager.GetPrincessSkillEffect().gameObject.SetActive(false);
				GameInGameDataManager.PlayerColliderOn();
				if (this.GetSelectedSkillData(serialNum).SkillType != GameDefine.HimeSkillType.AttackObstacle)
				{
					this.KaeruEffectWithHimeSkill(serialNum);
				}
			}
		}, start);
		// The gauge is emptied, the counter redrawn and the skill shown as used, then the quest is
		// saved.
		this.GetSelectedSkillData(serialNum).ResetGauge();
		this.himeList[serialNum].NumberCounter(this.GetSelectedSkillData(serialNum).GetNowGauge());
		this.himeList[serialNum].DisabledSkill();
		DataManager.QuestGenericSave();
	}

	private void OnSkillNO()
	{
		SoundManager.PlaySE("Common", "back", false);
		this.CloseEnd();
	}

	private void CloseEnd()
	{
		this.confirmSkill.CloseWindow();
		this.OffCover(true);
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);
	}

	private void OnSkillYES()
	{
		SoundManager.PlaySE("Common", "decision", false);
		// Nothing is fired unless CheckGauge passes, but the window closes either way.
		if (this.CheckGauge())
		{
			// The player collider is turned off for the cut-in; OnSkill turns it back on through
			// its delayed call.
			GameInGameDataManager.PlayerColliderOff();
			GameNGUIManager.GetPrincessSkillEffect().gameObject.SetActive(true);
			GameNGUIManager.GetPrincessSkillEffect().LoadPrincess(this.himeList[this.GetPrincessTapNumber()].PrincessId);
			GameNGUIManager.GetPrincessSkillEffect().Play(delegate()
			{
				// Launches the skill on the battle object controller when the cut-in's Play
				// callback is called.
				GameCommonReference.BattleObjectController.SkillLounch();
			});
			base.StartCoroutine("CutInCheck");
		}
		this.CloseEnd();
	}

	private IEnumerator CutInCheck()
	{
		bool isCutIn = true;
		while (isCutIn)
		{
			// Polls once per frame until the cut-in stops. It then counts the skill, fires it for
			// the tapped princess, and starts the tutorial follow-up only if TutorialCutInAfter
			// has not yet run.
			yield return null;
			if (!GameNGUIManager.GetPrincessSkillEffect().IsPlay)
			{
				GameInGameDataManager.GetTempQuestStatus().AddSkillCt();
				this.OnSkill();
				isCutIn = false;
				base.StopCoroutine("CutInCheck");
				if (TutorialManager.IsTutorialEnd)
				{
					yield return null;
				}
				if (!this.isSkillExplanation)
				{
					base.StartCoroutine("TutorialCutInAfter");
				}
			}
		}
		yield break;
	}

	private void KaeruEffectWithHimeSkill(int serialNum)
	{
		// No effect is shown on the result screen or after the boss dies on the last field.
		if (GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.RESULT)
		{
			return;
		}
		if (GameInGameDataManager.IsLastField() && GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.BOSS_DEATH)
		{
			return;
		}
		GamePrincessContent gamePrincessContent = this.himeList[serialNum];
		// The screen width is split into five slots, with a half-difference offset for extra
		// screen width. For example, ScreenSize.x 640 and Screen.width 720 give slot 128 and
		// offset 40, so serialNum 1 gives x = 128 + 64 + 40 = 232 at y = 170.
		float num = (float)UIRootScreenAdjust.ScreenSize.x / 5f;
		float num2 = ((float)Screen.width - (float)UIRootScreenAdjust.ScreenSize.x) * 0.5f;
		Vector3 screenPos = new Vector3((float)serialNum * num + num * 0.5f + num2, 170f);
		Vector3 one = Vector3.zero;
		if (this.UnprojectMousePosition(out one, screenPos))
		{
			string effectKey = this.GetEffectKey(gamePrincessContent.GetPrincessIconController().Work.Attribute);
			GameEffectObjectBase fx = GameCommonAnimation.GetEffectPool(effectKey, GameCommonReference.FxSkillPath).PlayEffect(one);
			// The effect flies to the player container in 0.5 s, plays the plus effect and sound,
			// and is stopped 0.5 s later if it still exists.
			Sequence sequence = new Sequence();
			sequence.Append(HOTween.To(fx.gameObject.transform, 0.5f, new TweenParms().Prop("localPosition", GameCommonReference.PlayerContainer.transform.localPosition).Ease(EaseType.EaseOutBack)));
			sequence.AppendCallback(delegate()
			{
				SoundManager.PlaySE("Game", "skill_plus", false);
				Vector3 position = this.GetPlayerContainer().GetGamePlayer().transform.position;
				position.y = 2.5f;
				position.z += -1f;
				GameCommonAnimation.GetEffectPool("FxPlus_Skill_LIGHT", GameCommonReference.FxSkillPath, this.GetPlayerContainer().GetGamePlayer().gameObject).PlayEffect(position);
			});
			sequence.AppendInterval(0.5f);
			sequence.AppendCallback(delegate()
			{
				if (fx != null)
				{
					fx.OnStop();
				}
			});
			sequence.Play();
		}
	}

	private bool UnprojectMousePosition(out Vector3 world_position, Vector3 screenPos)
	{
		bool result;
		// Projects the screen point onto the horizontal plane y = 0. Raycast returns false when
		// the ray is parallel to the plane or points away from it; the output is then zero and
		// false is returned.
		Plane plane = new Plane(Vector3.up, Vector3.zero);
		Camera questCamera = GameCommonReference.QuestUnitManager.CameraContainer.GetQuestCamera();
		Ray ray = questCamera.ScreenPointToRay(screenPos);
		float distance;
		if (plane.Raycast(ray, out distance))
		{
			world_position = ray.origin + ray.direction * distance;
			result = true;
		}
		else
		{
			world_position = Vector3.zero;
			result = false;
		}
		return result;
	}

	private string GetEffectKey(GameDefine.AttributeType attribute)
	{
		string result = "FxSkillPowerDeck_";
		// Unlisted attributes use the LIGHT effect.
		switch (attribute)
		{
		case GameDefine.AttributeType.DARK:
			result += "DARK";
			break;
		case GameDefine.AttributeType.FIRE:
			result += "FIRE";
			break;
		case GameDefine.AttributeType.LIGHT:
			result += "LIGHT";
			break;
		case GameDefine.AttributeType.WATER:
			result += "WATER";
			break;
		case GameDefine.AttributeType.WIND:
			result += "WIND";
			break;
		default:
			result += "LIGHT";
			break;
		}
		return result;
	}

	private IEnumerator TutorialCutInAfter()
	{
		bool isCutInAfter = true;
		while (isCutInAfter)
		{
			yield return null;
			if (!GameNGUIManager.GetPrincessSkillEffect().IsPlay)
			{
				// Runs after the first skill cut-in ends. In tutorial stage 3 it sets the tap
				// state to NONE before calling the tutorial callback.
				if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_3)
				{
					GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.NONE);
				}
				if (this.tutorialCallBack != null)
				{
					this.tutorialCallBack();
				}
				isCutInAfter = false;
				this.isSkillExplanation = true;
				base.StopCoroutine("TutorialCutInAfter");
			}
		}
		yield break;
	}

	public void OnSkillTutorial(Action callBack, bool isTutorialSkillTap, int index)
	{
		// An index past the end falls back to princess 0. The tap index is moved to this princess
		// only when isTutorialSkillTap is set. CutInCheck later fires OnSkill on the tap index,
		// not on tutorialSkillIndex.
		this.tutorialSkillIndex = ((this.himeList.Count <= index) ? 0 : index);
		this.tutorialCallBack = callBack;
		Debug.LogWarning("isTutorialSkillTap: " + isTutorialSkillTap);
		if (isTutorialSkillTap)
		{
			this.SetPrincessTapNumber(this.tutorialSkillIndex);
		}
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);
		this.confirmSkill = CommonWindowBase.Create<GameConfirmWindow>(GameNGUIManager.Instance.gameObject);
		this.confirmSkill.SetWindowAtlasName("ingame_popupwindow");
		this.pullCursor = TutorialCursor.Create(this.confirmSkill.gameObject, new Vector3(163f, 38f, -150f), 135f);
		GameConfirmWindow gameConfirmWindow = this.confirmSkill;
		gameConfirmWindow.TitleText = this.GetSelectedSkillData(this.tutorialSkillIndex).SkillName;
		gameConfirmWindow.MainText = this.GetSelectedSkillData(this.tutorialSkillIndex).SkillMessage;
		this.confirmSkill.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, base.gameObject, "TutorialSkillNO");
		this.confirmSkill.AddButtonData(ConfirmWindow.ButtonData.ButtonType.ON_SKILL, base.gameObject, "TutorialSkillYES");
		this.confirmSkill.OpenWindow();
	}

	private void TutorialSkillNO()
	{
		// Only logs; the tutorial window stays open.
		Debug.Log("TutorialSkillNO---");
	}

	private void TutorialSkillYES()
	{
		Debug.Log("TutorialSkillYES---");
		GameNGUIManager.GetPrincessSkillEffect().gameObject.SetActive(true);
		GameNGUIManager.GetPrincessSkillEffect().LoadPrincess(this.himeList[this.tutorialSkillIndex].PrincessId);
		// Unlike OnSkillYES, no gauge check is made, the collider stays on, and no launch callback
		// is passed.
		GameNGUIManager.GetPrincessSkillEffect().Play(null);
		base.StartCoroutine("CutInCheck");
		this.pullCursor.Delete();
		this.CloseEnd();
	}

	public void OnSkillOnlyEffect(List<int> birthdayHimeIndexList)
	{
		// Marks each listed princess's skill as used, without firing it or changing its gauge.
		foreach (int num in birthdayHimeIndexList)
		{
			this.himeList[num].DisabledSkill();
		}
	}
}
