/*
 * Turns a millisecond duration into one number-and-unit pair, writes both to the two labels and
 * returns them through the out parameters. The unit label joins a localized unit text with a
 * suffix key, and the key differs at the two clamped ends.
 */
using UnityEngine;
using TalsaRa;

public class LastPlayTime : MonoBehaviourExtend
{
	[SerializeField] private UILabel _timeNumberLabel;
	[SerializeField] private UILabel _timeUnitLabel;

	public void UpdateTime(ulong remain, out int time, out string unit)
	{
		// Anything under one minute shows as 1 minute with the "in" suffix.
		if(remain < (60 * 1000))
		{
			time = 1;
			unit = "minute";
			_timeNumberLabel.text = time.ToString();
			_timeUnitLabel.text = Localize.Get("common_unit_"+unit) + Localize.Get("friend_time_in");
		}
		else if (remain > ((ulong)1000 * 60 * 60 * 24 * 30))
		{
			time = 30;
			unit = "day";
			_timeNumberLabel.text = time.ToString();
			_timeUnitLabel.text = Localize.Get("common_unit_"+unit) + Localize.Get("friend_time_before_out");
		}
		else
		{
			// The divisions truncate: 5,400,000 ms gives 90 minutes, which fails the minute check
			// and then shows as 1 hour. Exactly 30 days is not above the limit, so it lands here
			// and shows as 30 day.
			remain = (remain / 1000);
			remain = (remain / 60);
			if(remain < 60)//min
			{
				time = (int)remain;
				unit = "minute";
				_timeNumberLabel.text = time.ToString();
				_timeUnitLabel.text = Localize.Get("common_unit_"+unit) + Localize.Get("friend_time_before");
				return;
			}
			remain = (remain / 60);
			if(remain < 24)//hour
			{
				time = (int)remain;
				unit = "hour";
				_timeNumberLabel.text = time.ToString();
				_timeUnitLabel.text = Localize.Get("common_unit_"+unit) + Localize.Get("friend_time_before");
				return;
			}
			remain = (remain / 24);
			time = (int)remain;
			unit = "day";
			_timeNumberLabel.text = time.ToString();
			_timeUnitLabel.text = Localize.Get("common_unit_"+unit) + Localize.Get("friend_time_before");
		}
	}
}
