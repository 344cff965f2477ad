/*
 * Earns its medal when the current shift has a conveyor holding no groceries and no customer still
 * has groceries; a missing conveyor fails the test.
 */
using UnityEngine;

[AddComponentMenu("BagIt_Goals/Empty Conveyor")]
public class BAG_GoalConveyorEmpty : BAG_Goal {
	
	public override bool MedalConditionsMet()
	{
		if(Managers.Game.currentShift.conveyor != null && !Managers.Game.currentShift.conveyor.HasGroceries() && !Managers.Game.currentShift.CustomersHaveGroceries())
		{
			return true;
		}
		return false;
	}
	
	public override GameObject GetMedalIcon()
	{
		return Settings.Gui.smashStreakMedalPrefab;
	}
}
