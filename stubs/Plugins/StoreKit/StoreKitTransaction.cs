// Stands in for prime31 StoreKit's StoreKitTransaction (iOS purchase record; the Android build never gets one).
public class StoreKitTransaction
{
	public string base64EncodedTransactionReceipt { get; set; }
}
