/*
 * Counts bags finished since the component was enabled; the medal holds while that count is at
 * most maxNumBags.
 */
using UnityEngine;

[AddComponentMenu("BagIt_Goals/Use Few Bags")]
public class BAG_GoalBagCount : BAG_Goal {
	
	public int maxNumBags = 3;
	private int bagCount;
	
	void OnEnable()
	{
		bagCount = 0;
		EventManager.AddListener(OnBagFinished,  EventKind.EventBagFinished);
	}
	
	void OnDisable()
	{
		EventManager.RemoveListener(OnBagFinished,  EventKind.EventBagFinished);
	}
	
	void OnBagFinished(EventBase evtBase)
	{
		bagCount++;
	}
	
	public override bool MedalConditionsMet()
	{
		if(bagCount <= maxNumBags)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Ends only when the bag limit has been exceeded and the shift has also reached its end; with
	/// 3 allowed, a fourth bag alone does not end it.
	/// </summary>
	public override bool EndConditionsMet()
	{
		if(bagCount <= maxNumBags)
		{
			return false;
		}
		if(Managers.Game.currentShift.ReachedShiftEnd())
		{
			return true;
		}
		return false;
	}
	
	public override GameObject GetMedalIcon() {
		return Settings.Gui.bagCountMedalPrefab;
	}
	public override string GetFailMessage()
	{
		if(failMessage == string.Empty)
		{
			failMessage = "GamePlay.Goals.BagCounts.Fail";
		}
		string message = LanguageManager.String_TryGetValue(failMessage);
		return message;
	}
	
}
