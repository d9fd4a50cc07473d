/*
 * Drives a share button whose reward entry is looked up in master data by share id, and which
 * hides itself when no entry matches or when the entry was already shared within the current login
 * day. Setup has to run first: it stores the dialog parent and message, finds the entry, updates
 * the sprites and decides visibility. A click disables the collider, takes a screenshot for share
 * type 0, then opens a confirmation dialog. A completed tweet requests the incentive and shows a
 * success dialog, and the caller's callbacks fire from these dialogs.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ShareButton : UchihimeButtonBase
{
	[SerializeField] protected UISprite _backgroundSprite;
	[SerializeField] protected GameObject _dialogParent;
	[SerializeField] protected UISprite _shareSprite;
	[SerializeField] protected UISprite _shareTypeSprite;

	public Action TweetOnComplete { private get; set; }
	public Action IncentiveReceivedOnComplete { private get; set; }
	public Action CancelOnComplete { private get; set; }
	public Action EndAction { private get; set; }

	protected MasterSNSPostIncentiveDto _snsDto;
	protected string _tweetMsg;
	private Texture2D screenImage;

	public void Setup(GameObject dialogParent, GameDefine.ShareDisplay shareDisplay, string tweetMsg)
	{
		this._dialogParent = dialogParent;
		this._tweetMsg = tweetMsg;

		if (DataManager.GetMasterData() != null && DataManager.GetMasterData().share != null)
		{
			int shareId = GameDefine.GetShareIdFromShareDisplay(shareDisplay);
			// Find yields null when no entry matches; a null entry later hides the sprites and the
			// whole button.
			this._snsDto = DataManager.GetMasterData().share.Find(item => item.shareId == shareId);
		}

		UpdateRewardSprite();

		IsSharedCheck();
	}

	private void OnEnable()
	{
		// Restores the click blocked by Click, so the button responds again after being
		// reactivated.
		if (this._collider != null)
			this._collider.enabled = true;
	}

	/// <summary>
	/// 報酬系の見た目の更新
	/// </summary>
	private void UpdateRewardSprite()
	{
		string spriteType = string.Empty;

		if (_snsDto != null)
		{
			_backgroundSprite.enabled = true;
			_shareSprite.enabled = true;
			_shareTypeSprite.enabled = true;

			switch (_snsDto.shareType)
			{
				case 0: spriteType = "text_vaunt"; break;  // 自慢「したい」
				case 1: spriteType = "text_continue"; break;  // 続けて「ほしい」
				case 2: spriteType = "text_recovery"; break;  // 回復「してほしい」
			}

			// A share type outside 0–2 leaves spriteType empty, so the sprite keeps its current
			// name.
			if (!string.IsNullOrEmpty(spriteType))
			{
				_shareTypeSprite.spriteName = spriteType;
				_shareTypeSprite.MakePixelPerfect();
			}
		}
		else
		{
			_backgroundSprite.enabled = false;
			_shareSprite.enabled = false;
			_shareTypeSprite.enabled = false;
		}
	}

	protected override void Click()
	{
		// Blocks repeated clicks until the dialog's end action enables the collider again.
		_collider.enabled = false;
		StartCoroutine(OpenTweetConfirmWindow());
	}

	/// <summary>
	/// ツイート確認ダイアログを開く
	/// </summary>
	private IEnumerator OpenTweetConfirmWindow()
	{
		// Only type 0 captures; other types pass screenImage as it stands, which is null unless an
		// earlier capture set it.
		if (_snsDto.shareType == 0)
			yield return StartCoroutine(ScreenCapture());

		ConfirmWindowAndroidTwitter dialog =
			CommonWindowBase.Create<ConfirmWindowAndroidTwitter>(_dialogParent);
		dialog.SetUp(_tweetMsg, _snsDto, screenImage);
		// The incentive result feeds the success dialog; a failed request does nothing.
		dialog.TweetComplete = () => {
			UchihimeGameService.Instance.ShareIncentiveReceive(
				_snsDto.shareId,
				dto => {
					TwitterSuccessed(dto);
				},
				errorInfo => {
				}
			);
		};
		dialog.ToCancel = CancelOnComplete;
		// Undoes what ScreenCapture and Click turned off, whichever dialog path ends.
		dialog.EndAction = () => {
			if (EndAction != null)
				EndAction();

			_backgroundSprite.enabled = true;
			_shareSprite.enabled = true;
			_shareTypeSprite.enabled = true;
			_collider.enabled = true;
		};
		dialog.Open();

		yield return 0;
	}

	/// <summary>
	/// 画面をキャプチャする
	/// </summary>
	private IEnumerator ScreenCapture()
	{
		// ボタン類表示切り替え
		while (_backgroundSprite.enabled || _shareSprite.enabled || _shareTypeSprite.enabled)
		{
			_backgroundSprite.enabled = false;
			_shareSprite.enabled = false;
			_shareTypeSprite.enabled = false;
			// Repeats every frame until all three sprites read disabled, so none of them appears
			// in the capture.
			yield return 0;
		}

		// ReadPixels is read after rendering finishes, giving the whole frame without the hidden
		// sprites.
		yield return new WaitForEndOfFrame();

		//スクリーンショット作成
		var ssTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		ssTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		ssTexture.Apply();

		screenImage = ssTexture;

		yield return 0;
	}

	public void IsSharedCheck()
	{
		//シェアデータが無ければ非表示
		if (_snsDto == null)
		{
			if (this.gameObject != null) this.gameObject.SetActive(false);
			return;
		}

		//当日シェア確認する場合
		if (_snsDto.ontimeFlg)
		{
			// The reply arrives asynchronously; on error the button keeps its current visibility.
			UchihimeGameService.Instance.GetShareHistoryList(dto => 
			{
				UserSNSPostIncentiveHistory history = null;

				if (dto.shareHistory != null)
				{
					history = dto.shareHistory.Find(item => item.id == _snsDto.shareId);
				}

				if (history != null)
				{
					ulong itemDate = (ulong)history.date;
					ulong nextLoginLocalUnix = DataManager.GetNextLoginLocalUnixTime();
					// The window runs from one day before the next login boundary N up to N, both
					// ends excluded, so a share at exactly N minus one day counts as not yet
					// shared.
					DateTime dt = CalcComponent.ChangeDateTime(nextLoginLocalUnix).AddDays(-1);
					ulong loginLoginLocalUnix = CalcComponent.ChangeUnixTime(dt);
					bool isOntime = (itemDate < nextLoginLocalUnix) && (itemDate > loginLoginLocalUnix);
					if (isOntime)
					{
						if (this.gameObject != null) this.gameObject.SetActive(false);
					}
					else
					{
						if (this.gameObject != null) this.gameObject.SetActive(true);
					}
				}
				else
				{
					if (this.gameObject != null) this.gameObject.SetActive(true);
				}
			}, 
			erroInfo => 
			{
			});
		}
		else 
		{
			if (this.gameObject != null) this.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 成功を表示する
	/// </summary>
	protected void TwitterSuccessed(UserSNSPostIncentiveHistoryDto receiveDto)
	{
		ConfirmWindowTwitterSuccessed dialog = CommonWindowBase.Create<ConfirmWindowTwitterSuccessed>(_dialogParent);

		dialog.probablyItemType = _snsDto.shareItem[0].itemType;
		dialog.receiveDto = receiveDto;

		dialog.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, cww => { cww.Close(); });
		// TweetOnComplete always fires; IncentiveReceivedOnComplete fires only if the reply holds
		// a first reward item that isn't null.
		dialog.endAction = () => {
			if (TweetOnComplete != null)
				TweetOnComplete();

			if (receiveDto.shareItem != null
				&& receiveDto.shareItem.Count > 0
				&& receiveDto.shareItem[0] != null
				&& IncentiveReceivedOnComplete != null)
				IncentiveReceivedOnComplete();
		};

		dialog.Open();
	}
}
