// Stands in for CyberZ F.O.X's FoxPlugin (ad conversion tracking): records nothing, sends nothing.
public static class FoxPlugin
{
	public static void sendConversion(string url)
	{
	}

	public static void sendStartSession()
	{
	}

	public static void sendLtv(int conversionId, string buid)
	{
	}

	public static void addParameter(string name, string value)
	{
	}

	public static void sendEventPurchase(string eventName, string partnerParam, string orderId, string sku, string itemName, string itemId, double price, int quantity, string currency)
	{
	}
}
