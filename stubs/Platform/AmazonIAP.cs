// Stand-in for the Amazon in-app purchasing plug-in: AmazonIAP and AmazonIAPManager, with only the members the
// game calls. It answers unpaid, on a later frame through AmazonIAPManager's events: Init's product list comes
// back (ProductListReceived with the ids asked for, comma-separated, and true); every purchase answers
// ProductPurchased(productId, false).
using System;
using PlatformStandIns;

public class AmazonIAPManager : AnsweringManager<AmazonIAPManager>
{
	public static event Action<string, bool> ProductListReceived;
	public static event Action<string, bool> ProductPurchased;
	public static event Action<string, bool> ProductDataReceived;

	internal static void ListReceived(string productList, bool success) { ProductListReceived?.Invoke(productList, success); }
	internal static void Purchased(string productId, bool success) { ProductPurchased?.Invoke(productId, success); }
}

public static class AmazonIAP
{
	public static void Init(string[] productIds)
	{
		string productList = string.Join(",", productIds);
		AmazonIAPManager.Send(() => AmazonIAPManager.ListReceived(productList, true));
	}

	public static void Purchase(string productId)
	{
		// Every purchase fails here, while the real plug-in asks Amazon's store.
		AmazonIAPManager.Send(() => AmazonIAPManager.Purchased(productId, false));
	}
}
