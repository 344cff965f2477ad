using UnityEngine;

/// <summary>
/// Rampage Lane rewards time for break combos as they cross 5, 10 and 15 items. It adds points for
/// breaks only in DESTROY mode.
/// </summary>
[AddComponentMenu("BagIt_Rules/Rampage Lane Rules")]
public class BAG_RampageLaneScoringHooks : BAG_DefaultScoringHooks
{
    #region MonoBehaviours
    /// <summary>
    /// The last combo counter is passed back into ShowTextVFX on each update, so it is kept between
    /// calls.
    /// </summary>
    private BAG_TextEffect comboTextEffect;
    /// <summary>
    /// Holds the combo length at the previous update. Each threshold fires only when it is crossed
    /// from below, so it pays once per combo.
    /// </summary>
    private int prevNumInRow;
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
        // A break scores 1 point only in DESTROY mode. In any other mode it adds nothing and the
        // base handler is not called.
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
            // A combo of 1 shows no counter; the counter appears from 2 items on.
            comboTextEffect = ShowTextVFX(new Vector2(0, 0.9f), " " + numInRow.ToString("N0") + LanguageManager.String_TryGetValue("GamePlay.Scoring.EndlessRampage.ItemCombo"), TextEffect.PopInTranslate, Color.red, 2f, 0.75f, 0, Vector3.right * 4, SpriteText.Anchor_Pos.Upper_Left, comboTextEffect);
        }
        #endregion
        #region Time
        // The thresholds are tested from the highest down. A jump from 4 to 16 pays only the 15 s
        // award, not the 8 s and 5 s ones too. A combo that climbs one item at a time collects 5 +
        // 8 + 15 = 28 s in all.
        if( numInRow >= 15 && prevNumInRow < 15 ) {
            ApplyTimeBonus(15);
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.EndlessRampage.Funstoppable"), TextEffect.RotateScaleIn, Color.green, 1f, 1.2f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("GamePlay.Scoring.PowerSurge.15Sec"), TextEffect.RotateScaleIn, Color.green, 1f, 1.0f, 0.75f);
            #endregion
        } else if( numInRow >= 10 && prevNumInRow < 10 ) {
            ApplyTimeBonus(8);
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.EndlessRampage.Crushapalooza"), TextEffect.RotateScaleIn, Color.green, 1f, 1.15f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("Level.4.EndlessRampage.Fizzy.Tutorial.Tutorial_Text_Combos_8s"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
        } else if( numInRow >= 5 && prevNumInRow < 5 ) {
            ApplyTimeBonus(5);
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.EndlessRampage.Slamtastic"), TextEffect.RotateScaleIn, Color.green, 1f, 1.1f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("GamePlay.Scoring.EndlessRampage.5Sec"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
        }
        // This must stay after the threshold tests. Updated earlier, each test would compare the
        // count with itself and never fire.
        prevNumInRow = numInRow;
        #endregion
        // Achievement Criteria
        AchievementManager.instance.achEndlessRampageCombo.Validate(numInRow);
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryBrokenComboEnded( int numInRow ) {
        // Zeroed so the next combo can cross the thresholds and earn time again.
        prevNumInRow = 0;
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
    /// <summary>
    /// Called whenever a group is made
    /// </summary>
    /// <param name="madeGroup">the group which has been made</param>
    /// <param name="delay">a delay that should be applied to effects spawned in regards to the group</param>
    public override void GroupMade( Group madeGroup, float delay ) {
        // The group's endlessRampageBonus is added as time, delayed by the given amount, with the
        // delay first.
        ApplyTimeBonusDelay( delay, madeGroup.endlessRampageBonus );
    }
    #endregion
}
