using UnityEngine;
/// <summary>
/// スキルターンカウンタ
/// </summary>
public class GameSkillTurnCounter : MonoBehaviour
{
	#region variables
	UIDrawNumber nowDrawNum = null;
	UISprite atoSprite = null;
	#endregion

	/// <summary>
	/// Refference
	/// </summary>
	void Awake()
	{
		nowDrawNum = transform.FindChild("NumNow").GetComponent<UIDrawNumber>();
		atoSprite = transform.FindChild("NumTextAto").GetComponent<UISprite>();
		// Both stay hidden until the first NumberCounter call.
		nowDrawNum.enabled = false;
		atoSprite.enabled = false;
	}

	/// <summary>
	/// ターン数表示
	/// </summary>
	/// <param name="nowNum">Now number.</param>
	public void NumberCounter(int nowNum)
	{
		//前後をまず出しておくよ。
		if (!atoSprite.enabled)
		{
			nowDrawNum.enabled = atoSprite.enabled = true;
		}
		nowDrawNum._number = nowNum;
		// While skills are disabled, the minus replaces the number set just above.
		if (GameCommonStatus.IsHimeSkillDisable)
		{
			nowDrawNum.NoneNumber ("num_common_minus");
		}

	}


	/// <summary>
	/// -表示
	/// </summary>
	public void NoneNumberCounter()
	{
		nowDrawNum.NoneNumber ("num_common_minus");
	}

	/// <summary>
	/// Show
	/// </summary>
	public void Show()
	{
		this.gameObject.SetActive(true);
		Holoville.HOTween.HOTween.To(transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one));
		atoSprite.MarkAsChanged();
	}
	/// <summary>
	/// Hide
	/// </summary>
	public void Hide()
	{
		// Shrinks to 0.001 over 0.2 seconds, then deactivates; Show reactivates it and scales back
		// to one.
		Holoville.HOTween.HOTween.To(transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 0.001f).OnComplete(
			() =>
			{
				this.gameObject.SetActive(false);
			}));

	}
	/// <summary>
	/// Blink
	/// </summary>
	/// <param name="changeColor">Change color.</param>
	/// <param name="interval">Interval.</param>
	/// <param name="displayTime">Display time.</param>
	public void Blink(Color changeColor , float interval , float displayTime)
	{
		nowDrawNum.BlinkColor(changeColor, interval, displayTime);
	}
}
