using UnityEngine;

/// <summary>
/// Power Surge trades time rather than points. Breaking or dropping groceries costs seconds, and
/// full bags and groups earn them.
/// </summary>
[AddComponentMenu("BagIt_Rules/Power Surge Rules")]
public class BAG_PowerSurgeScoringHooks : BAG_DefaultScoringHooks
{
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryAdded( GroceryData grocery ) {
        base.GroceryAdded( grocery );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryBroken( GroceryData grocery ) {
        #region Score
        // Subtract from score (without updating VFX)
        AddToScore( -1 );
        #endregion
        #region Time
        // A break also costs 5 seconds, passed with the grocery and a middle-centre anchor.
        ApplyTimeBonus(grocery,-5,SpriteText.Anchor_Pos.Middle_Center);
        #endregion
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
        base.DestructionDerby( grocery, numInRow );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryFellOffConveyor( GroceryData grocery ) {
        // A grocery that falls off costs 2 seconds but no score. The base handler is not called.
        ApplyTimeBonus(grocery,-2,SpriteText.Anchor_Pos.Middle_Right);
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void BagFinished( BagData bag ) {
        // The base bag handling runs first, then the time reward. Above 94 gives 30 s, above 74
        // gives 10 s and above 49 gives 5 s. A bag at 80 earns 10 s.
        base.BagFinished( bag );
        if (bag.fullnessPercent > 94){
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.PowerSurge.Over95Full"), TextEffect.RotateScaleIn, Color.green, 1f, 1.2f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("GamePlay.Scoring.PowerSurge.30Sec"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
            #region Time Bonus
            ApplyTimeBonus(30);
            #endregion
        }else if (bag.fullnessPercent > 74){
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.PowerSurge.Over75Full"), TextEffect.RotateScaleIn, Color.green, 1f, 1.0f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("GamePlay.Scoring.PowerSurge.10Sec"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
            #region Time Bonus
            ApplyTimeBonus(10);
            #endregion
        }else if (bag.fullnessPercent > 49){
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.PowerSurge.Over50Full"), TextEffect.RotateScaleIn, Color.green, 1f, 1.0f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("GamePlay.Scoring.EndlessRampage.5Sec"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
            #region Time Bonus
            ApplyTimeBonus(5);
            #endregion
        }else{
            #region Show Text Effect
            // At 49 or below no time is added. Only the two text lines report it.
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("Level.5.PowerSurge.Fizzy.Tutorial.Tutorial_Text_Under50%Full"), TextEffect.RotateScaleIn, Color.green, 1f, 0.9f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("Level.5.PowerSurge.Fizzy.Tutorial.Tutorial_Text_NoTimeBonus"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.5f, Vector3.zero, SpriteText.Anchor_Pos.Upper_Center);
            #endregion
        }
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void BagButtonPressed( BagData bag ) {
        base.BagButtonPressed( bag );
        // In this mode the strike bonus follows the bag button press, not BagFinished.
        ApplyStrikeBonus(1);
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
        // The delay comes first and the amount second here, the reverse of the argument order of
        // AddToScoreDelay.
        ApplyTimeBonusDelay( delay, madeGroup.powerSurgeBonus );
    }
}
