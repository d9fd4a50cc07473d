/// <summary>
/// Plays the evolution effect. SetParameter must run before Start, which builds eight material
/// icons (blank ones past the list's count) and a target icon showing fromHime. A coroutine fades
/// in, calls switchAction right after the fade-in, plays the start clip, and then waits until the
/// base animation stops or a click sets _skip. EndShinka then blends the icons and bg back to
/// default, plays the whiteout, calls endAction and destroys the object.
/// </summary>
public class FxShinka : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] iconParents;
	public PrincessIconController[] himeIcons;
	private UnityEngine.Animation shinkaAnim;
	private UnityEngine.Animation himeIconAnim;
	private UnityEngine.Animation bgAnim;
	public UnityEngine.GameObject targetParent;
	public PrincessIconController targetIcon;
	private HimeWork _fromHime;
	private System.Collections.Generic.List<HimeWork> _materialHimes;
	private System.Action _switchAction;
	private System.Action _endAction;
	private int _size;
	/// <summary>
	/// Set by OnClick and read only in the wait loop, where it cuts the start clip short.
	/// </summary>
	private bool _skip;
	public FxShinka()
	{
		this.iconParents = new UnityEngine.GameObject[8];
		this.himeIcons = new PrincessIconController[8];
	}
	private void Start()
	{
		this.shinkaAnim = this.transform.Find("fx_shinka_base").animation;
		this.bgAnim = this.transform.Find("fx_kyouka_bg").animation;
		this.himeIconAnim = base.animation;
		for (int i = 0; i < 8; i++)
		{
			// Lists shorter than eight fill the remaining slots with icons built from null.
			if (this._materialHimes.Count > i)
			{
				this.himeIcons[i] = PrincessIconController.CreateFull(this.iconParents[i], this._materialHimes[i], PrincessIconController.IconMode.NONE, true);
			}
			else
			{
				this.himeIcons[i] = PrincessIconController.CreateFull(this.iconParents[i], null, PrincessIconController.IconMode.NONE, true);
			}
		}
		this.targetIcon = PrincessIconController.CreateFull(this.targetParent, this._fromHime, PrincessIconController.IconMode.NONE, true);
		base.StartCoroutine(this.StartKyoukaEffect());
	}
	public void SetParameter(HimeWork fromHime, HimeWork toHime, System.Collections.Generic.List<HimeWork> materialHimes, System.Action switchAction, System.Action endAction)
	{
		this._fromHime = fromHime;
		this._materialHimes = materialHimes;
		this._switchAction = switchAction;
		this._endAction = endAction;
	}
	private void Update()
	{
		this.TestAnimation();
	}
	private void OnClick()
	{
		this._skip = true;
	}
	private void CallPrincessInformation()
	{
		UnityEngine.Debug.Log("call PrincessInformation");
		if (this._switchAction != null)
		{
			this._switchAction();
		}
	}
	private System.Collections.IEnumerator StartKyoukaEffect()
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);
		this.shinkaAnim.Play("fadein");
		yield return new UnityEngine.WaitForSeconds(this.shinkaAnim["fadein"].length);
		this.CallPrincessInformation();
		this.bgAnim.Play("idle");
		this.shinkaAnim.Play("fadeout");
		yield return new UnityEngine.WaitForSeconds(this.shinkaAnim["fadeout"].length);
		this.shinkaAnim.Play("start");
		yield return new UnityEngine.WaitForSeconds(1f);
		// The clip name is the list's Count, null entries included, so a list of four picks clip
		// "4".
		this.himeIconAnim.Play(this._materialHimes.Count.ToString());
		// Yields once per frame until the base animation stops playing or a click is seen.
		while (this.shinkaAnim.isPlaying)
		{
			if (this._skip)
			{
				break;
			}
			yield return 0;
		}
		yield return base.StartCoroutine(this.EndShinka());
	}
	private System.Collections.IEnumerator EndShinka()
	{
		this.bgAnim.Play("default");
		// Blend fades toward the clip without stopping the other clips, unlike Play.
		this.himeIconAnim.Blend("default");
		yield return new UnityEngine.WaitForSeconds(0.65f);
		this.shinkaAnim.Blend("whiteout");
		yield return new UnityEngine.WaitForSeconds(this.shinkaAnim["whiteout"].length);
		if (this._endAction != null)
		{
			this._endAction();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
	/// <summary>
	/// Debug keys: A resets clips, S restarts the effect, F runs the ending.
	/// </summary>
	private void TestAnimation()
	{
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.A))
		{
			this.shinkaAnim.Play("default");
			this.himeIconAnim.Play("default");
		}
		else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.S))
		{
			base.StartCoroutine(this.StartKyoukaEffect());
		}
		else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.F))
		{
			base.StartCoroutine(this.EndShinka());
		}
	}
}
