/*
 * Validate raises progress by the gap above count, for example count 5 with pBroken 8 gives
 * Increment(3).
 */
using UnityEngine;

[System.Serializable]
public class AchievementEndlessRampageCombo : Achievement
{
	public AchievementEndlessRampageCombo()
	: base()
	{
		socialGamingIgnoreCount = true;
	}

	public void Validate(int pBroken)
	{
		if(!IsAchieved() && pBroken > count) {
			Increment(pBroken - count);
		}
	}
}
