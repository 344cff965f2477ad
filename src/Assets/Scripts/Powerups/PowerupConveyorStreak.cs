/*
 * Queues streakSize copies of one grocery, picked at random from the first customer's groceries,
 * onto the conveyor in a single AddToConveyor call; with the default 5, five identical entries are
 * added. GetDescription formats streakSize into the base text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerupConveyorStreak : Powerup
{
    public int streakSize = 5;

    protected override IEnumerator ActivateInternal()
    {
        if (FrenzyMode.inst != null)
        {
            GameObject streakGrocery = FrenzyMode.inst.customers[0].groceries[Random.Range(0, FrenzyMode.inst.customers[0].groceries.Length)];
            GameObject[] streak = new GameObject[streakSize];
            for (int i = 0; i < streak.Length; ++i)
            {
                streak[i] = streakGrocery;
            }
            FrenzyMode.inst.AddToConveyor(streak);
        }
        yield break;
    }

    public override string GetDescription()
    {
        string description = base.GetDescription();
        return string.Format(description, streakSize);
    }
}
