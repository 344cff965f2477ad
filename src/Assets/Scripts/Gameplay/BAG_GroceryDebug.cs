/*
 * Shows a floating debug label for a grocery. Awake creates a separate text object on the HUD
 * layer, Update keeps it at the grocery's position, and OnDestroy removes it. UpdateWeightLabel
 * lists the weight from each source plus the total, coloured by the grocery's fragility
 * thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

public class BAG_GroceryDebug : MonoBehaviour 
{
    private GameObject weightObj;
    public SpriteText weightLabel;
    private BAG_Grocery grocery;

    void Awake()
    {
        grocery = GetComponent<BAG_Grocery>();
        // Not parented to the grocery, so it must follow by hand and be destroyed explicitly.
        weightObj = new GameObject(name + "_weight");
        weightObj.transform.position = grocery.GetColliderBounds().center;
        // Pushed 5 units along −z in front of the grocery.
        weightObj.transform.Translate(Vector3.back * 5);
        weightLabel = weightObj.AddComponent<SpriteText>();
        weightLabel.SetFont(Managers.EZGUI.defaultFont, Managers.EZGUI.defaultFontMaterial);
        weightLabel.SetAlignment(SpriteText.Alignment_Type.Center);
        weightLabel.SetAnchor(SpriteText.Anchor_Pos.Middle_Center);
        weightLabel.Text = "0.00";
        weightLabel.SetCharacterSize(0.6f);

        Util.SetLayerRecursively(weightObj, LayerMask.NameToLayer("HUD"));
    }

    void OnDestroy()
    {
        if (weightObj != null)
        {
            Destroy(weightObj);
        }
    }

    private void Update()
    {
        // Follows the transform's position, not the collider centre used at creation.
        weightObj.transform.position = grocery.transform.position;
        weightObj.transform.Translate(Vector3.back * 5);
    }

    public void UpdateLabel(string txt)
    {
        weightLabel.Text = txt;
    }

    /// <summary>
    /// One line per source with its grocery type and weight to two decimals, then the total. Red at
    /// or above breakThreshold, yellow at or above stressThreshold, otherwise green; with fragility
    /// disabled it stays green. Example: stress 5 and break 8 with a total of 6 give yellow.
    /// </summary>
    public void UpdateWeightLabel(Dictionary<BAG_Fragility, float> applyingWeight, float weightFromAbove)
    {
        string printOut = string.Empty;
        foreach(KeyValuePair<BAG_Fragility, float> pair in applyingWeight)
        {
            printOut += string.Format("{0} - {1:F2}\n", pair.Key.grocery.groceryData.groceryType, pair.Value);
        }
        printOut += string.Format("{0:F2}", weightFromAbove);

        weightLabel.Text = printOut;
        if (weightFromAbove >= grocery.fragility.breakThreshold && grocery.fragility.fragilityEnabled)
        {
            weightLabel.SetColor(Color.red);
        }
        else if (weightFromAbove >= grocery.fragility.stressThreshold && grocery.fragility.fragilityEnabled)
        {
            weightLabel.SetColor(Color.yellow);
        }
        else
        {
            weightLabel.SetColor(Color.green);
        }
    }
}
