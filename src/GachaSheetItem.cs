/*
 * Fills in one gacha entry from an IGachaInfo record and keeps its remaining time current. SetData
 * stores the record, the click callback and the drag panel, then raises _init. The Start coroutine
 * waits for that flag, starts the flashing tweens, passes the drag panel to the buttons and runs
 * UpdateUI once. UpdateUI sets the price, message, remaining time and background; when the record
 * carries sheet conditions it also sets the current sheet's step number and square icons. After
 * that, Update refreshes only the time labels every updateTimeInterval seconds, and once time runs
 * out DisableBtn greys the buttons, pauses the tweens and drops the click callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary> スター召喚 </summary>
public class GachaSheetItem : MonoBehaviour
{
	#region SerializeField

	public float areaHeight = 550;

	[SerializeField]
	UILabel anim_lbl_flash;
	[SerializeField]
	UISprite anim_lbl_bg_flash;
	[SerializeField]
	Transform anim_info_updown;
	[SerializeField]
	float anim_time_UpDown = 0.4f;
	[SerializeField]
	float anim_height_UpDown = 15f;
	[SerializeField]
	float anim_time_flash = 0.4f;

	[SerializeField]
	UILabel lbl_gachaMessage;
	[SerializeField]
	UILabel lbl_gachaStep;
	[SerializeField]
	UILabel lbl_gachaStepTotalStep;
	[SerializeField]
	UILabel lbl_leftTimeTxt;
	[SerializeField]
	UILabel lbl_leftTimeDay;
	[SerializeField]
	UILabel lbl_leftTimeDayTxt;
	[SerializeField]
	UILabel lbl_leftTimeHHMM;
	[SerializeField]
	UILabel lbl_price;
	[SerializeField]
	UILabel lbl_gachaCount;
	[SerializeField]
	UISprite sprite_moneyIcon;
	[SerializeField]
	GameObject _leftTimeInfoObj;
	[SerializeField]
	GameObject _buttonGroup;
	[SerializeField]
	UIButtonMessageExtension[] buttonList;

	/// <summary>
	/// Seconds between remaining-time refreshes in Update, compared against the summed
	/// Time.deltaTime.
	/// </summary>
	[SerializeField]
	int updateTimeInterval = 2;

	// シートごとの画像Items
	[SerializeField]
	List<SheetIconItem> sheetIconItems;

	// キャラタイトルテクスチャ
	[SerializeField]
	UITexture sheetTitleTex;

	[SerializeField]
	GameObject imageLoadingLabel;

	[SerializeField]
	GameObject bgColorObj_brown;
	[SerializeField]
	GameObject bgColorObj_orange;
	[SerializeField]
	GameObject bgColorObj_pink;
	[SerializeField]
	UILabel squareNumberLabel;
	[SerializeField]
	GameObject _starGachaBTN;
	[SerializeField]
	GameObject _starGachaBTNLabel;

	#endregion SerializeField

	/// <summary>
	/// Set only through SetData; most methods here read it without a null check, so they rely on
	/// SetData having run first.
	/// </summary>
	public IGachaInfo _data {get; protected set;}

	UISimpleDraggablePanel _dragPanel;

	/// <summary>
	/// Seconds gathered since the last refresh; UpdateLeftTime folds it back modulo the interval so
	/// leftover time carries over.
	/// </summary>
	float updateTime;


	Holoville.HOTween.Tweener upDownAnim;
	Holoville.HOTween.Tweener flashAnimTxt;
	Holoville.HOTween.Tweener flashAnimBg;

	/// <summary>
	/// Index into _data.sheetCondition of the sheet on display, chosen in UpdateUI.
	/// </summary>
	int currentSheetIndex;
	/// <summary>
	/// Set by DisableBtn on its first run, so the later calls made on every refresh after time has
	/// run out return at once.
	/// </summary>
	bool isGachValid;

	bool _init;

	/// <summary>
	/// Label x captured on the first UpdateUI; every later centering starts from it, so repeated
	/// UpdateUI calls do not stack offsets.
	/// </summary>
	float? starGachaLabelBaseX;

	void Awake()
	{
	}

	/// <summary>
	/// Cleared by DisableBtn, after which OnClickGacha does nothing.
	/// </summary>
	System.Action<int> _gachaClickAction;

	IEnumerator Start()
	{
		// Polls once per frame until SetData raises _init, so nothing below runs with a null
		// _data.
		while (!_init)
		{
			yield return null;
		}

		// Both flash tweens loop as Yoyo and are kept in fields so DisableBtn can pause them and
		// OnDestroy can kill them.
		flashAnimTxt = H0TweenUtil.StartFlashAnim(anim_lbl_flash, anim_time_flash, Color.white, Holoville.HOTween.LoopType.Yoyo);
		flashAnimBg = H0TweenUtil.StartFlashAnim(anim_lbl_bg_flash, anim_time_flash, Color.grey, Holoville.HOTween.LoopType.Yoyo);

		SetButtonDragePanel();

		UpdateUI();

		yield break;
	}

	void SetButtonDragePanel()
	{
		// Assigns only when a panel was supplied; otherwise each button keeps its own _dragPanel.
		if (this._dragPanel)
		{
			for (int i = 0; i < buttonList.Length; i++)
			{
				buttonList[i]._dragPanel = this._dragPanel;
			}
		}
	}

	void UpdateUI()
	{
		// Only the first banner URL is passed on.
		if (_data.bannerList != null && _data.bannerList.Count > 0)
		{
			SetBanner(_data.bannerList[0]);
		}

		// An empty message hides the bobbing info object and starts no up-down tween, which leaves
		// upDownAnim null.
		if (string.IsNullOrEmpty(_data.gachaText))
		{
			this.anim_info_updown.gameObject.SetActive(false);
		}
		else
		{
			this.lbl_gachaMessage.text = _data.gachaText;
			this.anim_info_updown.gameObject.SetActive(true);
			upDownAnim = H0TweenUtil.StartUpDownAnim(anim_info_updown, anim_time_UpDown, anim_height_UpDown, Holoville.HOTween.LoopType.Yoyo);
		}

		// True when there is no moon price or the player holds fewer moon pieces than that price;
		// the star price and icon are then shown. For example, a moon price of 5 with 3 pieces
		// held gives true and shows onePrice.
		bool usePieceMoon = (_data.onePriceMoonPiece <= 0 || DataManager.GetMoonPiece() < _data.onePriceMoonPiece);
		this.lbl_price.text = usePieceMoon ? "" + _data.onePrice : "" + _data.onePriceMoonPiece;
		this.sprite_moneyIcon.spriteName = usePieceMoon ? "header_icon_star" : "header_icon_moon";

		this.lbl_gachaCount.text = "" + _data.oneStepDrawNum;

		// Sums the two label widths with fixed spacings; a price width of 40 and a count width of
		// 20 give 239.
		int totalWidth = 32 + lbl_price.width + 2 + 20 + 3 + lbl_gachaCount.width + 116 + 6;

		if (starGachaLabelBaseX == null)
		{
			starGachaLabelBaseX = _starGachaBTNLabel.transform.localPosition.x;
		}
		// Shifts the label by half of what is left of 351; with 239 that is (351 - 239) / 2 = 56.
		// Integer division drops the half pixel when the difference is odd.
		float x = starGachaLabelBaseX.Value + (351 - totalWidth) / 2;
		_starGachaBTNLabel.transform.localPosition = new Vector3(x, 0);

		// Also resets the refresh timer through the modulo in UpdateLeftTime.
		UpdateLeftTime();

		Debug.Log("<color=yellow>_data.sheetGachaHistory : " + _data.sheetGachaHistory + "</color>");
		Debug.Log("<color=yellow>_data.gachaConditionType : " + _data.gachaConditionType + "</color>");
		Debug.Log("<color=yellow>_data.gachaSheetConditionType : " + _data.gachaSheetConditionType + "</color>");
		Debug.Log("<color=yellow>_data.sheetCondition : " + _data.sheetCondition + "</color>");

		// シートガチャなら
		if (_data.sheetCondition != null)
		{
			Debug.Log("<color=yellow>SheetGacha Count : " + _data.sheetCondition.Count + "</color>");

			// Falls back to the first sheet when there is no history or when no sheetId matches
			// the history's sheetId.
			currentSheetIndex = 0;
			if (_data.sheetGachaHistory != null)
			{
				for (int sheetIndex = 0; sheetIndex < _data.sheetCondition.Count; sheetIndex++)
				{
					int historySheedId = _data.sheetGachaHistory.sheetId;
					int conditionSheetId = _data.sheetCondition[sheetIndex].sheetId;

					Debug.Log("<color=yellow>historySheedId : " + historySheedId + " / conditionSheetId : " + conditionSheetId + "</color>");

					if (historySheedId == conditionSheetId)
					{
						currentSheetIndex = sheetIndex;
						break;
					}
				}
			}

			squareNumberLabel.text = "" + _data.squareNumber;
			int gachaStep = currentSheetIndex + 1;
			lbl_gachaStep.text = "" + (currentSheetIndex + 1);
			lbl_gachaStepTotalStep.text = "/" + _data.sheetCondition.Count;

			// 現在のシートのタイトルテクスチャ読み込み
			int img_title = _data.sheetCondition[currentSheetIndex].imageId;
			Texture2D tex_Title = ImageResourceManager.Instance.LoadImage(img_title);
			Debug.Log("<color=yellow>Sheet Gacha : tex_Title : " + tex_Title + "currentSheetIndex : " + currentSheetIndex + " : imageID_Title : " + img_title + "</color>");

			if (tex_Title != null)
			{
				sheetTitleTex.mainTexture = tex_Title;
				imageLoadingLabel.SetActive(false);
			}


			// These children are found by name, so the prefab must keep SheetGroup,
			// BonusSheetLabel and the txtBonusSheetNo children under exactly these names.
			Transform bonusLabelGroup = gameObject.transform.FindChild("SheetGroup").FindChild("BonusSheetLabel");

			string txtNumberString = "" + gachaStep;
			// Sets one sprite per digit of the 1-based step: step 12 gives child 0 the 1 sprite
			// and child 1 the 2 sprite.
			for (int charIndex = 0; charIndex < txtNumberString.Length; charIndex++)
			{
				char c = txtNumberString[charIndex];
				GameObject numberObj = bonusLabelGroup.FindChild("txtBonusSheetNo" + charIndex).gameObject;
				numberObj.SetActive(false);
				numberObj.GetComponent<UISprite>().spriteName = "gacha_10btn_number" + c;
				numberObj.SetActive(true);
			}

			// Hides the unused digit slots up to three, so step 12 hides child 2.
			if (txtNumberString.Length < 3)
			{
				for (int charIndex = txtNumberString.Length; charIndex < 3; charIndex++)
				{
					GameObject numberObj = bonusLabelGroup.FindChild("txtBonusSheetNo" + charIndex).gameObject;
					numberObj.SetActive(false);
				}
			}

			List<DailyGachaSheetSquareInfo> itemSquareList =
				_data.sheetCondition[currentSheetIndex].square;

			Color squareColor = Color.white;
			// Icons beyond the sheet's square count are hidden, and squares beyond the number of
			// icons get no icon.
			for (int sheetItemIndex = 0; sheetItemIndex < sheetIconItems.Count; sheetItemIndex++)
			{
				if (sheetItemIndex < itemSquareList.Count)
				{
					sheetIconItems[sheetItemIndex].parent.gameObject.SetActive(true);

					DailyGachaSheetSquareInfo dailySheetInfo = itemSquareList[sheetItemIndex];
					int imageID = dailySheetInfo.imageId;
					Texture2D tex = ImageResourceManager.Instance.LoadImage(imageID);

					sheetIconItems[sheetItemIndex].texture.mainTexture = tex;
					sheetIconItems[sheetItemIndex].texture.MakePixelPerfect();
					sheetIconItems[sheetItemIndex].texture.enabled = true;
					sheetIconItems[sheetItemIndex].texture.color = squareColor;

					// A square counts as obtained when its squareId appears in the history's
					// squareId list.
					bool gotItem = false;
					if (_data.sheetGachaHistory != null &&
						_data.sheetGachaHistory.squareId != null)
					{
						foreach (int id in _data.sheetGachaHistory.squareId)
						{
							if (id == dailySheetInfo.squareId)
							{
								gotItem = true;
								break;
							}
						}
					}

					sheetIconItems[sheetItemIndex].nextSheet.SetActive(false);
					sheetIconItems[sheetItemIndex].getIcon.enabled = gotItem;
					if (gotItem)
					{
						// An obtained jackpot square swaps its image for the nextSheet object
						// unless the sheet condition type is STOP; any other obtained square stays
						// visible but greyed.
						if (dailySheetInfo.jackpotFlag &&
							_data.gachaSheetConditionType != GameDefine.DailyGachaSheetConditionType.STOP)
						{
							sheetIconItems[sheetItemIndex].getIcon.enabled = false;
							sheetIconItems[sheetItemIndex].texture.enabled = false;
							sheetIconItems[sheetItemIndex].nextSheet.SetActive(true);
						}
						else
						{
							sheetIconItems[sheetItemIndex].texture.color = Color.grey;
						}
					}
				}
				else
				{
					sheetIconItems[sheetItemIndex].parent.gameObject.SetActive(false);
				}
			}
		}

		UpdateBgColor();
	}

	/// <summary>
	/// A backColor of 1, 2 or 3 turns on exactly one of the three objects; any other value, or no
	/// data, falls back to the brown one.
	/// </summary>
	void UpdateBgColor()
	{
		if (_data != null)
		{
			if (_data.backColor == 1)
			{
				bgColorObj_brown.SetActive(true);
				bgColorObj_orange.SetActive(false);
				bgColorObj_pink.SetActive(false);
			}
			else if (_data.backColor == 2)
			{
				bgColorObj_brown.SetActive(false);
				bgColorObj_orange.SetActive(true);
				bgColorObj_pink.SetActive(false);
			}
			else if (_data.backColor == 3)
			{
				bgColorObj_brown.SetActive(false);
				bgColorObj_orange.SetActive(false);
				bgColorObj_pink.SetActive(true);
			}
			else
			{
				bgColorObj_brown.SetActive(true);
				bgColorObj_orange.SetActive(false);
				bgColorObj_pink.SetActive(false);
			}
		}
		else
		{
			bgColorObj_brown.SetActive(true);
			bgColorObj_orange.SetActive(false);
			bgColorObj_pink.SetActive(false);
		}
	}
	void Update()
	{
		if (_data != null)
		{
			updateTime += Time.deltaTime;
			// With an interval of 2 and a sum of 2.03, the labels refresh and 0.03 carries into
			// the next period.
			if (updateTime > updateTimeInterval)
			{
				this.UpdateLeftTime();
			}
		}
	}

	void UpdateLeftTime()
	{
		// Passes a start of 0, so only endTime decides whether time is shown and how much.
		this.UpdateLeftTime(0, _data.endTime);
		this.updateTime = this.updateTime % updateTimeInterval;
	}

	void UpdateLeftTime(ulong startTime, ulong endTime)
	{
		UILabel timeLabel = lbl_leftTimeHHMM;

		UILabel LeftTimeText = lbl_leftTimeTxt;
		UILabel LeftDay = lbl_leftTimeDay;
		UILabel LeftDayText = lbl_leftTimeDayTxt;

		// An endTime of 0 means no deadline: all time labels and the info object are hidden and
		// the buttons stay enabled.
		if (this.IsRemainingTime(startTime, endTime))
		{
			timeLabel.enabled = true;
			LeftTimeText.enabled = true;
			// The result is split by DataManager's millisecond constants, so endTime and
			// GetNowUnixTime must use that same unit.
			ulong remainingTime = this.GetRemainingTime(startTime, endTime);
			if (remainingTime > 0)
			{
				int time;
				string unit;
				this.GetViewTime(remainingTime, out time, out unit);

				ulong days = remainingTime / DataManager.DayToMillisecond;
				ulong hours = (remainingTime % DataManager.DayToMillisecond) / DataManager.HourToMillisecond;
				ulong minutes = (remainingTime % DataManager.HourToMillisecond) / DataManager.MinuteToMillisecond;
				ulong seconds = (remainingTime % DataManager.MinuteToMillisecond) / DataManager.SecondToMillisecond;
				// タイムスタンプが1以上
				if (days >= 1)
				{
					// With at least a whole day left, the day count goes into its own labels and
					// the clock label shows only the hours and minutes left after whole days.
					LeftDay.enabled = true;
					LeftDayText.enabled = true;
					timeLabel.text = string.Format("{0:D2}:{1:D2}", hours, minutes);
					LeftDay.text = "" + days;
					LeftDayText.text = Localize.Get("common_unit_day");
					timeLabel.color = Color.yellow;
					LeftTimeText.color = Color.yellow;
					LeftDay.color = Color.yellow;
					LeftDayText.color = Color.yellow;
				}
				else
				{
					LeftDay.enabled = false;
					LeftDayText.enabled = false;
					// Seconds appear only when both hours and minutes are zero; otherwise the
					// label shows HH:MM.
					if (hours < 1 && minutes < 1)
					{
						timeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
					}
					else
					{
						timeLabel.text = string.Format("{0:D2}:{1:D2}", hours, minutes);
					}

					timeLabel.color = new Color(0xFF / 255.0f, 0x20 / 255.0f, 0x3B / 255.0f, 1f);
					LeftTimeText.color = new Color(0xFF / 255.0f, 0x20 / 255.0f, 0x3B / 255.0f, 1f);
				}
				_leftTimeInfoObj.SetActive(true);
			}
			else
			{
				// Zero remaining means the deadline has passed, so the time display is hidden and
				// the entry is disabled.
				timeLabel.enabled = false;
				LeftTimeText.enabled = false;
				LeftDay.enabled = false;
				LeftDayText.enabled = false;
				_leftTimeInfoObj.SetActive(false);

				DisableBtn();
			}
		}
		else
		{
			timeLabel.enabled = false;
			LeftTimeText.enabled = false;
			LeftDay.enabled = false;
			LeftDayText.enabled = false;
			_leftTimeInfoObj.SetActive(false);
		}
	}
	/// <summary>
	/// Does its work once: dims every widget under the button group, pauses all three tweens and
	/// clears the click callback.
	/// </summary>
	void DisableBtn()
	{
		if (isGachValid)
		{
			return;
		}

		foreach (var sr in _buttonGroup.GetComponentsInChildren<UIWidget>())
		{
			sr.color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
			if (sr is UILabel)
			{
				(sr as UILabel).effectColor = Color.black;
			}
		}

		if (upDownAnim != null)
		{
			upDownAnim.Pause();
		}

		if (flashAnimTxt != null)
		{
			flashAnimTxt.Pause();
		}

		if (flashAnimBg != null)
		{
			flashAnimBg.Pause();
		}

		this._gachaClickAction = null;

		isGachValid = true;
	}

	/// <summary>
	/// Adds MinuteToMillisecond minus one before dividing, so a partial remainder is rounded up. It
	/// then reduces the value to minutes and reports minutes below 60, hours below 24, and days
	/// otherwise, truncating at each step. A value of 150 after the minute step becomes 2 hours; 30
	/// stays 30 minutes.
	/// </summary>
	void GetViewTime(ulong remain, out int time, out string unit)
	{
		// 余りは切り上げ. 未来なら当たり前だが, 過去なら見栄えを良くするため.
		remain += (DataManager.MinuteToMillisecond - 1);
		// MSを秒数に
		remain /= DataManager.SecondToMillisecond;
		// ↓分からよしなに整形
		remain /= 60;
		if (remain < 60)
		{
			// この場合は分となる.
			time = (int)remain;
			unit = "minute";
			return;
		}
		remain /= 60;
		if (remain < 24)
		{
			time = (int)remain;
			unit = "hour";
			return;
		}
		remain /= 24;
		time = (int)remain;
		unit = "day";
		return;
	}

	/// <summary>
	/// Ignores start; true whenever end is non-zero.
	/// </summary>
	public bool IsRemainingTime(ulong start, ulong end)
	{
		return end == 0 ? false : true;
	}

	/// <summary>
	/// Inside the window it returns end minus now; once end is at or before now it returns 0, which
	/// UpdateLeftTime treats as expired. With a start of 0 and an end after now, the first branch
	/// gives the answer.
	/// </summary>
	public ulong GetRemainingTime(ulong start, ulong end)
	{
		var now = DataManager.GetNowUnixTime();
		if ((start == 0 || start <= now) && (end == 0 || end > now))
		{
			return end - now;
		}
		if (end <= now)
		{
			return 0;
		}
		return end - now;
	}

	void SetBanner(string url)
	{
		// Wraps the URL in a BannerInfo with no time bounds and NONE draw and link types, inside a
		// local one-item list.
		BannerInfo banner = new BannerInfo();
		banner.start = 0;
		banner.end = 0;
		banner.drawType = GameDefine.BannerDrawType.NONE.ToString();
		banner.linkType = GameDefine.BannerLinkType.NONE.ToString();
		banner.url = url;

		List<BannerInfo> bannerList = new List<BannerInfo>();
		bannerList.Add(banner);
	}

	// データセット
	/// <summary> ガチャを表示するために必要なデータをセットする. </summary>
	public void SetData(IGachaInfo data, System.Action<int> gachaClickAction, UISimpleDraggablePanel dragPanel, GachaDisplay2 gachaDisplay2)
	{
		// Raising _init lets the waiting Start coroutine build the UI on a following frame.
		this._data = data;
		this._dragPanel = dragPanel;
		this._gachaClickAction = gachaClickAction;

		this._init = true;
	}

	private void OnDestroy()
	{
		// Kills the tweens so they stop animating widgets of this destroyed object; the fields are
		// set to null afterwards.
		if (upDownAnim != null)
		{
			upDownAnim.Kill();
		}

		if (flashAnimTxt != null)
		{
			flashAnimTxt.Kill();
		}

		if (flashAnimBg != null)
		{
			flashAnimBg.Kill();
		}

		upDownAnim = null;
		flashAnimTxt = null;
		flashAnimBg = null;
	}

	private void OnStarGachaDetail()
	{
		GachaDisplay2.OnStarGachaDetail(this.gameObject, this._data.id);
	}

	// 全ガチャシートボタンを押した
	private void OnAllGachaSheet()
	{
		GachaDisplay2.OnAllGachaSheet(this.gameObject, this._data.id);
	}

	// 注目の姫ページに移動する
	private void GoRecommandedHimePage()
	{
		GachaDisplay2.GoRecommandedHimePage(this.gameObject, this._data.id);
	}

	// NEXTボタンを押した
	private void OnClickNextSheet()
	{
		// The confirm window and any error window are created under the HomeSceneManager found
		// among this object's parents.
		var manager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);

		var confirm = CommonWindowBase.Create<ConfirmWindow>(manager.gameObject);
		confirm.MainText = GameDefine.GetLocalString("next_bonus_sheet_confirm");
		confirm.AddButtonData(
			ConfirmWindow.ButtonData.ButtonType.NO, (cw) =>
			{
				cw.Close();
			}, 0f);
		confirm.AddButtonData(
			ConfirmWindow.ButtonData.ButtonType.YES, (cw) =>
			{
				cw.Close();
				UchihimeGameService.Instance.GachaSheetChange(
					this._data.id,
					(GachaSheetChangeResultDto dto) =>
					{
						Debug.Log("<color=yellow>GachaSheetChange Success! id:" + this._data.id + " sheetId=" + dto.sheetId + "</color>");
						// On success, the history moves to the returned sheetId with an empty
						// squareId list, and UpdateUI chooses currentSheetIndex again and redraws
						// every square as not obtained.
						this._data.sheetGachaHistory.sheetId = dto.sheetId;
						this._data.sheetGachaHistory.squareId = new List<int>();
						this.UpdateUI();
					},
					(SgApiErrorInfo errorInfo) =>
					{
						Debug.LogError("<color=red>GachaSheetChange Fail! id:" + this._data.id + "</color>");

						var errorWindow = CommonWindowBase.Create<ConfirmWindow>(manager.gameObject);
						// The error window goes on the TopUI layer, and its text is looked up from
						// API_ERROR_CODE_ plus the server's response code.
						errorWindow.gameObject.layer = (int)Layer.TopUI;

						var errorText = "API_ERROR_CODE_" + errorInfo.responseInfo.code;
						errorWindow.MainText = GameDefine.GetLocalString(errorText);

						errorWindow.AddButtonData(
							ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (cw2) =>
							{
								cw2.Close();
							}, 0f);

						errorWindow.Open();
					});
			}, 0f);
		confirm.Open();
	}

	// ガチャを引く
	private void OnClickGacha()
	{
		// The callback is null after DisableBtn or when SetData got null, and a tap then does
		// nothing.
		if (this._gachaClickAction != null)
		{
			this._gachaClickAction(this._data.id);
		}
	}

	// ジャックポットを獲得しているか
	private bool GotJackpot()
	{
		// True only when the history's squareId list contains the squareId of the first jackpot
		// square on the history's current sheet. False when the sheet conditions, the history or
		// its squareId list is null, or when the sheet has no jackpot square.
		if (this._data.sheetCondition == null ||
		   this._data.sheetGachaHistory == null ||
		   this._data.sheetGachaHistory.squareId == null)
		{
			return false;
		}

		var sheetCondition = this._data.sheetCondition.Find(sc => { return sc.sheetId == this._data.sheetGachaHistory.sheetId; });
		var jackpotSquare = sheetCondition.square.Find(square => { return square.jackpotFlag == true; });

		if (jackpotSquare == null)
		{
			return false;
		}

		var list = this._data.sheetGachaHistory.squareId.FindAll(id => { return id == jackpotSquare.squareId; });
		return list.Count == 0 ? false : true;
	}
}
