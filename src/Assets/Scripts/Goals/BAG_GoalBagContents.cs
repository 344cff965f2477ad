/*
 * Tracks whether the current shift's bag holds exactly the configured groceries. Update checks the
 * bag every frame and starts, resets or advances a timer. Once a match has held unbroken for
 * longer than timeLimit, the goal is marked as ended; the medal test returns false.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("BagIt_Goals/Bag Contents")]
public class BAG_GoalBagContents : BAG_Goal {
	
	public GroceryType[] groceries;
	public float timeLimit;
	
	private List<GroceryType> groceriesToCheck;
	private bool timerActive;
	private float timer;
	private bool endConditionMet;
	
	
	void OnEnable()
	{
		groceriesToCheck = new List<GroceryType>( groceries.Length );
	}
	
	
	void Update()
	{
		if(DoContentsMatch())
		{
			StartTimer();
		}
		else
		{
			StopTimer();
		}
		UpdateTimer();
	}
	

	public override bool MedalConditionsMet()
	{
		return false;
	}
	
	public override bool EndConditionsMet()
	{
		return endConditionMet;
	}
	
	public override GameObject GetMedalIcon()
	{
		return Settings.Gui.bagFullnessMedalPrefab;
	}

	private bool DoContentsMatch()
	{
		bool match = false;
		if(Managers.Game.currentShift != null && Managers.Game.currentShift.bag != null)
		{
			List<GroceryData> checkList = Managers.Game.currentShift.bag.bagData.groceries;
			// Compares as a multiset: the counts must match, then each required type removes one
			// copy from the bag's list. A bag of A,A,B against required A,B,B leaves one A, so
			// there is no match.
			if(checkList.Count == groceries.Length)
			{
				groceriesToCheck.Clear();
				for(int i = 0; i < checkList.Count; ++i)
				{
					groceriesToCheck.Add( checkList[i].groceryType );
				}
				
				for(int i = 0; i < groceries.Length; ++i)
				{
					groceriesToCheck.Remove( groceries[i] );
				}

				if(groceriesToCheck.Count == 0)
				{
					match = true;
				}
				
			}
		}
		return match;
	}
	
	private void StartTimer()
	{
		if(!timerActive)
		{
			timerActive = true;
			timer = 0;
		}
	}
	
	private void StopTimer()
	{
		if(timerActive)
		{
			timerActive = false;
			timer = 0;
		}
	}
	
	/// <summary>
	/// The timer adds time on the very frame the match begins, because StartTimer runs first in
	/// Update. endConditionMet is only ever set here and stays true once reached.
	/// </summary>
	private void UpdateTimer()
	{
		if(timerActive)
		{
			timer += Time.deltaTime;
			if(timer > timeLimit)
			{
				endConditionMet = true;
			}
		}
		else
		{
			timer = 0;
		}
	}
}
