/*
 * Doubles the frenzy score multiplier up to a cap of 8 and updates the HUD label. At the cap it
 * hides the group label and tells the multiplier roller that the current group is reached. It then
 * always waits 1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupMultiplier : Powerup
{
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
            int multiplier = FrenzyMode.inst.scoringRules.GetMultiplier();
            // 1 goes to 2, 4 goes to 8, and 8 stays at 8 because 16 is capped.
            multiplier = Mathf.Min(multiplier * 2, 8);
            FrenzyMode.inst.scoringRules.SetMultiplier(multiplier);
            FrenzyMode.inst.multiplierHUD.SetMultiplierLabel(multiplier);

            // check for group limits
            if (multiplier >= 8)
            {
                // Runs whenever the capped value is 8, including when the multiplier was already 8
                // before this powerup.
                FrenzyMode.inst.multiplierHUD.HideGroupLabel(0.5f);
                FrenzyMode.inst.multiplierRoller.GotCurrentGroup();
            }
        }
        
        yield return new WaitForSeconds(1.0f);

    }

    #endregion
}
