// Stand-in for Prime31's Android in-app billing plug-in (Google Play): IABAndroidManager with the events the
// game listens to, and the IABAndroid binding that MoneyManagerGoogle starts billing, purchases and restores
// through. It answers unpaid, on a later frame through IABAndroidManager's events: init reports billing
// supported; every purchase is cancelled (purchaseCancelledEvent); restore finds nothing
// (transactionsRestoredEvent with no purchase before it). Only a test's call IABAndroid.AnswerPaidForTest(productId)
// makes the next purchase of that product answer purchaseSucceededEvent.
using System;
using PlatformStandIns;

public class IABAndroidManager : AnsweringManager<IABAndroidManager>
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> purchaseRefundedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	internal static void BillingSupported(bool supported) { billingSupportedEvent?.Invoke(supported); }
	internal static void PurchaseSucceeded(string productId, string payload) { purchaseSucceededEvent?.Invoke(productId, payload); }
	internal static void PurchaseCancelled(string productId, string payload) { purchaseCancelledEvent?.Invoke(productId, payload); }
	internal static void TransactionsRestored() { transactionsRestoredEvent?.Invoke(); }
}

public static class IABAndroid
{
	/// <summary>For tests only: the next purchaseProduct(productId) answers purchaseSucceededEvent. Needs the
	/// IABAndroidManager object that the game creates when its store starts.</summary>
	public static void AnswerPaidForTest(string productId)
	{
		IABAndroidManager.MarkPaid(productId);
	}

	public static void init(string publicKey)
	{
		IABAndroidManager.Send(() => IABAndroidManager.BillingSupported(true));
	}

	public static void purchaseProduct(string productId)
	{
		IABAndroidManager.SendPurchase(productId, () => IABAndroidManager.PurchaseSucceeded(productId, string.Empty),
			() => IABAndroidManager.PurchaseCancelled(productId, string.Empty));
	}

	public static void restoreTransactions()
	{
		IABAndroidManager.Send(IABAndroidManager.TransactionsRestored);
	}
}
