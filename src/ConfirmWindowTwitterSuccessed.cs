/*
 * Builds the content of a confirm window that reports the reward for a share post. It loads a
 * prefab into the base window, finds its text, icon and receive label, and then picks one of two
 * layouts. If the DTO carries share items, the type of the first item chooses between an icon with
 * an amount and a plain message. Otherwise a localized already-received message is chosen from
 * probablyItemType. Both properties must be set before the window starts.
 */
using UnityEngine;

public class ConfirmWindowTwitterSuccessed : ConfirmWindow
{
	public UserSNSPostIncentiveHistoryDto receiveDto{ get; set;}
	/// <summary>
	/// Read only when receiveDto has no share items.
	/// </summary>
	public GameDefine.ItemType probablyItemType { get; set;}

	private UILabel itemReceiveLabel;
	private UISprite itemIcon;

	protected override Vector4 WindowSize
	{
		get
		{
			return new Vector4(0, 0, 540, 420);
		}
	}

	protected override void OnConfirmStart()
	{
		var window = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowTwitterSuccessed"));
		GameUtility.InitializeLocalTransform(_mainObject, window);

		var anchor = window.transform.GetComponent<UIAnchor>();
		// Anchors the prefab to the base window's sprite so that it is laid out inside that frame.
		anchor.container = windowSprite.gameObject;

		mainLabel = window.transform.Find("Text").GetComponent<UILabel>();
		itemIcon = window.transform.Find("Icon").GetComponent<UISprite>();
		itemReceiveLabel = window.transform.Find("ItemReceiveLabel").GetComponent<UILabel>();

		// The null check comes before Count, so a missing list also leads to the already-received
		// layout.
		if (receiveDto.shareItem != null && receiveDto.shareItem.Count > 0)
		{
			UpdateIncentiveReceive();
		}
		else
		{
			UpdateAlreadyReceive();
		}

		size = new Vector2(420f, 540f);
		yoffset = 0f;
	}

	protected void UpdateIncentiveReceive()
	{
		string langKey = string.Empty;
		// Only the first share item is shown. A type not listed here leaves the visibility of the
		// widgets as the prefab set it.
		switch(receiveDto.shareItem[0].type)
		{
		case GameDefine.ItemType.POINT:
			itemIcon.gameObject.SetActive(true);

			itemIcon.spriteName = "shop_icon_medal";
			itemReceiveLabel.gameObject.SetActive(true);

			langKey = Localize.Get("share_receive_point");
			// The amount fills the placeholder in the localized format string.
			itemReceiveLabel.text = string.Format(langKey, receiveDto.shareItem[0].num);

			mainLabel.gameObject.SetActive(false);
			break;
		case GameDefine.ItemType.MOON_PIECE:
			itemIcon.gameObject.SetActive(true);

			itemIcon.spriteName = "shop_icon_moon";
			itemReceiveLabel.gameObject.SetActive(true);

			langKey = Localize.Get("share_receive_moon_piece");
			itemReceiveLabel.text = string.Format(langKey, receiveDto.shareItem[0].num);

			mainLabel.gameObject.SetActive(false);
			break;
		case GameDefine.ItemType.COST_OVER_RECOVERY:
			mainLabel.gameObject.SetActive(true);
			mainLabel.text = Localize.Get("share_receive_cost_over");

			itemIcon.gameObject.SetActive(false);
			itemReceiveLabel.gameObject.SetActive(false);
			break;
		case GameDefine.ItemType.QUEST_CONTINUE:
			mainLabel.gameObject.SetActive(true);
			mainLabel.text = Localize.Get("share_receive_continue");

			itemIcon.gameObject.SetActive(false);
			itemReceiveLabel.gameObject.SetActive(false);
			break;
		}
	}

	protected void UpdateAlreadyReceive()
	{
		itemIcon.gameObject.SetActive(false);
		itemReceiveLabel.gameObject.SetActive(false);
		mainLabel.gameObject.SetActive(true);

		string langKey = string.Empty;
		// A type not listed here leaves langKey empty.
		switch(probablyItemType)
		{
		case GameDefine.ItemType.POINT:
			langKey = "share_already_receive_point";
			break;
		case GameDefine.ItemType.MOON_PIECE:
			langKey = "share_already_receive_moon_piece";
			break;
		case GameDefine.ItemType.COST_OVER_RECOVERY:
			langKey = "share_already_receive_cost_over";
			break;
		case GameDefine.ItemType.QUEST_CONTINUE:
			langKey = "share_already_receive_continue";
			break;
		}

		mainLabel.text = Localize.Get(langKey);
	}
}
