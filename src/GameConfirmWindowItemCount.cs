/*
 * Builds the content of an item-count confirmation window that includes a Twitter share button.
 * OnConfirmStart loads a prefab under the main object, anchors it to the window sprite, and fills
 * in the text, the count and the item icon. It then sets the window size and offset. Assign the
 * four Share actions before OnConfirmStart runs, because their current values are copied into the
 * button at that moment.
 */
using UnityEngine;
using System;

public class GameConfirmWindowItemCount : ConfirmWindowItemCount
{
	protected ShareButton	shareBtn;	// Twitter共有ボタン

	public Action ShareTweetOnComplete { get; set; }
	public Action ShareIncentiveReceivedOnComplete { get; set; }
	public Action ShareCancelOnComplete { get; set; }
	public Action ShareEndAction { get; set; }

	protected override void OnConfirmStart()
	{
		GameObject countObject = (GameObject)Instantiate( Resources.Load ( "Shared/Prefabs/GameConfirmWindowItemCount" ) );
		GameUtility.InitializeLocalTransform( _mainObject, countObject );
		UIAnchor anchor = countObject.GetComponent< UIAnchor >();
		anchor.container = windowSprite.gameObject;

		mainLabel = countObject.transform.Find( "Text" ).GetComponent< UILabel >();
		mainLabel.text = MainText;

		string shareString = TwitterUtils.BuildMessageWithTwitterURL( "share_tweet_continue", new object[0] );
		shareBtn = countObject.transform.Find( "ShareBtn" ).GetComponent<ShareButton>();
		shareBtn.Setup(_mainObject, GameDefine.ShareDisplay.INGAME_CONTINUE, shareString);
		shareBtn.TweetOnComplete = ShareTweetOnComplete;
		shareBtn.IncentiveReceivedOnComplete = ShareIncentiveReceivedOnComplete;
		shareBtn.CancelOnComplete = ShareCancelOnComplete;
		shareBtn.EndAction = ShareEndAction;

		// Any alignment other than LEFT and CENTER keeps the pivot set in the prefab.
		switch( MainTextAlign )
		{
		case Align.LEFT:
			mainLabel.pivot = UIWidget.Pivot.TopLeft;
			break;
		case Align.CENTER:
			mainLabel.pivot = UIWidget.Pivot.Top;
			break;
		}
		_countLabel = countObject.transform.Find( "Count" ).GetComponent< UILabel >();
		_countLabel.text = Count.ToString();

		UISprite iconSprite = countObject.transform.Find( "Icon" ).GetComponent< UISprite >();
		// Any item type not listed here keeps the prefab's default sprite name.
		switch( Item )
		{
		case ItemType.MEDAL:
			iconSprite.spriteName = "shop_icon_medal";
			break;
		case ItemType.STAR:
			iconSprite.spriteName = "shop_icon_star";
			break;
		case ItemType.RANKING_UP:
			iconSprite.spriteName = "shop_icon_perfume";
			break;
		case ItemType.MOON:
			iconSprite.spriteName = "shop_icon_moon";
			break;
		}

		size = new Vector2( 540, 430 );
		yoffset = 20f;


	}

}
