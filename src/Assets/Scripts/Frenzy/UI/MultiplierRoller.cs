/*
 * Picks the current group for the frenzy multiplier from a pool loaded when the component is
 * enabled. Roll either reuses the head of an optional predefined list or draws a random group from
 * the pool that differs from the last one. DoRollAnim is a coroutine that flashes random group
 * names on a label before committing one. GotCurrentGroup removes the current group from both
 * lists. The chosen group is held in a static field, which CurrentGroup exposes only while groups
 * are enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiplierRoller : MonoBehaviour
{
    public float initialRollCycleDuration = 0.1f; // The duration for the multiplier and its group to 'roll'.
    /// <summary>
    /// The pool is reloaded on every enable; predefinedGroups takes precedence over it in Roll.
    /// </summary>
    private List<Group> validGroups;
    private List<Group> predefinedGroups;

    private static Group currentGroup;
    public static Group CurrentGroup
    {
        // When groups are disabled this returns null, but the stored group is kept and comes back
        // if groups are enabled again.
        get { return groupsEnabled ? currentGroup : null; }
    }

    /// <summary>
    /// Static, so one switch governs CurrentGroup for every roller.
    /// </summary>
    public static bool groupsEnabled = true;

    void OnEnable()
    {
        validGroups = Managers.Grouping.GetFrenzyGroups();

        Roll();
    }

    public void Roll()
    {
        // check predefinedGroups first. If it has entries, use those before going to random groups
        if (predefinedGroups != null && predefinedGroups.Count > 0)
        {
            // The head of the predefined list is returned on every Roll until GotCurrentGroup
            // removes it.
            currentGroup = predefinedGroups[0];
        }
        else
        {
            Group prevGroup = currentGroup;
            // The loop redraws until the group differs from the previous one. It does not run when
            // the pool is empty, or when the only pooled group is the previous one. For example,
            // with pool {A} and previous A the group stays A; with pool {A} and previous B one
            // draw picks A.
            while (currentGroup == prevGroup && validGroups.Count > 0 && (validGroups.Count > 1 || !validGroups.Contains(prevGroup)))
            {
                currentGroup = validGroups[Random.Range(0, validGroups.Count)];
            }
        }
    }

    public IEnumerator DoRollAnim(SpriteText pGroupLabel, Color pNextColor)
    {
        float rollCycle = initialRollCycleDuration;
        Group tempGroup = null;
        // The group is cleared for the length of the roll, so CurrentGroup reports none until the
        // final assignment.
        currentGroup = null;
        while (rollCycle > 0)
        {
            if (validGroups.Count > 1)
            {
                Group prevGroup = tempGroup;
                // Consecutive names always differ. This branch needs more than one group, because
                // with one group no different pick exists.
                while (tempGroup == prevGroup)
                {
                    tempGroup = validGroups[Random.Range(0, validGroups.Count)];
                }
            }
            else
            {
                tempGroup = validGroups.Count > 0 ? validGroups[0] : null;
                // With zero or one group, the loop makes a single pass and then ends.
                rollCycle = 0f;
            }

            pGroupLabel.Text = tempGroup != null ? tempGroup.triggerVFXTextLocalized : string.Empty;

            PunchScale.Do(pGroupLabel.gameObject, Vector3.one, rollCycle, 0f, null, null);
            yield return new WaitForSeconds(rollCycle);
            // Starting at 0.1 s and dropping 0.005 s per pass gives about twenty flashes, each
            // shorter than the last.
            rollCycle -= 0.005f;
        }

        AnimateScale.Do(pGroupLabel.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one * 1.4f, EZAnimation.circOut, 0.4f, 0.0f, null,
            delegate(EZAnimation anim)
            {
                AnimateScale.Do(pGroupLabel.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.circOut, 0.2f, 0.1f, null, null);
            }
        );

        FadeText.Do(pGroupLabel, EZAnimation.ANIM_MODE.To, pNextColor, EZAnimation.linear,
                    0.2f, 0.0f, null /* Started */, null /* updated */);

        currentGroup = tempGroup;
    }

    public void GotCurrentGroup()
    {
        // A predefined group is removed only if it is the head of that list, which is the one Roll
        // hands out.
        if (predefinedGroups != null && predefinedGroups.Count > 0 && currentGroup == predefinedGroups[0])
        {
            predefinedGroups.Remove(currentGroup);
        }
        validGroups.Remove(currentGroup);
        currentGroup = null;
    }

    public void SetPredefinedGroupList(List<Group> pPredefinedGroups)
    {
        predefinedGroups = pPredefinedGroups;
    }
}
