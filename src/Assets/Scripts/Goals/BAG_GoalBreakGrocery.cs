/*
 * Counts broken groceries, either of any type or only of the one or two configured types, and
 * awards the medal once numBrokenGroceries is reached. When shouldTargetsGlow is set, targeted
 * groceries get a glow when they spawn and again when the shift starts, which covers ones already
 * in the bag.
 */
using UnityEngine;

[AddComponentMenu("BagIt_Goals/Break Groceries")]
public class BAG_GoalBreakGrocery : BAG_Goal
{
    public Color glowColor = Color.red;

    public int numBrokenGroceries = 5;
    public GroceryType groceryToBreak;
    public GroceryType groceryToBreak2;
    public bool shouldTargetsGlow;

    private int brokenGroceryCount;

    #region Unity_Functions

    void OnEnable()
    {
        brokenGroceryCount = 0;
        EventManager.AddListener(OnGroceryBroken, EventKind.EventGroceryBroken);
        // The glow listeners are added only when the flag is set, and OnDisable reads the same
        // flag to remove them, so the flag must not change while the component is enabled.
        if (shouldTargetsGlow)
        {
            EventManager.AddListener(OnGrocerySpawned, EventKind.EventGrocerySpawned);
            EventManager.AddListener(OnShiftStarted, EventKind.EventShiftStarted);
        }
    }

    void OnDisable()
    {
        EventManager.RemoveListener(OnGroceryBroken, EventKind.EventGroceryBroken);
        if (shouldTargetsGlow)
        {
            EventManager.RemoveListener(OnGrocerySpawned, EventKind.EventGrocerySpawned);
            EventManager.RemoveListener(OnShiftStarted, EventKind.EventShiftStarted);
        }
    }
	#endregion
	
	void OnGrocerySpawned(EventBase evtBase)
	{
		BAG_Grocery grocery  = (BAG_Grocery)evtBase.userInfo;
		// Glows only an intact spawned grocery whose type matches either target; with
		// groceryToBreak at NONE nothing glows, since every type counts.
		if(groceryToBreak != GroceryType.NONE)
		{
			if(grocery.groceryData.groceryType == groceryToBreak || grocery.groceryData.groceryType == groceryToBreak2)
			{
				if(!grocery.groceryData.isBroken)
				{
					AddGroceryGlow(grocery);
				}
			}
		}
	}
	
	// EVENT: Grocery Destroyed
	void OnGroceryBroken(EventBase evtBase)
	{
        // NONE means any break counts and groceryToBreak2 is ignored; otherwise a break counts
        // only when its type matches either target.
        if (groceryToBreak == GroceryType.NONE)
        {
            this.brokenGroceryCount++;
        }
        else
        {
            EventGroceryBroken grocBrokenEvt = (EventGroceryBroken)evtBase;
            if (grocBrokenEvt.groceryData.groceryType == groceryToBreak || grocBrokenEvt.groceryData.groceryType == groceryToBreak2)
            {
                this.brokenGroceryCount++;
            }
        }
	}
	
	void OnShiftStarted(EventBase evtBase)
	{
        if (this.groceryToBreak != GroceryType.NONE)
        {
            // Scans the groceries already listed in the bag at shift start and glows each intact
            // target through its owner.
            var groceries = Managers.Game.currentShift.bag.bagData.groceries;
            for (int i = 0; i < groceries.Count; i++)
            {
                if (groceries[i].groceryType == this.groceryToBreak || groceries[i].groceryType == this.groceryToBreak2)
                {
                    if (!groceries[i].isBroken)
                    {
                        this.AddGroceryGlow(groceries[i].owner);
                    }
                }
            }
        }
	}
	
	void AddGroceryGlow(BAG_Grocery grocery)
	{
        // Each call adds a new BAG_ObjectGlow component; the colour is assigned before
        // SetGlowingObj is handed the body renderer.
        BAG_ObjectGlow glow = grocery.gameObject.AddComponent<BAG_ObjectGlow>();
        glow.glowColor = this.glowColor;
        glow.SetGlowingObj(grocery.bodyRenderer);
	}
	
	#region BAG_Goal_Functions
    public override bool MedalConditionsMet()
    {
        // With numBrokenGroceries at 5, the fifth counted break makes this true.
        if (brokenGroceryCount >= this.numBrokenGroceries)
        {
            return true;
        }
        return false;
    }

    public override bool EndConditionsMet()
    {
        if (brokenGroceryCount < this.numBrokenGroceries)
        {
            return true;
        }
        return false;
    }

    public override GameObject GetMedalIcon()
    {
        return Settings.Gui.smashStreakMedalPrefab;
    }

    public override string GetFailMessage()
    {
        if (failMessage == string.Empty)
        {
            failMessage = "GamePlay.Goals.Break.Fail";
        }
        string message = LanguageManager.String_TryGetValue(failMessage);
        return message;
    }
#endregion
}
