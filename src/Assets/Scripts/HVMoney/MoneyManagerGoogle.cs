/*
 * Wraps the Android in-app billing plugin behind IMoneyManager, translating between IAPProduct
 * values and store product IDs through a MoneyManagerProductList built from the constructor's
 * table. Init must run first: it creates the plugin's manager object, builds the lookup list and
 * subscribes to the plugin's static events. The billing-supported callback marks the manager
 * initialized and triggers one automatic restore. Purchase and restore callbacks then update the
 * purchased list and re-raise this class's own events.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyManagerGoogle : IMoneyManager {
    private const string BILLING_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    private bool isInitialized;
    private bool restoreTransactions;
    /// <summary>
    /// Maps each IAPProduct to its Google Play product ID; each key can appear once, since
    /// Dictionary.Add throws on a repeated key.
    /// </summary>
    private Dictionary<IAPProduct, string> products;

    private MoneyManagerProductList productList;
    /// <summary>
    /// Products confirmed bought during this session; it starts empty and is filled only by
    /// purchase callbacks.
    /// </summary>
    private List<IAPProduct> purchasedProducts;

    public MoneyManagerGoogle() {
        // Starts true so the first billing-supported callback triggers one restore, after which it
        // is cleared.
        this.restoreTransactions = true;

        this.products = new Dictionary<IAPProduct, string>();
        this.products.Add(IAPProduct.GameUnlock, "bagit_iap_gameunlock_chi");
        this.products.Add(IAPProduct.Rampage, "bagit_iap_packunlock_rampage");
        this.products.Add(IAPProduct.Puzzle, "bagit_iap_packunlock_puzzle");
        this.products.Add(IAPProduct.Frankenfizzy, "bagit_iap_packunlock_frankenfizzy");
        this.products.Add(IAPProduct.UltimateBagger, "bagit_iap_packunlock_ultimatebagger");
        this.products.Add(IAPProduct.EndlessRampage, "bagit_iap_packunlock_endlessrampage");
        this.products.Add(IAPProduct.PowerSurge, "bagit_iap_packunlock_powersurge");
        this.products.Add(IAPProduct.CurrencyDoubler, "bagit_iap_currency_doubler");
        this.products.Add(IAPProduct.CurrencyTier1, "bagit_iap_currency_tier1");
        this.products.Add(IAPProduct.CurrencyTier2, "bagit_iap_currency_tier2");
        this.products.Add(IAPProduct.CurrencyTier3, "bagit_iap_currency_tier3");
        this.products.Add(IAPProduct.CurrencyTier4, "bagit_iap_currency_tier4");
        this.products.Add(IAPProduct.BalancedBreakfast, "bagit_iap_packunlock_balancedbreakfast");

        this.purchasedProducts = new List<IAPProduct>();
    }

    public event System.Action<IAPProduct> PurchaseSucceeded;
    public event System.Action<IAPProduct> PurchaseFailed;
    public event System.Action PurchasesRestoreSucceeded;
    public event System.Action PurchasesRestoreFailed;

    public void Init() {
        // The plugin's manager component needs a GameObject; parenting it to Managers.instance
        // requires that object to exist before Init runs.
        GameObject go = new GameObject("IABAndroidManager");
        go.transform.parent = Managers.instance.transform;
        go.AddComponent<IABAndroidManager>();

        // The list keeps this same dictionary, so it must already be filled, which the constructor
        // does.
        this.productList = new MoneyManagerProductList(this.products);

        IABAndroidManager.billingSupportedEvent += OnBillingSupported;
        IABAndroidManager.purchaseSucceededEvent += OnPurchaseSucceeded;
        IABAndroidManager.purchaseFailedEvent += OnPurchaseFailed;
        IABAndroidManager.purchaseCancelledEvent += OnPurchaseCancelled;
        IABAndroidManager.purchaseRefundedEvent += OnPurchaseRefunded;
        IABAndroidManager.transactionsRestoredEvent += OnRestoreTransactionsSucceeded;
        IABAndroidManager.transactionRestoreFailedEvent += OnRestoreTransactionsFailed;

        // Handlers are attached first so callbacks raised as a result of init reach this instance.
        IABAndroid.init(BILLING_PUBLIC_KEY);
    }

    /// <summary>
    /// Only detaches the handlers; the GameObject created in Init is left in place.
    /// </summary>
    public void Dispose() {
        IABAndroidManager.billingSupportedEvent -= OnBillingSupported;
        IABAndroidManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
        IABAndroidManager.purchaseFailedEvent -= OnPurchaseFailed;
        IABAndroidManager.purchaseCancelledEvent -= OnPurchaseCancelled;
        IABAndroidManager.purchaseRefundedEvent -= OnPurchaseRefunded;
        IABAndroidManager.transactionsRestoredEvent -= OnRestoreTransactionsSucceeded;
        IABAndroidManager.transactionRestoreFailedEvent -= OnRestoreTransactionsFailed;
    }

    public bool IsInitialized() {
        return this.isInitialized;
    }

    public List<IAPProduct> GetPurchasedProducts() {
        return this.purchasedProducts;
    }

    public void Purchase(IAPProduct pProduct) {
        if (!this.IsInitialized()) {
            // The message is passed where a product ID is expected, so ProductFromValue finds no
            // match and listeners receive IAPProduct.None.
            this.OnPurchaseFailed("IABAndroid is not initialized!", string.Empty);
            return;
        }

        string productId = this.productList.ValueFromProduct(pProduct);

        if (productId == null) {
            this.OnPurchaseFailed("IABAndroid found no product ID for " + pProduct, string.Empty);
            return;
        }

        // The outcome arrives later through the plugin's purchase events, not as a return value.
        IABAndroid.purchaseProduct(productId);
    }

    public void RestorePurchases() {
        if (!this.IsInitialized()) {
            this.OnRestoreTransactionsFailed("IABAndroid is not initialized!");
            return;
        }

        IABAndroid.restoreTransactions();
    }

    /// <summary>
    /// A false value leaves the manager uninitialized, so Purchase and RestorePurchases keep
    /// failing immediately.
    /// </summary>
    private void OnBillingSupported(bool pIsSupported) {
        if (pIsSupported) {
            // Set before RestorePurchases, which would otherwise fail its own initialization
            // check.
            this.isInitialized = true;

            if (this.restoreTransactions) {
                this.RestorePurchases();
                this.restoreTransactions = false;
            }
        }
    }

    private void OnPurchaseSucceeded( string pProductId, string pPayload ) {
        IAPProduct product = this.productList.ProductFromValue(pProductId);

        // IDs not in the table are dropped silently and no event fires.
        if (product != IAPProduct.None) {
            // Keeps one entry per product even when a restore replays purchases already recorded.
            if (!this.purchasedProducts.Contains(product)) {
                this.purchasedProducts.Add(product);
            }

            if (this.PurchaseSucceeded != null) {
                this.PurchaseSucceeded(product);
            }
        }
    }

    private void OnPurchaseFailed(string pProductId, string pPayload) {
        if (this.PurchaseFailed != null) {
            IAPProduct product = this.productList.ProductFromValue(pProductId);
            this.PurchaseFailed(product);
        }
    }

    /// <summary>
    /// Cancellation is reported to listeners the same way as a failure.
    /// </summary>
    private void OnPurchaseCancelled(string pProductId, string pPayload) {
        if (this.PurchaseFailed != null) {
            IAPProduct product = this.productList.ProductFromValue(pProductId);
            this.PurchaseFailed(product);
        }
    }

    private void OnPurchaseRefunded(string pProductId, string pPayload) {

    }

    private void OnRestoreTransactionsSucceeded() {
        if (this.PurchasesRestoreSucceeded != null) {
            this.PurchasesRestoreSucceeded();
        }
    }

    /// <summary>
    /// The error text is not forwarded; listeners only learn that the restore failed.
    /// </summary>
    private void OnRestoreTransactionsFailed(string pError) {
        if (this.PurchasesRestoreFailed != null) {
            this.PurchasesRestoreFailed();
        }
    }

    public void OnAppResume() {

    }

    public void OnAppSuspend() {

    }
}
