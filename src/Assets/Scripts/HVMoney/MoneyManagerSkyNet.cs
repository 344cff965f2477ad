/*
 * Implements IMoneyManager over the SkyNet SDK, whose callbacks report results as strings with
 * "<ERROR>" marking failure. Init builds the product lookup and subscribes to the SDK controller's
 * static events. The manager counts as initialized when the player is already authenticated or
 * once a product sync arrives, and a logout clears that. Purchase callbacks carry no product, so
 * the product being bought is kept in a field from Purchase until the callback or dashboard
 * dismissal resets it to None.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoneyManagerSkyNet : IMoneyManager {
    private bool isInitialized;
    private Dictionary<IAPProduct, string> products;

    private MoneyManagerProductList productList;
    private List<IAPProduct> purchasedProducts;
    /// <summary>
    /// The product passed to the pending Purchase call, or IAPProduct.None when nothing is pending;
    /// both the success and failure events report it.
    /// </summary>
    private IAPProduct productBeingPurchased;

    public MoneyManagerSkyNet() {
        this.products = new Dictionary<IAPProduct, string>();
        this.products.Add(IAPProduct.GameUnlock, "BagIt_SkyNet_GameUnlock");
        this.products.Add(IAPProduct.Rampage, "bagit_iap_packunlock_rampage");
        this.products.Add(IAPProduct.Puzzle, "bagit_iap_packunlock_puzzle");
        this.products.Add(IAPProduct.Frankenfizzy, "bagit_iap_packunlock_frankenfizzy");
        this.products.Add(IAPProduct.UltimateBagger, "bagit_iap_packunlock_ultimatebagger");
        this.products.Add(IAPProduct.EndlessRampage, "bagit_iap_packunlock_endlessrampage");
        this.products.Add(IAPProduct.PowerSurge, "bagit_iap_packunlock_powersurge");
        this.products.Add(IAPProduct.BalancedBreakfast, "bagit_iap_packunlock_balancedbreakfast");

        this.purchasedProducts = new List<IAPProduct>();

        this.productBeingPurchased = IAPProduct.None;
    }

    public event System.Action<IAPProduct> PurchaseSucceeded;
    public event System.Action<IAPProduct> PurchaseFailed;
    public event System.Action PurchasesRestoreSucceeded;
    public event System.Action PurchasesRestoreFailed;

    public void Init() {
        this.productList = new MoneyManagerProductList(this.products);

        SkyNetSDKController.__loggedIn += OnLoggedIn;
        SkyNetSDKController.__loggedOut += OnLoggedOut;
        SkyNetSDKController.__productsSynced += OnSynced;
        SkyNetSDKController.__productPurchased += OnProductPurchased;
        SkyNetSDKController.__dashboardDisappear += OnDashboardDisappeared;

        if (SkyNet.IsPlayerAuthenticated()) {
            this.isInitialized = true;
        }
    }

    public void Dispose() {
        SkyNetSDKController.__loggedIn -= OnLoggedIn;
        SkyNetSDKController.__loggedOut -= OnLoggedOut;
        SkyNetSDKController.__productsSynced -= OnSynced;
        SkyNetSDKController.__productPurchased -= OnProductPurchased;
        SkyNetSDKController.__dashboardDisappear -= OnDashboardDisappeared;
    }

    public bool IsInitialized() {
        return this.isInitialized;
    }

    public List<IAPProduct> GetPurchasedProducts() {
        return this.purchasedProducts;
    }

    public void Purchase(IAPProduct pProduct) {
        if (!this.IsInitialized()) {
            // Failure is routed through the dashboard handler, which reports
            // productBeingPurchased; with no purchase pending, that is IAPProduct.None.
            this.OnDashboardDisappeared(string.Empty);
            return;
        }

        string productId = this.productList.ValueFromProduct(pProduct);

        if (productId == null) {
            this.OnDashboardDisappeared(string.Empty);
            return;
        }

        // Stored before the SDK call so the asynchronous result can be attributed to this product.
        this.productBeingPurchased = pProduct;
        SkyNet.PurchaseProduct(productId);
    }

    /// <summary>
    /// Restoring does not go through the SDK here; listeners always get the failed event.
    /// </summary>
    public void RestorePurchases() {
        if (this.PurchasesRestoreFailed != null) {
            this.PurchasesRestoreFailed();
        }
    }

    private void OnLoggedIn(string pData) {
    }

    private void OnLoggedOut(string pData) {
        this.isInitialized = false;
    }

    /// <summary>
    /// pData is a comma-separated list of store IDs. For example,
    /// "bagit_iap_packunlock_puzzle,bagit_iap_packunlock_rampage" yields Puzzle then Rampage, and
    /// each is added and announced with PurchaseSucceeded; unknown IDs are skipped.
    /// </summary>
    private void OnSynced(string pData) {
        Debug.Log(pData);
        if (pData != "<ERROR>") {
            string[] products = pData.Split(',');

            for (int i = 0; i < products.Length; ++i) {
                IAPProduct purchasedProduct = this.productList.ProductFromValue(products[i]);

                if (purchasedProduct != IAPProduct.None) {
                    this.purchasedProducts.Add(purchasedProduct);

                    if (this.PurchaseSucceeded != null) {
                        this.PurchaseSucceeded(purchasedProduct);
                    }
                }
            }
        }

        // Set even when the sync returned "<ERROR>", so any sync response makes purchases
        // possible.
        this.isInitialized = true;
    }

    private void OnProductPurchased(string pData) {
        Debug.Log(pData);
        if (pData != "<ERROR>") {
            // The product comes from the field set in Purchase, because pData itself is not
            // parsed.
            this.purchasedProducts.Add(this.productBeingPurchased);
            Debug.Log("Purchase successful!");

            if (this.PurchaseSucceeded != null) {
                this.PurchaseSucceeded(this.productBeingPurchased);
            }

            this.productBeingPurchased = IAPProduct.None;
        }
        else {
            // An "<ERROR>" result goes through the same path as closing the dashboard, which
            // raises PurchaseFailed.
            this.OnDashboardDisappeared(pData);
        }
    }

    /// <summary>
    /// Called by the SDK when its dashboard closes and internally on failure. It reports the
    /// pending product and then clears it, so a later call reports IAPProduct.None.
    /// </summary>
    private void OnDashboardDisappeared(string pData) {
        if (this.PurchaseFailed != null) {
            this.PurchaseFailed(this.productBeingPurchased);
        }

        this.productBeingPurchased = IAPProduct.None;
    }

    public void OnAppResume() {
    }

    public void OnAppSuspend() {

    }
}
