/*
 * Runs a shift that uses a single bag. Groceries from the first customer are spawned onto the
 * conveyor until the shift ends, and finishing the bag ends the shift, whether the player finishes
 * it or the autobag does after the final grocery settles. ShouldSpawnNewBag always refuses, and
 * ReachedShiftEnd also reports the end once neither the customer nor the conveyor holds groceries.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("BagIt_Modes/Single Bag Mode")]
public class BAG_SingleBagMode : BAG_BaseMode
{
    private BAG_Customer customer = null;
    /// <summary>
    /// When true, FinishCurrentBag starts automatically once the final grocery settles, unless the
    /// shift has already ended.
    /// </summary>
    public bool autobagAtEnd = true;

    #region VIRTUAL
    protected override void SetupEnvironment()
    {
        AudioClip[] musicClips = null;

        if (this.puzzleMode)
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

    protected override void Initialize()
    {
        // A scoring component already on the object is kept; BAG_SingleBagScoringHooks is added
        // only when none exists, before base.Initialize runs.
        this.scoringRules = this.GetComponent<BAG_BaseScoringRules>();
        if (this.scoringRules == null)
        {
            this.scoringRules = this.gameObject.AddComponent<BAG_SingleBagScoringHooks>();
        }
        base.Initialize();
    }

    protected override void Enabled()
    {
        base.Enabled();
        EventManager.AddListener(new EventManager.OnEventDelegate(this.OnFinalGrocerySettled), EventKind.EventFinalGrocerySettled);
    }

    protected override void Disabled()
    {
        base.Disabled();
        EventManager.RemoveListener(new EventManager.OnEventDelegate(this.OnFinalGrocerySettled), EventKind.EventFinalGrocerySettled);
    }

    // called at the beginning of every shift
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
            Debug.LogError("No customers defined!  A customer is needed to act as a source of groceries.");
            yield break;
        }

        this.customer.BeginCustomer();
        this.gameplayState = GameplayState.PLACEMENT;
        // The loop keeps running after the groceries run out, until OnBagFinished or an end
        // condition sets shiftEnded.
        while (!this.shiftEnded)
        {
            if (this.customer.HasGroceries() && this.conveyor.ReadyToSpawnGrocery())
            {
                this.conveyor.SpawnGrocery(this.customer.GetNextGroceryObject());
            }
            yield return null;
        }
        this.customer.EndCustomer();
        this.finishedCustomers[this.currentCustomerIndex] = this.customer.customerData;
    }

    // called at the end of every shift
    protected override IEnumerator EndShift()
    {
        BAG_HUD.instance.Hide();
        yield return null;
    }
    #endregion

    public void OnFinalGrocerySettled(EventBase evt)
    {
        if (this.autobagAtEnd && !this.shiftEnded)
        {
            this.StartCoroutine(this.FinishCurrentBag());
        }
    }

    protected override void OnBagFinished(EventBase evt)
    {
        base.OnBagFinished(evt);
        // Any finished bag ends the shift, since this mode never spawns another.
        this.shiftEnded = true;
    }

    // called every update to see if we're done with this bag
    public override bool ReachedShiftEnd()
    {
        if (this.shiftEnded)
        {
            return true;
        }

        // Reads customer without a null check, so it relies on PlayShift having assigned it first.
        if (!this.customer.HasGroceries() && !this.conveyor.HasGroceries())
        {
            return true;
        }

        return false;
    }

    // this function returns if a new bag should be spawned
    public override bool ShouldSpawnNewBag()
    {
        // Always false, so the bag the shift starts with is the only one.
        return false;
    }
}
