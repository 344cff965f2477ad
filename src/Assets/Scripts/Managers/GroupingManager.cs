/*
 * Finds groups of touching groceries in a bag. Callers pass a map from each grocery to its
 * neighbours, and FindGrouping runs a breadth-first search from each candidate to collect
 * connected sets holding exactly a wanted multiset of grocery types. In normal play each
 * configured Group is triggered for every set found, or triggered silently outside placement and
 * bag check. In frenzy, only the roller's current group and same-type runs of five, four and three
 * are checked. The search keeps its visited and valid flags on the groceries themselves, and
 * per-bag trigger counts reset on every bag-finished event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroupingManager : MonoBehaviour
{
    /// <summary>
    /// The first trigger in a frame gets delay 0.5 and each further successful trigger adds 1, so
    /// three triggers in one frame get 0.5, 1.5 and 2.5; LateUpdate puts it back.
    /// </summary>
    private const float TRIGGER_DELAY_INIT = 0.5f;
    private const float TRIGGER_DELAY_INTERVAL = 1f;

    public GameObject groupParticleVfx;
    public Group[] groups;

    /// <summary>
    /// When true, CheckGroupings skips the configured groups and runs only the frenzy checks.
    /// </summary>
    private bool frenzyEnabled;
    private bool groupingsEnabled = true;
    private float triggerDelay = TRIGGER_DELAY_INIT;

    /// <summary>
    /// Every enable starts from cleared groups and non-frenzy mode; the matching removal in
    /// OnDisable keeps the listener from outliving the component.
    /// </summary>
    private void OnEnable()
    {
        ResetAllGroupings();
        SetFrenzyEnabled(false);

        EventManager.AddListener(OnBagFinished, EventKind.EventBagFinished);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(OnBagFinished, EventKind.EventBagFinished);
    }

    private void LateUpdate()
    {
        triggerDelay = TRIGGER_DELAY_INIT;
    }

    private void OnBagFinished(EventBase evtBase)
    {
        ResetBagTriggerCounts();
    }

    public void SetGroupingsEnabled(bool isEnabled)
    {
        groupingsEnabled = isEnabled;
    }

    public void SetFrenzyEnabled(bool isEnabled)
    {
        frenzyEnabled = isEnabled;
    }

    public void ResetAllGroupings()
    {
        for (int i = 0; i < groups.Length; ++i)
        {
            groups[i].Reset();
        }
    }

    public void ResetBagTriggerCounts()
    {
        for (int i = 0; i < groups.Length; ++i)
        {
            groups[i].ResetBagTriggerCount();
        }
    }

    public List<Group> GetFrenzyGroups()
    {
        var frenzyGroups = new List<Group>();

        for (int i = 0; i < groups.Length; ++i)
        {
            if (groups[i].useInFrenzy)
            {
                frenzyGroups.Add(groups[i]);
            }
        }

        return frenzyGroups;
    }

    /// <summary>
    /// Matches a group whose groceries equal the given types as a multiset, ignoring order. For
    /// example, a group {A, A, B} matches (B, A, A), while (A, B, B) fails the second B removal and
    /// leaves one entry, so it does not match. Returns the first match, or null.
    /// </summary>
    public Group FindGroup(params GroceryType[] types)
    {
        for (int i = 0; i < groups.Length; ++i)
        {
            if (groups[i].groceries.Count == types.Length)
            {
                List<GroceryType> searchingFor = new List<GroceryType>(groups[i].groceries);
                for (int j = 0; j < types.Length; ++j)
                {
                    if (!searchingFor.Remove(types[j]))
                    {
                        break;
                    }
                }

                if (searchingFor.Count == 0)
                {
                    return groups[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The normal and frenzy paths cannot both run, because the first needs frenzyEnabled false and
    /// the second needs it true.
    /// </summary>
    public void CheckGroupings(Dictionary<BAG_Grocery, List<BAG_Grocery>> edgeList)
    {
        if (groupingsEnabled && !frenzyEnabled)
        {
            for (int i = 0; i < groups.Length; ++i)
            {
                List<List<BAG_Grocery>> foundGroups = FindGrouping(edgeList, groups[i].groceries);
                for (int j = 0; j < foundGroups.Count; ++j)
                {
                    // Visible triggering happens only during placement or bag check, and only a
                    // successful trigger raises the delay; in bag check it also advances the
                    // achievement.
                    if (Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT ||
                        Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK)
                    {
                        if (groups[i].Trigger(foundGroups[j], triggerDelay))
                        {
                            ++triggerDelay;

                            if (Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK)
                            {
                                AchievementManager.instance.achGameObjectsGroupedBaggingMode.Increment(1);
                            }
                        }
                    }
                    else
                    {
                        groups[i].TriggerSilently(foundGroups[j]);
                    }
                }
            }
        }

        if (frenzyEnabled)
        {
            if (MultiplierRoller.CurrentGroup != null)
            {
                List<List<BAG_Grocery>> foundGroups = FindGrouping(edgeList, MultiplierRoller.CurrentGroup.groceries);
                for (int j = 0; j < foundGroups.Count; ++j)
                {
                    if (Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT ||
                        Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK)
                    {
                        if (MultiplierRoller.CurrentGroup != null && MultiplierRoller.CurrentGroup.Trigger(foundGroups[j], triggerDelay))
                        {
                            FrenzyMode.GotMultiplierGroup();
                        }
                    }
                }
            }

            // GroceryType values 1 through 10 are each tried as runs of five, four and three of
            // one type. Only the first run found at each size is reported, and a cluster of five
            // can also satisfy the four and three searches.
            for (int i = 1; i < 11; ++i)
            {
                GroceryType groceryType = (GroceryType)i;

                var group = new List<GroceryType>();
                group.AddRange(new GroceryType[] { groceryType, groceryType, groceryType, groceryType, groceryType });
                List<List<BAG_Grocery>> fiveGroup = FindGrouping(edgeList, group);
                if (fiveGroup.Count > 0)
                {
                    FrenzyMode.MatchedFive(fiveGroup[0]);
                }

                group.RemoveAt(0);
                List<List<BAG_Grocery>> fourGroup = FindGrouping(edgeList, group);
                if (fourGroup.Count > 0)
                {
                    FrenzyMode.MatchedFour(fourGroup[0]);
                }

                group.RemoveAt(0);
                List<List<BAG_Grocery>> threeGroup = FindGrouping(edgeList, group);
                if (threeGroup.Count > 0)
                {
                    FrenzyMode.MatchedThree(threeGroup[0]);
                }
            }
        }
    }

    /// <summary>
    /// A custom group is searched for directly. A predefined group is matched by name, ignoring
    /// case, and counts as achieved when that group has triggered at least once this level. Each
    /// configured group with that name calls GotGrouping.
    /// </summary>
    public void CheckGroupingGoal(Dictionary<BAG_Grocery, List<BAG_Grocery>> edgeList, BAG_GoalGroupGroceries goal)
    {
        if (goal.useCustomGroup)
        {
            List<List<BAG_Grocery>> foundGroups = FindGrouping(edgeList, goal.customGroup.groceries);
            for (int i = 0; i < foundGroups.Count; ++i)
            {
                if (goal.customGroup.Trigger(foundGroups[i], triggerDelay))
                {
                    goal.GotGrouping();
                    ++triggerDelay;
                }
            }
        }
        else
        {
            for (int i = 0; i < groups.Length; ++i)
            {
                if (String.Compare(groups[i].name, goal.predefinedGroup.name, true) == 0)
                {
                    if (groups[i].levelTriggerCount > 0)
                    {
                        goal.GotGrouping();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first pass marks groceries of unwanted types as visited and invalid and counts the
    /// candidates, returning early when there are fewer than the group's size. For {A, A, B} with
    /// only two A or B groceries present, nothing can match. Each valid grocery not already found
    /// starts a fresh search with its own copy of the wanted types. Only the start grocery is
    /// checked against earlier finds, so a later group can reuse groceries from an earlier one.
    /// </summary>
    private List<List<BAG_Grocery>> FindGrouping(Dictionary<BAG_Grocery, List<BAG_Grocery>> edgeList, List<GroceryType> groceries)
    {
        var foundGroups = new List<List<BAG_Grocery>>();

        // Reset our visited flags...
        int possibleGroceryCount = 0;
        foreach (KeyValuePair<BAG_Grocery, List<BAG_Grocery>> kvp in edgeList)
        {
            if (!groceries.Contains(kvp.Key.groceryData.groceryType))
            {
                kvp.Key.visited = true;
                kvp.Key.valid = false;
            }
            else
            {
                kvp.Key.visited = false;
                kvp.Key.valid = true;

                ++possibleGroceryCount;
            }
        }

        // It's possible there aren't enough groceries in the bag for the group, so
        // let's check that.  If there aren't than the group definitely can't exist.
        if (possibleGroceryCount < groceries.Count)
        {
            return foundGroups;
        }

        foreach (KeyValuePair<BAG_Grocery, List<BAG_Grocery>> kvp in edgeList)
        {
            if (kvp.Key.valid)
            {
                bool isAlreadyGrouped = false;
                for (int i = 0; i < foundGroups.Count; ++i)
                {
                    if (foundGroups[i].Contains(kvp.Key))
                    {
                        isAlreadyGrouped = true;
                    }
                }

                if (isAlreadyGrouped)
                {
                    continue;
                }

                List<GroceryType> searchingFor = new List<GroceryType>(groceries);
                SearchForGroupBFS(kvp.Key, ref edgeList, ref searchingFor, ref foundGroups);

                // Clearing visited on valid groceries lets the next start explore them again;
                // invalid ones stay visited and are never enqueued.
                foreach (KeyValuePair<BAG_Grocery, List<BAG_Grocery>> reset in edgeList)
                {
                    if (reset.Key.valid)
                    {
                        reset.Key.visited = false;
                    }
                }
            }
        }

        return foundGroups;
    }

    /// <summary>
    /// A dequeued grocery joins the group only when includeInMatching is set and its type is still
    /// needed. Only groceries that join expand to their neighbours, so the group is connected
    /// through its own members. For example, with {A, B} wanted, the start A joins, a second A
    /// fails Remove and stops there, and B completes the group. If the queue empties first, nothing
    /// is added.
    /// </summary>
    private void SearchForGroupBFS(BAG_Grocery startGrocery, ref Dictionary<BAG_Grocery, List<BAG_Grocery>> edgeList, ref List<GroceryType> searchingFor, ref List<List<BAG_Grocery>> foundGroups)
    {
        var searchQueue = new Queue<BAG_Grocery>();
        var groupToEvaluate = new List<BAG_Grocery>(searchingFor.Count);

        searchQueue.Enqueue(startGrocery);
        startGrocery.visited = true;

        while (searchQueue.Count > 0)
        {
            BAG_Grocery grocery = searchQueue.Dequeue();

            if (grocery.includeInMatching && searchingFor.Remove(grocery.groceryData.groceryType))
            {
                groupToEvaluate.Add(grocery);

                if (searchingFor.Count == 0)
                {
                    // Found all groceries in this possible group, add it to the list.
                    foundGroups.Add(groupToEvaluate);
                    return;
                }

                // Continue processing by exporing adjacent nodes...
                if (edgeList.ContainsKey(grocery))
                {
                    for (int i = 0; i < edgeList[grocery].Count; ++i)
                    {
                        if (edgeList[grocery][i].valid && !edgeList[grocery][i].visited)
                        {
                            searchQueue.Enqueue(edgeList[grocery][i]);
                            edgeList[grocery][i].visited = true;

                        }
                    }
                }
            }
        }
    }
}
