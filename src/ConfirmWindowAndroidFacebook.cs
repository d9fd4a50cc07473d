/*
 * Shows a message with commit and cancel buttons. SetUp stores the text and two callbacks before
 * the window starts. OnConfirmStart loads the prefab, puts the text into its label and points each
 * button's UIButtonMessage at this component's OnCommit or OnCancel, which invoke the stored
 * callback only if one was given.
 */
using UnityEngine;

public class ConfirmWindowAndroidFacebook : ConfirmWindow
{
	private System.Action _toCommit;
	private System.Action _toCancel;
	private string _msg;

	private UILabel _msgLabel;

	protected override void OnConfirmStart()
	{
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowAndroidFacebook"));
		GameUtility.InitializeLocalTransform(_mainObject, obj);

		UIButtonMessage cancel = obj.transform.Find("CancelBtn/Btn").GetComponent<UIButtonMessage>();
		UIButtonMessage commit = obj.transform.Find("CommitBtn/Btn").GetComponent<UIButtonMessage>();
		cancel.target = gameObject;
		cancel.functionName = "OnCancel";
		commit.target = gameObject;
		commit.functionName = "OnCommit";

		_msgLabel = obj.transform.Find("MsgLabel").GetComponent<UILabel>();
		_msgLabel.text = _msg;

		size = new Vector2(526f, 388f);
		yoffset = 0.0f;
	}

	private void OnCommit()
	{
		if(_toCommit != null)
		{
			_toCommit();
		}
	}

	private void OnCancel()
	{
		if(_toCancel != null)
		{
			_toCancel();
		}
	}

	public void SetUp(string msg, System.Action toMailer, System.Action toCancel)
	{
		_msg = msg;
		_toCommit = toMailer;
		_toCancel = toCancel;
	}
}
