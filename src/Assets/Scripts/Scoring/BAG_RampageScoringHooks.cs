using UnityEngine;

/// <summary>
/// Rampage rules pay breaks in DESTROY mode and a one-time bonus for each combo of five or more.
/// </summary>
[AddComponentMenu("BagIt_Rules/Rampage Rules")]
public class BAG_RampageScoringHooks : BAG_DefaultScoringHooks
{
    #region MonoBehaviours
    /// <summary>
    /// Starts true so the first combo can earn the 5-in-a-row bonus. It is cleared when paid and
    /// set again only when a combo ends.
    /// </summary>
    private bool comboEnded = true;
    #endregion
    #region Events
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryAdded( GroceryData grocery ) {
        base.GroceryAdded( grocery );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryBroken( GroceryData grocery ) {
        if( starMode == StarMode.DESTROY ) {
            // In DESTROY mode a break adds the grocery's scoreValue, with no score effect shown.
            // In other modes a break adds nothing.
            AddToScore( grocery.scoreValue );
        }
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void SpeedBagger( GroceryData grocery ) {
        base.SpeedBagger( grocery );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void SuperSpeedBagger( GroceryData grocery ) {
        base.SuperSpeedBagger( grocery );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void DestructionDerby( GroceryData grocery, int numInRow ) {
        // The rampage achievement receives the run length after the base handling.
        base.DestructionDerby( grocery, numInRow );

        // Rampage Achievement
        AchievementManager.instance.achRampageObjectsDestroyed.Validate(numInRow);
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryBrokenCombo( int numInRow ) {
        base.GroceryBrokenCombo( numInRow );
        // Once a DESTROY-mode combo reaches 5, this pays 5 points a single time. Counts of 6, 7
        // and beyond pay nothing until GroceryBrokenComboEnded re-arms the flag.
        if( starMode == StarMode.DESTROY && numInRow >= 5 && comboEnded ) {
            #region Score
            float scoreAdded = AddToScore( 5 );
            ShowBagVFX(scoreAdded, LanguageManager.String_TryGetValue("GamePlay.Scoring.5InARow"));
            comboEnded = false;
            #endregion
        }
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryBrokenComboEnded( int numInRow ) {
        base.GroceryBrokenComboEnded( numInRow );
        // Re-arms the 5-in-a-row bonus for the next combo.
        comboEnded = true;
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryFellOffConveyor( GroceryData grocery ) {
        base.GroceryFellOffConveyor( grocery );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void BagFinished( BagData bag ) {
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void BagButtonPressed( BagData bag ) {
        base.BagButtonPressed( bag );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void CustomerFinished( CustomerData customer ) {
        base.CustomerFinished( customer );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void ShiftFinished( CustomerData[] customers ) {
        base.ShiftFinished( customers );
    }
    #endregion
}
