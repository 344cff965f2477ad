using UnityEngine;
using EventT = EventKind;

/// <summary>
/// Medal goal which requires the player to fill a bag at least pass a certain threshold within a lifetime of a level.
/// </summary>
[AddComponentMenu("BagIt_Goals/Single Bag Fullness")]
public class BAG_GoalSingleBagFullness : BAG_Goal
{
    /// <summary>
    /// The comparison is inclusive, so with 60 a bag at exactly 60 percent counts.
    /// </summary>
    public float bagFullnessThreshold = 60.0f;
    private bool wasAchieved;

    private void OnEnable()
    {
        // Reset on enable so a re-enabled goal starts unachieved. The listener added here is
        // removed in OnDisable.
        wasAchieved = false;
        EventManager.AddListener(OnBagFinished, EventT.EventBagFinished);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(OnBagFinished, EventT.EventBagFinished);
    }

    /// <summary>
    /// EventBagFinished handler
    /// </summary>
    /// <param name="evt">the event object</param>
    private void OnBagFinished(EventBase evt)
    {
        // userInfo must be a BagData, or the cast throws.
        BagData bag = (BagData)evt.userInfo;
        if (bag.fullnessPercent >= bagFullnessThreshold)
        {
            // Latches: once any finished bag passes, later bags cannot clear it.
            wasAchieved = true;
        }
    }

    /// <summary>
    /// Checks to see if the player has made a bag at least pass the threshold.
    /// </summary>
    /// <returns>True if the player has won the medal. False if otherwise.</returns>
    public override bool MedalConditionsMet()
    {
        return wasAchieved;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.bagFullnessMedalPrefab;
    }

    public override string GetFailMessage()
    {
        // get the text id if failMessage was empty
        if (failMessage == string.Empty)
        {
            // The fail text may contain <FULLNESS_VALUE>, which is replaced with the threshold
            // below.
            failMessage = "GamePlay.Goals.SingleBagFullness.Fail";
        }

        // convert into from text id to actual language
        string message = LanguageManager.String_TryGetValue(failMessage);

        // replace tags
        message = message.Replace("<FULLNESS_VALUE>", bagFullnessThreshold.ToString());

        return message;
    }
}
