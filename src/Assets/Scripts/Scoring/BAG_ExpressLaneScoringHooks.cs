using UnityEngine;

/// <summary>
/// Listed under BagIt_Rules in Unity's Add Component menu. In DESTROY star mode a finished bag uses
/// the base handling. Otherwise it pays a fullness-tier bonus plus a strike bonus.
/// </summary>
[AddComponentMenu("BagIt_Rules/Express Lane Rules")]
public class BAG_ExpressLaneScoringHooks : BAG_DefaultScoringHooks
{
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryAdded( GroceryData grocery ) {
        base.GroceryAdded( grocery );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void GroceryBroken( GroceryData grocery ) {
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
    public override void GroceryFellOffConveyor( GroceryData grocery ) {
        base.GroceryFellOffConveyor( grocery );
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    public override void BagFinished( BagData bag ) {
        // The strike bonus comes before the star-mode check, so every finished bag grants it in
        // both modes.
        ApplyStrikeBonus(1);
        // DESTROY mode hands the bag to the base handler. The return also skips the tier awards
        // and the achievement check below.
        if( starMode == StarMode.DESTROY ) {
            base.BagFinished( bag );
            return;
        }
        // Tiers are tested from the highest down, so only one award applies. Above 99 pays 50,
        // above 94 pays 20, above 84 pays 5, and 84 or below pays nothing. A bag at 97 earns 20.
        if( bag.fullnessPercent > 99 ) {
            #region Score
            AddToScore( 50 );
            #endregion
            #region Show Text Effect
            // The heading sits at y 0.5 and the points line just below it at 0.45. The same layout
            // is used in every tier.
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.Endless.100Full"), TextEffect.RotateScaleIn, Color.green, 1f, 1.3f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("GamePlay.Scoring.Endless.50Points"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
        } else if( bag.fullnessPercent > 94 ) {
            #region Score
            AddToScore( 20 );
            #endregion
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.Endless.Over95Full"), TextEffect.RotateScaleIn, Color.green, 1f, 1.2f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("GamePlay.Scoring.Endless.20Points"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
        } else if( bag.fullnessPercent > 84 ) {
            #region Score
            AddToScore( 5 );
            #endregion
            #region Show Text Effect
            ShowTextVFX(new Vector2(0.5f, 0.5f), LanguageManager.String_TryGetValue("GamePlay.Scoring.Endless.Over85Full"), TextEffect.RotateScaleIn, Color.green, 1f, 1.0f, 0.5f);
            ShowTextVFX(new Vector2(0.5f, 0.45f), LanguageManager.String_TryGetValue("GamePlay.Scoring.Endless.5Points"), TextEffect.RotateScaleIn, Color.green, 1f, 0.75f, 0.75f);
            #endregion
        }

        // Ultimate Bagger Achievment
        AchievementManager.instance.achUltimateBaggerFullBags.Validate(bag.fullnessPercent);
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
        // The group's ultimateBaggerBonus is added with the given delay, so the score is held back
        // by the same amount as the group's effects.
        AddToScoreDelay( madeGroup.ultimateBaggerBonus, delay );
    }
}
