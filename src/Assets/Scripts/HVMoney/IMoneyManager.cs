/*
 * Defines the purchasable products and the contract for an in-app purchase manager: setup and
 * disposal, purchase and restore requests, app suspend and resume hooks, and events that report
 * each outcome.
 */
using System;
using System.Collections.Generic;


public enum IAPProduct
{
    /// <summary>
    /// None is -1, so GameUnlock is zero and the later products number upward from it.
    /// </summary>
    None = -1,

    //Game Unlock
    GameUnlock = 0,

    //Packs
    Rampage,
    Puzzle,
    UltimateBagger,
    EndlessRampage,

    //Boosters
    PowerSurge,
    Frankenfizzy,
    CurrencyDoubler,

    //In App Purchases
    CurrencyTier1,
    CurrencyTier2,
    CurrencyTier3,
    CurrencyTier4,
    BalancedBreakfast
};

public interface IMoneyManager
{
    event Action<IAPProduct> PurchaseSucceeded;
    event Action<IAPProduct> PurchaseFailed;
    event Action PurchasesRestoreSucceeded;
    event Action PurchasesRestoreFailed;

    void Init();
    void Dispose();
    bool IsInitialized();
    List<IAPProduct> GetPurchasedProducts();
    void Purchase(IAPProduct pProduct);
    void RestorePurchases();
    void OnAppSuspend();
    void OnAppResume();
}
