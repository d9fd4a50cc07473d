/*
 * Plays two clips at once on one armature: "default" on layer 1 is limited to the texture joint,
 * and "scrolling" on layer 2 is limited to the ground joint, both blending at full weight.
 * Pressing T toggles the scroll clip's speed between 0 and 1, pausing or resuming the ground.
 */
using System.Collections;
using UnityEngine;
public class StageTest : MonoBehaviour
{
	public Transform cloudJoint;
	public Transform groundJoint;
	public AnimationState DefaultAnim;
	public AnimationState ScrollAnim;
	private bool DefaultBodyFlg;
	private bool GlanceBodyFlg;
	private void Awake()
	{
		this.cloudJoint = this.transform.Find("Armature").transform.Find("texture");
		this.groundJoint = this.transform.Find("Armature").transform.Find("ground");
		this.ScrollAnim = base.animation["scrolling"];
		this.ScrollAnim.layer = 2;
		this.ScrollAnim.blendMode = AnimationBlendMode.Blend;
		// The mixing transform limits the clip to the ground joint and its children, so the two
		// layers never drive the same bones.
		this.ScrollAnim.AddMixingTransform(this.groundJoint);
		this.DefaultAnim = base.animation["default"];
		this.DefaultAnim.layer = 1;
		this.DefaultAnim.blendMode = AnimationBlendMode.Blend;
		this.DefaultAnim.enabled = true;
		this.DefaultAnim.AddMixingTransform(this.cloudJoint);
		base.animation.Play("default");
		this.ScrollAnim.weight = 1f;
		this.DefaultAnim.weight = 1f;
	}
	private IEnumerator DoScrollAnim()
	{
		// A speed of exactly 0 resumes at 1; any other speed pauses.
		if (this.ScrollAnim.speed == 0f)
		{
			this.ScrollAnim.speed = 1f;
		}
		else
		{
			this.ScrollAnim.speed = 0f;
		}
		yield return new WaitForSeconds(0f);
	}
	private void Update()
	{
		if (UnityEngine.Input.GetKeyDown(KeyCode.T))
		{
			base.StartCoroutine(this.DoScrollAnim());
		}
	}
}
