using System.Collections;
using UnityEngine;

/// <summary>
/// Star goal which requires the player to bag groceries.
/// </summary>
[AddComponentMenu("BagIt_StarGoals/Items Bagged")]
public class BAG_GoalItemsBagged : BAG_StarGoal
{
    public int baggedForOneStar;
    public int baggedForTwoStars;
    public int baggedForThreeStars;

    private bool skipTally = false;
    private SpriteText[] scoreLabels;

    private float prevGoalValue;

    /// <summary>
    /// scoreLabels is null until Show runs, so goalValue must not change before then or the loop
    /// throws.
    /// </summary>
    void Update()
    {
        //refresh score per frame when goalValue change
        if (prevGoalValue != goalValue)
        {
            foreach (SpriteText scoreLabel in scoreLabels)
            {
                scoreLabel.Text = string.Format("{0}", goalValue);
            }

            prevGoalValue = goalValue;
        }
    }

    /// <summary>
    /// GUI setup
    /// </summary>
    public override void Show()
    {
        GameObject go = Instantiate(Settings.Gui.itemsSavedPrefab) as GameObject;
        go.transform.parent = BAG_HUD.instance.topLeft.transform;
        go.transform.localPosition = new Vector3(0.3f, -0.55f, 0);

        scoreLabels = go.GetComponentsInChildren<SpriteText>();
        foreach (SpriteText scoreLabel in scoreLabels)
        {
            scoreLabel.Text = "0";
        }
    }

    /// <summary>
    /// Hides the score UI.
    /// </summary>
    public override void Hide()
    {
        foreach (SpriteText scoreLabel in scoreLabels)
        {
            scoreLabel.Hide(true);
        }
    }

    /// <summary>
    /// Gets the value of each star in this star goal.
    /// 0 = 1-star value
    /// 1 = 2-star value
    /// 2 = 3-star value
    /// </summary>
    /// <param name="starIndex"></param>
    /// <returns></returns>
    public override float GetStarValue(int starIndex)
    {
        switch (starIndex)
        {
            case 0:
                return baggedForOneStar;
            case 1:
                return baggedForTwoStars;
            case 2:
                return baggedForThreeStars;
            default:
                return 0.0f;
        }
    }

    /// <summary>
    /// Gets the amount of stars the player has won based on the goal value.
    /// </summary>
    public override int GetStarsAchieved()
    {
        // Tiers are tested from the top, so the three thresholds must ascend. For example, with
        // thresholds 4/8/12, a goalValue of 9 gives 2 stars.
        if (goalValue >= baggedForThreeStars)
        {
            return 3;
        }
        if (goalValue >= baggedForTwoStars)
        {
            return 2;
        }
        if (goalValue >= baggedForOneStar)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Sets the label's color.
    /// </summary>
    public override void SetScoreLabelColor(Color color)
    {
        // Recolors only the first SpriteText found in Show.
        scoreLabels[0].SetColor(color);
    }

    /// <summary>
    /// Animates the Items Saved results panel.
    /// </summary>
    /// <param name="resultsScreen">Results panel prefab</param>
    /// <returns></returns>
    public override IEnumerator DoResultsPanelTally(BAG_Results resultsScreen)
    {
        // DateTime is used instead of Time.deltaTime, so the count-up ignores Time.timeScale.
        System.DateTime lastTime = System.DateTime.Now;

        // The sound handle is kept for StopSound once the tally ends.
        int tallySoundInstance = Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_score_tally"), true, true);

        float tallyTextValue = 0;

        resultsScreen.SetTallyValue(tallyTextValue.ToString());

        // Exits immediately when goalValue is 0 or less, and on the frame after SkipTally is
        // called.
        while (tallyTextValue < goalValue && !skipTally)
        {
            System.DateTime currentTime = System.DateTime.Now;
            float elapsedTime = (float)currentTime.Subtract(lastTime).TotalSeconds;
            lastTime = currentTime;

            tallyTextValue += tallySpeed * elapsedTime;
            // This stops the final step from passing goalValue. At tallySpeed 30 and 0.1 s
            // elapsed, the tally gains 3.
            tallyTextValue = Mathf.Clamp(tallyTextValue, 0, goalValue);

            // All placeholders are optional, so a value under 0.5 renders as an empty string.
            resultsScreen.SetTallyValue(string.Format("{0:#######}", tallyTextValue));

            if (tallyTextValue >= baggedForOneStar)
            {
                resultsScreen.AchieveStar(0);
            }
            if (tallyTextValue >= baggedForTwoStars)
            {
                resultsScreen.AchieveStar(1);
            }
            if (tallyTextValue >= baggedForThreeStars)
            {
                resultsScreen.AchieveStar(2);
            }

            yield return null;
        }

        // For 0 the label keeps the "0" written before the loop, because this format would print
        // nothing.
        if (goalValue > 0)
            resultsScreen.SetTallyValue(string.Format("{0:#######}", goalValue));

        // Repeats the star checks on the final value, so a skipped tally still awards every star
        // earned.
        if (goalValue >= baggedForOneStar)
        {
            resultsScreen.AchieveStar(0);
        }
        if (goalValue >= baggedForTwoStars)
        {
            resultsScreen.AchieveStar(1);
        }
        if (goalValue >= baggedForThreeStars)
        {
            resultsScreen.AchieveStar(2);
        }

        Managers.Audio.StopSound(tallySoundInstance);
    }

    public override string GetFailMessage()
    {
        // if failMessage hasn't been set yet
        if (failMessage == string.Empty)
        {
            // The default text id is cached in failMessage for later calls.
            failMessage = "GamePlay.Goals.ItemsBagged.Fail";
        }

        // convert into from text id to actual language
        string message = LanguageManager.String_TryGetValue(failMessage);

        return message;
    }

    /// <summary>
    /// Skips the tally on the results panel.
    /// </summary>
    public override void SkipTally()
    {
        // Never cleared in this class. It makes the tally loop exit on its next check.
        skipTally = true;
    }
}
