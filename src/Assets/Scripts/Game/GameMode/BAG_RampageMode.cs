/*
 * Runs a rampage shift, in which groceries from the first customer are spawned onto the conveyor
 * whenever it is ready. The shift ends once there is no bag, or the bag is empty with nothing left
 * to spawn or carry, or when an end-condition goal stops play. Only an Endless Rampage level with
 * allowReprieve can keep playing past such an ending. CheckReprieve grants it while the time goal
 * has time left, both after an Autobag_And_EndShift goal and whenever the base mode asks
 * ShouldSpawnNewBag. The background sprites are tinted red on setup.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("BagIt_Modes/Rampage Mode")]
public class BAG_RampageMode : BAG_BaseMode
{
    /// <summary>
    /// Enables the reprieve in CheckReprieve, but it only takes effect when levelType is
    /// EndlessRampage.
    /// </summary>
    public bool allowReprieve;
    /// <summary>
    /// Extra seconds granted only by the visible reprieve after an autobag goal; the silent check
    /// from ShouldSpawnNewBag applies no bonus.
    /// </summary>
    public float reprieveTimeBonus;
    private BAG_Customer customer;

    protected override void Initialize()
    {
        this.scoringRules = this.GetComponent<BAG_BaseScoringRules>();
        if (this.scoringRules == null)
        {
            this.scoringRules = this.gameObject.AddComponent<BAG_RampageScoringHooks>();
        }
        base.Initialize();
    }

    #region Events
    protected override void Enabled()
    {
        base.Enabled();
    }

    protected override void Disabled()
    {
        base.Disabled();
    }
    #endregion

    protected override void SetupEnvironment()
    {
        base.SetupEnvironment();

        // Unlike the other modes, the base setup runs before the music starts and before the tint
        // is applied.
        AudioClip[] musicClips = new AudioClip[] {
            (AudioClip)ResourceManager.rampageBundle.RetrieveAsset("mus_rampage")
        };
        Managers.Audio.PlayMusicSequence("level.rampage", null, musicClips, true, 0.5f, false);

        // Only direct children of the background are tinted, and children without a SpriteRoot are
        // skipped.
        foreach (Transform child in this.backgroundGO.transform)
        {
            SpriteRoot childSprite = child.GetComponent<SpriteRoot>();
            if (childSprite != null)
            {
                childSprite.SetColor(Color.red);
            }
        }
    }

    // called at the beginning of each shift
    protected override IEnumerator StartShift()
    {
        BAG_HUD.instance.Show();
        yield return null;
    }

    // called at the beginning of shift-play
    // handles the queueing and spawning of groceries
    protected override IEnumerator PlayShift()
    {
        this.customer = this.customers[0];
        if (this.customer == null)
        {
            Debug.LogError("No customers defined!  A customer is needed.");
            yield break;
        }

        this.customer.BeginCustomer();
        this.gameplayState = GameplayState.PLACEMENT;
        // At most one grocery is spawned per frame, and only while the customer has groceries and
        // the conveyor is ready.
        while (!this.shiftEnded)
        {
            if (this.customer.HasGroceries() && this.conveyor.ReadyToSpawnGrocery())
            {
                this.conveyor.SpawnGrocery(this.customer.GetNextGroceryObject());
            }
            // The shift ends on its own once there is no bag, or once the bag holds no groceries
            // while neither the customer nor the conveyor has any left.
            if (this.bag == null || (this.bag.bagData.groceries.Count == 0 && !this.customer.HasGroceries() && !this.conveyor.HasGroceries()))
            {
                this.shiftEnded = true;
            }
            yield return null;
        }
        this.customer.EndCustomer();
        // Stored under currentCustomerIndex, whose value comes from the base mode.
        this.finishedCustomers[this.currentCustomerIndex] = this.customer.customerData;
    }

    // called at the end of every level
    protected override IEnumerator EndShift()
    {
        BAG_HUD.instance.Hide();
        yield return null;
    }

    // called when an end-condition goal has been met
    protected override IEnumerator EndConditionMet(BAG_Goal endCondition)
    {
        // The fail type is recorded before the shiftEnded check, so a time or strikes failure is
        // noted even after the shift has ended.
        if (endCondition.gameplayResult == GameplayResult.EndShift_Immediate && endCondition is BAG_GoalTimeLimit)
        {
            this.levelFailType = LevelFailType.Time;
        }
        else if (endCondition.gameplayResult == GameplayResult.EndShift_Immediate && endCondition is BAG_GoalDontBreakGrocery)
        {
            this.levelFailType = LevelFailType.Strikes;
        }

        if (this.shiftEnded)
        {
            yield break;
        }

        // Autobag finishes the bag without waiting. Autobag_And_EndShift waits for the bag, then
        // either ends the shift or shows the reprieve message with any time bonus.
        // EndShift_Immediate closes a bag in progress and stops dragging.
        switch (endCondition.gameplayResult)
        {
            case GameplayResult.Autobag: // autobag, then continue the level
                this.StartCoroutine(this.FinishCurrentBag());
                break;
            case GameplayResult.Autobag_And_EndShift: // do an autobag then end the shift
                yield return this.StartCoroutine(this.FinishCurrentBag());
                if (!this.CheckReprieve(true))
                {
                    this.shiftEnded = true;
                }
                break;
            case GameplayResult.EndShift_Immediate: // end the shift immediately
                if (this.bag != null && this.gameplayState == GameplayState.PLACEMENT)
                {
                    EventManager.FireEvent(new EventBase(EventKind.EventBagFinished, this.bag.bagData));
                }
                Managers.GroceryDrag.StopDragging();
                this.shiftEnded = true;
                break;
        }
        yield return null;
    }

    // this function returns if a new bag should be spawned
    public override bool ShouldSpawnNewBag()
    {
        // NOTE: Spawning and closing bags differs from when they spawn in regular gameplay, which is why
        // you'll see gameplayState being adjusted here.

        if (this.CheckReprieve(false))
        {
            // A granted reprieve puts play back into PLACEMENT so the new bag can be filled.
            this.gameplayState = GameplayState.PLACEMENT;
            return true;
        }

        // Without a reprieve no bag is spawned, and gameplayState is left as it was.
        return false;
    }

    private void EnterPlacementMode()
    {
        this.gameplayState = GameplayState.PLACEMENT;
    }

    /// Returns true if we applied a reprieve on the time limit. False if not.
    private bool CheckReprieve(bool showVFX)
    {
        // The time goal is looked up in the scene on every call. With showVFX false, the reprieve
        // is still granted and the goal marked inUse, but no message is shown and no bonus time is
        // added.
        bool bUsedReprieve = false;

        if (this.levelType == LevelType.EndlessRampage && this.allowReprieve)
        {
            BAG_GoalTimeLimit timeGoal = FindObjectOfType(typeof(BAG_GoalTimeLimit)) as BAG_GoalTimeLimit;
            if (timeGoal != null && timeGoal.GetTime() > 0)
            {
                if (showVFX)
                {
                    string pReprieveText = LanguageManager.String_TryGetValue("Level.4.EndlessRampage.Reprieve");
                    if (this.reprieveTimeBonus > 0)
                    {
                        this.scoringRules.ApplyTimeBonus(this.reprieveTimeBonus, false);
                        pReprieveText += "\n+" + this.reprieveTimeBonus + LanguageManager.String_TryGetValue("GamePlay.Scoring.Sec") + "!";
                    }
                    this.scoringRules.ShowBagVFX(0, pReprieveText, 0.4f);
                }

                timeGoal.inUse = true;
                bUsedReprieve = true;
            }
        }

        return bUsedReprieve;
    }
}
