/*
 * Builds localized share messages and provides the base dialog for posting them. TwitterUtils
 * formats localized templates; it can put the hyphenated open id from DataManager in as the first
 * argument and append a share link when it fits. ConfirmWindowTwitter loads the share prefab,
 * wires its cancel and commit buttons by method name and keeps the message label in sync with
 * TweetMsg. It also updates the header, description and caution from the first share item of the
 * incentive record. Open arranges for EndAction to run and the object to be destroyed once the
 * window finishes closing.
 */
using UnityEngine;
using System;


public class TwitterUtils
{
	/// <summary>
	/// Fills {0}, {1} and so on in the localized template with args, in order.
	/// </summary>
	public static string BuildMessage(string key, params object[] args)
	{
		string message = Localize.Get(key);
		message = string.Format(message, args);
		return message;
	}

	public static string QuestNameFormat(string questName)
	{
		// Keeps at most the first 20 characters, so a 25-character name comes back as its first
		// 20.
		if(questName.Length > 20)
		{
			return questName.Substring(0, 20);
		}

		return questName;
	}

	// openidを利用したツイッターメッセージ
	public static string BuildMessageWithInviteId(string key, params object[] args)
	{	
		string openIdStr = DataManager.GetOpenId().ToString();
		// Puts a hyphen after the fourth character, so 12345678 becomes 1234-5678.
		openIdStr = openIdStr.Substring(0, 4) + "-" + openIdStr.Substring(4);

		string message = Localize.Get(key);

		// The hyphenated id becomes {0} in the template, and the caller's args shift to {1}
		// onwards.
		System.Collections.Generic.List<object> paramArgs = new System.Collections.Generic.List<object>();
		paramArgs.Add(openIdStr);
		paramArgs.AddRange(args);

		message = string.Format(message, paramArgs.ToArray());
		
		return message;
	}

	// url付きツイッターメッセージ
	public static string BuildMessageWithTwitterURL(string key, params object[] args)
	{
		string message = BuildMessageWithInviteId(key, args);
		string postMessage = Localize.Get("share_tweet_wall_url");

		// Appends a space and the link only while the sum of both lengths is under 139, so the
		// result stays at most 139 characters. For example, 100 plus a 38-character link gives
		// 138, which produces 139 with the space, while 100 plus 39 keeps the message without the
		// link.
		if(message.Length + postMessage.Length < 139)
		{
			message += " " + postMessage;
		}

		return message;
	}
}


/// <summary>
/// Abstract ConfirmWindow for SNS Tweet.
/// </summary>
public abstract class ConfirmWindowTwitter : CommonWindowBase
{
    /// <summary>
    /// Gets or sets the tweet total count operationg complete action.
    /// </summary>
    /// <description>
    /// In commit, Incremental the post count then will call it.
    /// </description>
    /// <value>The tweet complete.</value>
    public System.Action TweetComplete { protected get; set; }

    /// <summary>
    /// Gets or sets the  Cancel action.
    /// </summary>
    /// <value>The to cancel.</value>
    public System.Action ToCancel { protected get; set; }

    /// <summary>
    /// Gets or sets the end action.
    /// </summary>
    /// <value>The end action.</value>
    public System.Action EndAction { protected get; set; }

	// SNS投稿文
	protected string _tweetMsg;
	/// <summary>
	/// The setter also refreshes the label when it exists, so the message can be set before or
	/// after OnStart builds the label.
	/// </summary>
	public string TweetMsg
	{
		get { return _tweetMsg; }
		set 
        {
			_tweetMsg = value;
			if(_msgLabel != null)
			{
				_msgLabel.text = _tweetMsg;
			}
		}
	}

    // message text.
    protected UILabel _msgLabel;

    // Header Sprite.
    protected UISprite _headerTitle;

    // Description.
    protected UILabel _description;

    // Caution.
    protected UILabel _caution;

    // postIncentiveDto.
    protected MasterSNSPostIncentiveDto _postIncentiveDto;

    // tweet image.
    protected Texture2D _tweetImage;

    public override void Open()
    {
        // Set before base.Open so the callback is in place for the close. EndAction runs first,
        // and then the whole window object is destroyed.
        closeEnd = () => 
        {
            if (EndAction != null)
                EndAction();

            Destroy(gameObject);
        };

        base.Open();
    }

    protected override void OnStart()
    {
        GameObject tweet = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowAndroidTwitter"));
        GameUtility.InitializeLocalTransform(_mainObject, tweet);

        UIAnchor ua = tweet.GetComponent<UIAnchor>();
        ua.container = windowSprite.gameObject;
        windowSprite.spriteName = "common_option_bg";

        UIButtonMessage cancelMsg = tweet.transform.Find("CancelBtn").GetComponent<UIButtonMessage>();
        UIButtonMessage commitMsg = tweet.transform.Find("CommitBtn").GetComponent<UIButtonMessage>();

        // UIButtonMessage looks up the target method by name, so OnCancel and OnCommit must keep
        // these exact names on this object.
        cancelMsg.target = gameObject;
        cancelMsg.functionName = "OnCancel";

        commitMsg.target = gameObject;
        commitMsg.functionName = "OnCommit";

        _headerTitle = tweet.transform.Find("Header/Title").GetComponent<UISprite>();
        _description = tweet.transform.Find("Description").GetComponent<UILabel>();
        _caution = tweet.transform.Find("Caution").GetComponent<UILabel>();

        Transform twitter = tweet.transform.Find("Twitter").transform;
        _msgLabel = twitter.transform.Find("MsgLabel").GetComponent<UILabel>();
        // Copies in any message set earlier through SetUp or TweetMsg, since the setter skipped
        // the label while it was null.
        _msgLabel.text = TweetMsg;

    }

