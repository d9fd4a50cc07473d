/*
 * Drives a toggle button's look. SetUse swaps the sprite and which labels show, then TweenerUpdate
 * tints the button and, while it is off, runs an endless alpha blink. OnToggle flips the state,
 * and OnEnable forces a refresh. OnDisable kills the blink so that a new one is built on the next
 * enable.
 */
using Holoville.HOTween;
using UnityEngine;

public class ItemUseButton : MonoBehaviour
{
	[SerializeField]
	private GameObject _itemObject;
	[SerializeField]
	private UISprite _itemSprite;
	[SerializeField]
	private UISprite _ButtonSprite;
	[SerializeField]
	private UILabel _useLabel;
	[SerializeField]
	private UILabel _haveLabel;
	[SerializeField]
	private UILabel _numLabel;
	private Sequence _blinkTweener;
	private bool _useFlag;
	private static Color ActiveColor
	{
		get
		{
			return new Color(1f, 0.47f, 0f, 0.65f);
		}
	}
	private static Color InActiveColor
	{
		get
		{
			return new Color(0.48f, 1f, 0.96f, 0.45f);
		}
	}
	public bool UseFlag
	{
		get
		{
			return this._useFlag;
		}
	}
	private void Start()
	{
		this._itemObject.SetActive(false);
		this._haveLabel.enabled = false;
		this._numLabel.enabled = false;
		this._useLabel.enabled = false;
	}
	private void OnEnable()
	{
		this.SetUse(this._useFlag, true);
		this.TweenerUpdate();
	}
	private void OnDisable()
	{
		if (this._blinkTweener != null)
		{
			this._blinkTweener.Kill();
			this._blinkTweener = null;
		}
	}
	private void TweenerUpdate()
	{
		Color c = (!this._useFlag) ? ItemUseButton.InActiveColor : ItemUseButton.ActiveColor;
		this._ButtonSprite.color = c;
		// When on, any running blink is killed, so the sprite keeps the solid active tint.
		if (this._useFlag)
		{
			if (this._blinkTweener != null)
			{
				this._blinkTweener.Kill();
				this._blinkTweener = null;
			}
			return;
		}
		// The null check keeps repeated calls while off from stacking a second looping sequence on
		// the sprite.
		if (this._blinkTweener == null)
		{
			float num = 1f;
			Color color = c;
			Color color2 = c;
			// For example, the inactive alpha 0.45 gives 0.2925 here and 0.135 below, so each
			// one-second loop goes 0.2925, 0.135, 0.2925 and back to 0.45 in quarter-second steps.
			color.a *= 0.65f;
			color2.a *= 0.3f;
			// A loop count of -1 makes the sequence repeat until it is killed.
			this._blinkTweener = new Sequence(new SequenceParms().Loops(-1));
			this._blinkTweener.Append(HOTween.To(this._ButtonSprite, num * 0.25f, new TweenParms().Prop("alpha", color.a).Ease(EaseType.EaseInSine)));
			this._blinkTweener.Append(HOTween.To(this._ButtonSprite, num * 0.25f, new TweenParms().Prop("alpha", color2.a).Ease(EaseType.EaseOutSine)));
			this._blinkTweener.Append(HOTween.To(this._ButtonSprite, num * 0.25f, new TweenParms().Prop("alpha", color.a).Ease(EaseType.EaseInSine)));
			this._blinkTweener.Append(HOTween.To(this._ButtonSprite, num * 0.25f, new TweenParms().Prop("alpha", c.a).Ease(EaseType.EaseOutSine)));
			this._blinkTweener.Play();
		}
	}
	public void SetVisible(bool flag)
	{
		base.gameObject.SetActive(flag);
		this.TweenerUpdate();
	}
	public void OnToggle()
	{
		this.SetUse(!this._useFlag, false);
	}
	public void SetUse(bool useFlag, bool forceUpdate = false)
	{
		// forceUpdate skips this early return, so OnEnable reapplies the visuals even when the
		// flag has not changed.
		if (!forceUpdate && useFlag == this._useFlag)
		{
			return;
		}
		this._useFlag = useFlag;
		if (useFlag)
		{
			this._ButtonSprite.spriteName = "perfumebtn_on";
			this._haveLabel.enabled = false;
			this._numLabel.enabled = false;
			this._useLabel.enabled = true;
		}
		else
		{
			int rankigPointUpNum = DataManager.GetRankigPointUpNum();
			this._numLabel.text = string.Empty + rankigPointUpNum;
			this._ButtonSprite.spriteName = "perfumebtn_off";
			this._haveLabel.enabled = true;
			this._numLabel.enabled = true;
			this._useLabel.enabled = false;
		}
		this.TweenerUpdate();
	}
}
