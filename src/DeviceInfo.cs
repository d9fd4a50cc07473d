using UnityEngine;

/// <summary>
/// 端末とアプリの情報
/// </summary>
public static class DeviceInfo
{
	/// <summary>
	/// アプリのバージョン
	/// </summary>
	public static string BundleVersion
	{
		get { return Application.version; }
	}

	/// <summary>
	/// OSのバージョン("Android OS 4.4.2 / API-19" の "4.4.2")
	/// </summary>
	public static string OSVersion
	{
		get { return SystemInfo.operatingSystem.Split(' ')[2]; }
	}

	/// <summary>
	/// 機種名
	/// </summary>
	public static string Model
	{
		get { return SystemInfo.deviceModel; }
	}
}
