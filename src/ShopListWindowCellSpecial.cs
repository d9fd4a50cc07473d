/*
 * Adds the special-item parts to a shop cell after the base initialization. It shows the remaining
 * purchase count only when a cap is set, and shows the end date only while the item is within its
 * sale period.
 */
using UnityEngine;
using System;

public class ShopListWindowCellSpecial : ShopListWindowCell
{
	public UILabel label_leftBuyTimes;
	public GameObject leftBuyTimesGroup;
	public UILabel label_leftValidTimes_mmdd;
	public UILabel label_leftValidTimes_hhmm;
	public UILabel label_leftValidTimes_weekday;
	public GameObject leftValidGroup;

	//期限、回数の初期化
	public override void InitOthers()
	{
		base.InitOthers();
		//スペシャル商品限定初期化
		//購入回数
		if(_shopItem.exchangeMaxCount <= 0)// 0 = 回数指定なし = 非表示
		{
			leftBuyTimesGroup.SetActive(false);
		}
		else
		{
			leftBuyTimesGroup.SetActive(true);
			// Remaining count is the cap minus the purchases used, e.g. cap 5 with 2 bought shows
			// 3.
			label_leftBuyTimes.text = ""+(_shopItem.exchangeMaxCount - _shopItem.exchangeCount);
		}

		//期間
		ulong start = _shopItem.start;
		ulong end = (_shopItem.end == 0) ? ulong.MaxValue : _shopItem.end;
		ulong now = DataManager.GetNowUnixTime();
		// An end of 0 always hides the period group, so widening it to ulong.MaxValue only affects
		// the range check.
		bool isValid = (_shopItem.end != 0) && (now >= start && now <= end) ? true : false;
		if(isValid)
		{
			leftValidGroup.SetActive(true);
			DateTime ed = CalcComponent.ChangeDateTimeJST(_shopItem.end);
			label_leftValidTimes_mmdd.text = ed.ToString("MM/dd");
			label_leftValidTimes_hhmm.text = ed.ToString("HH:mm");
			label_leftValidTimes_weekday.text = "("+CalcComponent.GetWeekDay(ed)+")";
		}
		else
		{
			leftValidGroup.SetActive(false);
		}
	}
}
