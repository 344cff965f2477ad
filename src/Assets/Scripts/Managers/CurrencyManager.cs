/*
 * Keeps the player's coin balance in memory, saves it to a data file and reports each change
 * through CurrencyChanged; AnimStateInfo beside it is a plain inspector record of a clip, a sound
 * and their loop flags. Init must run first: it opens the file under the internal data path, loads
 * the balance and the doubler flag, and opens the price list. Earn and Spend write the new balance
 * to the file at once, while AdjustBalance holds a pending purchaseBalance that CommitBalance
 * keeps or CancelBalance undoes. The file is flushed only through SaveCurrencyData and the app and
 * level events.
 */
using System.Collections.Generic;

[System.Serializable]
public class AnimStateInfo
{
    public UnityEngine.AnimationClip    stateAnim;
    public bool                         loopAnim;
    public UnityEngine.AudioClip        stateSound;
    public bool                         loopSound;
}

public class CurrencyManager
{
    private const string CURRENCY_LIST_FILENAME     = "Currency";
    private const string CURRENCY_FILENAME          = "c.data";
    private const string CURRENCY                   = "currency";
    private const string CURRENCY_DOUBLER           = "currency_doubler";
    private const string CURRENCY_FREEBIE           = "currency_freebie";
    private const string CURRENCY_FACEBOOK_LIKE     = "currency_facebook_like";
    private const string CURRENCY_FACEBOOK_WALL     = "currency_facebook_wall";
    private const string CURRENCY_FACEBOOK_SHARE    = "currency_facebook_share";

    /// <summary>
    /// Replaced by the stored flag in Init.
    /// </summary>
    private static bool                             doubleCurrency = true;
    private static DataFile                         currencyData;
    private static int                              _currency;
    /// <summary>
    /// Pending adjustment already included in currency but not yet written to the file.
    /// </summary>
    private static int                              purchaseBalance;
    public static JsonNetFile                       prices;
    public static event System.Action<int>          CurrencyChanged;

    /// <summary>
    /// Every assignment through this property raises CurrencyChanged; writes to _currency directly
    /// do not.
    /// </summary>
    private static int currency
    {
        get
        {
            return _currency;
        }
        set
        {
            _currency = value;
            if (CurrencyChanged != null)
            {
                CurrencyChanged(_currency);
            }
        }
    }

    private static void CommitCurrency()
    {
        // Stores the balance minus any pending adjustment, so Earn or Spend during a pending
        // purchase save only the settled amount.
        Currency_Set(currency - purchaseBalance);
    }

    public static void SaveCurrencyData()
    {
        if (currencyData != null)
        {
            currencyData.Flush(false);
        }
    }

    public static void Init()
    {
        string path = SaveUtil.GetInternalDataPath();
        currencyData = new DataFile(path + "/" + CURRENCY_FILENAME);
        // The setter raises CurrencyChanged here, and the check below raises it again with the
        // same value.
        currency = Currency_Get();

        if (CurrencyChanged != null)
        {
            CurrencyChanged(currency);
        }

        doubleCurrency = CurrencyDoubler_Get();
        prices = new JsonNetFile(CURRENCY_LIST_FILENAME, "bag_currency");
    }

    /// <summary>
    /// Keeps currency equal to the settled balance plus purchaseBalance: from 100 with nothing
    /// pending, AdjustBalance(-30) shows 70; a further AdjustBalance(-20) quietly restores 100,
    /// sets the pending amount to -50 and shows 50.
    /// </summary>
    public static void AdjustBalance(int amount)
    {
        _currency -= purchaseBalance;
        purchaseBalance += amount;
        currency += purchaseBalance;
    }

    public static void CommitBalance()
    {
        // Clearing the pending amount first makes CommitCurrency store the full shown balance.
        purchaseBalance = 0;
        CommitCurrency();
    }

    public static void CancelBalance()
    {
        // Takes the pending amount back out: a shown 50 with -50 pending returns to 100.
        currency -= purchaseBalance;
        purchaseBalance = 0;
    }

    public static int Earn(int amount, bool applyDoubler)
    {
        if (applyDoubler && doubleCurrency)
        {
            // With the doubler, Earn(25) adds and returns 50.
            amount *= 2;
        }
        currency += amount;
        CommitCurrency();
        return amount;
    }

    public static void Spend(int amount)
    {
        currency -= amount;
        CommitCurrency();
    }

    public static int GetCurrency()
    {
        return currency;
    }

    public static bool IsBroke()
    {
        // Zero counts as not broke.
        return currency < 0;
    }

    /// <summary>
    /// Returns 0 until Init has created the price list.
    /// </summary>
    public static int GetAmount(string pItemId)
    {
        int amount = 0;
        if (prices != null)
        {
            amount = prices.GetIntValue(pItemId);
        }
        return amount;
    }

    public static double GetDecimalAmount(string pItemId)
    {
        double amount = 0;
        if (prices != null)
        {
            amount = prices.GetDoubleValue(pItemId);
        }
        return amount;
    }

    public static Dictionary<JsonNetFile.JsonDataSource, object> GetAllAmounts(string pItemId)
    {
        return prices.GetKeyValues(pItemId);
    }

    public static void PurchaseDoubler()
    {
        doubleCurrency = true;
        CurrencyDoubler_Set(true);
    }

    public static void Event_App_Resume()
    {
        if (prices != null)
        {
            prices.ReloadFromServer();
        }
    }

    public static void Event_App_Suspend()
    {
        SaveCurrencyData();
    }

    public static void Event_App_Quit()
    {
        SaveCurrencyData();
    }

    public static void Event_LevelLoaded()
    {
        SaveCurrencyData();
    }

    /// <summary>
    /// Writes the value to the data file without raising CurrencyChanged or changing the in-memory
    /// balance.
    /// </summary>
    public static void Currency_Set(int currency)
    {
        currencyData.SetInt(CURRENCY, currency);
    }

    public static int Currency_Get()
    {
        // Reads 0 when nothing is stored yet.
        return currencyData.GetInt(CURRENCY, 0);
    }

    public static void CurrencyDoubler_Set(bool hasDoubler)
    {
        currencyData.SetBool(CURRENCY_DOUBLER, hasDoubler);
    }

    public static bool CurrencyDoubler_Get()
    {
        return currencyData.GetBool(CURRENCY_DOUBLER, false);
    }

    public static void CurrencyFreebie_Set(bool gotFreebie)
    {
        currencyData.SetBool(CURRENCY_FREEBIE, gotFreebie);
    }

    public static bool CurrencyFreebie_Get()
    {
        return currencyData.GetBool(CURRENCY_FREEBIE, false);
    }

    public static void CurrencyFacebookLike_Set(bool likedUs)
    {
        currencyData.SetBool(CURRENCY_FACEBOOK_LIKE, likedUs);
    }

    public static bool CurrencyFacebookLike_Get()
    {
        return currencyData.GetBool(CURRENCY_FACEBOOK_LIKE, false);
    }

    public static void CurrencyFacebookWall_Set(bool posted)
    {
        currencyData.SetBool(CURRENCY_FACEBOOK_WALL, posted);
    }

    public static bool CurrencyFacebookWall_Get()
    {
        return currencyData.GetBool(CURRENCY_FACEBOOK_WALL, false);
    }

    public static void CurrencyFacebookShare_Set(bool shared)
    {
        currencyData.SetBool(CURRENCY_FACEBOOK_SHARE, shared);
    }

    public static bool CurrencyFacebookShare_Get()
    {
        return currencyData.GetBool(CURRENCY_FACEBOOK_SHARE, false);
    }
}
