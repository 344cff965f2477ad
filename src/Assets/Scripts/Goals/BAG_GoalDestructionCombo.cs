/*
 * Earns its medal once the shift's scoring rules record a highest combo of at least comboLength;
 * it keeps no state of its own.
 */
using UnityEngine;

[AddComponentMenu("BagIt_Goals/Destruction Combo")]
public class BAG_GoalDestructionCombo : BAG_Goal
{
	public int comboLength = 0;
	
	#region BAG_Goal_Functions
	public override bool MedalConditionsMet ()
	{
		if(Managers.Game.currentShift.scoringRules.highestCombo >= comboLength)
		{
			return true;
		}
		return false;
	}
	
	public override GameObject GetMedalIcon() {
		return Settings.Gui.smashStreakMedalPrefab;
	}
	
	#endregion
}
