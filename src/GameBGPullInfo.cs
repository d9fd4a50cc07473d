/*
 * Drives a pull guide made of three child objects: a range marker shown while the tap is held,
 * then a circle followed by an arrow once it is released. ShowObject records the wanted state, and
 * LateUpdate picks states from GameCommonStatus.IsPlayerTapDown and hands them to SwithObject,
 * which plays HOTween scale tweens. The isMotion flag makes each ShowObject call produce one
 * SwithObject pass, and tween callbacks call ShowObject again to chain circle into arrow. Update
 * hides everything through HideRange once the sequence reaches PLAYER_SLASH or the player's
 * collider is off.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

/// <summary>
/// バトル開始時、弾いた時のオプションをコントロールするクラスです。
/// </summary>
public class GameBGPullInfo : MonoBehaviour
{
    public enum PullInfoObject
    {
        NONE,
        CIRCLE,
        ARROW,
        RANGE
    }

    /// <summary>
    /// State that the next SwithObject pass builds; ShowObject writes it.
    /// </summary>
    private PullInfoObject pullState;
    private GameObject arrow;
    private GameObject circle;
    private GameObject range;
    private Vector3 arrowDefaultScale;
    private Vector3 arrowDefaultPosition;
	/// <summary>
	/// Cleared by ShowObject and set by SwithObject, so LateUpdate runs one SwithObject pass per
	/// ShowObject call.
	/// </summary>
	private bool isMotion = false;
	/// <summary>
	/// Blocks Update's hide check until ShowObject is called, and is set again after HideRange so
	/// the hide runs once.
	/// </summary>
	private bool isHide = false;

    // Use this for initialization
	void Start()
	{
		circle = transform.FindChild("Circle").gameObject; 
		arrow = transform.FindChild("Arrow").gameObject;
		range = transform.FindChild("Range").gameObject;

		arrowDefaultScale = new Vector3(0.7f, 0.7f, 0.7f);

		// Near-zero scale is the hidden size that every tween shrinks to and grows from.
		circle.transform.localScale = Vector3.one * 0.001f;
		arrow.transform.localScale = Vector3.one * 0.001f;
		range.transform.localScale = Vector3.one * 0.001f;
		this.ChangeRangeColor(GameDefine.AttributeType.LIGHT);
		
		arrowDefaultPosition = arrow.transform.localPosition;

		circle.SetActive(false);
		arrow.SetActive(false);
		range.SetActive(false);
		
		pullState = PullInfoObject.NONE;

		// Both flags start true, so LateUpdate and Update do nothing until ShowObject is first
		// called.
		isMotion = true;
		isHide = true;
	}

	void LateUpdate()
	{
		if(isMotion) return;
		// A release while in RANGE moves to CIRCLE. While the tap is held, RANGE is requested
		// every frame, replacing any circle or arrow stage and restarting the range tween.
		if(!GameCommonStatus.IsPlayerTapDown && pullState == PullInfoObject.RANGE) {
			this.ShowObject(PullInfoObject.CIRCLE);
			// キャラ内部に入った
			Debug.Log("==== Inner!!!");
		}else if(GameCommonStatus.IsPlayerTapDown){
			this.ShowObject(PullInfoObject.RANGE);
		}
		// Also runs when neither branch matched, building the state queued by a tween callback,
		// such as ARROW.
		this.SwithObject(pullState);
	}

	void Update()
	{
		if (isHide) {
			return;
		}
		// Either condition hides the guide once, after which isHide keeps this check off until the
		// next ShowObject.
		if(GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_SLASH
		   || !GameCommonReference.PlayerTransform.collider.enabled) {
			HideRange();
			isHide = true;
		}
	}
	
    public void ChangeRangeColor(GameDefine.AttributeType colorType)
    {
        Color c = Color.clear;
        Color c2 = Color.clear;
		range.transform.localScale = Vector3.one;

		// Both materials are cleared first and then set from the switch; c2 always ends equal to
		// c.
		range.renderer.material.SetColor("_Color", c);
		circle.renderer.material.SetColor("_Color", c2);

        switch (colorType)
        {
            case GameDefine.AttributeType.NORMAL:
            case GameDefine.AttributeType.LIGHT:
                c = new Color(1f, 0.93f, 0.03f);
                c2 = c;
                break;
            case GameDefine.AttributeType.FIRE:
                c = new Color(1f, 0.31f, 0f);
                c2 = c;
                break;
            case GameDefine.AttributeType.WIND:
                c = new Color(0.22f, 1f, 0.03f);
                c2 = c;
                break;
            case GameDefine.AttributeType.WATER:
                c = new Color(0.06f, 0.8f, 1f);
                c2 = c;
                break;
            case GameDefine.AttributeType.DARK:
                c = new Color(0.71f, 0.26f, 1f);
                c2 = c;
                break;
            // Unknown attributes log an error and fall back to the same color as NORMAL and LIGHT.
            default:
                Debug.LogError("RnageColor is " + colorType);
                c = new Color(1f, 0.93f, 0.03f);
                c2 = c;
                break;
        }
		range.renderer.material.SetColor("_Color", c);
        circle.renderer.material.SetColor("_Color", c2);
    }

    public void ShowObject(PullInfoObject pull)
    {
        pullState = pull;
		isMotion = false;
		isHide = false;
    }

    private void SwithObject(PullInfoObject pull)
    {
		isMotion = true;
        // Reads the field rather than the parameter; LateUpdate passes pullState, so both hold the
        // same value.
        switch(pullState)
        {
            case PullInfoObject.CIRCLE:
                range.transform.localScale = Vector3.one * 0.001f;
                range.SetActive(false);
				
                circle.SetActive(true);
                // When the 0.25 second grow finishes, ARROW is queued for the next LateUpdate.
                HOTween.To(circle.transform, 0.25f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutElastic)
                .OnComplete(()=>
                {
                    ShowObject(PullInfoObject.ARROW);
                }));
                break;
            case PullInfoObject.ARROW:
                arrow.SetActive(true);
				
                HOTween.To(arrow.transform, 0.15f, new TweenParms().Prop("localScale", arrowDefaultScale).Ease(EaseType.EaseInOutBounce)
                .OnComplete(()=>
                {
                    // If the circle was switched off during the grow, the arrow shrinks away and
                    // CIRCLE is queued instead of starting the loop.
                    if (circle.activeInHierarchy)
                    {
                        // Started by name so the string StopCoroutine calls can stop it.
                        StartCoroutine("ArrowLoop");
                    }
                    else
                    {
						StopCoroutine("ArrowLoop");
                        HOTween.To(arrow.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one*0.001f).Ease(EaseType.EaseOutSine)
                        .OnComplete(()=>
                        {
                            arrow.SetActive(false);
                        }));
                        ShowObject(PullInfoObject.CIRCLE);
                    }
                }));
                break;
            case PullInfoObject.RANGE:
                range.SetActive(true);
                HOTween.To(range.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutSine));
                // Circle and arrow are snapped hidden rather than tweened, so their next grow
                // starts from the near-zero scale.
                circle.transform.localScale = Vector3.one * 0.001f;
                circle.SetActive(false);
                this.StopCoroutine("ArrowLoop");
                arrow.transform.localScale = Vector3.one * 0.001f;
                arrow.SetActive(false);
                break;
        }
    }


    private void ArrowMotion()
    {
        // The true argument makes the target relative: each burst moves the arrow 0.3 along local
        // z from where it began, restarting three times.
        HOTween.To(arrow.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0.3f), true)
        .Ease(EaseType.EaseOutSine).Loops(3, LoopType.Restart));
    }

    IEnumerator ArrowLoop()
    {
        while (true){
            yield return new WaitForSeconds(3);
            // Reset before each burst, since the relative tween would otherwise start 0.3 further
            // along each time.
            arrow.transform.localPosition = arrowDefaultPosition;
            ArrowMotion();
        }
    }

	public void HideRange()
	{
		// Circle and arrow shrink over 0.15 and 0.1 seconds and are deactivated when their tweens
		// finish, while the range is hidden at once.
		HOTween.To(circle.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseOutSine)
		               .OnComplete(()=>
		            {
						circle.SetActive(false);
		            }));
		StopCoroutine("ArrowLoop");
		HOTween.To(arrow.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseOutSine)
		               .OnComplete(()=>
		            {
						arrow.SetActive(false);
		            }));

		range.transform.localScale = Vector3.one * 0.001f;
        range.SetActive(false);
	}
}
