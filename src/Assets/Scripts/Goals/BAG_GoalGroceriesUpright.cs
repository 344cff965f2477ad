using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Medal goal which keeps a certain number of groceries upright.
/// </summary>
[AddComponentMenu("BagIt_Goals/Groceries Upright")]
public class BAG_GoalGroceriesUpright : BAG_Goal
{
    public GroceryType groceryToHaveUpright;
    public int maxNotUprightGroceries;

    /// <summary>
    /// Checks to see if the player's keeps a certain groceries upright.
    /// </summary>
    /// <returns>True if the player has won the medal. False if otherwise.</returns>
    public override bool MedalConditionsMet()
    {
        int invalidGroceryCount = 0;

        foreach(BAG_Customer customer in Managers.Game.currentShift.customers)
        {
            List<BagData> bags = customer.customerData.bags;
            foreach(BagData bag in bags)
            {
                List<GroceryData> groceries = bag.groceries;
                foreach(GroceryData grocery in groceries)
                {
                    if(groceryToHaveUpright == GroceryType.NONE)
                    {
                        if (grocery.orientation != Orientation.UP)
                        {
                            invalidGroceryCount++;
                        }
                    }
                    else if(grocery.groceryType == groceryToHaveUpright)
                    {
                        if (grocery.orientation != Orientation.UP)
                        {
                            invalidGroceryCount++;
                        }
                    }
                }
            }
        }

        if(invalidGroceryCount > maxNotUprightGroceries)
            return false;

        return true;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.uprightMedalPrefab;
    }
}
