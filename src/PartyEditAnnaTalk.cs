/*
 * When enabled, the bubble grows from near-zero scale with an overshoot after a short delay. The
 * label is then cleared and its original text is tweened back in slightly later.
 */
using UnityEngine;
using Holoville.HOTween;

public class PartyEditAnnaTalk : MonoBehaviour {

	[SerializeField]
	private UILabel _label;
	private string _text;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		transform.localScale = Vector3.one * 0.01f;
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one)
		           .Delay(0.2f).Ease(EaseType.EaseOutBack));

		_text = _label.text;
		_label.text = string.Empty;
		HOTween.To(_label, 0.3f, new TweenParms().Prop("text", _text).Delay(0.4f));
	}
}
