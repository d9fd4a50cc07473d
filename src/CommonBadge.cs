using UnityEngine;
using TalsaRa;
using Holoville.HOTween;

public class CommonBadge : MonoBehaviourExtend
{
	/// <summary>
	/// The label.
	/// </summary>
	[SerializeField]
	private UILabel _label;

	[SerializeField]
	private UIWidget _base;

	/// <summary>
	/// Create the badge under the specified parent.
	/// </summary>
	/// <param name="parent">Parent.</param>
	public static CommonBadge Create(GameObject parent)
	{
		GameObject obj = Instantiate(Resources.Load("Menu/Prefabs/Common/CommonBadge")) as GameObject;
		CommonBadge comp = obj.GetComponent<CommonBadge>();
		comp.MoveParentWithLocalTransform(parent);
		return comp;
	}
	
	/// <summary>
	/// Sets the depth.
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetDepth(int value)
	{
		_base.depth = value;
		// Keeps the text one depth above its backing widget so the count draws on top.
		_label.depth = value + 1;
	}
	
	/// <summary>
	/// Updates the count.
	/// </summary>
	/// <param name="count">Count.</param>
	public void UpdateCount(int count)
	{
		_label.text = count.ToString();
	}
	
	public void ShowEx()
	{
		_label.text = "!";
		Blink();
	}
	
	public void Blink()
	{
		// Skips when a tween already runs on the label, so repeated calls never stack tweens or
		// restart the cycle.
		if(!HOTween.IsTweening(_label))
		{
			_label.color = Color.white;
			
			float amount = (float)127 / 255;
			// Tweens only the label's color between white and 127/255 ≈ 0.5 gray, one second per
			// leg; Loops(-1) with Yoyo repeats forever.
			HOTween.To(_label, 1,new TweenParms().Prop("color",new Color(amount,amount,amount)).Ease(EaseType.EaseInOutSine).Loops(-1, LoopType.Yoyo));
		}
	}
}
