// Stand-in for Prime31's StoreKit plug-in (iOS in-app purchases): StoreKitManager, StoreKitBinding,
// StoreKitProduct and StoreKitTransaction, with only the members the game calls. It answers unpaid, on a later
// frame through StoreKitManager's events: the product list comes back with the ids asked for; every purchase is
// cancelled (purchaseCancelled); restore finds nothing (restoreTransactionsFinished, no transaction); there are
// no saved transactions. Only a test's call StoreKitBinding.AnswerPaidForTest(productId) makes the next purchase
// of that product answer purchaseSuccessful.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PlatformStandIns;

public class StoreKitProduct
{
}

public class StoreKitTransaction
{
	public string productIdentifier;
}

public class StoreKitManager : MonoBehaviour, IAnswering
{
	internal const string ObjectName = "StoreKitManager";

	public static event Action<List<StoreKitProduct>> productListReceived;
	public static event Action<string> productListRequestFailed;
	public static event Action<StoreKitTransaction> purchaseSuccessful;
	public static event Action<string> purchaseFailed;
	public static event Action<string> purchaseCancelled;
	public static event Action restoreTransactionsFinished;
	public static event Action<string> restoreTransactionsFailed;

	readonly Answers answers = new Answers();
	Answers IAnswering.Answers { get { return answers; } }

	void Update()
	{
		answers.Deliver();
	}

	internal static void Send(Action answer)
	{
		Answers.Send<StoreKitManager>(ObjectName, answer);
	}

	internal static void ProductListReceived(List<StoreKitProduct> products)
	{
		if (productListReceived != null)
			productListReceived(products);
	}

	internal static void PurchaseSuccessful(StoreKitTransaction transaction)
	{
		if (purchaseSuccessful != null)
			purchaseSuccessful(transaction);
	}

	internal static void PurchaseCancelled(string error)
	{
		if (purchaseCancelled != null)
			purchaseCancelled(error);
	}

	internal static void RestoreTransactionsFinished()
	{
		if (restoreTransactionsFinished != null)
			restoreTransactionsFinished();
	}
}

public static class StoreKitBinding
{
	/// <summary>For tests only: the next purchaseProduct(productId) answers purchaseSuccessful. Needs the
	/// StoreKitManager object that the game creates when its store starts.</summary>
	public static void AnswerPaidForTest(string productId)
	{
		Answers.MarkPaid<StoreKitManager>(StoreKitManager.ObjectName, productId);
	}

	public static bool canMakePayments()
	{
		return true;
	}

	public static void requestProductData(string[] productIdentifiers)
	{
		List<StoreKitProduct> products = productIdentifiers.Select(id => new StoreKitProduct()).ToList();
		StoreKitManager.Send(() => StoreKitManager.ProductListReceived(products));
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		Answers answers = Answers.Of<StoreKitManager>(StoreKitManager.ObjectName);
		if (answers != null && answers.TakePaid(productIdentifier))
		{
			StoreKitTransaction transaction = new StoreKitTransaction { productIdentifier = productIdentifier };
			StoreKitManager.Send(() => StoreKitManager.PurchaseSuccessful(transaction));
		}
		else
			StoreKitManager.Send(() => StoreKitManager.PurchaseCancelled("Payment cancelled: " + productIdentifier + " was not paid for."));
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
