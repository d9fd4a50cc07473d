/*
 * Sends the configured button message on click, but drops the click when the linked drag panel has
 * scrolled and is not accepting clicks.
 */
using UnityEngine;

/// <summary>
/// ドラッグパネル上のUIButtonMessage: スクロールした後の指離しでは送らない
/// </summary>
public class UIButtonMessageExtension : UIButtonMessage
{
	public UISimpleDraggablePanel _dragPanel;

	void OnClick()
	{
		// Same guards as a plain click: disabled component, another trigger, or no function name.
		if (!enabled || trigger != Trigger.OnClick || string.IsNullOrEmpty(functionName))
		{
			return;
		}
		if (_dragPanel != null && _dragPanel.IsScrollMove && !_dragPanel.IsClickEnable)
		{
			return;
		}
		// Without a target, the message goes to this object, which is also passed as the argument.
		GameObject go = (target != null) ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
