/*
 * Loads a quest-cost prefab under the main object, anchors it to the window sprite and fills its
 * text label. It also wires a share button whose tweet text and callbacks come from this window.
 * The window height follows the text height.
 */
using UnityEngine;

public class ConfirmWindowQuestCostRecovery : ConfirmWindow {

	public GameDefine.ShareType shareType {
		get;
		set;
	}

	public System.Action ShareTweetOnComplete {
		private get;
		set;
	}

	public System.Action ShareIncentiveReceivedOnComplete {
		private get;
		set;
	}
	
	public System.Action ShareCancelOnComplete {
		private get;
		set;
	}

	public System.Action ShareEndAction {
		private get;
		set;
	}
	
	protected ShareButton shareBtn;

	protected override void OnConfirmStart()
	{
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowQuestCostRecovery"));
		GameUtility.InitializeLocalTransform (_mainObject, obj);
		
		var anchor = obj.GetComponent<UIAnchor>();
		anchor.container = this.windowSprite.gameObject;
		
		this.mainLabel = obj.transform.Find ("Text").GetComponent<UILabel> ();
		this.mainLabel.text = this.MainText;
		
		
		string tweetText = TwitterUtils.BuildMessageWithTwitterURL("share_tweet_cost_insufficient", new object[]{});
		this.shareBtn = obj.transform.Find ("ShareBtn").GetComponent<ShareButton> ();
		this.shareBtn.Setup (this._mainObject, GameDefine.ShareDisplay.QUEST_COST_INSUFFICIENT, tweetText);
		// The four callbacks are copied at this point, so setting the properties after this start
		// step does not reach the button.
		this.shareBtn.TweetOnComplete = ShareTweetOnComplete;
		this.shareBtn.IncentiveReceivedOnComplete = ShareIncentiveReceivedOnComplete;
		this.shareBtn.CancelOnComplete = ShareCancelOnComplete;
		this.shareBtn.EndAction = ShareEndAction;

		// Any other alignment leaves the prefab's own pivot.
		switch (this.MainTextAlign) {
		case Align.LEFT:
			this.mainLabel.pivot = UIWidget.Pivot.TopLeft;
			break;
		case Align.CENTER:
			this.mainLabel.pivot = UIWidget.Pivot.Top;
			break;
		}
		
		// A 100-pixel label gives 540 by 290.
		this.size = new Vector2(540, 190 + this.mainLabel.height);
		this.yoffset = 0;
	}
}
