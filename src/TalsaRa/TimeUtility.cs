/*
 * Converts between DateTime and whole seconds since the UTC epoch. GetLocalUnix truncates the
 * device clock to seconds. ConvertUnixToJST adds nine hours and marks the result Unspecified, so 0
 * gives 09:00 on the epoch day.
 */
using System;

namespace TalsaRa
{
	/// <summary>
	/// UNIX時刻(秒)の扱い
	/// </summary>
	public static class TimeUtility
	{
		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// 端末の現在のUNIX時刻
		/// </summary>
		public static long GetLocalUnix()
		{
			return (long)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
		}

		/// <summary>
		/// UNIX時刻を日本時間にする
		/// </summary>
		public static DateTime ConvertUnixToJST(long unixTime)
		{
			return DateTime.SpecifyKind(UNIX_EPOCH.AddSeconds(unixTime).AddHours(9), DateTimeKind.Unspecified);
		}
	}
}
