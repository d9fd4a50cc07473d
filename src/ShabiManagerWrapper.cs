/*
 * Wraps the Shabi SDK singleton. InitShabi configures the SDK with the app code, API key and URL
 * scheme against the TEST server, and records the result in IsInitSuccess. GetAd and the Push
 * methods check IsInitSuccess first and do nothing until initialization has succeeded. They send
 * two user identifiers: the account user ID and the authentication asId. The Push methods also
 * send the current time, converted by CalcComponent.ChangeUnixTime.
 */
using System;
using System.Collections.Generic;

public class ShabiManagerWrapper
{
	private static ShabiManagerWrapper instance = new ShabiManagerWrapper();

	public static ShabiManagerWrapper Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Asks the SDK directly, so it can be true even when initialization failed; IsInitSuccess
	/// holds the actual outcome.
	/// </summary>
	public bool IsInitFinished
	{
		get
		{
			return Shabi.ShabiManager.Instance.IsInitFinished();
		}
	}

	/// <summary>
	/// Set only from the InitShabi callbacks, and false until the success callback runs.
	/// </summary>
	public bool IsInitSuccess { get; private set; }

	private ShabiManagerWrapper()
	{
	}

	public void InitShabi(Action onComplete = null, Action<string> onError = null)
	{
		Dictionary<string, object> configParam = new Dictionary<string, object>
		{
			{
				"appCode",
				GameDefine.SHABI_APP_CODE
			},
			{
				"apiKey",
				GameDefine.SHABI_API_KEY
			},
			{
				"urlScheme",
				GameDefine.URL_SCHEME + "://?shabiConnectionCode=SHABI-CC-CONNECTION-CODE"
			}
		};
		Shabi.ShabiManager.GPShabiSeverMode severMode = Shabi.ShabiManager.GPShabiSeverMode.TEST;
		bool isAutoBackgroundInit = false;
		// Each callback updates IsInitSuccess before it forwards to the optional caller callback,
		// so a later failed init resets the flag to false.
		Shabi.ShabiManager.Instance.InitShabi(configParam, severMode, delegate
		{
			UnityEngine.Debug.Log("initShabi() was called. CompleteCallback ()");
			IsInitSuccess = true;
			if (onComplete != null)
			{
				onComplete();
			}
		}, delegate(string errorStr)
		{
			UnityEngine.Debug.Log("initShabi() was called. ErrorCallback errorStr:" + errorStr);
			IsInitSuccess = false;
			if (onError != null)
			{
				onError(errorStr);
			}
		}, isAutoBackgroundInit);
	}

	public void GetAd(string areaCode, Action<Shabi.ShabiGetAd> onComplete, Action<string> onError = null)
	{
		// Before a successful init this returns without calling onComplete or onError.
		if (!IsInitSuccess)
		{
			return;
		}
		string auid = GetAuid();
		string puid = GetPuid();
		Shabi.ShabiManager.Instance.GetAd(auid, puid, areaCode, delegate(Shabi.ShabiGetAd getAdModel)
		{
			UnityEngine.Debug.Log("GetAd() completeParams areaTitle: " + getAdModel.areaTitle + " layerCode: " + getAdModel.layerCode + " typeCode: " + getAdModel.typeCode);
			foreach (Shabi.ShabiGetAd.Ads ad in getAdModel.ads)
			{
				UnityEngine.Debug.Log("GetAd() completeParams ads appShortName: " + ad.appShortName + " image: " + ad.image + " linkUrl: " + ad.linkUrl + " width: " + ad.width + " height: " + ad.height);
			}
			// onComplete is not null-checked here, so callers must supply it.
			onComplete(getAdModel);
		}, delegate(string errorStr)
		{
			UnityEngine.Debug.Log("GetAd() was called. ErrorCallback errorStr:" + errorStr);
			if (onError != null)
			{
				onError(errorStr);
			}
		});
	}

	public void PushInstall()
	{
		if (IsInitSuccess)
		{
			string auid = GetAuid();
			string puid = GetPuid();
			// The cast to long drops any fraction of the converted time.
			long occuredAt = (long)CalcComponent.ChangeUnixTime(DateTime.Now);
			Shabi.ShabiManager.Instance.PushInstall(auid, puid, occuredAt);
		}
	}

	public void PushLogin()
	{
		if (IsInitSuccess)
		{
			string auid = GetAuid();
			string puid = GetPuid();
			long occuredAt = (long)CalcComponent.ChangeUnixTime(DateTime.Now);
			Shabi.ShabiManager.Instance.PushLogin(auid, puid, occuredAt);
		}
	}

	public void PushPayment(int amount)
	{
		if (IsInitSuccess)
		{
			string auid = GetAuid();
			string puid = GetPuid();
			long occuredAt = (long)CalcComponent.ChangeUnixTime(DateTime.Now);
			Shabi.ShabiManager.Instance.PushPayment(auid, puid, amount, occuredAt);
		}
	}

	public void PushSpend(int amount)
	{
		if (IsInitSuccess)
		{
			string auid = GetAuid();
			string puid = GetPuid();
			// Both frequencies are always sent as zero.
			int spendingFrequency = 0;
			int rewardFrequency = 0;
			long occuredAt = (long)CalcComponent.ChangeUnixTime(DateTime.Now);
			Shabi.ShabiManager.Instance.PushSpend(auid, puid, amount, spendingFrequency, rewardFrequency, occuredAt);
		}
	}

	private string GetAuid()
	{
		return AccountManager.GetUserId().ToString();
	}

	private string GetPuid()
	{
		// Stays empty when no user status is loaded, and the empty string is what gets sent.
		string result = string.Empty;
		IUserStatus userStatus = DataManager.GetUserStatus();
		if (userStatus != null)
		{
			result = userStatus.authentication.asId;
		}
		return result;
	}
}
