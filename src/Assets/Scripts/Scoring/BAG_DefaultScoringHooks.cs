/*
 * Base scoring rules that react to gameplay events by adding or removing score according to the
 * inherited `starMode`. SCORE mode pays each grocery's `scoreValue`, subtracts it for breakage,
 * and rewards full bags with a fullness tier and a speed bonus. SAVE mode counts groceries in ones
 * and penalises drops, while DESTROY mode pays only for speed bagging. Each award passes the value
 * returned by `AddToScore` to the score effect, so the popup shows what `AddToScore` returned. The
 * per-mode subclasses call into these methods through `base`.
 */
using UnityEngine;

public class BAG_DefaultScoringHooks : BAG_BaseScoringRules
{
    #region Events
    /// <summary>
    /// Does nothing in DESTROY mode; SCORE adds the grocery's value and SAVE adds 1.
    /// </summary>
    override public void GroceryAdded( GroceryData grocery ) {

        // Check for broken groceries that are left on the conveyor
        if( grocery.isBroken == true ) return;

        if( starMode == StarMode.SCORE ) {
            #region Score
            float scoreAdded = AddToScore( grocery.scoreValue );
            ShowGroceryScoreVFX( grocery, scoreAdded );
            #endregion
        } else if( starMode == StarMode.SAVE ) {
            #region Score
            float scoreAdded = AddToScore( 1 );
            ShowGroceryScoreVFX( grocery, scoreAdded );
            #endregion
        }
    }
    /// <summary>
    /// Only SCORE mode subtracts; other modes ignore breakage here.
    /// </summary>
    override public void GroceryBroken( GroceryData grocery ) {

        if( starMode == StarMode.SCORE ) {
            #region Score
            float scoreAdded = AddToScore( -grocery.scoreValue );
            ShowGroceryScoreVFX( grocery, scoreAdded );
            #endregion
        } 
    }
    /// <summary>
    /// DESTROY pays 250 and SAVE pays 3; SCORE mode awards nothing.
    /// </summary>
    override public void SpeedBagger( GroceryData grocery ) {

        if( starMode == StarMode.DESTROY ) {
            #region Score
            float scoreAdded = AddToScore( 250 );
            ShowGroceryScoreVFX( grocery, scoreAdded, LanguageManager.String_TryGetValue("GamePlay.Scoring.SpeedBagger"), 1f );
            #endregion
        } else if( starMode == StarMode.SAVE ) {
            #region Score
            float scoreAdded = AddToScore( 3 );
            ShowGroceryScoreVFX( grocery, scoreAdded, LanguageManager.String_TryGetValue("GamePlay.Scoring.SpeedBagger"), 1f );
            #endregion
        }
    }
    override public void SuperSpeedBagger( GroceryData grocery ) {

        if( starMode == StarMode.DESTROY ) {
            #region Score
            float scoreAdded = AddToScore( 500 );
            ShowGroceryScoreVFX( grocery, scoreAdded, LanguageManager.String_TryGetValue("GamePlay.Scoring.SuperSpeedBagger"), 1f );
            #endregion
        } else if( starMode == StarMode.SAVE ) {
            #region Score
            float scoreAdded = AddToScore( 5 );
            ShowGroceryScoreVFX( grocery, scoreAdded, LanguageManager.String_TryGetValue("GamePlay.Scoring.SuperSpeedBagger"), 1f );
            #endregion
        }
    }
    /// <summary>
    /// Left empty, so subclasses that call `base` get no effect from it.
    /// </summary>
    override public void DestructionDerby( GroceryData grocery, int numInRow ) {
    }
    /// <summary>
    /// The DESTROY branch is empty; only SAVE loses a point per drop.
    /// </summary>
    override public void GroceryFellOffConveyor( GroceryData grocery ) {

        if( starMode == StarMode.DESTROY ) {

        } else if( starMode == StarMode.SAVE ) {
            #region Score
            float scoreAdded = AddToScore( -1 );
            ShowGroceryScoreVFX( grocery, scoreAdded );
            #endregion
        } 
    }
    override public void BagFinished( BagData bag ) {
        // The tiers are tested from the top, so exactly one applies: above 99 pays 1000, above 89
        // pays 500, above 79 pays 250, and lower fullness pays no fullness bonus. The checks run
        // in every mode, but they pay only in SCORE mode.
        if( bag.fullnessPercent > 99 ) {
            #region Score
            if( starMode == StarMode.SCORE ) {
                float scoreAdded = AddToScore( 1000 );
                ShowBagVFX(scoreAdded, LanguageManager.String_TryGetValue("GamePlay.Scoring.100PercentFull"), 0f);
            }
            #endregion
        } else if( bag.fullnessPercent > 89 ) {
            #region Score
            if( starMode == StarMode.SCORE ) {
                float scoreAdded = AddToScore( 500 );
                ShowBagVFX(scoreAdded, LanguageManager.String_TryGetValue("GamePlay.Scoring.90PercentFull"), 0f);
            }
            #endregion
        } else if( bag.fullnessPercent > 79 ) {
            #region Score
            if( starMode == StarMode.SCORE ) {
                float scoreAdded = AddToScore( 250 );
                ShowBagVFX(scoreAdded, LanguageManager.String_TryGetValue("GamePlay.Scoring.80PercentFull"), 0f);
            }
            #endregion
        }

        if( starMode == StarMode.SCORE ) {
            #region Time Bonus
            int timeBonus = 500;
            // The start and end times are truncated separately, and the first 5 seconds are free.
            // A 12-second bag loops 7 times, giving 500 - 70 = 430. A bag of 55 seconds or more
            // drains the bonus to 0, so nothing is added. The bonus is added without a visual
            // effect.
            int bagSeconds = (int)bag.bagEndTime - (int)bag.bagStartTime;
            bagSeconds -= 5;
            while( bagSeconds > 0 && timeBonus > 0 ) {
                bagSeconds--;
                timeBonus -= 10;
            }
            if( timeBonus > 0 ) {
                AddToScore( timeBonus );
            }
            #endregion
        }
    }
    override public void BagButtonPressed( BagData bag ) {
    }
    override public void CustomerFinished( CustomerData customer ) {
    }
    override public void ShiftFinished( CustomerData[] customers ) {
    }
    /// <summary>
    /// Called whenever a group is made
    /// </summary>
    /// <param name="madeGroup">the group which has been made</param>
    /// <param name="delay">a delay that should be applied to effects spawned in regards to the group</param>
    override public void GroupMade( Group madeGroup, float delay ) {
        // The group bonus is added after `delay`; modes other than SCORE ignore groups here.
        if( starMode == StarMode.SCORE ) {
            #region Score
            AddToScoreDelay( madeGroup.scoreBonus, delay );
            #endregion
        }
    }
    #endregion
}
