/*
 * Static front end for in-app purchases. Init picks an IMoneyManager implementation by runtime
 * platform or build target and subscribes to its result events; Purchase and RestorePurchases show
 * a processing indicator and forward the request to it. Results come back through the callbacks,
 * which hide the indicator, unlock the bought content and invoke the pending per-purchase
 * callback. With no implementation chosen, requests fail at once through the same failure
 * handlers. In the GameUnlock build variant, an upsell popup appears on level load after enough
 * accumulated time, and that timer is saved on suspend and reloaded on resume.
 */
using System;
using UnityEngine;

public class MoneyManager
{
    /// <summary>
    /// Seconds accumulated toward the next upsell popup, grown by the wall-clock gap since
    /// prevTime.
    /// </summary>
    private static float iapPopupTimer;
    /// <summary>
    /// Threshold in seconds for iapPopupTimer; 1800 seconds is 30 minutes.
    /// </summary>
    private const int IAP_POPUP_INTERVAL = 1800;
    private static DateTime prevTime;
    /// <summary>
    /// Holds only one callback: a second Purchase before the first result replaces it, and it is
    /// cleared after being called once.
    /// </summary>
    private static Action<IAPProduct, bool> ProductPurchased;

    private static IMoneyManager moneyManager;

    public static void Init()
    {
        // The iOS runtime gets MoneyManagerStoreKit, and other platforms choose by build target. A
        // target not listed leaves moneyManager null, so purchases and restores then fail
        // immediately.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                moneyManager = new MoneyManagerStoreKit();
                break;
            default:
            {
                if (BuildSettings.BuildTarget == HVBuildTarget.Android ||
                    BuildSettings.BuildTarget == HVBuildTarget.SamsungAndroid)
                {
                    moneyManager = new MoneyManagerGoogle();
                }
                else if (BuildSettings.BuildTarget == HVBuildTarget.Amazon)
                {
                    moneyManager = new MoneyManagerAmazon();
                }
                else if (BuildSettings.BuildTarget == HVBuildTarget.SkyNet ||
                         BuildSettings.BuildTarget == HVBuildTarget.ChinaMobile)
                {
                    moneyManager = new MoneyManagerSkyNet();
                }
                break;
            }
        }

        if (moneyManager != null)
        {
            moneyManager.PurchaseSucceeded += OnPurchaseSucceeded;
            moneyManager.PurchaseFailed += OnPurchaseFailed;
            moneyManager.PurchasesRestoreSucceeded += OnPurchasesRestoredSucceeded;
            moneyManager.PurchasesRestoreFailed += OnPurchasesRestoredFailed;
            moneyManager.Init();
        }

