using UnityEngine;
using EventT = EventKind;

/// <summary>
/// Medal goal which requires the player to destroy groceries quickly within a time limit.
/// </summary>
[AddComponentMenu("BagIt_Goals/Smash Streak")]
public class BAG_GoalSmashStreak : BAG_Goal
{
    public int numBrokenGroceries = 3;
    public GroceryType groceryToBreak;
    public float timeLimit = 2.0f;
    private int brokenGroceryCount;
    private float countdownTimer;
    private bool wasAchieved;

    private void OnEnable()
    {
        brokenGroceryCount = 0;
        wasAchieved = false;
        EventManager.AddListener(OnGroceryBroken, EventT.EventGroceryBroken);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(OnGroceryBroken, EventT.EventGroceryBroken);
    }

    /// <summary>
    /// The countdown restarts on every qualifying break, so the window applies between consecutive
    /// breaks, not to the whole streak. With timeLimit 2 and 3 needed, breaks at 0, 1.5 and 3.0 s
    /// succeed.
    /// </summary>
    private void Update()
    {
        if (brokenGroceryCount > 0 && !wasAchieved)
        {
            // The expiry check runs before the decrement, so the streak is cleared one frame after
            // the timer reaches 0.
            if (countdownTimer <= 0.0f)
            {
                brokenGroceryCount = 0;
            }

            // Success is detected here rather than in the handler. Once wasAchieved is set, this
            // block stops running and the result latches.
            if (brokenGroceryCount >= numBrokenGroceries)
            {
                wasAchieved = true;
            }

            countdownTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// EventGroceryBroken handler
    /// </summary>
    /// <param name="evtBase">EventBase object</param>
    private void OnGroceryBroken(EventBase evtBase)
    {
        // NONE counts any grocery without casting the event.
        if (groceryToBreak == GroceryType.NONE)
        {
            brokenGroceryCount++;
            countdownTimer = timeLimit;
        }
        else
        {
            // Filtering requires the event to be an EventGroceryBroken, or the cast throws.
            EventGroceryBroken evt = (EventGroceryBroken)evtBase;
            if (evt.groceryData.groceryType == groceryToBreak)
            {
                brokenGroceryCount++;
                countdownTimer = timeLimit;
            }
        }
    }

    /// <summary>
    /// Checks the conditions of the medal goal.
    /// </summary>
    /// <returns></returns>
    public override bool MedalConditionsMet()
    {
        return wasAchieved;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.smashStreakMedalPrefab;
    }

    public override string GetFailMessage()
    {
        // if failMessage hasn't been set yet
        if (failMessage == string.Empty)
        {
            failMessage = "GamePlay.Goals.SmashCombo.Fail";
        }

        // convert into from text id to actual language
        string message = LanguageManager.String_TryGetValue(failMessage);

        return message;
    }
}
