/*
 * Shows rival messages on numbered lines and scrolls them across. SetMessageOnLine creates a label
 * for a line number from the template the first time, then reuses it, parking it at the right
 * edge. StartLeagueMessageScroll moves every label to the left edge over three seconds, then
 * blanks the text and calls the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// リーグ戦のライバルのメッセージ (行ごとに流れる)
/// </summary>
public class LeagueMessagePanel : MonoBehaviour
{
	private const float LINE_HEIGHT = 40f;
	private const float SCROLL_WIDTH = 640f;
	private const float SCROLL_TIME = 3f;

	// 行のひな形
	[SerializeField]
	private UILabel _messageLabel;

	private Dictionary<int, UILabel> _lines = new Dictionary<int, UILabel>();

	/// <summary>
	/// 指定の行にメッセージを置く
	/// </summary>
	public void SetMessageOnLine(LeagueMessage message)
	{
		UILabel label;
		// Each line number keeps its own label, so a later message on the same line replaces its
		// text.
		if (!_lines.TryGetValue(message.line, out label))
		{
			GameObject lineObj = (GameObject)Instantiate(_messageLabel.gameObject);
			GameUtility.InitializeLocalTransform(gameObject, lineObj);
			label = lineObj.GetComponent<UILabel>();
			_lines.Add(message.line, label);
		}
		label.transform.localPosition = new Vector3(SCROLL_WIDTH, -LINE_HEIGHT * (message.line - 1), 0f);
		label.text = message.message;
	}

	/// <summary>
	/// メッセージを右から左へ流し、終わったら消す
	/// </summary>
	public void StartLeagueMessageScroll(Action onEnd)
	{
		StartCoroutine(ScrollMessage(onEnd));
	}

	private IEnumerator ScrollMessage(Action onEnd)
	{
		foreach (UILabel label in _lines.Values)
		{
			// Only x changes, from 640 to -640; each label keeps its line height.
			HOTween.To(label.transform, SCROLL_TIME, new TweenParms().Prop("localPosition", new Vector3(-SCROLL_WIDTH, label.transform.localPosition.y, 0f)).Ease(EaseType.Linear));
		}
		// The wait matches the tween length, so the text is blanked once the motion has ended.
		yield return new WaitForSeconds(SCROLL_TIME);
		ResetMessageCell();
		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// メッセージを消す
	/// </summary>
	public void ResetMessageCell()
	{
		foreach (UILabel label in _lines.Values)
		{
			// Labels stay in the dictionary with empty text rather than being destroyed, so later
			// messages reuse them.
			label.text = string.Empty;
		}
	}
}