        // Starts the popup clock from now, so time before Init does not count.
        prevTime = DateTime.Now;
    }

    public static void Dispose()
    {
        if (moneyManager == null)
        {
            return;
        }
        // Unsubscribes the same four handlers that Init added before disposing the implementation;
        // does nothing when Init chose none.
        moneyManager.PurchaseSucceeded -= OnPurchaseSucceeded;
        moneyManager.PurchaseFailed -= OnPurchaseFailed;
        moneyManager.PurchasesRestoreSucceeded -= OnPurchasesRestoredSucceeded;
        moneyManager.PurchasesRestoreFailed -= OnPurchasesRestoredFailed;
        moneyManager.Dispose();
        moneyManager = null;
    }

    public static void Purchase(IAPProduct pProduct)
    {
        Purchase(pProduct, null);
    }

    public static void Purchase(IAPProduct pProduct, Action<IAPProduct, bool> pCallback)
    {
        // Stored before the store call, so a failure reported synchronously, as in the null branch
        // below, still reaches the callback.
        ProductPurchased = pCallback;
        Managers.Gui.ShowProcessing();
        if (moneyManager != null)
        {
            moneyManager.Purchase(pProduct);
        }
        else
        {
            OnPurchaseFailed(pProduct);
        }
    }

    public static void RestorePurchases()
    {
        Managers.Gui.ShowProcessing();
        if (moneyManager != null)
        {
            moneyManager.RestorePurchases();
        }
        else
        {
            OnPurchasesRestoredFailed();
        }
    }

    /// <summary>
    /// Pack products map to fixed pack ids passed to UnlockPurchasedPack, and the doubler goes to
    /// CurrencyManager. The currency tiers unlock nothing here, and GameUnlock is acted on only in
    /// the GameUnlock build variant.
    /// </summary>
    private static void UnlockPurchaseContent(IAPProduct pProduct)
    {
        switch (pProduct)
        {
            case IAPProduct.GameUnlock:
            {
                if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock)
                {
                    RefreshGameUnlockState();
                }
                break;
            }
            case IAPProduct.Rampage:
            {
                UnlockPurchasedPack(2);
                break;
            }
            case IAPProduct.Puzzle:
            {
                UnlockPurchasedPack(3);
                break;
            }
            case IAPProduct.Frankenfizzy: // Frankenfizzy
            {
                UnlockPurchasedPack(7);
                break;
            }
            case IAPProduct.UltimateBagger: // Ultimate Bagger
            {
                UnlockPurchasedPack(4);
                break;
            }
            case IAPProduct.EndlessRampage: // Endless Rampage
            {
                UnlockPurchasedPack(5);
                break;
            }
            case IAPProduct.PowerSurge: // Power Surge
            {
                UnlockPurchasedPack(6);
                break;
            }
            case IAPProduct.BalancedBreakfast: // Balanced Breakfast
            {
                UnlockPurchasedPack(9);
                break;
            }
            case IAPProduct.CurrencyDoubler:
            {
                CurrencyManager.PurchaseDoubler();
                break;
            }
            case IAPProduct.CurrencyTier1:
            case IAPProduct.CurrencyTier2:
            case IAPProduct.CurrencyTier3:
            case IAPProduct.CurrencyTier4:
            {
                break;
            }
        }
    }

    private static void RefreshGameUnlockState()
    {
        if (moneyManager != null)
        {
            // Ownership is read from the store's purchased list. When owned, adverts are disposed;
            // on the first unlock the game also returns to the main menu and queues the
            // purchase-confirmed popup for the end of that transition. The profile flag is set
            // afterwards so this happens only once, and it is cleared when the product is not
            // owned.
            if (moneyManager.GetPurchasedProducts().Contains(IAPProduct.GameUnlock))
            {
                AdvertManager.Dispose();
                if (!Managers.Profile.IAP_GameUnlock_Unlocked_Get())
                {
                    Managers.Game.gameState = global::GameState.GAME_INIT;
                    Managers.Game.SetState(global::GameState.MAIN_MENU, true);
                    Managers.Game.__stateTransitionEnded = delegate { PopupCatalog.Popup_IAP_PurchaseConfirmed(); };
                }
                Managers.Profile.IAP_GameUnlock_Unlocked_Set(true);
            }
            else
            {
                Managers.Profile.IAP_GameUnlock_Unlocked_Set(false);
            }
        }
    }

    private static void UnlockPurchasedPack(int pPackId)
    {
        ShiftPack unlockedPack = null;
        // Linear search by id, and the first pack with a matching id is used.
        for (int i = 0; i < Managers.Game.shiftPacks.Length; i++)
        {
            if (Managers.Game.shiftPacks[i].id == pPackId)
            {
                unlockedPack = Managers.Game.shiftPacks[i];
                break;
            }
        }
        if (unlockedPack != null)
        {
            unlockedPack.SetUnlocked(true);
            for (int i = 0; i < unlockedPack.shifts.Count; i++)
            {
                unlockedPack.shifts[i].SetUnlocked(true);
            }
        }
        // Called even when no pack matched, in which case it receives null.
        RefreshUnlockedPackUI(unlockedPack);
    }

    private static void RefreshUnlockedPackUI(ShiftPack pUnlockedPack)
    {
        // A showing pack select screen is re-entered with the unlocked pack as current; a shift
        // select screen is refreshed only when it is showing that same pack.
        if (Managers.Game.gameState == GameState.PACK_SELECT)
        {
            Managers.Game.currentShiftPack = pUnlockedPack;
            Managers.Game.SetState(GameState.PACK_SELECT);
        }
        if (Managers.Game.gameState == GameState.SHIFT_SELECT &&
            Managers.Game.currentShiftPack == pUnlockedPack)
        {
            Managers.Game.SetState(GameState.SHIFT_SELECT);
        }
    }


    #region Callbacks

    private static void OnPurchaseSucceeded(IAPProduct pProduct)
    {
        Managers.Gui.HideProcessing();
        UnlockPurchaseContent(pProduct);
        if (ProductPurchased != null)
        {
            ProductPurchased(pProduct, true);
            ProductPurchased = null;
        }
    }

    private static void OnPurchaseFailed(IAPProduct pProduct)
    {
        Managers.Gui.HideProcessing();
        // A failure always shows the purchase error popup before the callback receives false.
        PopupCatalog.Popup_Error_Purchase();
        if (ProductPurchased != null)
        {
            ProductPurchased(pProduct, false);
            ProductPurchased = null;
        }
    }

    /// <summary>
    /// A restore result, whether success or failure, only hides the processing indicator.
    /// </summary>
    private static void OnPurchasesRestoredSucceeded()
    {
        Managers.Gui.HideProcessing();
    }

    private static void OnPurchasesRestoredFailed()
    {
        Managers.Gui.HideProcessing();
    }

    #endregion // Callbacks


    #region Life Cycle

    /// <summary>
    /// Time accumulates only while the GameUnlock variant is still locked. Example: with 1790
    /// seconds stored and 15 more since prevTime, the timer reaches 1805, exceeds 1800, shows the
    /// upsell and resets to 0.
    /// </summary>
    public static void OnLevelLoaded()
    {
        if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock &&
            !Managers.Profile.IAP_GameUnlock_Unlocked_Get())
        {
            iapPopupTimer += (float)DateTime.Now.Subtract(prevTime).TotalSeconds;
            prevTime = DateTime.Now;
            if (iapPopupTimer > IAP_POPUP_INTERVAL)
            {
                PopupCatalog.Popup_IAP_Upsell();
                iapPopupTimer = 0;
            }
        }
    }

    public static void OnAppSuspend()
    {
        // Time is added regardless of variant, then saved to the profile so OnAppResume can
        // restore it.
        iapPopupTimer += (float) DateTime.Now.Subtract(prevTime).TotalSeconds;
        prevTime = DateTime.Now;
        Managers.Profile.IAP_PopupTimer_Set(iapPopupTimer);
        if (moneyManager != null)
        {
            moneyManager.OnAppSuspend();
        }
    }

    public static void OnAppResume()
    {
        // Resetting prevTime keeps the time spent suspended from counting toward the popup.
        iapPopupTimer = Managers.Profile.IAP_PopupTimer_Get();
        prevTime = DateTime.Now;
        if (moneyManager != null)
        {
            moneyManager.OnAppResume();
        }

        // For these build targets, SkyNet is initialized again on resume when the player is not
        // authenticated.
        if (BuildSettings.BuildTarget == HVBuildTarget.SkyNet ||
            BuildSettings.BuildTarget == HVBuildTarget.ChinaMobile)
        {
            if (!SkyNet.IsPlayerAuthenticated())
            {
                SkyNet.Init();
            }
        }
    }

    /// <summary>
    /// Quitting reuses the implementation's suspend hook.
    /// </summary>
    public static void OnAppQuit()
    {
        if (moneyManager != null)
        {
            moneyManager.OnAppSuspend();
        }
    }

    public static void Event_LoggedOut()
    {
        Managers.Gui.HideProcessing();
    }

    #endregion // Life Cycle
}
