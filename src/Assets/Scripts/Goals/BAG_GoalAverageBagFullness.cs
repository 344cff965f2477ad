/*
 * Earns its medal when the mean fullness of bags finished since the component was enabled reaches
 * bagFullnessThreshold. Each EventBagFinished adds the bag's fullnessPercent to a running total
 * and bumps the count.
 */
using UnityEngine;

[AddComponentMenu("BagIt_Goals/Average Bag Fullness")]
public class BAG_GoalAverageBagFullness : BAG_Goal {
	
	public float bagFullnessThreshold = 60; // %
	private float bagFullnessTotal;
	private int bagCount;
	
	void OnEnable()
	{
		bagFullnessTotal = 0;
		bagCount = 0;
		EventManager.AddListener(OnBagFinished,  EventKind.EventBagFinished);
	}
	
	void OnDisable()
	{
		EventManager.RemoveListener(OnBagFinished,  EventKind.EventBagFinished);
	}
	
	public override bool MedalConditionsMet()
	{
		if(CalculateAverageFullness() >= bagFullnessThreshold)
		{
			return true;
		}
		return false;
	}
	
	public override GameObject GetMedalIcon() {
		return Settings.Gui.bagFullnessMedalPrefab;
	}
	
	private void OnBagFinished(EventBase evt)
	{
		BagData bagData = (BagData)evt.userInfo;
		bagFullnessTotal += bagData.fullnessPercent;
		bagCount++;
	}
	
	private int CalculateAverageFullness()
	{
        // The int cast truncates: bags at 55 and 66 percent average 60.5, giving 60, which still
        // meets a threshold of 60.
        return (int)(this.bagFullnessTotal / this.bagCount);
	}
	

}
