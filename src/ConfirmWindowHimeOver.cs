/*
 * Warns that the owned hime count has reached its limit, showing the current count against
 * maxHimeCt, with buttons leading to party and shop. One of the public SetUp methods must run
 * before the window starts. It snapshots both counts from DataManager and stores the callbacks
 * that OnConfirmStart attaches to the buttons.
 */
using UnityEngine;
using System;

public class ConfirmWindowHimeOver : ConfirmWindow 
{
	private int _nowCount;
	private int _targetCount;
	
	private UILabel _titleLabel;
	private UILabel _mesgLabel;
	private UILabel _nowLabel;
	private UILabel _targetLabel;
	
	private Action<ConfirmWindow> _onParty;
	private Action<ConfirmWindow> _onShop;

	private bool _isForGacha;

	public void SetUpForGacha(Action<ConfirmWindow> onParty, Action<ConfirmWindow> onShop)
	{
		SetUp(onParty, onShop, true);
	}

	public void SetUp(Action<ConfirmWindow> onParty, Action<ConfirmWindow> onShop)
	{
		SetUp(onParty, onShop, false);
	}

	/// <summary>
	/// Counts are read at setup time, not at display time. With 98 hime owned and a limit of 100,
	/// the labels read "98" and "/ 100".
	/// </summary>
	private void SetUp(Action<ConfirmWindow> onParty, Action<ConfirmWindow> onShop, bool isForGacha)
	{
		_nowCount = DataManager.GetUserStatus().himeList.Count;
		_targetCount = DataManager.GetUserBaseStatus().maxHimeCt;
		_onParty = onParty;
		_onShop = onShop;
		_isForGacha = isForGacha;
	}

	protected override void OnConfirmStart()
	{
		GameObject mainObject = (GameObject)Instantiate( 
			          Resources.Load("Shared/Prefabs/ConfirmWindowHimeOver") );
		GameUtility.InitializeLocalTransform( _mainObject, mainObject );
		mainObject.GetComponent<UIAnchor>().container = windowSprite.gameObject;

		_titleLabel = mainObject.transform.Find("Title").GetComponent<UILabel>();
		// The gacha variant formats its title with DataManager.GachaMaxHimeCountPlus; the other
		// variant uses a fixed local string.
		if(_isForGacha )
		{
			_titleLabel.text = string.Format(GameDefine.GetLocalString( "hime_limit_over_title_gacha" )
			                                , DataManager.GachaMaxHimeCountPlus);
		}
		else
		{
			_titleLabel.text = GameDefine.GetLocalString( "hime_limit_over_title" );
		}
		_nowLabel = mainObject.transform.Find("Now").GetComponent<UILabel>();
		_targetLabel = mainObject.transform.Find("Target").GetComponent<UILabel>();
		_nowLabel.text = _nowCount.ToString();
		_targetLabel.text = "/ " + _targetCount;
		

		AddButtonData( ButtonData.ButtonType.TO_PARTY, _onParty );
		AddButtonData(ButtonData.ButtonType.TO_SHOP, _onShop );

		size = new Vector2( 540f, 446f );
		yoffset = 0f;
	}

}
