using UnityEngine;

/// <summary>
/// Rampage lane rules. Breaking groceries scores in DESTROY mode, and every timeComboCount breaks
/// in a row grants extra time. BagFinished is overridden empty, so bags give no fullness or time
/// bonus here.
/// </summary>
[AddComponentMenu("BagIt_Rules/Rampage Lane Combo Rules")]
public class BAG_RampageLaneComboScoringHooks : BAG_DefaultScoringHooks
{
    #region MonoBehaviours
    private BAG_TextEffect comboTextEffect;
    private int prevComboCount;
    #endregion
	#region Variables
	public int timeComboCount = 10;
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
        // The base is not called here, so a break never costs points in SCORE mode. It only adds 1
        // in DESTROY.
        if( starMode == StarMode.DESTROY ) {
            #region Score
            float scoreAdded = AddToScore( 1 );
            ShowGroceryScoreVFX( grocery, scoreAdded );
            #endregion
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
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryBrokenCombo( int numInRow ) {
        #region Score
        // Update Score VFX
        if( numInRow > 1 ) {
            // The text appears from the second break in a row. The effect returned is kept and
            // passed back in on the next combo call.
            comboTextEffect = ShowTextVFX(new Vector2(0, 0.9f), " " + numInRow.ToString("N0") + LanguageManager.String_TryGetValue("GamePlay.Scoring.EndlessRampage.ItemCombo"), TextEffect.PopInTranslate, Color.red, 2f, 0.75f, 0, Vector3.right * 4, SpriteText.Anchor_Pos.Upper_Left, comboTextEffect);
        }
        #endregion
        #region Time
		// This folds the run length into 1..timeComboCount. With 10: numInRow 10 gives 10, 11
		// gives 1, and 20 gives 10 again. timeComboCount must be above zero, or the modulo divides
		// by zero.
		int combo = (numInRow - 1) % timeComboCount + 1;
        // The prevComboCount check grants the bonus once per cycle, even if the same count is
        // reported twice.
        if( combo >= timeComboCount && prevComboCount < timeComboCount ) {
            ApplyTimeBonus(8);
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.EndlessRampage.Crushapalooza"), TextEffect.RotateScaleIn, Color.green, 1f, 1.15f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("Level.4.EndlessRampage.Fizzy.Tutorial.Tutorial_Text_Combos_8s"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
        }
        prevComboCount = combo;
        #endregion
        // Achievement Criteria
        AchievementManager.instance.achEndlessRampageCombo.Validate(numInRow);
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryBrokenComboEnded( int numInRow ) {
        // Resetting here lets the next run earn its first time bonus.
        prevComboCount = 0;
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
