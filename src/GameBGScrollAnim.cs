/*
 * Drives the stage background: Awake sorts child objects by name into the field layer, an optional
 * foreground layer, a boss effect and a "BeltScroll" effect root. Start stops their "default"
 * clips, InitBgScrollAnim starts them, and StartScroll and StopScroll tween the clips' playback
 * speed with HOTween, so scrolling speeds up and slows down smoothly. The boss effect stays hidden
 * until ShowBoss, and HideBoss plays its "hide" clip before deactivating it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameBGScrollAnim : MonoBehaviour
{
	private Animation fieldScrollAnim;
	private Animation fgScrollAnim;
	private Animation bossEffectAnim;
	private GameObject fxObj;
	private Transform effectRootObj;

	private string def = "default";

	// Use this for initialization
	void Awake()
	{
		for (int count = transform.childCount, i = 0; i < count; i++)
		{
			GameObject obj = transform.GetChild(i).gameObject;

			// Checks run in order, so a name containing both "fg" and "field" is treated as the
			// foreground.
			if (obj.name.IndexOf("fg") >= 0)
			{
				fgScrollAnim = obj.GetComponent<Animation>();
			}
			else if (obj.name.IndexOf("field") >= 0)
			{
				fieldScrollAnim = obj.GetComponent<Animation>();

				for (int childCount = obj.transform.childCount, ix = 0; ix < childCount; ix++)
				{
					string name = obj.transform.GetChild(ix).name;
					// The match ignores case, and if several children match, the last one wins.
					if (string.Compare(name, "BeltScroll", true) == 0)
					{
						effectRootObj = obj.transform.FindChild(name);
					}
				}
				if (effectRootObj == null)
				{
					Debug.LogWarning("Cant Find effectRoot!!");
				}
			}
			else if (obj.name.IndexOf("fx") >= 0)
			{
				bossEffectAnim = obj.GetComponent<Animation>();
				// The AnimationState converts to false when the clip is absent.
				if (bossEffectAnim[def])
				{
					// ClampForever keeps the effect on its final frame after playing.
					bossEffectAnim[def].wrapMode = WrapMode.ClampForever;
				}
				fxObj = obj;
				obj.SetActive(false);
			}
			else if (obj.name.IndexOf("event") >= 0)
			{
				continue;
			}

		}
	}
	private void Start()
	{
		fieldScrollAnim.Stop(def);
		if (fgScrollAnim != null)
		{
			fgScrollAnim.Stop(def);
		}
	}

	IEnumerator DoScrollAnim(float scroll_speed)
	{
		// Toggles both layers between stopped and scroll_speed, based on the field layer's current
		// speed.
		if (fieldScrollAnim[def].speed == 0.0f)
		{
			fieldScrollAnim[def].speed = scroll_speed;
			fgScrollAnim[def].speed = scroll_speed;
		}
		else
		{
			fieldScrollAnim[def].speed = 0.0f;
			fgScrollAnim[def].speed = 0.0f;
		}
		yield return new WaitForSeconds(0.0f);
	}

	void Update()
	{
	}

	void OnDestroy()
	{
	}

	/// <param name="scroll_speed"></param>
	public void InitBgScrollAnim(float scroll_speed)
	{
		// The field layer plays at its current speed, and only the foreground is given
		// scroll_speed here.
		fieldScrollAnim.Play(def);
		if (fgScrollAnim != null)
		{
			fgScrollAnim[def].speed = scroll_speed;
			fgScrollAnim.Play(def);
		}
	}

	public void StartScroll(float scroll_speed = 1.0f)
	{
		// Tweens the current speed to the target over 0.5 s; e.g. from 0 to 1 the scroll eases in.
		HOTween.To(fieldScrollAnim[def], 0.5f, new TweenParms().Prop("speed", scroll_speed));
		if (fgScrollAnim != null)
		{
			HOTween.To(fgScrollAnim[def], 0.5f, new TweenParms().Prop("speed", scroll_speed));
		}
	}

	public void StopScroll()
	{
		HOTween.To(fieldScrollAnim[def], 0.75f, new TweenParms().Prop("speed", 0.0f));
		if (fgScrollAnim != null)
		{
			HOTween.To(fgScrollAnim[def], 0.75f, new TweenParms().Prop("speed", 0.0f));
		}
	}

	public void ShowBoss(float speed)
	{
		fxObj.SetActive(true);
		bossEffectAnim[def].speed = speed;
		bossEffectAnim.Play(def);
	}

	public void HideBoss(float speed = 1f)
	{
		if (bossEffectAnim["hide"])
		{
			bossEffectAnim["hide"].speed = speed;
			bossEffectAnim.Play("hide");
			AnimationClip clip = bossEffectAnim.GetClip("hide");
			// E.g. a 1 s clip at speed 2 gives 2.1 s, with 0.1 s added as margin before
			// deactivating.
			float delay = clip.length * speed + 0.1f;
			Delayed.Execute(() => fxObj.SetActive(false), delay);
		}
		else
		{
			Debug.LogWarning("#### bossFx dont have hide animation!!");
		}
	}

	public Transform GetEffectRoot()
	{
		return effectRootObj;
	}

	public Transform GetFieldTrans()
	{
		return fieldScrollAnim != null ? fieldScrollAnim.transform : null;
	}

}
