/*
 * Each Validate call with a time at or under timeLimit adds one, until the achievement is
 * achieved.
 */
using UnityEngine;

[System.Serializable]
public class AchievementLastMinuteSave : Achievement
{
	public float timeLimit = 1f;
	
	public AchievementLastMinuteSave()
		: base()
	{
		
	}
	
	public void Validate(float pTimeInSeconds)
	{
		if(!IsAchieved()) {
			if(pTimeInSeconds <= timeLimit) {
				Increment(1);
			}
		}
	}


}
