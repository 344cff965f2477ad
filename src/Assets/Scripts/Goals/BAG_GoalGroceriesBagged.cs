using UnityEngine;
using EventT = EventKind;

/// <summary>
/// Medal goal which requires the player to bag a certain number of Groceries.
/// </summary>
[AddComponentMenu("BagIt_Goals/Groceries Bagged")]
public class BAG_GoalGroceriesBagged : BAG_Goal
{
    public int numberToBag;
    public bool decrementOnGroceryBroken;
    public bool decrementOnGroceryFellOffConveyor;
    private int numberBagged;

    private void OnEnable()
    {
        numberBagged = 0;
        EventManager.AddListener(OnGroceryAdded, EventT.EventGroceryAdded);
        EventManager.AddListener(OnGroceryBroken, EventT.EventGroceryBroken);
        EventManager.AddListener(OnGroceryFellOffConveyor, EventT.EventGroceryFellOffConveyor);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(OnGroceryAdded, EventT.EventGroceryAdded);
        EventManager.RemoveListener(OnGroceryBroken, EventT.EventGroceryBroken);
        EventManager.RemoveListener(OnGroceryFellOffConveyor, EventT.EventGroceryFellOffConveyor);
    }

    /// <summary>
    /// EventGroceryAdded handler.
    /// </summary>
    /// <param name="evt"></param>
    private void OnGroceryAdded(EventBase evt)
    {
        numberBagged++;
    }

    /// <summary>
    /// EventGroceryBroken handler.
    /// </summary>
    /// <param name="evt"></param>
    private void OnGroceryBroken(EventBase evt)
    {
        // take away groceries that are added and broken
        if (decrementOnGroceryBroken)
        {
            numberBagged--;
        }
    }

    /// <summary>
    /// EventGroceryFellOffConveyor handler.
    /// </summary>
    /// <param name="evt"></param>
    private void OnGroceryFellOffConveyor(EventBase evt)
    {
        // take away groceries that are added and fall off truck
        if (decrementOnGroceryFellOffConveyor)
        {
            numberBagged--;
        }
    }

    void Update()
    {
        if (Managers.Game.currentShift.scoringRules.starMode == StarMode.SAVE)
        {
            numberBagged = (int)Managers.Game.currentShift.starGoal.goalValue;
        }
    }

    /// <summary>
    /// Checks to see if the player has bagged the predetermined number of groceries.
    /// </summary>
    /// <returns>True if the player has won the medal. False if otherwise.</returns>
    public override bool MedalConditionsMet()
    {
        if (Managers.Game.currentShift.scoringRules.starMode == StarMode.SAVE)
        {
            numberBagged = (int)Managers.Game.currentShift.starGoal.goalValue;
        }
        if (numberBagged >= numberToBag)
        {
            return true;
        }
        return false;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.dontBreakMedalPrefab;
    }
}
