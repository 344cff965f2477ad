/*
 * Drives a 3D upsell button's visuals and forwards taps to a callback. Awake registers a delegate
 * that calls whatever callback is current when a tap arrives, so the callback can be set before or
 * after Awake, either through SetButtonTappedCallback or the public field. Each text setter writes
 * the same string to a label and its shadow. SetSalePrice shows sale graphics only while the
 * button is enabled, so after SetUsed(true) it does nothing, and SetUsed(true) also hides any sale
 * graphics already shown.
 */
using UnityEngine;

public class FrenzyUpsellButton : MonoBehaviour
{
    public UIButton3D button;
    public SpriteText iconLabel;
    public SpriteText iconLabelShadow;
    public SpriteText priceLabel;
    public SpriteText priceLabelShadow;
    public GameObject priceFrame;
    public SpriteBase checkmarkSprite;
    public GameObject saleTag;
    public GameObject strikeThrough;
    public SpriteText saleLabel;
    public SpriteText saleLabelShadow;
    public System.Action buttonTappedCallback;

    void Awake()
    {
        if (button != null)
        {
            button.SetInputDelegate(ButtonTappedDelegate);
        }
    }

    void ButtonTappedDelegate(ref POINTER_INFO ptr)
    {
        // Only taps fire the callback; other pointer events are ignored, and nothing happens while
        // no callback is set.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (buttonTappedCallback != null)
            {
                buttonTappedCallback();
            }
        }
    }

    public void SetIconText(string pText)
    {
        if (iconLabel != null)
        {
            iconLabel.Text = pText;
            iconLabelShadow.Text = pText;
        }
    }

    public void SetPriceText(string pText)
    {
        if (priceLabel != null)
        {
            priceLabel.Text = pText;
            priceLabelShadow.Text = pText;
        }
    }

    /// <summary>
    /// The used state disables input, shows the checkmark and hides the price frame and labels. The
    /// unused state reverses each of these but does not bring back sale graphics, so SetSalePrice
    /// must be called again afterwards.
    /// </summary>
    public void SetUsed(bool pIsUsed)
    {
        if (pIsUsed)
        {
            ClearSaleGraphics();
            button.controlIsEnabled = false;
            checkmarkSprite.Hide(false);
            priceFrame.SetActiveRecursively(false);
            priceLabel.Hide(true);
            priceLabelShadow.Hide(true);
        }
        else
        {
            button.controlIsEnabled = true;
            checkmarkSprite.Hide(true);
            priceFrame.SetActiveRecursively(true);
            priceLabel.Hide(false);
            priceLabelShadow.Hide(false);
        }
    }

    public void SetButtonTappedCallback(System.Action callback)
    {
        buttonTappedCallback = callback;
    }

    public void ClearSaleGraphics()
    {
        if (saleTag != null)
            saleTag.SetActiveRecursively(false);
        if (strikeThrough != null)
            strikeThrough.SetActiveRecursively(false);
    }

    public void SetSalePrice(string pSaleText)
    {
        if (button.controlIsEnabled)
        {
            if (saleTag != null)
                saleTag.SetActiveRecursively(true);
            if (strikeThrough != null)
                strikeThrough.SetActiveRecursively(true);
            if (saleLabel != null && saleLabelShadow != null)
            {
                saleLabel.Text = pSaleText;
                saleLabelShadow.Text = pSaleText;
            }
        }
    }
}
