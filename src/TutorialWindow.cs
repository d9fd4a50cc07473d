/*
 * A picture window shown alongside tutorial lines. Create loads the prefab under a parent, places
 * and scales it, and leaves its sprite transparent. Show swaps the sprite and fades it in at the
 * talk's speed. Hide fades it out and destroys the object.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// チュートリアルの台詞に合わせて絵を出すウィンドウ
/// </summary>
public class TutorialWindow : MonoBehaviour
{
	[SerializeField] private UISprite _sprite;

	/// <summary>
	/// parentの子として、localPosにscaleの大きさで作る
	/// </summary>
	public static TutorialWindow Create(GameObject parent, Vector3 localPos, string spriteName, float scale)
	{
		// Loads the prefab from Resources on every call; it must carry a TutorialWindow component.
		GameObject go = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/TutorialWindow"));
		GameUtility.InitializeLocalTransform(parent, go);
		go.transform.localPosition = localPos;
		go.transform.localScale = Vector3.one * scale;
		TutorialWindow window = go.GetComponent<TutorialWindow>();
		window._sprite.spriteName = spriteName;
		window._sprite.color = Color.clear;
		return window;
	}

	/// <summary>
	/// 絵を表示する(台詞の送り速度に合わせる)
	/// </summary>
	public void Show(string spriteName, float timeScale)
	{
		if (HOTween.IsTweening(_sprite))
		{
			HOTween.Kill(_sprite);
		}
		_sprite.spriteName = spriteName;
		_sprite.color = Color.clear;
		// Any running fade is killed first, so a quick second Show restarts from clear; at time
		// scale 2 the fade lasts 0.1 s.
		HOTween.To(_sprite, 0.2f / timeScale, new TweenParms().Prop("color", Color.white).Ease(EaseType.Linear));
	}

	/// <summary>
	/// 消して破棄する
	/// </summary>
	public void Hide()
	{
		// The 0.2 s fade ignores the talk speed, and the object is destroyed only once the fade
		// completes.
		HOTween.To(_sprite, 0.2f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.Linear).OnComplete(() => Destroy(gameObject)));
	}
}
