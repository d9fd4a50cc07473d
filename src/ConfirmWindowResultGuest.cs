/*
 * Shows a guest result window with a medal-count message and the guest's princess icon, closed by
 * one green button. SetUp stores the guest, medal count and OK action, and must run before the
 * start step, which reads all three.
 */
using System;
using UnityEngine;

public class ConfirmWindowResultGuest : ConfirmWindow {
	[SerializeField]
	private UILabel _textLabel;
	[SerializeField]
	private GameObject _iconObject;

	private IGuestHimeStatus _guestStatus;
	private int _medalCount;
	private PrincessIconController _icon;
	private Action<ConfirmWindow> _okAction;

	public ConfirmWindowResultGuest(){
	}
	
	protected override void OnConfirmStart(){
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowResultGuest"));
		GameUtility.InitializeLocalTransform (_mainObject, obj);
		var anchor = obj.GetComponent<UIAnchor>();
		anchor.container = this.windowSprite.gameObject;
		this._textLabel = obj.transform.Find ("Text").GetComponent<UILabel> ();
		this._iconObject = obj.transform.Find("Icon").gameObject;
		// The localized format takes the guest user name as argument 0 and the medal count as
		// argument 1.
		this._textLabel.text = string.Format(Localize.Get("result_guest_window_medalget"), this._guestStatus.userName, this._medalCount);
		// With NGUI encoding off, markup in the user name is shown as plain text.
		this._textLabel.supportEncoding = false;

		this._icon = PrincessIconController.CreateFull(this._iconObject, new HimeWork(this._guestStatus), PrincessIconController.IconMode.LV, true);
		this._icon.transform.localPosition = new Vector3(0, 0, -1f);
		
		this.AddButtonData(ButtonData.ButtonType.CLOSE_GREEN, this._okAction);
		this.size = new Vector2(540, 446);
		this.yoffset = 0;
	}

	public void SetUp(IGuestHimeStatus guestStatus, int medalCount, Action<ConfirmWindow> okAction)
	{
		this._guestStatus = guestStatus;
		this._medalCount = medalCount;
		this._okAction = okAction;
	}
}
