/*
 * Shows the label from SetData and runs its callback on OnClick; with no callback set, a click
 * does nothing.
 */
using UnityEngine;

/// <summary>
/// ウィンドウ確認リストのセル (タップでウィンドウを開く)
/// </summary>
public class WindowCheckCell : MonoBehaviour
{
	[SerializeField]
	private UILabel _label;

	private System.Action _onClick;

	public void SetData(string label, System.Action onClick)
	{
		_label.text = label;
		_onClick = onClick;
	}

	void OnClick()
	{
		if (_onClick != null)
		{
			_onClick();
		}
	}
}
