/*
 * Converts between DateTime values and millisecond UNIX times, treating a DateTime with no kind as
 * Japan time (UTC+9). Results come back either as device-local time or as kind-less Japan time,
 * and a one-character Japanese weekday label is also available.
 */
using System;

/// <summary>
/// 時刻の変換(UNIX時刻はミリ秒)
/// </summary>
public static class CalcComponent
{
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// 日本時間と協定世界時の差
	/// </summary>
	private const int JST_OFFSET_HOURS = 9;

	private static readonly string[] WEEK_DAYS = { "日", "月", "火", "水", "木", "金", "土" };

	/// <summary>
	/// 端末の現在時刻
	/// </summary>
	public static DateTime GetLocalTime()
	{
		return DateTime.Now;
	}

	/// <summary>
	/// 時刻をUNIX時刻にする(種類の無い時刻は日本時間とみなす)
	/// </summary>
	public static ulong ChangeUnixTime(DateTime time)
	{
		// Unspecified times are shifted back 9 hours instead of going through the device zone,
		// e.g. an unspecified 1970-01-01 09:00 gives 0; Local and Utc times go through
		// ToUniversalTime.
		DateTime utc = time.Kind == DateTimeKind.Unspecified ? time.AddHours(-JST_OFFSET_HOURS) : time.ToUniversalTime();
		return (ulong)(utc - UNIX_EPOCH).TotalMilliseconds;
	}

	/// <summary>
	/// UNIX時刻を端末の時刻にする
	/// </summary>
	public static DateTime ChangeDateTime(ulong unixTime)
	{
		return UNIX_EPOCH.AddMilliseconds(unixTime).ToLocalTime();
	}

	/// <summary>
	/// UNIX時刻を日本時間にする
	/// </summary>
	public static DateTime ChangeDateTimeJST(ulong unixTime)
	{
		// The result is marked Unspecified so that passing it back to ChangeUnixTime takes the
		// Japan-time branch and returns the same value.
		return DateTime.SpecifyKind(UNIX_EPOCH.AddMilliseconds(unixTime).AddHours(JST_OFFSET_HOURS), DateTimeKind.Unspecified);
	}

	/// <summary>
	/// 曜日の表記
	/// </summary>
	public static string GetWeekDay(DateTime time)
	{
		// DayOfWeek counts from Sunday as 0, which matches the array order.
		return WEEK_DAYS[(int)time.DayOfWeek];
	}
}
