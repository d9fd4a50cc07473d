/// <summary>
/// Plays the enhancement effect over an icon ring of up to eight materials and a target icon.
/// SetParameter must run before Start, because Start reads the material list and target to build
/// the icons. Start then launches one coroutine: fade in, then fill the experience bar with a
/// level-up flash at each wrap, then call switchAction, then run the end and whiteout clips, then
/// call endAction and destroy the object. The bar tween is kept in _tween so a click can jump it to
/// the end. Update also polls debug keys that replay single clips.
/// </summary>
public class FxKyouka : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Start reads slots 0 to 7 here and in the material list, so the list needs at least eight
	/// entries (null entries are allowed).
	/// </summary>
	public UnityEngine.GameObject[] iconParents;
	public PrincessIconController[] himeIcons;
	private UnityEngine.Animation kyoukaAnim;
	private UnityEngine.Animation levelUpAnim;
	private UnityEngine.Animation himeIconAnim;
	private UnityEngine.Animation successAnim;
	private UnityEngine.Animation bgAnim;
	private int poolExp;
	public CommonBarControll expBar;
	/// <summary>
	/// Public and named because the tween animates it by the string "expBarRate"; renaming the
	/// field breaks the tween. During BarAnimation it runs from 0 up to the total bar distance.
	/// </summary>
	public float expBarRate;
	public UILabel txtLevel;
	public UnityEngine.GameObject targetParent;
	public PrincessIconController targetIcon;
	private HimeWork _fromHime;
	private HimeWork _toHime;
	private System.Collections.Generic.List<HimeWork> _materialHimes;
	private bool _isSuperSuccess;
	private System.Action _switchAction;
	private System.Action _endAction;
	/// <summary>
	/// Count of non-null materials; ExpUp plays the icon clip whose name is this number, so 3
	/// materials play clip "3".
	/// </summary>
	private int _size;
	private Holoville.HOTween.Tweener _tween;
	public FxKyouka()
	{
		this.iconParents = new UnityEngine.GameObject[8];
		this.himeIcons = new PrincessIconController[8];
	}
	/// <summary>
	/// Only stores values; it must be called before Start runs.
	/// </summary>
	public void SetParameter(HimeWork fromHime, HimeWork toHime, System.Collections.Generic.List<HimeWork> materialHimes, bool isSuperSuccess, System.Action switchAction, System.Action endAction)
	{
		this._fromHime = fromHime;
		this._toHime = toHime;
		this._materialHimes = materialHimes;
		this._isSuperSuccess = isSuperSuccess;
		this._switchAction = switchAction;
		this._endAction = endAction;
	}
	private void Start()
	{
		this.kyoukaAnim = this.transform.Find("fx_kyouka_base").animation;
		this.levelUpAnim = this.transform.Find("fx_kyouka_lvup").animation;
		this.successAnim = this.transform.Find("fx_kyouka_success").animation;
		this.bgAnim = this.transform.Find("fx_kyouka_bg").animation;
		this.himeIconAnim = base.animation;
		this._size = 0;
		// Null material slots still get an icon but are not counted in _size.
		for (int i = 0; i < 8; i++)
		{
			this.himeIcons[i] = PrincessIconController.CreateFull(this.iconParents[i], this._materialHimes[i], PrincessIconController.IconMode.NONE, true);
			if (this._materialHimes[i] != null)
			{
				this._size++;
			}
		}
		this.targetIcon = PrincessIconController.CreateFull(this.targetParent, this._toHime, PrincessIconController.IconMode.NONE, true);
		base.StartCoroutine(this.StartKyoukaEffect());
	}
	private void Update()
	{
		this.TestAnimation();
	}
	/// <summary>
	/// Completing the tween jumps the bar to its end and fires OnStepComplete, which sets the final
	/// level and fill. Before BarAnimation creates the tween, a click does nothing.
	/// </summary>
	private void OnClick()
	{
		if (this._tween != null)
		{
			this._tween.Complete();
		}
	}
	/// <summary>
	/// Stopping first makes the clip restart, so several level-ups in quick succession each replay
	/// the flash.
	/// </summary>
	private void LevelUp()
	{
		if (this.levelUpAnim.isPlaying)
		{
			this.levelUpAnim.Stop("lvup");
		}
		this.levelUpAnim.Play("lvup");
	}
	private void CallPrincessInformation()
	{
		UnityEngine.Debug.Log("call PrincessInformation");
		if (this._switchAction != null)
		{
			this._switchAction();
		}
	}
	/// <summary>
	/// Each phase waits for its clip length before the next one starts, so the clips play one after
	/// another rather than overlapping.
	/// </summary>
	private System.Collections.IEnumerator StartKyoukaEffect()
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);
		this.kyoukaAnim.Play("fadein");
		yield return new UnityEngine.WaitForSeconds(this.kyoukaAnim["fadein"].length);
		this.bgAnim.Play("idle");
		this.kyoukaAnim.Play("fadeout");
		yield return new UnityEngine.WaitForSeconds(this.kyoukaAnim["fadeout"].length);
		// ExpUp is started by its string name, so renaming the method makes this step do nothing
		// without any compile error.
		yield return base.StartCoroutine("ExpUp");
		this.CallPrincessInformation();
		yield return base.StartCoroutine(this.EndPowerup());
		if (this._endAction != null)
		{
			this._endAction();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
	private System.Collections.IEnumerator ExpUp()
	{
		this.expBarRate = (float)this._fromHime.Exp / (float)this._fromHime.MaxExp;
		this.expBar.SetTarget(this.expBarRate, false);
		this.txtLevel.text = this._fromHime.Lv.ToString();
		yield return new UnityEngine.WaitForSeconds(1f);
		this.kyoukaAnim.Play("start");
		// Plays the icon clip named after the material count set in Start.
		this.himeIconAnim.Play(this._size.ToString());
		yield return new UnityEngine.WaitForSeconds(this.kyoukaAnim["start"].length);
		if (this._isSuperSuccess)
		{
			this.successAnim.Play("success");
			yield return new UnityEngine.WaitForSeconds(this.successAnim["success"].length);
		}
		this.kyoukaAnim.Play("expupStart");
		yield return new UnityEngine.WaitForSeconds(this.kyoukaAnim["expupStart"].length);
		this.kyoukaAnim.Play("expup");
		if (this._isSuperSuccess)
		{
			this.successAnim.Play("gauge");
		}
		yield return base.StartCoroutine(this.BarAnimation());
		UnityEngine.Debug.Log("Gauge Animation Start");
	}
	private System.Collections.IEnumerator BarAnimation()
	{
		// Fill fraction of the bar before and after; a MaxExp of 0 counts as an empty bar.
		float barLength = (this._fromHime.MaxExp != 0) ? ((float)this._fromHime.Exp / (float)this._fromHime.MaxExp) : 0f;
		float newLength = (this._toHime.MaxExp != 0) ? ((float)this._toHime.Exp / (float)this._toHime.MaxExp) : 0f;
		// Number of full bars passed between the two levels. For example, Lv 5 to Lv 7 gives 1.
		int levelCount = this._toHime.Lv - this._fromHime.Lv - 1;
		UnityEngine.Debug.LogWarning(string.Concat(new object[]
		{
			"from:",
			barLength,
			" to:",
			newLength,
			" exp:",
			this._fromHime.Exp,
			" MaxExp:",
			this._fromHime.MaxExp,
			" Exp:",
			this._fromHime.Exp
		}));
		// Total distance in bar units, which is also the tween's duration in seconds. For example,
		// going from 0.4 at Lv 5 to 0.25 at Lv 7 gives 1 - 0.4 + 0.25 + 1 = 1.85.
		float _expAnimeLength = 1f - barLength + newLength + (float)levelCount;
		UnityEngine.Debug.LogWarning("Length:" + _expAnimeLength);
		// Offset added to the tweened value; it drops by 1 at each wrap, so the shown fill stays
		// within one bar.
		float tmpLength = barLength;
		this.expBarRate = 0f;
		this._tween = Holoville.HOTween.HOTween.To(this, _expAnimeLength, new Holoville.HOTween.TweenParms().Ease(Holoville.HOTween.EaseType.EaseOutQuad).Prop("expBarRate", _expAnimeLength).OnUpdate(delegate
		{
			// Continuing the example, when expBarRate reaches 0.6 the sum hits 1. The level label
			// goes up by one, tmpLength becomes -0.6, and the bar shows 0 and refills from there.
			if (tmpLength + this.expBarRate >= 1f)
			{
				this.LevelUp();
				UnityEngine.Debug.LogWarning("up");
				int level;
				// A label that is not a number is left as it is.
				if (int.TryParse(this.txtLevel.text, out level))
				{
					this.txtLevel.text = (level + 1).ToString();
				}
				tmpLength -= 1f;
			}
			this.expBar.SetTarget(tmpLength + this.expBarRate, false);
		}).OnStepComplete(delegate
		{
			this.txtLevel.text = this._toHime.Lv.ToString();
			this.expBar.SetTarget(newLength, false);
		}));
		yield return base.StartCoroutine(this._tween.WaitForCompletion());
		yield break;
	}
	/// <summary>
	/// The success clip only ends if it was started in ExpUp. After the end clip, the bg and icons
	/// go back to their default clips, then the whiteout runs.
	/// </summary>
	private System.Collections.IEnumerator EndPowerup()
	{
		this.kyoukaAnim.Play("end");
		if (this._isSuperSuccess)
		{
			this.successAnim.Play("end");
		}
		yield return new UnityEngine.WaitForSeconds(this.kyoukaAnim["end"].length);
		this.bgAnim.Play("default");
		this.himeIconAnim.Play("default");
		yield return new UnityEngine.WaitForSeconds(0.65f);
		this.kyoukaAnim.Play("whiteout");
		yield return new UnityEngine.WaitForSeconds(this.kyoukaAnim["whiteout"].length);
	}
	/// <summary>
	/// Debug keys: L flashes level-up, A resets clips, S restarts the whole effect, F runs the
	/// ending, K plays success.
	/// </summary>
	private void TestAnimation()
	{
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.L))
		{
			this.levelUpAnim.Play("lvup");
		}
		else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.A))
		{
			this.kyoukaAnim.Play("default");
			this.himeIconAnim.Play("default");
		}
		else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.S))
		{
			base.StartCoroutine(this.StartKyoukaEffect());
		}
		else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.F))
		{
			base.StartCoroutine(this.EndPowerup());
		}
		else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.K))
		{
			this.successAnim.Play("success");
		}
	}
}
