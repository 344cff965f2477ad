using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Medal goal which keeps a certain number of groceries sideways.
/// </summary>
[AddComponentMenu("BagIt_Goals/Groceries Sideways")]
public class BAG_GoalGroceriesSideways : BAG_Goal
{
    public GroceryType groceryToHaveSideway;
    public int maxNotSidewayGroceries;

    /// <summary>
    /// Checks to see if the player's keeps a certain amount of groceries sideways
    /// </summary>
    /// <returns>True if the player has won the medal. False if otherwise.</returns>
    public override bool MedalConditionsMet()
    {
        int invalidGroceryCount = 0;

        foreach (BAG_Customer customer in Managers.Game.currentShift.customers)
        {
            List<BagData> bags = customer.customerData.bags;
            foreach (BagData bag in bags)
            {
                List<GroceryData> groceries = bag.groceries;
                foreach (GroceryData grocery in groceries)
                {
                    // if it's a generic goal
                    if(groceryToHaveSideway == GroceryType.NONE)
                    {
                        if (grocery.orientation == Orientation.UP || grocery.orientation == Orientation.DOWN)
                        {
                            invalidGroceryCount++;
                        }
                    }
                    else if(grocery.groceryType == groceryToHaveSideway)
                    {
                        if (grocery.orientation == Orientation.UP || grocery.orientation == Orientation.DOWN)
                        {
                            invalidGroceryCount++;
                        }
                    }
                }
            }
        }

        if(invalidGroceryCount > maxNotSidewayGroceries)
            return false;

        return true;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.notUprightMedalPrefab;
    }
}
