/*
 * Shows a guest result window that reports the medals gained, asks whether to register the guest,
 * and shows the guest's princess icon. SetUp stores the guest, medal count and both answer
 * actions. It must run before the start step, which reads them, or the user name lookup fails on
 * null.
 */
using System;
using UnityEngine;

public class ConfirmWindowResultGuest2 : ConfirmWindow {
	[SerializeField]
	private UILabel _textGetLabel;
	[SerializeField]
	private UILabel _textFollowLabel;
	[SerializeField]
	private GameObject _iconObject;
	
	private IGuestHimeStatus _guestStatus;
	private int _medalCount;
	private PrincessIconController _icon;
	private Action<ConfirmWindow> _followAction;
	private Action<ConfirmWindow> _notFollowAction;
	
	public ConfirmWindowResultGuest2(){
	}
	
	protected override void OnConfirmStart(){
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowResultGuest2"));
		GameUtility.InitializeLocalTransform (_mainObject, obj);
		var anchor = obj.GetComponent<UIAnchor>();
		anchor.container = this.windowSprite.gameObject;
		this._textGetLabel = obj.transform.Find ("TextGet").GetComponent<UILabel> ();
		this._textFollowLabel = obj.transform.Find ("TextFollow").GetComponent<UILabel> ();
		this._iconObject = obj.transform.Find("Icon").gameObject;
		this._textGetLabel.text = string.Format(Localize.Get("result_guest_window_medalget"), this._guestStatus.userName, this._medalCount);
		// Encoding is turned off on both labels, so markup in the text stays literal.
		this._textGetLabel.supportEncoding = false;
		this._textFollowLabel.text = GameDefine.GetLocalString("result_guest_window_regist");
		this._textFollowLabel.supportEncoding = false;
		
		this._icon = PrincessIconController.CreateFull(this._iconObject, new HimeWork(this._guestStatus), PrincessIconController.IconMode.LV, true);
		// Centers the icon on the Icon object and sets its z to -1.
		this._icon.transform.localPosition = new Vector3(0, 0, -1f);
		
		// The not-follow action goes with NO and the follow action with YES.
		this.AddButtonData(ButtonData.ButtonType.NO, this._notFollowAction);
		this.AddButtonData(ButtonData.ButtonType.YES, this._followAction);
		this.size = new Vector2(540, 510);
		this.yoffset = 0;
	}
	
	public void SetUp(IGuestHimeStatus guestStatus, int medalCount, Action<ConfirmWindow> followAction, Action<ConfirmWindow> notFollowAction)
	{
		this._guestStatus = guestStatus;
		this._medalCount = medalCount;
		this._followAction = followAction;
		this._notFollowAction = notFollowAction;
	}
}
