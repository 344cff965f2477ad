// Stand-in for Prime31's StoreKit plug-in (iOS in-app purchases): StoreKitManager, StoreKitBinding,
// StoreKitProduct and StoreKitTransaction, with only the members the game calls. It answers unpaid, on a later
// frame through StoreKitManager's events: the product list comes back with the ids asked for; every purchase is
// cancelled (purchaseCancelled); restore finds nothing (restoreTransactionsFinished, no transaction); there are
// no saved transactions. Only a test's call StoreKitBinding.AnswerPaidForTest(productId) makes the next purchase
// of that product answer purchaseSuccessful.
using System;
using System.Collections.Generic;
using System.Linq;
using PlatformStandIns;

public class StoreKitProduct
{
}

public class StoreKitTransaction
{
	public string productIdentifier;
}

public class StoreKitManager : AnsweringManager<StoreKitManager>
{
	public static event Action<List<StoreKitProduct>> productListReceived;
	public static event Action<string> productListRequestFailed;
	public static event Action<StoreKitTransaction> purchaseSuccessful;
	public static event Action<string> purchaseFailed;
	public static event Action<string> purchaseCancelled;
	public static event Action restoreTransactionsFinished;
	public static event Action<string> restoreTransactionsFailed;

	internal static void ProductListReceived(List<StoreKitProduct> products) { productListReceived?.Invoke(products); }
	internal static void PurchaseSuccessful(StoreKitTransaction transaction) { purchaseSuccessful?.Invoke(transaction); }
	internal static void PurchaseCancelled(string error) { purchaseCancelled?.Invoke(error); }
	internal static void RestoreTransactionsFinished() { restoreTransactionsFinished?.Invoke(); }
}

public static class StoreKitBinding
{
	/// <summary>For tests only: the next purchaseProduct(productId) answers purchaseSuccessful. Needs the
	/// StoreKitManager object that the game creates when its store starts.</summary>
	public static void AnswerPaidForTest(string productId)
	{
		StoreKitManager.MarkPaid(productId);
	}

	public static bool canMakePayments()
	{
		// Always true here; on iOS it is false when the device restricts in-app purchases.
		return true;
	}

	public static void requestProductData(string[] productIdentifiers)
	{
		List<StoreKitProduct> products = productIdentifiers.Select(id => new StoreKitProduct()).ToList();
		StoreKitManager.Send(() => StoreKitManager.ProductListReceived(products));
	}

	/// <summary>
	/// quantity is ignored here: the transaction carries only the product id.
	/// </summary>
	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		StoreKitTransaction transaction = new StoreKitTransaction { productIdentifier = productIdentifier };
		StoreKitManager.SendPurchase(productIdentifier, () => StoreKitManager.PurchaseSuccessful(transaction),
			() => StoreKitManager.PurchaseCancelled("Payment cancelled: " + productIdentifier + " was not paid for."));
	}

	public static void restoreCompletedTransactions()
	{
		StoreKitManager.Send(StoreKitManager.RestoreTransactionsFinished);
	}

	public static List<StoreKitTransaction> getAllSavedTransactions()
	{
		return new List<StoreKitTransaction>();
	}
}
