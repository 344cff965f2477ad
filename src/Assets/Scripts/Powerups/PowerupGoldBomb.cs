/*
 * Blows up every gold grocery in the frenzy bag together with the groceries within bombRadius of
 * them. Gold ones are reported as broken, and their neighbours are gathered without repeats.
 * Groceries already due for destruction are dropped, the gold ones are put back, and the whole set
 * leaves the bag and gets the match-3 effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupGoldBomb : Powerup
{
    public int bombRadius = 2;

    #region Unity_Functions
    #endregion

    #region ReloadDictions_Functions
    #endregion

    #region Powerup_Functions
    // START POWERUP //
    protected override IEnumerator ActivateInternal()
    {
        // Without an active FrenzyMode the coroutine ends at once and nothing happens.
        if(FrenzyMode.inst == null) 
            yield break;

        List<GroceryData> allGroceries = FrenzyMode.inst.bag.bagData.groceries;
        List<BAG_Grocery> goldGroceries = new List<BAG_Grocery>();
        for (int i = 0; i < allGroceries.Count; i++) 
        {
            if (allGroceries[i].owner.frenzyState == GroceryFrenzyState.GOLD)
            {
                goldGroceries.Add(allGroceries[i].owner);
                FrenzyMode.PickupGoldGroceryBroken(allGroceries[i].owner);
            }
        }
        
        List<BAG_Grocery> groceriesInRange = new List<BAG_Grocery>();
        for (int i = 0; i < goldGroceries.Count; i++)
        {
            // Filters out groceries already gathered from earlier gold groceries, so overlapping
            // radii add each neighbour once.
            groceriesInRange.AddRange(FrenzyMode.inst.grid.GetGroceriesInRadius(goldGroceries[i], bombRadius).FindAll(g => !groceriesInRange.Contains(g)));
        }

        for (int i=groceriesInRange.Count-1;i>=0;i--) // must go backwards when removing items as it changes the indices of the list
        {
            if(groceriesInRange[i].fragility.shouldBeDestroyed)
                groceriesInRange.RemoveAt(i);
        }
        
        // Re-adds gold groceries that fell in no radius or were dropped as already due for
        // destruction, so every gold grocery still explodes.
        for (int i=0;i<goldGroceries.Count;i++)
        {
            if(!groceriesInRange.Contains(goldGroceries[i]))
                groceriesInRange.Add(goldGroceries[i]);
        }

        for (int i = 0; i < groceriesInRange.Count; i++)
        {
            groceriesInRange[i].RemoveFromBag();
            groceriesInRange[i].includeInMatching = false; // stop this grocery from being failed by the explosion
        }
        FrenzyMode.Match3VFX(groceriesInRange);
    }

    public override string GetDescription()
    {
        string description = base.GetDescription();
        // The base description is a format string whose {0} receives the radius, for example 2.
        return string.Format(description, bombRadius);
    }



    #endregion
}
