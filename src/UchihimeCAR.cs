/// <summary>
/// CAR（リワード広告）SDKのラッパー
/// </summary>
public static class UchihimeCAR
{
	/// <summary>
	/// CAR SDK の画面を開く (ネイティブSDKが無い環境では開くものがない)
	/// </summary>
	public static void OpenCARSDK()
	{
		UnityEngine.Debug.Log("UchihimeCAR.OpenCARSDK");
	}

	/// <summary>
	/// CAR SDK のボタンを表示できるか (リリースチェックの carsdk フラグ)
	/// </summary>
	public static bool CanViewCarSDK()
	{
		return DataManager.GetReleaseCheck() != null && DataManager.GetReleaseCheck().carsdk;
	}
}
