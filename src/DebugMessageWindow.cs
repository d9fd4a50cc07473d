/*
 * Shows a message on the child Label, then after interval seconds plays every child TweenColor in
 * reverse and destroys the object when a tween reports that it has finished.
 */
using System;
using UnityEngine;

public class DebugMessageWindow : MonoBehaviour
{
	public float interval;

	public string message;

	private float startTime;

	private void Start()
	{
		base.transform.Find("Label").GetComponent<UILabel>().text = this.message;
		this.startTime = Time.time;
	}

	private void Update()
	{
		if (Time.time - this.startTime > this.interval)
		{
			TweenColor[] tweenColors = base.GetComponentsInChildren<TweenColor>();
			for (int i = 0; i < tweenColors.Length; i++)
			{
				TweenColor tweenColor = tweenColors[i];
				tweenColor.eventReceiver = base.gameObject;
				tweenColor.callWhenFinished = "OnTweenEnd";
				tweenColor.Play(false);
			}
		}
	}

	public void OnTweenEnd()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Call this before Start runs, because Start copies message into the label only once.
	/// </summary>
	public void SetMessage(string message, float interval)
	{
		this.interval = interval;
		this.message = message;
	}
}
