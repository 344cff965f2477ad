using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// Star goal which requires the player to destroy groceries.
/// </summary>
[AddComponentMenu("BagIt_StarGoals/Destroy Groceries")]
public class BAG_GoalDestroyGroceries : BAG_StarGoal
{
    public int destroyedForOneStar;
    public int destroyedForTwoStars;
    public int destroyedForThreeStars;

    private bool skipTally = false;
    private SpriteText[] scoreLabels;

    private float prevGoalValue;

    /// <summary>
    /// Show must run before goalValue first differs from prevGoalValue, because scoreLabels is only
    /// assigned there and iterating a null array throws.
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
        GameObject go = Instantiate(Settings.Gui.itemsDestroyedPrefab) as GameObject;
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
                return destroyedForOneStar;
            case 1:
                return destroyedForTwoStars;
            case 2:
                return destroyedForThreeStars;
            default:
                return 0.0f;
        }
    }

    /// <summary>
    /// Gets the amount of stars the player has won based on the goal value.
    /// </summary>
    public override int GetStarsAchieved()
    {
        // Checks the highest tier first, so the thresholds must ascend. For example, thresholds
        // 5/10/20 with goalValue 12 give 2 stars.
        if (goalValue >= destroyedForThreeStars)
        {
            return 3;
        }
        if (goalValue >= destroyedForTwoStars)
        {
            return 2;
        }
        if (goalValue >= destroyedForOneStar)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Sets the color of the score value in GUI
    /// </summary>
    public override void SetScoreLabelColor(Color color)
    {
        // Only the first label found in Show is recolored, so the prefab must contain at least one
        // SpriteText.
        scoreLabels[0].SetColor(color);
    }

    /// <summary>
    /// Animates the Destroy Groceries results panel.
    /// </summary>
    /// <param name="resultsScreen">Results panel prefab</param>
    /// <returns></returns>
    public override IEnumerator DoResultsPanelTally(BAG_Results resultsScreen)
    {
        // Wall-clock time advances even when Time.timeScale is 0, so the tally still counts up
        // while gameplay time is stopped.
        DateTime lastTime = DateTime.Now;

        // The handle is kept so this sound can be stopped after the tally finishes.
        int tallySoundInstance = Managers.Audio.PlaySound((AudioClip)ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_score_tally"), true, true);

        float tallyValue = 0;

        resultsScreen.SetTallyValue(tallyValue.ToString());

        // A goalValue of 0 or less skips the loop. SkipTally ends the loop early and jumps
        // straight to the final values below.
        while (tallyValue < goalValue && !skipTally)
        {
            DateTime currentTime = DateTime.Now;
            float elapsedTime = (float)currentTime.Subtract(lastTime).TotalSeconds;
            lastTime = currentTime;

            // Clamping stops the last frame from overshooting. At tallySpeed 20 and 0.05 s
            // elapsed, the tally gains 1.
            tallyValue = Mathf.Clamp(tallyValue + (tallySpeed * elapsedTime), 0, goalValue);
            // Every digit is optional, so any value that rounds to 0 prints as an empty string.
            resultsScreen.SetTallyValue(string.Format("{0:######}", tallyValue));

            if (tallyValue >= destroyedForOneStar)
            {
                resultsScreen.AchieveStar(0);
            }
            if (tallyValue >= destroyedForTwoStars)
            {
                resultsScreen.AchieveStar(1);
            }
            if (tallyValue >= destroyedForThreeStars)
            {
                resultsScreen.AchieveStar(2);
            }

            yield return null;
        }

        // This guard keeps the "0" set earlier, which the format above would otherwise blank.
        if (goalValue > 0)
            resultsScreen.SetTallyValue(string.Format("{0:######}", goalValue));

        // These checks use the final value, so stars are still awarded when the tally was skipped
        // or cut short.
        if (goalValue >= destroyedForOneStar)
        {
            resultsScreen.AchieveStar(0);
        }
        if (goalValue >= destroyedForTwoStars)
        {
            resultsScreen.AchieveStar(1);
        }
        if (goalValue >= destroyedForThreeStars)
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
            // The default text id is stored in failMessage, so later calls reuse it.
            failMessage = "GamePlay.Goals.Destroy.Fail";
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
        // Nothing in this class resets the flag, so after one call every later tally goes straight
        // to its final values.
        skipTally = true;
    }
}
