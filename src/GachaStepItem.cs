/*
 * Drives one gacha entry on screen. SetData stores the gacha info, the click callback and the drag
 * panel, then sets _init. The Start coroutine waits for _init before it starts the flash tweens,
 * hands the drag panel to the buttons and fills the UI once. After that, Update rechecks the
 * countdown every updateTimeInterval seconds. When the countdown hits zero, the buttons are
 * greyed, the tweens are paused and the callback is dropped, so OnClickGacha no longer forwards
 * the id; OnDestroy kills the tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaStepItem : MonoBehaviour
{
    [SerializeField]
    private UILabel anim_lbl_flash;
    [SerializeField]
    private UISprite anim_lbl_bg_flash;
    [SerializeField]
    private Transform anim_info_updown;
    [SerializeField]
    private UILabel lbl_gachaMessage;
    [SerializeField]
    private UILabel lbl_gachaStep;
    [SerializeField]
    private UILabel lbl_gachaStepTotalStep;
    [SerializeField]
    private UIWidget lbl_gachaStepInfinite;
    [SerializeField]
    private UILabel lbl_leftTimeTxt;
    [SerializeField]
    private UILabel lbl_leftTimeDay;
    [SerializeField]
    private UILabel lbl_leftTimeDayTxt;
    [SerializeField]
    private UILabel lbl_leftTimeHHMM;
    [SerializeField]
    private UILabel lbl_price;
    [SerializeField]
    private UILabel lbl_gachaCount;
    [SerializeField]
    private UISprite sprite_moneyIcon;
    [SerializeField]
    private HomeTopBannerCell _banner;
    [SerializeField]
    private GameObject _leftTimeInfoObj;
    [SerializeField]
    private GameObject _buttonGroup;
    [SerializeField]
    private GameObject _gachaStepGroup;
    [SerializeField]
    private GameObject _gachaTextInfoGroup;
    /// <summary>
    /// Public so other code can read it; nothing in this class uses it.
    /// </summary>
    public float areaHeight = 550f;
    [SerializeField]
    private GameObject bgColorObj_brown;
    [SerializeField]
    private GameObject bgColorObj_orange;
    [SerializeField]
    private GameObject bgColorObj_pink;
    [SerializeField]
    private float anim_time_UpDown = 0.4f;
    [SerializeField]
    private float anim_height_UpDown = 15f;
    [SerializeField]
    private float anim_time_flash = 0.4f;
    [SerializeField]
    private int updateTimeInterval = 2;
    [SerializeField]
    private UIButtonMessageExtension[] buttonList;
    private UISimpleDraggablePanel _dragPanel;
    /// <summary>
    /// Seconds gathered since the last countdown refresh; UpdateLeftTime keeps only the part past
    /// the interval.
    /// </summary>
    private float updateTime;
    [SerializeField]
    private GameObject _starGachaBTN;
    [SerializeField]
    private GameObject _starGachaBTNLabel;
    public IGachaInfo _data { get; protected set; }
    private Holoville.HOTween.Tweener upDownAnim;
    private Holoville.HOTween.Tweener flashAnimTxt;
    private Holoville.HOTween.Tweener flashAnimBg;
    /// <summary>
    /// Set once DisableBtn has run, so the greying and pausing happen only a single time.
    /// </summary>
    private bool isGachValid;
    private bool _init;
    private Action<int> _gachaClickAction;

    private void Awake()
    {
    }

    private IEnumerator Start()
    {
        // Yields one frame per pass until SetData runs, because UpdateUI reads _data and would
        // fail on null.
        while (!_init)
        {
            yield return 0;
        }
        flashAnimTxt = H0TweenUtil.StartFlashAnim(anim_lbl_flash, anim_time_flash, Color.white, global::Holoville.HOTween.LoopType.Yoyo);
        flashAnimBg = H0TweenUtil.StartFlashAnim(anim_lbl_bg_flash, anim_time_flash, Color.grey, global::Holoville.HOTween.LoopType.Yoyo);
        SetButtonDragePanel();
        UpdateUI();
    }

    private void SetButtonDragePanel()
    {
        // Without a drag panel the buttons keep whatever panel they already had.
        if ((bool)_dragPanel)
        {
            for (int i = 0; i < buttonList.Length; i++)
            {
                buttonList[i]._dragPanel = _dragPanel;
            }
        }
    }

    private void UpdateUI()
    {
        // Step-up and beginner gachas show the step counter, and their button group moves 52 to
        // the right; every other type hides the counter.
        if (_data.gachaType == GameDefine.DailyGachaType.STEP_UP || _data.gachaType == GameDefine.DailyGachaType.BEGINNER)
        {
            _buttonGroup.transform.localPosition = new Vector3(52f, -323f, 0f);
            _gachaStepGroup.SetActive(true);
            int totalStepNumber = _data.totalStepNumber;
            // Shows the infinite widget instead of "step/total" only when there is no draw limit,
            // the condition is not LOOP, and drawCount has reached the total step count.
            if (_data.drawLimitCount <= 0 && _data.gachaConditionType != GameDefine.DailyGachaConditionType.LOOP && _data.drawCount >= totalStepNumber)
            {
                lbl_gachaStepInfinite.enabled = true;
                lbl_gachaStep.enabled = false;
                lbl_gachaStepTotalStep.enabled = false;
            }
            else
            {
                lbl_gachaStepInfinite.enabled = false;
                lbl_gachaStep.enabled = true;
                lbl_gachaStepTotalStep.enabled = true;
                lbl_gachaStep.text = string.Empty + _data.stepNumber;
                lbl_gachaStepTotalStep.text = "/" + totalStepNumber;
            }
        }
        else
        {
            _buttonGroup.transform.localPosition = new Vector3(0f, -323f, 0f);
            _gachaStepGroup.SetActive(false);
        }
        // Only the first banner URL is used.
        if (_data.bannerList != null && _data.bannerList.Count > 0)
        {
            SetBanner(_data.bannerList[0]);
        }
        if (string.IsNullOrEmpty(_data.gachaText))
        {
            anim_info_updown.gameObject.SetActive(false);
        }
        else
        {
            lbl_gachaMessage.text = _data.gachaText;
            anim_info_updown.gameObject.SetActive(true);
            upDownAnim = H0TweenUtil.StartUpDownAnim(anim_info_updown, anim_time_UpDown, anim_height_UpDown, global::Holoville.HOTween.LoopType.Yoyo);
        }
        // The price is shown in moon pieces only when that price is above 0 and the player's moon
        // pieces cover it; otherwise the star price and icon are shown.
        bool flag;
        lbl_price.text = (flag = _data.onePriceMoonPiece > 0 && DataManager.GetMoonPiece() >= _data.onePriceMoonPiece) ? ("" + _data.onePriceMoonPiece) : ("" + _data.onePrice);
        sprite_moneyIcon.spriteName = (flag ? "header_icon_moon" : "header_icon_star");
        lbl_gachaCount.text = string.Empty + _data.oneStepDrawNum;
        // Sums the label widths with fixed gaps, then moves the label by half the gap to 351 using
        // integer division; for example, a total of 331 moves it 10 to the right, and 330 also
        // gives 10.
        int num = 32 + lbl_price.width + 20 + 5 + lbl_gachaCount.width + 116 + 8;
        float x = _starGachaBTNLabel.transform.localPosition.x + (float)((351 - num) / 2);
        _starGachaBTNLabel.transform.localPosition = new Vector3(x, 0f);
        // Fills the countdown at once rather than waiting for the first interval in Update.
        UpdateLeftTime();
        UpdateBgColor();
    }

    private void Update()
    {
        if (_data != null)
        {
            updateTime += Time.deltaTime;
            // With an interval of 2, the refresh happens on the first frame where the sum passes
            // 2.
            if (updateTime > (float)updateTimeInterval)
            {
                UpdateLeftTime();
            }
        }
    }

    private void UpdateLeftTime()
    {
        UpdateLeftTime(0uL, _data.endTime);
        // Float modulo keeps the overshoot, so 2.1 becomes 0.1 and the next refresh stays on
        // schedule.
        updateTime %= updateTimeInterval;
    }

    private void UpdateLeftTime(ulong startTime, ulong endTime)
    {
        UILabel uILabel = lbl_leftTimeHHMM;
        UILabel uILabel2 = lbl_leftTimeTxt;
        UILabel uILabel3 = lbl_leftTimeDay;
        UILabel uILabel4 = lbl_leftTimeDayTxt;
        // An end time of 0 hides all timer rows and never disables the buttons.
        if (IsRemainingTime(startTime, endTime))
        {
            uILabel.enabled = true;
            uILabel2.enabled = true;
            ulong remainingTime = GetRemainingTime(startTime, endTime);
            if (remainingTime > 0)
            {
                GetViewTime(remainingTime, out int _, out string _);
                // Splits milliseconds into days, hours, minutes and seconds; for example,
                // 90,061,000 shows day 1 and "01:01".
                ulong num = remainingTime / 86400000;
                ulong num2 = remainingTime % 86400000 / 3600000;
                ulong num3 = remainingTime % 3600000 / 60000;
                ulong num4 = remainingTime % 60000 / 1000;
                // With a day or more left, the labels are yellow and the day count sits beside
                // "HH:MM".
                if (num >= 1)
                {
                    uILabel3.enabled = true;
                    uILabel4.enabled = true;
                    uILabel.text = $"{num2:D2}:{num3:D2}";
                    uILabel3.text = string.Empty + num;
                    uILabel4.text = Localize.Get("common_unit_day");
                    uILabel.color = Color.yellow;
                    uILabel2.color = Color.yellow;
                    uILabel3.color = Color.yellow;
                    uILabel4.color = Color.yellow;
                }
                else
                {
                    uILabel3.enabled = false;
                    uILabel4.enabled = false;
                    // Seconds appear only in the last minute, so 45,000 ms shows "00:00:45".
                    if (num2 < 1 && num3 < 1)
                    {
                        uILabel.text = $"{num2:D2}:{num3:D2}:{num4:D2}";
                    }
                    else
                    {
                        uILabel.text = $"{num2:D2}:{num3:D2}";
                    }
                    uILabel.color = new Color(1f, 32f / 255f, 59f / 255f, 1f);
                    uILabel2.color = new Color(1f, 32f / 255f, 59f / 255f, 1f);
                }
                _leftTimeInfoObj.SetActive(true);
            }
            else
            {
                // Once the time has run out, the timer is hidden and the buttons are disabled.
                uILabel.enabled = false;
                uILabel2.enabled = false;
                uILabel3.enabled = false;
                uILabel4.enabled = false;
                _leftTimeInfoObj.SetActive(false);
                DisableBtn();
            }
        }
        else
        {
            uILabel.enabled = false;
            uILabel2.enabled = false;
            uILabel3.enabled = false;
            uILabel4.enabled = false;
            _leftTimeInfoObj.SetActive(false);
        }
    }

    private void UpdateBgColor()
    {
        if (_data != null)
        {
            // 1 is brown, 2 orange and 3 pink; any other value or a null _data falls back to
            // brown.
            if (_data.backColor == 1)
            {
                bgColorObj_brown.SetActive(true);
                bgColorObj_orange.SetActive(false);
                bgColorObj_pink.SetActive(false);
                return;
            }
            if (_data.backColor == 2)
            {
                bgColorObj_brown.SetActive(false);
                bgColorObj_orange.SetActive(true);
                bgColorObj_pink.SetActive(false);
                return;
            }
            if (_data.backColor == 3)
            {
                bgColorObj_brown.SetActive(false);
                bgColorObj_orange.SetActive(false);
                bgColorObj_pink.SetActive(true);
                return;
            }
            bgColorObj_brown.SetActive(true);
            bgColorObj_orange.SetActive(false);
            bgColorObj_pink.SetActive(false);
        }
        else
        {
            bgColorObj_brown.SetActive(true);
            bgColorObj_orange.SetActive(false);
            bgColorObj_pink.SetActive(false);
        }
    }

    private void DisableBtn()
    {
        if (!isGachValid)
        {
            // Greys every widget under the button group, including inactive ones is not requested,
            // and blackens label outlines.
            UIWidget[] componentsInChildren = _buttonGroup.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget uIWidget in componentsInChildren)
            {
                uIWidget.color = new Color(0.4f, 0.4f, 0.4f, 1f);
                if (uIWidget is UILabel)
                {
                    ((UILabel)uIWidget).effectColor = Color.black;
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
            // Clearing the callback makes later OnClickGacha calls do nothing.
            _gachaClickAction = null;
            isGachValid = true;
        }
    }

    /// <summary>
    /// Rounds the milliseconds up to whole minutes, then keeps the largest unit below its next
    /// step; 61,000 ms becomes 120,999, then 120 seconds, then 2 minutes. Hours and days are cut
    /// down rather than rounded.
    /// </summary>
    private void GetViewTime(ulong remain, out int time, out string unit)
    {
        remain += 59999;
        remain /= 1000;
        remain /= 60;
        if (remain < 60)
        {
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
    }

    /// <summary>
    /// Looks only at end; start is ignored.
    /// </summary>
    public bool IsRemainingTime(ulong start, ulong end)
    {
        return end != 0;
    }

    /// <summary>
    /// For a nonzero end, returns end minus the current time while end is still ahead and 0 once it
    /// has passed; start does not change the result.
    /// </summary>
    public ulong GetRemainingTime(ulong start, ulong end)
    {
        ulong nowUnixTime = DataManager.GetNowUnixTime();
        if ((start == 0 || start <= nowUnixTime) && (end == 0 || end > nowUnixTime))
        {
            return end - nowUnixTime;
        }
        if (end <= nowUnixTime)
        {
            return 0uL;
        }
        return end - nowUnixTime;
    }

    private void SetBanner(string url)
    {
        // Wraps the single URL in a BannerInfo with zero start and end times and NONE draw and
        // link types, so HomeTopBannerCell can take it as a one-item list.
        BannerInfo bannerInfo = new BannerInfo();
        bannerInfo.start = 0uL;
        bannerInfo.end = 0uL;
        bannerInfo.drawType = GameDefine.BannerDrawType.NONE.ToString();
        bannerInfo.linkType = GameDefine.BannerLinkType.NONE.ToString();
        bannerInfo.url = url;
        List<BannerInfo> list = new List<BannerInfo>();
        list.Add(bannerInfo);
        _banner.SetBanner(list);
        // Registers an empty resize callback.
        _banner.SetOnTextureResize(delegate
        {
        });
    }

    /// <summary>
    /// Must be called before Start can continue; the drag panel and the callback are read only
    /// after _init is set.
    /// </summary>
    public void SetData(IGachaInfo data, Action<int> gachaClickAction, UISimpleDraggablePanel dragPanel)
    {
        _data = data;
        _dragPanel = dragPanel;
        _gachaClickAction = gachaClickAction;
        _init = true;
    }

    private void OnDestroy()
    {
        // Kills the tweens so they stop driving widgets of a destroyed object.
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
        // Passes this object and the gacha id on to GachaDisplay2.
        GachaDisplay2.OnStarGachaDetail(base.gameObject, _data.id);
    }

    private void GoRecommandedHimePage()
    {
        GachaDisplay2.GoRecommandedHimePage(base.gameObject, _data.id);
    }

    private void OnClickGacha()
    {
        // Null after SetData received null or DisableBtn ran.
        if (_gachaClickAction != null)
        {
            _gachaClickAction(_data.id);
        }
    }
}
