using System.Collections.Generic;
using UnityEngine;

// A grouping of grocery types (GroupingManager.groups, BAG_GoalGroupGroceries): when such groceries touch in the
// bag the group triggers once for them, glows them, shows its text and gives its bonus through the scoring rules.
[System.Serializable]
public class Group
{
    public string name;
    public List<GroceryType> groceries = new List<GroceryType>();
    public string triggerVFXText;               // localisation key of the text shown when the group is made
    public GameObject groupTipPrefab;
    public bool useInFrenzy;

    public int scoreBonus;
    public int ultimateBaggerBonus;
    public float endlessRampageBonus;
    public float powerSurgeBonus;

    [HideInInspector]
    public int levelTriggerCount;
    [HideInInspector]
    public int bagTriggerCount;

    private List<BAG_Grocery> groupedGroceries = new List<BAG_Grocery>(); // groceries already used by this group

    public string triggerVFXTextLocalized
    {
        get { return LanguageManager.String_TryGetValue(triggerVFXText); }
    }

    /// <summary>
    /// Also forgets the groceries already used, so after a level reset the same groceries can make
    /// this group again.
    /// </summary>
    public void Reset()
    {
        levelTriggerCount = 0;
        bagTriggerCount = 0;
        groupedGroceries.Clear();
    }

    public void ResetBagTriggerCount()
    {
        bagTriggerCount = 0;
        // Groceries still present stay remembered and can't make this group again.
        groupedGroceries.RemoveAll(grocery => grocery == null); // forget the groceries that are gone
    }

    // Triggers the group for these groceries unless one of them has already made it; true if it triggered.
    public bool Trigger(List<BAG_Grocery> foundGroceries, float delay)
    {
        // The groceries are recorded before any effect runs, so a repeat call with any of them
        // returns false.
        if (!TriggerSilently(foundGroceries))
        {
            return false;
        }

        ++levelTriggerCount;
        ++bagTriggerCount;
        AchievementManager.instance.achGameObjectsGrouped.Increment(1);
        AchievementManager.instance.achGameObjectsGroupedLevel.Increment(1);

        // foundGroceries must not be empty. The box starts at the first grocery and grows to cover
        // them all. The text pops at its centre, 2 units along -z.
        Bounds bounds = foundGroceries[0].GetColliderBounds();
        for (int i = 0; i < foundGroceries.Count; ++i)
        {
            bounds.Encapsulate(foundGroceries[i].GetColliderBounds());
            foundGroceries[i].PerformGlowEffect(delay);
        }

        Managers.Gui.CreateTextVFX(TextEffect.PopInTranslateFade, Color.green, triggerVFXTextLocalized, bounds.center + Vector3.back * 2f, Vector3.up, delay, 1.0f, 1.0f, SpriteText.Anchor_Pos.Middle_Center);
        Managers.Game.currentShift.scoringRules.GroupMade(this, delay);
        EventManager.FireEvent(new EventBase(EventKind.EventGroceryGrouping, this));

        return true;
    }

    // Marks these groceries as having made the group, without effects or bonus; false if one of them already had.
    public bool TriggerSilently(List<BAG_Grocery> foundGroceries)
    {
        for (int i = 0; i < foundGroceries.Count; ++i)
        {
            if (groupedGroceries.Contains(foundGroceries[i]))
            {
                return false;
            }
        }

        // One shared grocery rejects the whole set, so each grocery counts toward this group only
        // once until it is forgotten.
        groupedGroceries.AddRange(foundGroceries);
        return true;
    }
}