    /// <summary>
    /// Raises the cancel event.
    /// </summary>
    protected virtual void OnCancel()
    {
        SoundManager.PlaySE("Common", "back", false);
        // ToCancel is invoked after Close is requested. It runs separately from EndAction, which
        // the close callback set in Open runs.
        Close();

        if (ToCancel != null)
            ToCancel();
    }

    /// <summary>
    /// Sets up.
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="postIncentiveDto">Post incentive dto.</param>
    /// <param name="tweetImage">Tweet image.</param>
    public virtual void SetUp(string msg, MasterSNSPostIncentiveDto postIncentiveDto, Texture2D tweetImage)
    {
        TweetMsg = msg;
        _postIncentiveDto = postIncentiveDto;
        _tweetImage = tweetImage;

        UchihimePlugin.TwitterIsLoggedIn();
    }

    /// <summary>
    /// Updates the discription.
    /// </summary>
    protected virtual void UpdateDiscription()
    {
        // Returns early until both the label from OnStart and the incentive record from SetUp
        // exist; only the first share item is consulted.
        if (_description == null || _postIncentiveDto == null)
        {
            return;
        }

        string key = string.Empty;
        string msg = string.Empty;

        SNSPostIncentiveItemData incentiveItemData = _postIncentiveDto.shareItem[0];

        // 表示変更処理
        switch (_postIncentiveDto.shareItem[0].itemType)
        {
            // Points and moon pieces pass the item's number as the template's first argument,
            // while the other two types use templates without arguments.
            case GameDefine.ItemType.POINT: // 成果貢献書
                {
                    key = "share_incentive_friend_point_description";
                    msg = TwitterUtils.BuildMessage(key, incentiveItemData.number);
                    break;
                }
            case GameDefine.ItemType.MOON_PIECE: // 月影の欠片
                {
                    key = "share_incentive_moon_piece_description";
                    msg = TwitterUtils.BuildMessage(key, incentiveItemData.number);
                    break;
                }
            case GameDefine.ItemType.COST_OVER_RECOVERY: // 回復祭
                {
                    key = "share_incentive_cost_over_description";
                    msg = TwitterUtils.BuildMessage(key);
                    break;
                }
            case GameDefine.ItemType.QUEST_CONTINUE: // コンティニュー券
                {
                    key = "share_incentive_continue_description";
                    msg = TwitterUtils.BuildMessage(key);
                    break;
                }
        }

        // Item types outside these four leave msg empty, so the existing description text is kept.
        if (!string.IsNullOrEmpty(msg))
        {
            _description.text = msg;
        }
    }

    /// <summary>
    /// Updates the caution.
    /// </summary>
    protected virtual void UpdateCaution()
    {
        if (_caution == null || _postIncentiveDto == null)
        {
            return;
        }

        string key = string.Empty;

        // 表示変更処理
        switch (_postIncentiveDto.shareItem[0].itemType)
        {
            case GameDefine.ItemType.POINT: // 成果貢献書
                {
                    key = "share_incentive_friend_point_caution";
                    break;
                }
            case GameDefine.ItemType.MOON_PIECE: // 月影の欠片
                {
                    key = "share_incentive_moon_piece_caution";
                    break;
                }
            case GameDefine.ItemType.COST_OVER_RECOVERY: // 回復祭
                {
                    key = "share_incentive_cost_over_caution";
                    break;
                }
            case GameDefine.ItemType.QUEST_CONTINUE: // コンティニュー券
                {
                    key = "share_incentive_continue_caution";
                    break;
                }
        }

        // Likewise, an unlisted item type keeps the current caution text.
        if (!string.IsNullOrEmpty(key))
        {
            _caution.text = TwitterUtils.BuildMessage(key);
        }
    }

    /// <summary>
    /// Then update the header title first needs to overwrite the method.
    /// </summary>
    public virtual void UpdateHeaderTitle()
    {
        if (_headerTitle == null || _postIncentiveDto == null)
        {
            return;
        }

        // 表示変更処理
        switch (_postIncentiveDto.shareItem[0].itemType)
        {
            case GameDefine.ItemType.POINT: // 成果貢献書
                {
                    _headerTitle.spriteName = "text-getFriend";
                    break;
                }
            case GameDefine.ItemType.MOON_PIECE: // 月影の欠片
                {
                    _headerTitle.spriteName = "text-getMoon";
                    break;
                }
            case GameDefine.ItemType.COST_OVER_RECOVERY: // 回復祭
                {
                    _headerTitle.spriteName = "text-recovery";
                    break;
                }
            case GameDefine.ItemType.QUEST_CONTINUE: // コンティニュー券
                {
                    _headerTitle.spriteName = "text-continue";
                    break;
                }
        }

        // Resizes the sprite to its new image; this also runs when the item type matched no case
        // and the sprite name is unchanged.
        _headerTitle.MakePixelPerfect();
    }
}
