/*
 * IMoneyManager implementation over AmazonIAP. Init creates the AmazonIAPManager object, builds
 * the product id table and subscribes to the manager's static events before requesting the ids.
 * Purchases go to AmazonIAP, and the results come back through OnProductPurchased, which records
 * successful products and raises PurchaseSucceeded or PurchaseFailed. isInitialized becomes true
 * once a product list response arrives, and purchases made before then fail at once. Restore
 * always reports failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoneyManagerAmazon : IMoneyManager
{
    private bool isInitialized;
    /// <summary>
    /// Maps each product to its store id; GameUnlock and None have no entry here.
    /// </summary>
    private Dictionary<IAPProduct, string> products;
    private MoneyManagerProductList productList;
    /// <summary>
    /// Filled only by successful purchases during this run; MoneyManager reads it to decide
    /// GameUnlock ownership.
    /// </summary>
    private List<IAPProduct> purchasedProducts;

    public MoneyManagerAmazon()
    {
        products = new Dictionary<IAPProduct, string>
        {
            {IAPProduct.Rampage, "bagit_iap_packunlock_rampage"},
            {IAPProduct.Puzzle, "bagit_iap_packunlock_puzzle"},
            {IAPProduct.Frankenfizzy, "bagit_iap_packunlock_frankenfizzy"},
            {IAPProduct.UltimateBagger, "bagit_iap_packunlock_ultimatebagger"},
            {IAPProduct.EndlessRampage, "bagit_iap_packunlock_endlessrampage"},
            {IAPProduct.PowerSurge, "bagit_iap_packunlock_powersurge"},
            {IAPProduct.CurrencyDoubler, "bagit_iap_currency_doubler"},
            {IAPProduct.CurrencyTier1, "bagit_iap_currency_tier1"},
            {IAPProduct.CurrencyTier2, "bagit_iap_currency_tier2"},
            {IAPProduct.CurrencyTier3, "bagit_iap_currency_tier3"},
            {IAPProduct.CurrencyTier4, "bagit_iap_currency_tier4"},
            {IAPProduct.BalancedBreakfast, "bagit_iap_packunlock_balancedbreakfast"}
        };
        purchasedProducts = new List<IAPProduct>();
    }

    #region Events

    public event Action<IAPProduct> PurchaseSucceeded;
    public event Action<IAPProduct> PurchaseFailed;
    public event Action PurchasesRestoreSucceeded;
    public event Action PurchasesRestoreFailed;

    #endregion

    public void Init()
    {
        GameObject amazonGO = new GameObject("AmazonIAPManager");
        amazonGO.transform.parent = Managers.instance.transform;
        amazonGO.AddComponent<AmazonIAPManager>();

        // Runs before the product list is built, so the suffixed ids are the ones registered and
        // looked up.
        MakeProductIdsUnique();
        productList = new MoneyManagerProductList(products);

        // Subscribed before AmazonIAP.Init so an early response is not missed.
        AmazonIAPManager.ProductListReceived += OnProductListReceived;
        AmazonIAPManager.ProductPurchased += OnProductPurchased;
        AmazonIAPManager.ProductDataReceived += OnProductDataReceived;

        AmazonIAP.Init(productList.GetProductIds().ToArray());
    }

    public void Dispose()
    {
        AmazonIAPManager.ProductListReceived -= OnProductListReceived;
        AmazonIAPManager.ProductPurchased -= OnProductPurchased;
        AmazonIAPManager.ProductDataReceived -= OnProductDataReceived;
    }

    public bool IsInitialized()
    {
        return isInitialized;
    }

    public List<IAPProduct> GetPurchasedProducts()
    {
        return purchasedProducts;
    }

    public void Purchase(IAPProduct pProduct)
    {
        // Early failures go through OnProductPurchased, so subscribers get PurchaseFailed the same
        // way as for a store failure.
        if (!IsInitialized())
        {
            OnProductPurchased("N/A", false);
            return;
        }

        string productId = productList.ValueFromProduct(pProduct);
        if (productId == null)
        {
            OnProductPurchased("N/A", false);
            return;
        }

        AmazonIAP.Purchase(productId);
    }

    /// <summary>
    /// Restore is not supported here, so it reports failure straight away.
    /// </summary>
    public void RestorePurchases()
    {
        if (PurchasesRestoreFailed != null)
        {
            PurchasesRestoreFailed();
        }
    }

    /// <summary>
    /// Building a new dictionary avoids changing products while foreach enumerates it, which
    /// Dictionary does not allow. In the Lite variant, each id gets "_lite" appended.
    /// </summary>
    private void MakeProductIdsUnique()
    {
        Dictionary<IAPProduct, string> newProducts = new Dictionary<IAPProduct, string>();

        foreach (KeyValuePair<IAPProduct, string> kvp in products)
        {
            if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
            {
                newProducts.Add(kvp.Key, kvp.Value + "_lite");
            }
            else
            {
                newProducts.Add(kvp.Key, kvp.Value);
            }
        }

        products = newProducts;
    }

    private void OnProductListReceived(string pProductList, bool pSuccess)
    {
        // Marks the manager ready whether or not the list request succeeded.
        isInitialized = true;
    }

    private void OnProductPurchased(string pProductId, bool pSuccess)
    {
        IAPProduct product = productList.ProductFromValue(pProductId);

        // A success for an id that maps to None is reported as a failure, and the purchased list
        // keeps each product only once.
        if (pSuccess && product != IAPProduct.None)
        {
            if (!purchasedProducts.Contains(product))
            {
                purchasedProducts.Add(product);
            }
            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(product);
            }
        }
        else
        {
            if (PurchaseFailed != null)
            {
                PurchaseFailed(product);
            }
        }
    }

    private void OnProductDataReceived(string pProductId, bool pSuccess)
    {
    }

    public void OnAppResume()
    {
    }

    public void OnAppSuspend()
    {
    }
}
