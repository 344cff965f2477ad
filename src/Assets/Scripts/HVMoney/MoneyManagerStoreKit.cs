/*
 * Implements IMoneyManager on iOS through the StoreKit plugin. The constructor registers the
 * currency products. Init adds the pack unlocks for non-Lite builds, prefixes IDs with the bundle
 * ID, builds the lookup list, subscribes to the plugin's static events and requests product data.
 * Only the product-list response marks the manager initialized. Purchased products are loaded
 * lazily from the plugin's saved transactions the first time they are asked for, then kept up to
 * date by purchase callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyManagerStoreKit : IMoneyManager {
    private bool isInitialized;
    private Dictionary<IAPProduct, string> products;

    private MoneyManagerProductList productList;
    /// <summary>
    /// Null until first read through GetPurchasedProducts, which fills it from saved transactions.
    /// </summary>
    private List<IAPProduct> purchasedProducts;

    public MoneyManagerStoreKit() {
		this.products = new Dictionary<IAPProduct, string>();
        
        this.products.Add(IAPProduct.CurrencyDoubler, ".currency.doubler");
        this.products.Add(IAPProduct.CurrencyTier1, ".currency.tier1");
        this.products.Add(IAPProduct.CurrencyTier2, ".currency.tier2");
        this.products.Add(IAPProduct.CurrencyTier3, ".currency.tier3");
        this.products.Add(IAPProduct.CurrencyTier4, ".currency.tier4");
    }

    public event System.Action<IAPProduct> PurchaseSucceeded;
    public event System.Action<IAPProduct> PurchaseFailed;
    public event System.Action PurchasesRestoreSucceeded;
    public event System.Action PurchasesRestoreFailed;

    public void Init() {
        GameObject go = new GameObject("StoreKitManager");
        go.transform.parent = Managers.instance.transform;
        go.AddComponent<StoreKitManager>();

        // Lite builds offer only the currency products, so pack unlocks are missing from the table
        // and Purchase reports them as invalid.
        if (BuildSettings.BuildVariant != HVBuildVariant.Lite) {
            this.products.Add(IAPProduct.Rampage, ".packunlock.rampage");
            this.products.Add(IAPProduct.Puzzle, ".packunlock.puzzle");
            this.products.Add(IAPProduct.Frankenfizzy, ".packunlock.frankenfizzy");
            this.products.Add(IAPProduct.UltimateBagger, ".packunlock.ultimatebagger");
            this.products.Add(IAPProduct.EndlessRampage, ".packunlock.endlessrampage");
            this.products.Add(IAPProduct.PowerSurge, ".packunlock.powersurge");
            this.products.Add(IAPProduct.BalancedBreakfast, ".packunlock.bb");
        }

        // Must run before the list is built, because the list keeps whichever dictionary it
        // receives and MakeProductIdsUnique replaces this.products with a new one.
        this.MakeProductIdsUnique();
        this.productList = new MoneyManagerProductList(this.products);

		StoreKitManager.productListReceived += OnProductListReceived;
		StoreKitManager.productListRequestFailed += OnProductListRequestFailed;
		StoreKitManager.purchaseSuccessful += OnPurchaseSucceeded;
		StoreKitManager.purchaseFailed += OnPurchaseFailed;
		StoreKitManager.purchaseCancelled += OnPurchaseCancelled;
		StoreKitManager.restoreTransactionsFinished += OnRestoreTransactionsSucceeded;
		StoreKitManager.restoreTransactionsFailed += OnRestoreTransactionsFailed;
		
		// Sends every full product ID. isInitialized becomes true only when OnProductListReceived
		// answers, so purchases fail until then.
		StoreKitBinding.requestProductData(this.productList.GetProductIds().ToArray());
	}

    public void Dispose() {
        StoreKitManager.productListReceived -= OnProductListReceived;
        StoreKitManager.productListRequestFailed -= OnProductListRequestFailed;
        StoreKitManager.purchaseSuccessful -= OnPurchaseSucceeded;
        StoreKitManager.purchaseFailed -= OnPurchaseFailed;
        StoreKitManager.purchaseCancelled -= OnPurchaseCancelled;
        StoreKitManager.restoreTransactionsFinished -= OnRestoreTransactionsSucceeded;
        StoreKitManager.restoreTransactionsFailed -= OnRestoreTransactionsFailed;
    }

    public bool IsInitialized() {
        return this.isInitialized;
    }

    public List<IAPProduct> GetPurchasedProducts() {
        // Built once; later calls return the same list, so saved transactions are read only on the
        // first call.
        if (this.purchasedProducts == null) {
            this.purchasedProducts = new List<IAPProduct>();

            List<StoreKitTransaction> allSavedTransactions = StoreKitBinding.getAllSavedTransactions();

            for (int i = 0; i < allSavedTransactions.Count; ++i) {
                IAPProduct product = this.productList.ProductFromValue(allSavedTransactions[i].productIdentifier);

                if (product != IAPProduct.None) {
                    this.purchasedProducts.Add(product);
                }
            }
        }

        return this.purchasedProducts;
    }

    public void Purchase(IAPProduct pProduct) {
        if (!this.IsInitialized()) {
            this.OnPurchaseFailed("StoreKit is not initialized.");
            return;
        }

        // Refuses the purchase when the device reports that payments are not allowed.
        if (!StoreKitBinding.canMakePayments()) {
            this.OnPurchaseFailed("The parental control for IAP is turned on.");
            return;
        }

        string productId = this.productList.ValueFromProduct(pProduct);

        if (productId == null) {
            this.OnPurchaseFailed("Invalid product type - " + pProduct);
            return;
        }

        // Requests a quantity of 1; the result comes back through the purchase events.
        StoreKitBinding.purchaseProduct(productId, 1);
    }

    public void RestorePurchases() {
        if (!this.IsInitialized()) {
            this.OnRestoreTransactionsFailed("StoreKit is not initialized.");
            return;
        }

        StoreKitBinding.restoreCompletedTransactions();
    }

    private void MakeProductIdsUnique() {
        Dictionary<IAPProduct, string> uniqueProducts = new Dictionary<IAPProduct, string>();

        foreach (KeyValuePair<IAPProduct, string> product in this.products) {
            // A leading dot marks a suffix: with bundle ID B, ".currency.tier1" becomes B +
            // ".currency.tier1". Any other value is kept as written.
            if (product.Value[0] == '.') {
                uniqueProducts.Add(product.Key, Settings.Debug.bundleID + product.Value);
            }
            else {
                uniqueProducts.Add(product.Key, product.Value);
            }
        }

        this.products = uniqueProducts;
    }

	/// <summary>
	/// Receiving any product list, even an empty one, counts as initialized; the list contents are
	/// not checked.
	/// </summary>
	private void OnProductListReceived(List<StoreKitProduct> pProductList) {
        this.isInitialized = true;
	}
	
	/// <summary>
	/// Only logs; isInitialized stays false, so Purchase and RestorePurchases keep failing.
	/// </summary>
	private void OnProductListRequestFailed( string pError ) {
        Debug.Log("StoreKit - Failed to receive product list: " + pError);
    }

    private void OnPurchaseSucceeded(StoreKitTransaction transaction) {
        string productId = transaction.productIdentifier;
        IAPProduct product = this.productList.ProductFromValue(productId);

        if (product != IAPProduct.None) {
            // Calling GetPurchasedProducts rather than reading the field makes sure the list
            // exists, loading saved transactions if needed, before Add uses it.
            if (!this.GetPurchasedProducts().Contains(product)) {
                this.purchasedProducts.Add(product);
            }

            if (this.PurchaseSucceeded != null) {
                this.PurchaseSucceeded(product);
            }
        }
	}

    private void OnPurchaseFailed( string pError ) {
        Debug.Log("StoreKit - Purchase failed: " + pError);

        if (this.PurchaseFailed != null) {
            // The plugin reports only an error string here, so listeners cannot tell which product
            // failed and receive IAPProduct.None.
            this.PurchaseFailed(IAPProduct.None);
        }
    }

    private void OnPurchaseCancelled( string pError ) {
        Debug.Log("StoreKit - Purchase cancelled: " + pError);
        
        if (this.PurchaseFailed != null) {
            this.PurchaseFailed(IAPProduct.None);
        }
    }

    private void OnRestoreTransactionsSucceeded() {
        if (this.PurchasesRestoreSucceeded != null) {
            this.PurchasesRestoreSucceeded();
        }
    }

    /// <summary>
    /// The error text is dropped; listeners only get the failed event.
    /// </summary>
    private void OnRestoreTransactionsFailed( string pError ) {
        if (this.PurchasesRestoreFailed != null) {
            this.PurchasesRestoreFailed();
        }
    }

    public void OnAppResume() {

    }

    public void OnAppSuspend() {

    }
}
