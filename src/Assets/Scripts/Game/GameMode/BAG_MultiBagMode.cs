/*
 * Runs a shift in which one customer's groceries are fed onto the conveyor and may fill several
 * bags in turn. PlayShift spawns groceries while the customer has any and waits for the conveyor
 * to empty. It then sets waitingForFinalBag and idles; OnBagFinished sees that flag and sets
 * shiftEnded, which releases the wait. With autobagAtEnd, OnFinalGrocerySettled finishes that last
 * bag itself. Power Surge levels also record a no-breaks achievement that any dropped or broken
 * grocery resets, and can grant a time reprieve instead of ending the shift after an autobag goal.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("BagIt_Modes/Multi Bag Mode")]
public class BAG_MultiBagMode : BAG_BaseMode
{
    /// <summary>
    /// When true, a Power Surge level whose time goal still has time left keeps playing after an
    /// Autobag_And_EndShift goal instead of ending; see CheckReprieve.
    /// </summary>
    public bool allowReprieve;
    /// <summary>
    /// Seconds added through the scoring rules when a reprieve is granted; zero or less adds no
    /// time and leaves the "+N" seconds text off the message.
    /// </summary>
    public float reprieveTimeBonus;
    private BAG_Customer customer;
    /// <summary>
    /// Set once every grocery has left the customer and the conveyor; the next finished bag then
    /// ends the shift in OnBagFinished.
    /// </summary>
    protected bool waitingForFinalBag;
    /// <summary>
    /// Running sum of bags used, increased by the customer's bag count at the end of PlayShift.
    /// </summary>
    private int totalUsedBags;
    private BAG_BagButton bagButton;
    /// <summary>
    /// When true, the final settled grocery starts FinishCurrentBag automatically. When false,
    /// PlayShift fires EventBagMinFull with the last bag's fullness and then waits for that bag to
    /// be finished another way.
    /// </summary>
    public bool autobagAtEnd = true;
    /// <summary>
    /// Copied into the bag's minimumFullnessPercent at shift start and again in NewBag, so every
    /// bag in the shift gets the same threshold.
    /// </summary>
    public float bagFullnessThreshold = 40;

    protected override void Initialize()
    {
        // A scoring component already on the object is kept; BAG_MultiBagScoringHooks is added
        // only when none exists, and it is set before base.Initialize runs.
        this.scoringRules = this.GetComponent<BAG_BaseScoringRules>();
        if (this.scoringRules == null)
        {
            this.scoringRules = this.gameObject.AddComponent<BAG_MultiBagScoringHooks>();
        }
        base.Initialize();
    }

    protected override void SetupEnvironment()
    {
        AudioClip[] musicClips = null;

        // Power Surge plays the rampage track under a key built from the shift name, puzzle mode
        // plays the puzzle track, and every other level gets a sequence of the two standard
        // tracks.
        if (this.levelType == LevelType.PowerSurge)
        {
            musicClips = new AudioClip[] {
                (AudioClip)ResourceManager.rampageBundle.RetrieveAsset("mus_rampage")
            };
            Managers.Audio.PlayMusicSequence("level." + this.shiftData.name, null, musicClips, true, 0.5f, false);
        }
        else if(this.puzzleMode)
        {
            musicClips = new AudioClip[] {
                (AudioClip)ResourceManager.puzzleBundle.RetrieveAsset("mus_puzzle")
            };
            Managers.Audio.PlayMusicSequence("level.puzzle", null, musicClips, true, 0.5f, false);
        }
        else
        {
            musicClips = new AudioClip[] {
                (AudioClip)ResourceManager.standardBundle.RetrieveAsset("mus_standard1"),
                (AudioClip)ResourceManager.standardBundle.RetrieveAsset("mus_standard2")
            };
            Managers.Audio.PlayMusicSequence("level.standard", null, musicClips, true, 0.5f, false);
        }
        base.SetupEnvironment();
    }

    protected override void Enabled()
    {
        base.Enabled();

        // A grocery falling off the conveyor and a grocery breaking both go to OnGroceryBroken, so
        // either one resets the Power Surge achievement recording.
        EventManager.AddListener(new EventManager.OnEventDelegate(this.OnGroceryBroken), EventKind.EventGroceryFellOffConveyor);
        EventManager.AddListener(new EventManager.OnEventDelegate(this.OnGroceryBroken), EventKind.EventGroceryBroken);
        EventManager.AddListener(new EventManager.OnEventDelegate(OnFinalGrocerySettled), EventKind.EventFinalGrocerySettled);
    }

    protected override void Disabled()
    {
        base.Disabled();

        // Removes the same three subscriptions that Enabled added, so a disabled mode stops
        // reacting to grocery and settle events.
        EventManager.RemoveListener(new EventManager.OnEventDelegate(this.OnGroceryBroken), EventKind.EventGroceryFellOffConveyor);
        EventManager.RemoveListener(new EventManager.OnEventDelegate(this.OnGroceryBroken), EventKind.EventGroceryBroken);
        EventManager.RemoveListener(new EventManager.OnEventDelegate(OnFinalGrocerySettled), EventKind.EventFinalGrocerySettled);
    }

    protected override void SetupHUD()
    {
        base.SetupHUD();

        // check for bag count goal
        BAG_GoalBagCount bagCountGoal = null;
        // Scans every goal, and if more than one BAG_GoalBagCount is present, the last one found
        // supplies the par. The exact type comparison means subclasses of BAG_GoalBagCount are not
        // matched.
        for (int i = 0; i < this.endConditionGoals.Length; i++)
        {
            if (this.endConditionGoals[i].GetType() == typeof(BAG_GoalBagCount))
            {
                bagCountGoal = this.endConditionGoals[i] as BAG_GoalBagCount;
            }
        }

        // instantiate the bag counter
        GameObject bagButtonGo;
        if (bagCountGoal != null)
        {
            // A bag-count goal selects the par variant of the button, which is given maxNumBags as
            // its par; otherwise the plain button prefab is used.
            bagButtonGo = UnityEngine.Object.Instantiate(Settings.Gui.bagButtonParPrefab) as GameObject;
            this.bagButton = bagButtonGo.GetComponent<BAG_BagButton>();
            this.bagButton.SetPar(bagCountGoal.maxNumBags);
        }
        else
        {
            bagButtonGo = UnityEngine.Object.Instantiate(Settings.Gui.bagButtonPrefab) as GameObject;
            this.bagButton = bagButtonGo.GetComponent<BAG_BagButton>();
        }

        // set the bag button to be a child of the HUD and adjust its position
        bagButtonGo.transform.parent = BAG_HUD.instance.transform;
        Vector3 bbPosition = bagButtonGo.transform.localPosition;
        // Only z is changed, to 0.5 in HUD-local space; x and y keep the prefab's local values.
        bbPosition.z = 0.5f;
        bagButtonGo.transform.localPosition = bbPosition;

        // The button stays hidden until StartShift activates it, and EndShift hides it again.
        bagButtonGo.SetActiveRecursively(false);
    }

    // called at the beginning of each shift
    protected override IEnumerator StartShift()
    {
        BAG_HUD.instance.Show();
        this.bagButton.gameObject.SetActiveRecursively(true);
        // Applies the threshold to the bag that already exists at shift start; NewBag covers every
        // later bag.
        this.bag.bagData.minimumFullnessPercent = this.bagFullnessThreshold;
        yield break;
    }

    // this is where the main game logic happens
    protected override IEnumerator PlayShift()
    {
        // An empty customer list logs an error and ends PlayShift without starting play.
        if (this.customers.Length == 0)
        {
            Debug.LogError("No customers defined!  A customer is needed to act as a source of groceries.");
            yield break;
        }

        // Recording starts only if the achievement is not yet earned; OnGroceryBroken resets it
        // and the end of this method stops it.
        if (this.levelType == LevelType.PowerSurge && !AchievementManager.instance.achPowerSurgeNoBreaks.IsAchieved())
        {
            AchievementManager.instance.achPowerSurgeNoBreaks.StartRecording();
        }

        // Only the first customer is used, and its groceries supply the whole shift.
        this.customer = this.customers[0];
        this.customer.BeginCustomer();
        this.gameplayState = GameplayState.PLACEMENT;

        // place the groceries one by one
        while (this.customer.HasGroceries() && !this.shiftEnded)
        {
            // At most one grocery is spawned per frame, and only when the conveyor reports it is
            // ready; the loop also exits early if an end condition sets shiftEnded.
            if (this.conveyor.ReadyToSpawnGrocery())
            {
                this.conveyor.SpawnGrocery(this.customer.GetNextGroceryObject());
            }
            yield return null;
        }
        // all groceries are placed
        // wait for last grocery to hit the conveyor
        while (this.conveyor.HasGroceries() && !this.shiftEnded)
        {
            // Waits until the conveyor is empty so the final bag is not handled while groceries
            // are still moving toward it.
            yield return null;
        }
        // all groceries are on the bag/conveyor

        if (!this.shiftEnded)
        {
            // From here on, the next OnBagFinished ends the shift, whether the bag was finished by
            // the player, by OnFinalGrocerySettled or by an autobag goal.
            this.waitingForFinalBag = true;

            if(!this.autobagAtEnd)
            {
                // Without autobag, this event carries the last bag's current fullness, computed
                // over the grid dimensions.
                EventManager.FireEvent(new EventBase(EventKind.EventBagMinFull, this.bag.bagData.GetFullnessPercentage(grid.gridX, grid.gridY)));
            }

            while (!this.shiftEnded && this.waitingForFinalBag)
            {
                yield return null;
            }
        }
        
        // Reached both on normal completion and after an end condition set shiftEnded early; the
        // customer's bags are counted and its data stored as the first finished customer.
        this.customer.EndCustomer();
        this.totalUsedBags += this.customer.customerData.bags.Count;
        this.finishedCustomers[0] = this.customer.customerData;
        // Marks a normally completed shift as ended, so ReachedShiftEnd returns true and
        // ShouldSpawnNewBag refuses from now on.
        this.shiftEnded = true;

        if (this.levelType == LevelType.PowerSurge && !AchievementManager.instance.achPowerSurgeNoBreaks.IsAchieved())
        {
            AchievementManager.instance.achPowerSurgeNoBreaks.StopRecording();
        }
    }

    // called at the end of every shift
    protected override IEnumerator EndShift()
    {
        BAG_HUD.instance.Hide();
        this.bagButton.gameObject.SetActiveRecursively(false);
        this.conveyor.enabled = false;
        yield break;
    }

    // called when a grocery breaks
    private void OnGroceryBroken(EventBase evt)
    {
        // Only Power Surge tracks the no-breaks achievement, so breaks in other level types are
        // ignored here.
        if (this.levelType == LevelType.PowerSurge)
        {
            AchievementManager.instance.achPowerSurgeNoBreaks.ResetRecording();
        }
    }

    private void OnFinalGrocerySettled(EventBase evt)
    {
        // Does nothing once the shift has ended; otherwise the bag button is disabled so the
        // player cannot close the bag that the autobag coroutine is already finishing.
        if (this.autobagAtEnd && !this.shiftEnded)
        {
            this.bagButton.DisableButton();
            this.StartCoroutine(this.FinishCurrentBag());
        }
    }

    protected override void OnBagFinished(EventBase evt)
    {
        base.OnBagFinished(evt);
        // In Ultimate Bagger and Power Surge levels, grocery groupings are reset with each
        // finished bag.
        if (this.levelType == LevelType.UltimateBagger || this.levelType == LevelType.PowerSurge)
        {
            Managers.Grouping.ResetAllGroupings();
        }
        // After the last grocery, this finished bag is the final one, so the shift ends and
        // PlayShift's wait loop exits.
        if (this.waitingForFinalBag)
        {
            this.shiftEnded = true;
        }
        // While play continues, with groceries still left and the shift neither ended nor failed,
        // the state returns to PLACEMENT for the next bag.
        if (!this.ReachedShiftEnd())
        {
            this.gameplayState = GameplayState.PLACEMENT;
        }
    }

    // called when an end-condition goal has been met
    protected override IEnumerator EndConditionMet(BAG_Goal endCondition)
    {
        // The fail type is recorded before the shiftEnded check, so a time or strikes failure is
        // noted even when the shift had already ended.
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

        // Autobag finishes the bag without waiting, and play continues. Autobag_And_EndShift waits
        // for the bag and then ends the shift, or disables the bag button if a reprieve is
        // granted. EndShift_Immediate closes any bag in progress and stops dragging.
        switch (endCondition.gameplayResult)
        {
            case GameplayResult.Autobag: // autobag, then continue the level
                this.StartCoroutine(this.FinishCurrentBag());
                break;
            case GameplayResult.Autobag_And_EndShift: // do an autobag then end the shift
                yield return this.StartCoroutine(this.FinishCurrentBag());
                if (!this.CheckReprieve())
                {
                    this.shiftEnded = true;
                }
                else
                {
                    this.bagButton.DisableButton();
                }
                break;
            case GameplayResult.EndShift_Immediate: // end the shift immediately
                if (this.bag != null && this.gameplayState == GameplayState.PLACEMENT)
                {
                    // Firing EventBagFinished finishes a bag that is still being filled through
                    // the normal bag-finished event before play stops.
                    EventManager.FireEvent(new EventBase(EventKind.EventBagFinished, this.bag.bagData));
                }
                Managers.GroceryDrag.StopDragging();
                this.shiftEnded = true;
                break;
        }
        yield return null;
    }

    /// <summary>
    /// Grants a reprieve only in Power Surge with allowReprieve set, and only when the scene holds
    /// a BAG_GoalTimeLimit whose GetTime is above zero; it adds the bonus, shows the message and
    /// marks the goal inUse. Example: a reprieveTimeBonus of 10 appends a new line with "+10", the
    /// localized seconds label and "!".
    /// </summary>
    private bool CheckReprieve()
    {
        bool bUsedReprieve = false;

        if (this.levelType == LevelType.PowerSurge && this.allowReprieve)
        {
            BAG_GoalTimeLimit timeGoal = FindObjectOfType(typeof(BAG_GoalTimeLimit)) as BAG_GoalTimeLimit;
            if (timeGoal != null && timeGoal.GetTime() > 0)
            {
                string pReprieveText = LanguageManager.String_TryGetValue("Level.4.EndlessRampage.Reprieve");
                if (this.reprieveTimeBonus > 0)
                {
                    this.scoringRules.ApplyTimeBonus(this.reprieveTimeBonus, false);
                    pReprieveText += "\n+" + this.reprieveTimeBonus + LanguageManager.String_TryGetValue("GamePlay.Scoring.Sec") + "!";
                }
                this.scoringRules.ShowBagVFX(0, pReprieveText, 0.4f);

                timeGoal.inUse = true;
                bUsedReprieve = true;
            }
        }

        return bUsedReprieve;
    }

    public override void NewBag()
    {
        base.NewBag();
        // Each replacement bag gets the same fullness threshold that StartShift applied to the
        // first bag.
        this.bag.bagData.minimumFullnessPercent = this.bagFullnessThreshold;
    }

    /// <summary>
    /// The shift ends when it is flagged, when it has failed, or when neither the customer nor the
    /// conveyor holds groceries; the last check is skipped until PlayShift has assigned the
    /// customer.
    /// </summary>
    public override bool ReachedShiftEnd()
    {
        if (this.shiftEnded)
        {
            return true;
        }

        if (this.IsShiftFailed())
        {
            return true;
        }

        if (this.customer != null && this.conveyor != null)
        {
            if (!this.customer.HasGroceries() && !this.conveyor.HasGroceries())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// New bags keep being spawned until the shift is flagged as ended.
    /// </summary>
    public override bool ShouldSpawnNewBag()
    {
        if (this.shiftEnded)
        {
            return false;
        }
        return true;
    }
}
