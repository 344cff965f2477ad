/*
 * Holds a two-way lookup between IAPProduct values and store ID strings, which each money manager
 * uses to turn a requested product into a store ID and a callback's ID back into a product.
 */
using System.Collections.Generic;

public class MoneyManagerProductList {
    private Dictionary<IAPProduct, string> products;

    /// <summary>
    /// Pairs the arrays by index; pValues must be at least as long as pProducts, and a repeated
    /// product makes Dictionary.Add throw.
    /// </summary>
    public MoneyManagerProductList(IAPProduct[] pProducts, string[] pValues) {
        this.products = new Dictionary<IAPProduct, string>(pProducts.Length);
        
        for (int i = 0; i < pProducts.Length; ++i) {
            this.products.Add(pProducts[i], pValues[i]);
        }
    }

    public MoneyManagerProductList( Dictionary<IAPProduct, string> pProducts ) {
        // Keeps the caller's dictionary itself, so later changes to it show up here.
        this.products = pProducts;
    }

    public string ValueFromProduct(IAPProduct pProduct) {
        string value = null;

        if (this.products.ContainsKey(pProduct)) {
            value = this.products[pProduct];
        }

        return value;
    }

    public IAPProduct ProductFromValue(string pValue) {
        IAPProduct productType = IAPProduct.None;

        foreach (KeyValuePair<IAPProduct, string> product in this.products) {
            // The match ignores case. The loop does not stop early, so if two products share an ID
            // the last one enumerated wins. When nothing matches, the result is IAPProduct.None.
            if (string.Compare(product.Value, pValue, true) == 0) {
                productType = product.Key;
            }
        }

        return productType;
    }

    public List<IAPProduct> GetProducts() {
        List<IAPProduct> products = new List<IAPProduct>();

        foreach (KeyValuePair<IAPProduct, string> product in this.products) {
            products.Add(product.Key);
        }

        return products;
    }

    public List<string> GetProductIds() {
        List<string> productIds = new List<string>();

        foreach (KeyValuePair<IAPProduct, string> product in this.products) {
            productIds.Add(product.Value);
        }

        return productIds;
    }
}
