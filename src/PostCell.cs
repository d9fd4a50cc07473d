/*
 * Holds one mailbox row. Setup turns a post item into title, gift-name, start-date, end-date and
 * button strings. Start, which runs afterwards on the first frame, copies those strings into the
 * labels and marks the cell Ready. Setup therefore has to run before Start, or the labels receive
 * null. SetShabiBanner instead hides the row content and attaches a banner cell.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;
using System;

// System.Collectionsの後にInteger64を再定義している.
using Int64 = System.Int64;

public class PostCell : CommonCellBase {

    [SerializeField]
	public GameObject rootGo;
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private UILabel _contentLabel;
	[SerializeField]
	private UISprite _contentIconSprite;
	[SerializeField]
	private UILabel _recieveLabel;
	[SerializeField]
	private UILabel _limitLabel;
	[SerializeField]
	private UILabel _btnLabel;

	public string Title { get; private set; }
	public string Content { get; private set; }
	public string Recieve { get; private set; }
	public string Limit { get; private set; }
	public string Btn { get; private set; }
	public PostItemInfo Post { get; private set; }

	private void Awake() {
	}

	private IEnumerator Start () {

		_titleLabel.text = Title;
		_contentLabel.text = Content;
		// The gift icon appears only when there is a gift name to show.
		if (string.IsNullOrEmpty(Content)) {
			_contentIconSprite.enabled = false;
		} else {
			_contentIconSprite.enabled = true;
		}
		_recieveLabel.text = Recieve;
		_limitLabel.text = Limit;
		_btnLabel.text = Btn;

		Ready = true;

		yield break;

	}

	public void Setup(PostItemInfo post) {
		this.Post = post;
		this.Title = post.title;
		this.Content = GetContentName(post.giftItem);
		
		// A zero timestamp means no date. Otherwise the unix time is converted to JST, and only
		// the month and day are shown for the start date.
		if (post.startTime == 0) {
			this.Recieve = GameDefine.GetLocalString("post_day_null");
		} 
		else {
			DateTime sTime = CalcComponent.ChangeDateTimeJST(post.startTime);
			this.Recieve = GameDefine.GetLocalString("post_start_day", 
				   sTime.Month, sTime.Day);
			Debug.Log("Poststart unix="+post.startTime+" jst="+sTime);
		}
		if (post.endTime == 0) {
			this.Limit = GameDefine.GetLocalString("post_day_null");
		}
		else {
			DateTime eTime = CalcComponent.ChangeDateTimeJST (post.endTime);
			// The end date includes the year, unlike the start date.
			this.Limit = GameDefine.GetLocalString("post_end_day", eTime.Year, eTime.Month, eTime.Day);
		}
		// A post with no message gets the receive caption; one with a message gets the confirm
		// caption.
		this.Btn = string.IsNullOrEmpty(post.mesg) ? GameDefine.GetLocalString("confirm_btn_recieve") : GameDefine.GetLocalString("confirm_btn_confirm");
	}

	private string GetContentName(ItemData item) {
	    return GameDefine.GetItemName(item, true);
	}

    /// <summary>
    /// Hides the normal row content and places a banner cell under this object in its place.
    /// </summary>
    public void SetShabiBanner()
    {
        this.rootGo.SetActive(false);
        var cell = ShabiBannerCell.Create(this.gameObject);
        cell.ShowBanner(ShabiBanner.AreaType.Post);
    }
}
