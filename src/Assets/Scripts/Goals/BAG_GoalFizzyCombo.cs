/*
 * Awards its medal when fizzy destruction combos reach comboSize. Size is measured either as a
 * chain of combo events arriving within 0.1 s of each other or as the largest single combo. Each
 * EventFizzyDestructionCombo carries the number exploded, and the chain state is shared between
 * the event handler and MedalConditionsMet.
 */
using UnityEngine;

[AddComponentMenu("BagIt_Goals/Fizzy Destruction Combo")]
public class BAG_GoalFizzyCombo : BAG_Goal
{
	public int comboSize = 2;
	public bool countChainReactions = true;
	
	private const float TIME_LIMIT = 0.1f;

	private float singleBiggestCombo;
	private float runningTotal = 1;
	private float highestChainReaction;
	private float lastComboTime;
	
	private bool comboInProgress;
	
	// event subscription
	void OnEnable()
	{
		EventManager.AddListener(OnFizzyDestructionCombo,  EventKind.EventFizzyDestructionCombo);
	}
	
	void OnDisable()
	{
		EventManager.RemoveListener(OnFizzyDestructionCombo,  EventKind.EventFizzyDestructionCombo);
	}
	
	#region Event_Functions
	void OnFizzyDestructionCombo(EventBase evt)
	{
		int numExploded = (int)evt.userInfo;
		
		if(countChainReactions)
		{
			if(comboInProgress)
			{
				// A gap over TIME_LIMIT closes the chain and records it, and the same event then
				// opens a new chain below. Events at 1.00 s with 2 and at 1.05 s with 1 make a
				// chain of 4; an event at 1.30 s with 2 records 4 and starts a new chain at 3.
				if(Time.timeSinceLevelLoad - lastComboTime > TIME_LIMIT)
				{
					comboInProgress = false;
					if(runningTotal > highestChainReaction)
					{
						highestChainReaction = runningTotal;
					}
				}
				else
				{
					runningTotal += numExploded;
				}
			}

			if(!comboInProgress)
			{
				// A chain counts the triggering item plus the exploded ones, so 2 exploded starts
				// it at 3.
				runningTotal = 1 + numExploded;
				comboInProgress = true;
			}		
		}
		else
		{
			// This mode compares the raw count, without the extra one.
			if(numExploded > singleBiggestCombo)
			{
				singleBiggestCombo = numExploded;
			}
		}
		
		lastComboTime = Time.timeSinceLevelLoad;
	}
	#endregion
	
	#region BAG_Goal_Functions
	public override bool MedalConditionsMet()
	{
		if(countChainReactions)
		{
			// Folds an open chain into the record and closes it, so calling this splits a chain
			// and the next event starts afresh.
			if(comboInProgress && runningTotal > highestChainReaction)
			{
				highestChainReaction = runningTotal;
				comboInProgress = false;
			}
			if(highestChainReaction >= comboSize)
			{
				return true;
			}
		}
		else
		{
			if(singleBiggestCombo >= comboSize)
			{
				return true;
			}
		}
		return false;
	}
	
	public override GameObject GetMedalIcon() {
		return Settings.Gui.smashStreakMedalPrefab;
	}
	#endregion
}
