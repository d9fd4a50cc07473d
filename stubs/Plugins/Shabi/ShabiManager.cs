// Stands in for the "Shabi" ad / user-acquisition SDK's ShabiManager: starts at once, has no ads, sends no events.
using System;
using System.Collections.Generic;

namespace Shabi
{
	public class ShabiManager
	{
		public enum GPShabiSeverMode
		{
			TEST,
		}

		private static readonly ShabiManager s_instance = new ShabiManager();
		private bool _initFinished;

		public static ShabiManager Instance
		{
			get { return s_instance; }
		}

		public void InitShabi(Dictionary<string, object> configParam, GPShabiSeverMode severMode, Action onComplete, Action<string> onError, bool isAutoBackgroundInit)
		{
			_initFinished = true;
			onComplete();
		}

		public bool IsInitFinished()
		{
			return _initFinished;
		}

		/// <summary>配信できる広告が無いので、いつもエラーで返す</summary>
		public void GetAd(string auid, string puid, string areaCode, Action<ShabiGetAd> onComplete, Action<string> onError)
		{
			onError("no ad for " + areaCode);
		}

		public void PushInstall(string auid, string puid, long occuredAt)
		{
		}

		public void PushLogin(string auid, string puid, long occuredAt)
		{
		}

		public void PushPayment(string auid, string puid, int amount, long occuredAt)
		{
		}

		public void PushSpend(string auid, string puid, int amount, int spendingFrequency, int rewardFrequency, long occuredAt)
		{
		}
	}
}
