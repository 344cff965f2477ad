using UnityEngine;
using System.Collections;

public abstract class BAG_StarGoal : MonoBehaviour
{
	private const string GENERIC_FAIL_MESSAGE_KEY = "GamePlay.Goals.Star.Fail";
	public float tallySpeed = 10.0f;
	public string failMessage = string.Empty;
	[HideInInspector]
	protected float _goalValue;
	public float goalValue
	{
		get{ return _goalValue; }
		// Every assignment, including +=, calls GoalValueChanged, even if the value is unchanged.
		set{ _goalValue = value; GoalValueChanged(); }
	}
	
	protected virtual void GoalValueChanged()
	{}
	
	public virtual void Show()
	{}

	public virtual void Hide()
	{}
	
	public abstract int GetStarsAchieved();
	
	public abstract float GetStarValue(int starIndex);
	
	public virtual void GetStarPercents(ref float[] starPercents)
	{
		//All in-between values between values between any stars (including the ends at 0 and 3)
		//are linear.  This function gets the percent between one star and the one before (or zero)
		//for the request star, assuming goalValue has been set.
		starPercents[0] = Mathf.Clamp01(goalValue / GetStarValue(0));
		float share = goalValue - GetStarValue(0);
		float range = GetStarValue(1) - GetStarValue(0);
		// When two adjacent thresholds are equal, the previous percent is copied instead of
		// dividing by zero.
		if(range != 0)
		{
			starPercents[1] = Mathf.Clamp01((share) / (range));
		}
		else
		{
			starPercents[1] = starPercents[0];
		}
		
		share = goalValue - GetStarValue(1);
		range = GetStarValue(2) - GetStarValue(1);
		if(range != 0)
		{
			starPercents[2] = Mathf.Clamp01((share) / (range));
		}
		else
		{
			starPercents[2] = starPercents[1];
		}
	}
	
	public abstract void SetScoreLabelColor(Color color);
	
	public virtual string GetFormattedStarValue(int starIndex)
	{
		return GetStarValue(starIndex).ToString();
	}
	
	public virtual string GetFailMessage()
	{
		// An empty key is replaced with the generic key and stored, so later calls reuse it.
		if(failMessage == string.Empty)
		{
			failMessage = GENERIC_FAIL_MESSAGE_KEY;
		}
		string message = LanguageManager.String_TryGetValue(failMessage);
		return message;
	}
	
	public virtual IEnumerator DoResultsPanelTally(BAG_Results resultsScreen)
	{	
		yield break;
	}
	
	public abstract void SkipTally();
}
