/*
 * Shows the coin balance in a tally that animates toward each new value from
 * CurrencyManager.CurrencyChanged, optionally with a floating +/- amount. OnEnable resubscribes
 * and resyncs prevCount and the tally, so changes made while disabled show up without a popup.
 */
using UnityEngine;

public class CurrencyUI : MonoBehaviour 
{
    public UIButton         currencyButton;
    public SpriteTextTally  currencyTally;
    public bool             doVfx = false;
    public Vector3          vfxDirection = Vector3.up;

    private int             prevCount;
    private BAG_TextEffect  textEffect;

    void Awake()
    {
        if (currencyButton != null)
        {
            currencyButton.SetInputDelegate(CurrencyButtonDelegate);
        }

        prevCount = CurrencyManager.GetCurrency();
        currencyTally.SetTally(prevCount);
    }

    void OnEnable()
    {
        CurrencyManager.CurrencyChanged += OnCurrencyChanged;
        prevCount = CurrencyManager.GetCurrency();
        currencyTally.SetTally(CurrencyManager.GetCurrency()); // set tally when ui is re-enabled
    }

    void OnDisable()
    {
        CurrencyManager.CurrencyChanged -= OnCurrencyChanged;
    }

    private void CoinVFX(int coinAmount)
    {
        if (coinAmount == 0)
        {
            return;
        }

        // Only one popup at a time: the previous one is hidden first.
        if (textEffect != null)
        {
            textEffect.Hide(true);
        }

        Color color = Color.yellow;
        string coinStr = "+";
        // A gain of 30 shows "+30" in yellow; a loss of 50 shows "-50" in red, with the minus
        // coming from the number format.
        if (coinAmount < 0)
        {
            color = Color.red;
            coinStr = string.Empty;
        }

        textEffect = Managers.Gui.CreateTextVFX(TextEffect.PopInTranslate, color, coinStr + coinAmount.ToString("N0"), transform.position + vfxDirection, vfxDirection * 4, 0, 1, 2, SpriteText.Anchor_Pos.Middle_Center);
        
        Util.SetLayerRecursively(textEffect.gameObject, "Overlay");
    }

    private void OnCurrencyChanged(int newCount)
    {
        currencyTally.SetTargetTally(newCount);

        if (doVfx)
        {
            CoinVFX(newCount - prevCount);
        }

        prevCount = newCount;
    }

    private void CurrencyButtonDelegate(ref POINTER_INFO ptr)
    {
        // A tap refreshes prices and opens the add-coins upsell.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            CurrencyManager.prices.ReloadFromServer();
            FrenzyMode.inst.frenzyUpsell.Show("Upsell.AddCoins");
        }
    }
}
