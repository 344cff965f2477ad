using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frenzy pays each added grocery's own scoreValue plus a streak bonus. Broken groceries reset the
/// streak, and the match and clear-bag powerups pay large fixed sums.
/// </summary>
[AddComponentMenu("BagIt_Rules/Frenzy Rules")]
public class BAG_FrenzyScoringHooks : BAG_DefaultScoringHooks
{
    #region MonoBehaviours
    /// <summary>
    /// Counts groceries added since the last break. Only GroceryBroken resets it.
    /// </summary>
    private int groceryAddedStreak;
    #endregion
    #region Events
    override public void GroceryAdded(GroceryData grocery) {
        #region Score
        // The score effect shows the value AddToScore returns, which need not equal scoreValue.
        float scoreAdded = AddToScore( grocery.scoreValue );
        ShowGroceryScoreVFX( grocery, scoreAdded );
        #endregion

        #region Streak Bonus
        // Every tenth addition in a row pays 200 times the streak length. The 10th pays 2,000, the
        // 20th 4,000 and the 30th 6,000, so the bonus grows with the streak.
        groceryAddedStreak += 1;
        int remaining = groceryAddedStreak % 10;
        if (remaining == 0)
        {
            scoreAdded = AddToScore(groceryAddedStreak * 200);
        }
        #endregion
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    override public void GroceryBroken( GroceryData grocery ) {
        // A break restarts the count, so the next streak bonus needs ten fresh additions.
        groceryAddedStreak = 0;
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    override public void SpeedBagger( GroceryData grocery ) {
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    override public void SuperSpeedBagger( GroceryData grocery ) {
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    override public void DestructionDerby( GroceryData grocery, int numInRow ) {
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    override public void BagFinished( BagData bag ) {
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    override public void GroceryFellOffConveyor( GroceryData grocery ) {
    }
    // Rules deriving from this should always not add to score,
    //     so that it is always derived from these functions
    override public void GroceryRemoved( GroceryData grocery ) {
    }
    #endregion
    #region Powerup Functions
    /// <summary>
    /// Pays 1,000 per gold multiplier: a multiplier of 3 gives 3,000, and 0 gives nothing. matched
    /// must hold at least one grocery, because its first entry places the effect.
    /// </summary>
    override public void MatchThree( List<BAG_Grocery> matched, int goldMultiplier ) {
        #region Score
        float scoreAdded = ( 1000 * goldMultiplier );
        scoreAdded = AddToScore( scoreAdded );
        ShowGroceryScoreVFX( matched[0].groceryData, scoreAdded, "", 0.6f, 1.5f );
        #endregion
    }
    /// <summary>
    /// The same rule as MatchThree at 5,000 per multiplier. A multiplier of 2 gives 10,000.
    /// </summary>
    override public void MatchFour( List<BAG_Grocery> matched, int goldMultiplier ) {
        #region Score
        float scoreAdded = ( 5000 * goldMultiplier );
        scoreAdded = AddToScore( scoreAdded );
        ShowGroceryScoreVFX( matched[0].groceryData, scoreAdded, "", 0.6f, 1.5f );
        #endregion
    }
    /// <summary>
    /// Pays 10,000 per multiplier. The effect is shown on the bag, so matched is not read here.
    /// </summary>
    override public void MatchFive( List<BAG_Grocery> matched, int goldMultiplier ) {
        #region Score
        float scoreAdded = ( 10000 * goldMultiplier );
        scoreAdded = AddToScore( scoreAdded );
        string textToShow = LanguageManager.String_TryGetValue("Powerup.ClearBag.BagCleared");
        ShowBagVFX( scoreAdded, textToShow, 0.6f );
        #endregion
    }
    /// <summary>
    /// This is called when a powerup clears the bag.
    /// </summary>
    /// <param name="bag">The bag whose groceries are cleared.</param>
    override public void PowerupClearBag( BagData bag ) {
        #region Score
        // Pays 10,000 per grocery in the bag, so 7 groceries pay 70,000. An empty bag pays 0, but
        // both text lines still show.
        int numGroceries = bag.groceries.Count;
        float scoreAdded = 10000 * numGroceries;
        scoreAdded = AddToScore( scoreAdded );
        string textToShow = LanguageManager.String_TryGetValue("Powerup.ClearBag.ItemsBlasted");
        ShowTextVFX(new Vector2(0.5f, 0.55f), numGroceries + "  " + textToShow, TextEffect.PopInPunch, Color.green, 1.25f, 1.0f, 1.5f, Vector3.zero, SpriteText.Anchor_Pos.Lower_Center);
        // N0 formats with group separators and no decimals, so 70000 shows as "70,000" in cultures
        // that use commas.
        ShowTextVFX(new Vector2(0.5f, 0.48f), "+ " + scoreAdded.ToString("N0") + "!", TextEffect.PopInPunch, Color.green, 1.25f, 1.0f, 1.75f);
        #endregion
    }
    #endregion
}
