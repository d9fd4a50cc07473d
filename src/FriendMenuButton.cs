/*
 * Menu button with a value label. Start fixes the positions of both labels, overriding any
 * labelPosition set before it.
 */
using UnityEngine;

public class FriendMenuButton : CommonMenuButton
{
	[SerializeField]
	private UILabel _valueLabel;

void Start()
{
	_title.transform.localPosition = new Vector3(-70f, 9f);
	_valueLabel.transform.localPosition = new Vector3(186f, 9f);
}

	public void SetValue(string text)
	{
		_valueLabel.text = text;
	}

}
