/*
 * Shows a combo burst sprite at one of several sizes and hides it again, driving all motion
 * through HOTween tweens on the sprite's alpha and this object's transform. The child "Bomb"
 * sprite is found once and cached. It starts disabled, SetBombNumber enables it, and only the
 * completion of Hide's shrink tween disables it again.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameComboBomb : MonoBehaviour
{
	[SerializeField]
	const string bombSpriteName = "effect_bomb";
	UISprite bomb;

	private UISprite GetUISprite()
	{
		if (bomb == null) {
			bomb = transform.FindChild("Bomb").GetComponent<UISprite>();
		}
		return bomb;
	}

	private void Start ()
	{
		GetUISprite().enabled = false;
	}
	/// <summary>
	/// 爆発するぜ
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetBombNumber (int num)
	{
		// The sprite name is the base name plus the number, so num 2 selects "effect_bomb2". The
		// name is reassigned only when it differs.
		if (GetUISprite().spriteName != bombSpriteName + num.ToString()) {
			GetUISprite().spriteName = bombSpriteName + num.ToString();
		}

		// The final scale is 1 for any num except 2, which gives 1.5, and 3, which gives 2.
		float scale = 1;
		if (num == 2) scale = 1.5f;
		if (num == 3) scale = 2;
		
		GetUISprite().enabled = true;
		GetUISprite().alpha = 0;
		HOTween.To (GetUISprite(), 0.15f, new TweenParms ()
		     .Prop ("alpha", 1f)
		     .Ease (EaseType.Linear)
		);
		
		// The object spins to -720 degrees while shrinking to 0.8 in 0.15 s, then spins to +720
		// while growing to the final scale in 0.2 s.
		Sequence seq = new Sequence();
		seq.Append (HOTween.To(transform, 0.15f, new TweenParms()
		            .Prop ("localScale", Vector3.one * 0.8f)
		            .Prop ("localRotation", new Vector3(0, 0, -720))
		            .Ease (EaseType.EaseOutQuad)
		            ));
		seq.Append (HOTween.To(transform, 0.2f, new TweenParms()
		            .Prop ("localScale", Vector3.one * scale)
					.Prop ("localRotation", new Vector3(0, 0, 720))
		            .Ease (EaseType.Linear)
		            ));
		seq.Play ();
		
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide(float delay = 0)
	{
		HOTween.To (transform, 0.2f, new TweenParms ()
		     .Prop ("localScale", Vector3.one * 0.4f)
		     .Ease (EaseType.EaseInQuad)
		     .Delay (delay)
		     .OnComplete (()=>{
			GetUISprite().enabled = false;
			return;
		}));

		HOTween.To (GetUISprite(), 0.2f, new TweenParms ()
		     .Prop ("alpha", 0f)
		     .Ease (EaseType.Linear)
		     .Delay (delay));
	}
}
