/*
 * Turns every grocery in the frenzy bag gold, each with the gold material for its type and a
 * match-4 effect. The sound plays once if there is anything to convert, then the coroutine holds
 * for 1.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupGoldRush : Powerup
{
    public AudioClip sfx;
    public float increasedSpawnRate = 0.25f; // in seconds
    public float goldConveyorDuration = 1.0f; // in seconds
    
    #region Unity_Functions
    #endregion

    #region ReloadDictions_Functions
    #endregion

    #region Powerup_Functions
    // START POWERUP //
    protected override IEnumerator ActivateInternal()
    {
        if (FrenzyMode.inst != null)
        {
            // Collects the owning BAG_Grocery of each entry first, so the conversion loop walks
            // its own copy of the bag's list.
            List<BAG_Grocery> allGroceries = new List<BAG_Grocery>();
            for (int i = 0; i < FrenzyMode.inst.bag.bagData.groceries.Count; i++) // fill this list with groceries
                allGroceries.Add(FrenzyMode.inst.bag.bagData.groceries[i].owner);
            
            if(sfx != null)
            {
                if(allGroceries.Count > 0) // only if there are groceries
                    Managers.Audio.PlaySound(sfx);
            }
            
            for (int i = 0; i < allGroceries.Count; i++)
            {
                allGroceries[i].SetGoldState(GroceryFrenzyState.GOLD,FrenzyMode.inst.GetGoldMaterial(allGroceries[i].groceryData.groceryType)); // turn all gold
                
                FrenzyMode.Match4VFX(null,allGroceries[i]);
            }
            // The wait runs only when FrenzyMode exists; otherwise the coroutine ends immediately.
            yield return new WaitForSeconds(1.5f);
        }
    }

    #endregion
}
