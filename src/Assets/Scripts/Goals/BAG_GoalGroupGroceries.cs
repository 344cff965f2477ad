using UnityEngine;

/// <summary>
/// Medal goal which requires the player to group certain upright groceries together (like eggs).
/// </summary>
[AddComponentMenu("BagIt_Goals/Group Groceries")]
public class BAG_GoalGroupGroceries : BAG_Goal
{
    [HideInInspector]
    public bool useCustomGroup;
    [HideInInspector]
    public Group predefinedGroup;
    [HideInInspector]
    public int selectedGroup;
    [HideInInspector]
    public Group customGroup;
    bool wasAchieved;

    public void GotGrouping()
    {
        wasAchieved = true;
    }

    /// <summary>
    /// Checks the conditions of the goal.
    /// </summary>
    /// <returns></returns>
    public override bool MedalConditionsMet()
    {
        // if the first grouping didn't get a medal, but another grouping does appear,
        // it is assumed to be the case if not using custom group and the group triggered
        if(!wasAchieved && !useCustomGroup  && Managers.Grouping.groups[selectedGroup].levelTriggerCount > 0)
        {
            wasAchieved = true;
        }
        return wasAchieved;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.groupingMedalPrefab;
    }
}
