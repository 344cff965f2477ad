/*
 * Drives a timer star goal that adds frame time to goalValue while the shift is in its placement
 * state and shows it as minutes and seconds. Awake reads the three thresholds: if they rise
 * strictly from one to three stars, it is a survival goal where longer is better. Otherwise
 * shorter is better and one star is guaranteed. Grading, progress percentages and the
 * results-screen reveal all follow that mode and compare whole seconds only.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("BagIt_StarGoals/Time Elapsed")]
public class BAG_GoalTimeElapsed : BAG_StarGoal
{
	public float oneStarSeconds;
	public float twoStarSeconds;
	public float threeStarSeconds;
	
	private bool survivalMode = false;
	private SpriteText[] scoreLabels;
	private float pauseTime = 0.5f;

	void Awake()
	{
		//If the 3-star time is greater than the 2-star and the 2-star is greater than the 1-star time
		//then assume that those numbers are given because the player must survive for those times.
		if(threeStarSeconds > twoStarSeconds && twoStarSeconds > oneStarSeconds)
		{
			survivalMode = true;
		}
	}
	
	void Update()
	{
		if(Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT)
		{
			// Each write goes through the goalValue property, so GoalValueChanged runs every
			// frame; the labels updated here are the ones Show creates.
			goalValue += Time.deltaTime;
			foreach(SpriteText label in scoreLabels)
			{
				label.Text = Util.FormatMinSec(goalValue);
			}
		}
	}
	
	public override void Show()
	{
		GameObject timePanel = (GameObject)Instantiate(Settings.Gui.timerPrefab);
		timePanel.transform.parent = BAG_HUD.instance.topLeft.transform;
		timePanel.transform.localPosition = new Vector3(0.3f, -0.55f, 0f);
		scoreLabels = timePanel.GetComponentsInChildren<SpriteText>();
		foreach(SpriteText label in scoreLabels)
		{
			label.Text = Util.FormatMinSec(0f);
		}
	}
	
	public override void Hide()
	{
		foreach(SpriteText label in scoreLabels)
		{
			label.Hide(true);
		}
	}

	public override float GetStarValue(int starIndex)
	{
		switch(starIndex)
		{
			case 0:
				return oneStarSeconds;
			case 1:
				return twoStarSeconds;
			case 2:
				return threeStarSeconds;
			default:
				return 0f;
		}
	}

	public override string GetFormattedStarValue(int starIndex)
	{
		return Util.FormatMinSec(GetStarValue(starIndex));
	}
	
	public override int GetStarsAchieved()
	{
		// In completion mode the result starts at one star, so even a slower time than the
		// one-star limit earns a star.
		int result = survivalMode ? 0 : 1;
		if(survivalMode)//If we have to survive, than more time is better
		{
			// The cast drops the fraction: 45.8 seconds counts as 45, so against a two-star limit
			// of 45 it passes the <= test in completion mode.
			if((int)goalValue>=threeStarSeconds)
			{
				result = 3;
			}
			else if((int)goalValue>=twoStarSeconds)
			{
				result = 2;
			}
			else if((int)goalValue>=oneStarSeconds)
			{
				result = 1;
			}
		}
		else//We're completeing a level, and less time is better
		{
			if((int)goalValue<=threeStarSeconds)
			{
				result = 3;
			}
			else if((int)goalValue<=twoStarSeconds)
			{
				result = 2;
			}
			else if((int)goalValue<=oneStarSeconds)
			{
				result = 1;
			}
		}
		return result;
	}
	
	public override void GetStarPercents(ref float[] starPercents)
	{
		if(survivalMode)//Value approaches 3stars
		{
			// Survival mode uses the base class's linear progress between thresholds.
			base.GetStarPercents(ref starPercents);
		}
		else//Value approaches zero
		{
			// In completion mode each star is either full or empty, and the first is always full.
			if((int)goalValue <= threeStarSeconds)
			{
				starPercents[2] = 1f;
			}
			else
			{
				starPercents[2] = 0f;
			}
			if((int)goalValue <= twoStarSeconds)
			{
				starPercents[1] = 1f;
			}
			else
			{
				starPercents[1] = 0f;
			}
			starPercents[0] = 1f;
		}
	}
	
	public override void SetScoreLabelColor(Color color)
	{
		scoreLabels[0].SetColor(color);
	}
	
	public override IEnumerator DoResultsPanelTally (BAG_Results resultsScreen)
	{
		resultsScreen.SetTallyValue(Util.FormatMinSec(goalValue));
		// Every wait uses pauseTime, so after SkipTally sets it to zero the remaining waits take
		// no time.
		yield return new WaitForSeconds(pauseTime);
		
		if(survivalMode)
		{
			if((int)goalValue >= oneStarSeconds)
			{
				resultsScreen.AchieveStar(0);
			}
			yield return new WaitForSeconds(pauseTime);
			
			if((int)goalValue >= twoStarSeconds)
			{
				resultsScreen.AchieveStar(1);
			}
			yield return new WaitForSeconds(pauseTime);

			if((int)goalValue >= threeStarSeconds)
			{
				resultsScreen.AchieveStar(2);
			}
		}
		else
		{
			//We always get first star
			resultsScreen.AchieveStar(0);
			yield return new WaitForSeconds(pauseTime);
			if((int)goalValue <= twoStarSeconds)
			{
				resultsScreen.AchieveStar(1);
				yield return new WaitForSeconds(pauseTime);
			}
			if((int)goalValue <= threeStarSeconds)
			{
				resultsScreen.AchieveStar(2);
			}
		}
	}

	public override void SkipTally()
	{
		pauseTime = 0f;
	}

}
