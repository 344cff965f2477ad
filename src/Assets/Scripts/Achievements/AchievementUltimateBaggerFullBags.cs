/*
 * A fullness above 99 adds one. Any other value resets the achievement, so only an unbroken run of
 * full bags adds up.
 */
using UnityEngine;

[System.Serializable]
public class AchievementUltimateBaggerFullBags : Achievement
{

	public AchievementUltimateBaggerFullBags()
		: base()
	{
		socialGamingIgnoreCount = true;
	}

	public void Validate(float pFullness)
	{
		if(!IsAchieved()) {
			if(pFullness > 99f) {
				Increment(1);
			} else {
				Reset();
			}
		}
	}
}
