/// <summary>
/// CAMP（広告計測）プラグインのラッパー
/// ネイティブプラグインが無い環境では送信しない
/// </summary>
public class CampPluginWrapper
{
	/// <summary>
	/// Created eagerly, and the private constructor keeps Instance as the only way to reach it.
	/// </summary>
	private static CampPluginWrapper instance = new CampPluginWrapper();

	public static CampPluginWrapper Instance
	{
		get
		{
			return instance;
		}
	}

	private CampPluginWrapper()
	{
	}

	/// <summary>
	/// 起動アクションの送信
	/// </summary>
	public void LaunchBrowserForSendAction()
	{
		UnityEngine.Debug.Log("CampPluginWrapper.LaunchBrowserForSendAction");
	}

	/// <summary>
	/// 課金の送信
	/// </summary>
	public void PayCoin(ulong openId, double price)
	{
		// Only writes the open ID and price to the Unity log; ShopManager calls this after each
		// successful purchase.
		UnityEngine.Debug.Log("CampPluginWrapper.PayCoin openId:" + openId + " price:" + price);
	}
}
