using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Medal goal which limits the number of groceries that are not on their sides.
/// </summary>
[AddComponentMenu("BagIt_Goals/Groceries On Sides")]
public class BAG_GoalGroceriesOnSide : BAG_Goal
{
    public GroceryType groceryToHaveOnSide;
    public int maxUprightGroceries;

    /// <summary>
    /// Checks to see if the player keeps a certain number of groceries on their sides.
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
                    // if it's a generic goal
                    if(groceryToHaveOnSide == GroceryType.NONE)
                    {
                        // if groceries is standing upright, increment counter
                        if(grocery.orientation == Orientation.UP)
                        {
                            invalidGroceryCount++;
                        }
                    }
                    else if(grocery.groceryType == groceryToHaveOnSide)
                    {
                        if (grocery.orientation == Orientation.UP)
                        {
                            invalidGroceryCount++;
                        }
                    }
                }
            }
        }

        if(invalidGroceryCount > maxUprightGroceries)
            return false;

        return true;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.notUprightMedalPrefab;
    }
}
