/*
 * Drives the score star goal: it counts a HUD score display toward the current goalValue with an
 * accelerating tally, shrinks the digits when they would run into the Frenzy multiplier readout,
 * and grades the final score against three ascending thresholds. Setting goalValue through the
 * base property calls GoalValueChanged, which restarts the tally's speed and acceleration. Show
 * must run before Update does anything, because it creates the labels. On the results screen a
 * separate coroutine counts up on wall-clock time and awards stars as thresholds are crossed.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("BagIt_StarGoals/Score")]
public class BAG_GoalScore : BAG_StarGoal
{
	private const float INITIAL_TALLY_SPEED = 2000.0f;
	private const float TALLY_TIME_LIMIT = 1.0f;

	public float oneStarThreshold;
	public float twoStarThreshold;
	public float threeStarThreshold;
	
	private float maxScoreWidth;
	private bool skipTally = false;
	private SpriteText[] scoreLabels;
	private float tallyValue;
	private float scoreTallySpeed;
	private float tallyAcceleration;

	void Awake()
	{
		// Overrides the base default of 10 per second, so the results-screen count runs at 1000
		// points per second.
		tallySpeed = 1000.0f;
	}
	
	protected override void GoalValueChanged()
	{
		float delta = goalValue - tallyValue;
		// Acceleration scales with how far the display must travel; for example, a tally at 0 with
		// a new goal of 5000 gives |5000-2000|/1 = 3000 units per second squared on top of the
		// 2000 starting speed.
		tallyAcceleration = Mathf.Abs((delta-INITIAL_TALLY_SPEED)/TALLY_TIME_LIMIT);
		scoreTallySpeed = INITIAL_TALLY_SPEED;
	}
	
	public override void Show()
	{
		GameObject scorePanel = (GameObject)Instantiate(Settings.Gui.scorePrefab);
		scorePanel.transform.parent = BAG_HUD.instance.topLeft.transform;
		scorePanel.transform.localPosition = new Vector3(0.3f, -0.9f, 0f);
		scoreLabels = scorePanel.GetComponentsInChildren<SpriteText>();
		foreach(SpriteText label in scoreLabels)
		{
			label.Text = "0";
		}
		// Starting the tally at the current goal means the panel shows no count-up for score
		// earned before it existed.
		tallyValue = goalValue;
		maxScoreWidth = Mathf.Infinity;
		if(Managers.Game.currentShift.levelType == LevelType.Frenzy && FrenzyMode.inst.multiplierHUD != null)
		{
			Bounds scoreBounds = Util.GetRendererBounds(scoreLabels[0].gameObject);
			Bounds multiBounds = Util.GetRendererBounds(FrenzyMode.inst.multiplierHUD.gameObject);
			Util.DrawBounds(scoreBounds, false, Color.green, 60.0f);
			Util.DrawBounds(multiBounds, false, Color.yellow, 60.0f);
			float scoreX = scoreBounds.min.x;
			float multiX = multiBounds.min.x;
			// In Frenzy levels, the horizontal gap between the left edges of the score label and
			// the multiplier is the widest the score may grow; elsewhere the width is unlimited.
			maxScoreWidth = Mathf.Abs(multiX-scoreX);
		}
	}
	
	public override void Hide()
	{
		foreach(SpriteText label in scoreLabels)
		{
			label.Hide(true);
		}
	}
	
	void Update()
	{
		if(scoreLabels != null)
		{
			UpdateScoreTally();
			UpdateScoreSize();
		}
	}
	
	void UpdateScoreTally()
	{
		if(tallyValue != goalValue)
		{
			int dir = 1;
			if(goalValue < tallyValue)
			{
				dir = -1;
			}
			tallyValue += scoreTallySpeed * dir * Time.deltaTime;
			scoreTallySpeed += tallyAcceleration * Time.deltaTime;
			
			if(dir == 1)
			{
				// The clamps keep the accelerating tally from overshooting the goal in either
				// direction.
				tallyValue = Mathf.Clamp(tallyValue, 0f, goalValue);
			}
			else//NEGATIVE!!!
			{
				tallyValue = Mathf.Clamp(tallyValue, goalValue, Mathf.Infinity);
			}
			
			string formatting = string.Empty;
			if(Managers.Game.currentShift.levelType == LevelType.Frenzy)
			{
				formatting = "N0";
			}
			for(int i = 0; i < scoreLabels.Length; i++)
			{
				// Frenzy scores use "N0" for grouped whole numbers; other levels print the bare
				// truncated integer.
				scoreLabels[i].Text = ((int)tallyValue).ToString(formatting);
			}
		}
	}
	
	void UpdateScoreSize()
	{
		float newWidth = scoreLabels[0].renderer.bounds.size.x;
		Debug.DrawLine(scoreLabels[0].renderer.bounds.min, scoreLabels[0].renderer.bounds.min + Vector3.right * newWidth, Color.blue);
		Debug.DrawLine(scoreLabels[0].renderer.bounds.min, scoreLabels[0].renderer.bounds.min + Vector3.right * maxScoreWidth, Color.red);
		if(newWidth > maxScoreWidth)
		{
			float percent = maxScoreWidth / newWidth;
			// Scales to 90 percent of an exact fit, leaving a margin; for example, a limit of 2
			// against a width of 2.5 gives 0.8 × 0.9 = 0.72 times the current character size.
			percent *= 0.9f;
			float size = Mathf.Clamp(scoreLabels[0].characterSize*percent, 0f, 1f);
			for(int i = 0; i < scoreLabels.Length; i++)
			{
				scoreLabels[i].SetCharacterSize(size);
			}
		}
	}

	public override float GetStarValue(int starIndex)
	{
		switch(starIndex)
		{
			case 0:
				return oneStarThreshold;
			case 1:
				return twoStarThreshold;
			case 2:
				return threeStarThreshold;
			default:
				return 0f;
		}
	}
	
	public override string GetFormattedStarValue(int starIndex)
	{
		return FormatValue(GetStarValue(starIndex));
	}
	
	public override int GetStarsAchieved()
	{
		float goalVal = goalValue;
		// Checks the highest threshold first, so the first threshold met decides the count.
		if(goalVal >= threeStarThreshold)
		{
			return 3;
		}
		if(goalVal >= twoStarThreshold)
		{
			return 2;
		}
		if(goalVal >= oneStarThreshold)
		{
			return 1;
		}
		return 0;
	}
	
	public override void SetScoreLabelColor(Color color)
	{
		scoreLabels[0].SetColor(color);
	}
	
	public override IEnumerator DoResultsPanelTally(BAG_Results resultsScreen)
	{
		System.DateTime lastTime = System.DateTime.Now;
		
		int tallySoundInstance = Managers.Audio.PlaySound(ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_score_tally") as AudioClip, true, true);
		float tallyTextValue = 0f;
		resultsScreen.SetTallyValue(tallyTextValue.ToString());
		// Elapsed time comes from the system clock rather than Unity's frame time, and SkipTally
		// ends the loop early.
		while (tallyTextValue < goalValue && !skipTally)
		{
			System.DateTime currentTime = System.DateTime.Now;
			float elapsedTime = (float)currentTime.Subtract(lastTime).TotalSeconds;
			lastTime = currentTime;
			
			tallyTextValue += tallySpeed * elapsedTime;
			tallyTextValue = Mathf.Clamp(tallyTextValue, 0.0f, goalValue);
			resultsScreen.SetTallyValue(FormatValue(tallyTextValue));
			if (tallyTextValue >= oneStarThreshold)
			{
				resultsScreen.AchieveStar(0);
			}
			if (tallyTextValue >= twoStarThreshold)
			{
				resultsScreen.AchieveStar(1);
			}
			if (tallyTextValue >= threeStarThreshold)
			{
				resultsScreen.AchieveStar(2);
			}
			
			yield return null;
		}
		
		// After the loop, whether it finished or was skipped, the final score and every earned
		// star are set directly.
		if(goalValue > 0.0f)
		{
			resultsScreen.SetTallyValue(FormatValue(goalValue));
		}
		if (goalValue >= oneStarThreshold)
		{
			resultsScreen.AchieveStar(0);
		}
		if (goalValue >= twoStarThreshold)
		{
			resultsScreen.AchieveStar(1);
		}
		if (goalValue >= threeStarThreshold)
		{
			resultsScreen.AchieveStar(2);
		}
		
		Managers.Audio.StopSound(tallySoundInstance);
	}

	public override void SkipTally()
	{
		skipTally = true;
	}
	
	private string FormatValue(float formatValue)
	{
		// Rounds to a whole number with group separators, so 12345.6 becomes "12,346".
		return string.Format("{0:#,0}", formatValue);
	}

}
