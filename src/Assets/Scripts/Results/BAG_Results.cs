/*
 * Drives the end-of-shift results screen: Show runs Setup to build and hide the screen's pieces
 * for the current shift, then animates the panel, labels, mode icon and buttons in, and hands off
 * to a success or failure coroutine. The success path lets the star goal run its tally against
 * this component (which updates the tally labels and lights stars through SetTallyValue and
 * AchieveStar), then stamps a new high score and plays the medals sequence. The failure path shows
 * the message of whichever end condition blocked progression, or the star goal's message when no
 * star was earned. Both paths finish by enabling the navigation buttons, whose tap delegates lead
 * to shift select, replay, the next shift or a leaderboard.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BAG_Results : MonoBehaviour
{
	#region Member Variables
	
	// the token used to access different text values for different results, depending on success/failure of shift progression
	private const string failureText = "GamePlay.Results.Fail.Title";
	private const string successText = "GamePlay.Results.Success.Title";
	
	// the mode-icon position (with text in the center of it for different results values)
	public SpriteText shiftNameLabel;
	public SpriteText shiftNameLabelShadow;
	public SpriteText levelCompleteLabel;
	public Transform iconPosition;
	public Transform tallyPosition;
	
	// the new-high-score badge
	public Sprite highScoreSprite;
	
	// the parent of all star-related stuff
	public GameObject starParent;
	
	// the array of star borders
	public PackedSprite[] starSprites;
	
	// the array of star fill sparkle-effects
	public PackedSprite[] starFillSprites;
	
	// the array of star values
	public SpriteText[] starValueLabels;
	
	// the label containing the failure message (it's the same position as the tally values)
	public SpriteText failureLabel;

	// manages the medals earned in the results screen
	public BAG_MedalsUI medalsComponent;
	
	public UIPanel levelSelectButtonPanel;
	public UIButton levelSelectButton;
	public UIPanel replayButtonPanel;
	public UIButton replayButton;
	public UIPanel nextButtonPanel;
	public UIButton nextButton;
	public UIPanel leaderboardButtonPanel;
	public UIButton leaderboardButton;
	public UIButton feedbackButton;
	/// <summary>
	/// Throttles the feedback button to one accepted tap per second; it is created in Start and
	/// told about resumes in OnApplicationPause.
	/// </summary>
	ButtonSpamProtector feedbackBSP;
	
	// the prefabs holding graphical representations of score values, and the icons to show alongside them
	public GameObject scoreLabelPrefab;
	public GameObject savedLabelPrefab;
	public GameObject destroyedLabelPrefab;
	public GameObject clockIconPrefab;
	// time prefab can be used for a fail of a time-limit, or a success of a time level
	public GameObject timeLabelPrefab;
	public GameObject bagCountPrefab;
	
	// the array of sparkles behind the screen
	public PackedSprite[] sparkleSprites;
	/// <summary>
	/// Target scale for the bottom buttons when they spring in; PositionUIForAds drops it to 0.8
	/// before Show reads it.
	/// </summary>
	float buttonScale = 1;
	
	private UIPanel resultsPanel;
	
	/// <summary>
	/// One flag per star (three entries), so AchieveStar plays each star's effects once even if it
	/// is called repeatedly for the same index.
	/// </summary>
	private bool[] starThresholdPassed;
	/// <summary>
	/// The two tally text fields found inside the instantiated tally prefab; filled only when Setup
	/// takes the progression branch, so SetTallyValue relies on that branch having run.
	/// </summary>
	private SpriteText[] scoreLabels;
	/// <summary>
	/// Touch count from the previous frame, compared in Update to detect a finger being lifted.
	/// </summary>
	private int lastTouchCount;
	
	/// <summary>
	/// Stays null when the level type has no matching icon prefab, and Show then skips the icon
	/// animation.
	/// </summary>
	private PackedSprite modeIconSprite;
	Color backgroundColor;
	
	// whether we're currently doing the results animation
	private bool showingResults;

	#endregion
	#region Monobehaviour Methods
	
	// Use this for initialization
	void Awake()
	{
		// Three stars are tracked regardless of how many star sprites are assigned in the
		// inspector.
		resultsPanel = GetComponent<UIPanel>();
		
		starThresholdPassed = new bool[3];
		for (int i = 0; i < starThresholdPassed.Length; i++)
		{
			starThresholdPassed[i] = false;
		}
	}
	
	void Start()
	{
		// One-second gap between accepted feedback taps.
		feedbackBSP = new ButtonSpamProtector(1f, false);
		
		// On this build target the feedback button and every child button are disabled and hidden,
		// so FeedbackButtonDelegate is never attached.
		if(BuildSettings.BuildTarget == HVBuildTarget.Fuhu)
		{
			feedbackButton.controlIsEnabled = false;
			UIButton[] feedbackButtons = feedbackButton.GetComponentsInChildren<UIButton>();
			foreach(UIButton childButton in feedbackButtons)
			{
				childButton.Hide(true);
			}
		}
		else
		{
			feedbackButton.SetInputDelegate(FeedbackButtonDelegate);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (showingResults)
		{
			// A drop in touch count from a positive value means a finger was lifted; for example
			// going from 1 touch to 0 asks the star goal to jump its tally to the end.
			if (lastTouchCount > 0 && Input.touchCount < lastTouchCount)
			{
				Managers.Game.currentShift.starGoal.SkipTally();
			}
			
			// Recorded every frame while results show, so a lift is detected only once per
			// release.
			lastTouchCount = Input.touchCount;
		}
	}

	#endregion
	#region Private Methods
	
	// Initialize proper values for various member variables according to the current state of things
	private void Setup(bool allowProgression, ShiftData startShiftData, ShiftData endShiftData)
	{
		// Reused for the shift name, its shadow and the title label; each one's key is swapped and
		// Refresh re-reads the localised text.
		LanguageLocaliseSpriteTextValue locSpriteText;
		
		// setup the shift name
		if (Managers.Game.currentShift != null && Managers.Game.currentShift.shiftData != null)
		{
			locSpriteText = shiftNameLabel.GetComponent<LanguageLocaliseSpriteTextValue>();
			locSpriteText.key = Managers.Game.currentShift.shiftData.name;
			locSpriteText.Refresh();
			
			locSpriteText = shiftNameLabelShadow.GetComponent<LanguageLocaliseSpriteTextValue>();
			locSpriteText.key = Managers.Game.currentShift.shiftData.name;
			locSpriteText.Refresh();
		}
		
		// setup the mode-icon
		GameObject modeIconPrefab = null;
		if (Managers.Game.currentShift != null)
		{
			// The three endless-style level types share one icon; any type not listed leaves the
			// prefab null and no icon is created.
			switch (Managers.Game.currentShift.levelType)
			{
			case LevelType.Standard:
				modeIconPrefab = Settings.Gui.standardTypePrefab;
				break;
			
			case LevelType.Rampage:
				modeIconPrefab = Settings.Gui.rampageTypePrefab;
 				break;
			
			case LevelType.Puzzle:
				modeIconPrefab = Settings.Gui.puzzleTypePrefab;
 				break;
			
			case LevelType.UltimateBagger:
				modeIconPrefab = Settings.Gui.endlessTypePrefab;
				break;
			
			case LevelType.EndlessRampage:
				modeIconPrefab = Settings.Gui.endlessTypePrefab;
				break;

			case LevelType.PowerSurge:
				modeIconPrefab = Settings.Gui.endlessTypePrefab;
				break;
			}
		}
		
		if (modeIconPrefab != null)
		{
			GameObject modeIcon = Instantiate(modeIconPrefab, iconPosition.position, Quaternion.identity) as GameObject;
			modeIcon.transform.localScale = Vector3.one;
			modeIcon.transform.parent = transform;
			modeIconSprite = modeIcon.GetComponent<PackedSprite>();
			Util.SetLayerRecursively(modeIcon, "Overlay");
			// Shrinks the icon to 80% of its sprite size to fit the results layout.
			modeIconSprite.SetSize(modeIconSprite.width * 0.8f, modeIconSprite.height * 0.8f);
		}
		
		// hide the star sparkle decorators
		for (int i = 0; i < starFillSprites.Length; i++)
		{
			// Star fill sparkles start at zero scale; AchieveStar springs each one up from zero
			// when its star is earned.
			starFillSprites[i].transform.localScale = Vector3.zero;
		}

		// setup results according to whether we allow progression or not
		if (allowProgression && Managers.Game.currentShift != null)
		{
			// show successful-results elements
			locSpriteText = levelCompleteLabel.GetComponent<LanguageLocaliseSpriteTextValue>();
			locSpriteText.key = successText;
			locSpriteText.Refresh();
			
			// setup the tallies
			GameObject tallyLabel = null;
			// The tally prefab matches the star goal's scoring mode, such as a saved-items counter
			// for SAVE or a time label for TIME.
			switch (Managers.Game.currentShift.scoringRules.starMode)
			{
			case StarMode.SCORE:
				tallyLabel = scoreLabelPrefab;
				break;
			
			case StarMode.SAVE:
				tallyLabel = savedLabelPrefab;
				break;
			
			case StarMode.DESTROY:
				tallyLabel = destroyedLabelPrefab;
				break;
			
			case StarMode.TIME:
				tallyLabel = timeLabelPrefab;
				break;
			}
			
			GameObject obj = Instantiate(tallyLabel, tallyPosition.position, Quaternion.identity) as GameObject;
			obj.transform.parent = transform;
			Util.SetLayerRecursively(obj, "Overlay");
			scoreLabels = new SpriteText[2];
			int index = 0;
			// Only children whose name contains "ScoreLabel" are kept, at most two, and
			// SetTallyValue writes the same value into both.
			foreach (SpriteText spriteText in obj.GetComponentsInChildren<SpriteText>())
			{
				if (spriteText.name.Contains("ScoreLabel"))
				{
					scoreLabels[index] = spriteText;
					index++;
				}
			}
			
			// On success the failure message is hidden; on failure it stays visible for
			// DoResultsScreenFailure to fill.
			failureLabel.Hide(true);
		}
		else
		{
			locSpriteText = levelCompleteLabel.GetComponent<LanguageLocaliseSpriteTextValue>();
			locSpriteText.key = failureText;
			locSpriteText.Refresh();
		}
		
		// initially hide the high-score image
		highScoreSprite.transform.localScale = Vector3.zero;

		// setup medals and reward landing zones
		if (Managers.Game.currentShift != null)
		{
			// Medals start from the shift's state before play so ShowMedals can later animate the
			// difference to the end state.
			medalsComponent.Setup(startShiftData);
		}
		
		for (int i = 0; i < sparkleSprites.Length; i++)
		{
			// Sparkles start fully transparent; SparkleSequence fades them in and out on the
			// success path only.
			sparkleSprites[i].SetColor(new Color(1, 1, 1, 0));
		}

		// buttons are initially hidden
		levelSelectButtonPanel.transform.localScale = Vector3.zero;
		replayButtonPanel.transform.localScale = Vector3.zero;
		nextButtonPanel.transform.localScale = Vector3.zero;
		leaderboardButtonPanel.transform.localScale	= Vector3.zero;
		
		// Layout runs before the ad offset so the ad adjustment moves the already placed buttons
		// upward.
		PositionUIForScreenWidth();
		if (AdvertManager.IsDisplayingBanner() || BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			PositionUIForAds();
		}
	}

	#endregion
	#region Public Methods
	
	// Show the results screen
	public IEnumerator Show(bool shiftSuccess, ShiftData startShiftData, ShiftData endShiftData)
	{
		// start by setting everything up so they are displayed properly
		Setup(shiftSuccess, startShiftData, endShiftData);
		
		// Lets Update start watching for finger lifts so the player can skip the tally.
		showingResults = true;

		// show banner now - but take banner off, since we don't want it to be posted again when this menu is deleted!
		if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			// Bound to the results banner callback rather than being re-posted when this menu goes
			// away.
			LiteManager.Banner_Show(false, LiteManager.LiteBannerDelegate_Results);
		}

		// animate in the panel
		resultsPanel.BringIn();
		
		// animate in text
		AnimatePosition.Do(shiftNameLabel.gameObject, EZAnimation.ANIM_MODE.From, shiftNameLabel.transform.localPosition + Vector3.right * 4, shiftNameLabel.transform.localPosition, EZAnimation.backOut, 0.5f, 0.0f);
		AnimatePosition.Do(shiftNameLabelShadow.gameObject, EZAnimation.ANIM_MODE.From, shiftNameLabelShadow.transform.localPosition + Vector3.right * 4, shiftNameLabelShadow.transform.localPosition, EZAnimation.backOut, 0.5f, 0.0f);
		Color invisColor = shiftNameLabel.Color;
		invisColor.a = 0.0f;
		// The fade target is the label colour captured before the label is set transparent on the
		// next line, so it fades up to its original colour.
		FadeText.Do(shiftNameLabel, EZAnimation.ANIM_MODE.From, invisColor, shiftNameLabel.Color, EZAnimation.linear, 0.3f, 0.0f);
		shiftNameLabel.SetColor(invisColor);
		invisColor = shiftNameLabelShadow.Color;
		invisColor.a = 0.0f;
		FadeText.Do(shiftNameLabelShadow, EZAnimation.ANIM_MODE.From, invisColor, shiftNameLabelShadow.Color, EZAnimation.linear, 0.3f, 0.0f);
		shiftNameLabelShadow.SetColor(invisColor);
		// The title starts 0.3 s after the shift name, sliding in from 4 units to the right.
		AnimatePosition.Do(levelCompleteLabel.gameObject, EZAnimation.ANIM_MODE.From, levelCompleteLabel.transform.localPosition + Vector3.right * 4, levelCompleteLabel.transform.localPosition, EZAnimation.circOut, 0.5f, 0.3f);
		invisColor = levelCompleteLabel.Color;
		invisColor.a = 0.0f;
		FadeText.Do(levelCompleteLabel, EZAnimation.ANIM_MODE.From, invisColor, levelCompleteLabel.Color, EZAnimation.linear, 0.3f, 0.3f);
		levelCompleteLabel.SetColor(invisColor);
		
		// animate in the mode-icon
		if (modeIconSprite != null)
		{
			AnimatePosition.Do(modeIconSprite.gameObject, EZAnimation.ANIM_MODE.From, modeIconSprite.transform.localPosition + Vector3.right * 4, modeIconSprite.transform.localPosition, EZAnimation.backOut, 0.5f, 0.0f);
			invisColor = modeIconSprite.Color;
			invisColor.a = 0.0f;
			FadeSprite.Do(modeIconSprite, EZAnimation.ANIM_MODE.From, invisColor, modeIconSprite.Color, EZAnimation.linear, 0.3f, 0.0f);
			modeIconSprite.SetColor(invisColor);
		}
		
		// animate in buttons
		AnimateScale.Do(levelSelectButtonPanel.gameObject, EZAnimation.ANIM_MODE.From, Vector3.zero, Vector3.one * buttonScale, EZAnimation.spring, 0.6f, 0.0f);
		levelSelectButton.SetInputDelegate(ShiftSelectButtonPressed);
		// Each button is wired now but left disabled until ActivateButtons runs at the end of the
		// results sequence, so taps during the tally do nothing.
		levelSelectButton.controlIsEnabled = false;
		AnimateScale.Do(replayButtonPanel.gameObject, EZAnimation.ANIM_MODE.From, Vector3.zero, Vector3.one * buttonScale, EZAnimation.spring, 0.6f, 0.0f);
		replayButton.SetInputDelegate(ResetButtonPressed);
		replayButton.controlIsEnabled = false;
		
		bool allowProgression = false;
		// Progression needs a success in a pack of more than one shift, or a next shift that is
		// already unlocked (for example a failed level reached by pressing next).
		if (shiftSuccess && Managers.Game.currentShiftPack != null && Managers.Game.currentShiftPack.shifts.Count > 1)
		{
			// if we had a success, allow progression
			allowProgression = true;
		}
		if (Managers.Game.currentShiftPack != null && Managers.Game.currentShiftPack.IsNextShiftUnlocked())
		{
			// if we got to this menu by pressing 'next' on a failed level, the next shift IS unlocked, so allow progression
			allowProgression = true;
		}
		if (allowProgression)
		{
			AnimateScale.Do(nextButtonPanel.gameObject, EZAnimation.ANIM_MODE.From, Vector3.zero, Vector3.one * buttonScale, EZAnimation.spring, 0.6f, 0.0f);
			nextButton.SetInputDelegate(NextButtonPressed);
			nextButton.controlIsEnabled = false;
		}
		
		// present leaderboard button only if we're a valid submitter
		// gamecenter requires that a challenge be standard-shift-only, so we need only 1 shift in this check
		if (SocialGamingManager.Leaderboards_Available() &&
		    Managers.Game.currentShiftPack != null &&
		    Managers.Game.currentShiftPack.shifts.Count == 1 &&
		    SocialGamingManager.Leaderboards_LeaderboardIDFromPack(Managers.Game.currentShiftPack) != string.Empty)
		{
			AnimateScale.Do(leaderboardButtonPanel.gameObject, EZAnimation.ANIM_MODE.From, Vector3.zero, Vector3.one * buttonScale, EZAnimation.spring, 0.6f, 0.0f);
			leaderboardButton.SetInputDelegate(LeaderboardButtonPressed);
		}
		
		// show ad overlay
		AdvertManager.Banner_Show(AdvertManager.BannerAdType.CenterBottom);
		
		// Routes the Android back button to LevelSelect for as long as this screen is up.
		AndroidButtons_Set();
		
		if (shiftSuccess)
		{
			// Show does not finish until the chosen results sequence, including tally and medals,
			// has completed.
			yield return StartCoroutine(DoResultsScreenSuccess(startShiftData, endShiftData));
		}
		else
		{
			yield return StartCoroutine(DoResultsScreenFailure());
		}
	}
	
	private IEnumerator DoResultsScreenSuccess(ShiftData startShiftData, ShiftData endShiftData)
	{
		BAG_StarGoal starGoal = Managers.Game.currentShift.starGoal;
		
		// Translucent blue overlay for success, faded in over half a second.
		backgroundColor = new Color(0.3098f, 0.7569f, 0.9294f, 0.5882f);
		StartCoroutine(Managers.Gui.ShowPanelOverlay(0.5f, backgroundColor));
		
		SparkleSequence();
		
		
		if (starGoal != null)
		{
			// setup the values
			for (int i = 0; i < starValueLabels.Length; i++)
			{
				// Each label gets the threshold for its star, then all are scaled to zero and only
				// the first springs in; AchieveStar reveals the next as each star is earned.
				starValueLabels[i].Text = starGoal.GetFormattedStarValue(i);
			}
			// hide them
			for (int i = 0; i < starValueLabels.Length; i++)
			{
				starValueLabels[i].transform.localScale = Vector3.zero;
			}
			
			// show the first one nicely
			AnimateScale.Do(starValueLabels[0].gameObject, EZAnimation.ANIM_MODE.From, Vector3.zero, Vector3.one, EZAnimation.spring, 0.3f, 0.0f);
			
			// The star goal drives the tally and receives this component so it can update labels
			// and stars while it counts.
			yield return StartCoroutine(starGoal.DoResultsPanelTally(this));
			
			// check for high score
			bool newHighScore = false;
			
			// For elapsed-time goals a lower score is better, so a drop counts as a new high
			// score, as does any result when the previous best is 0 (no earlier time). For example
			// a previous best of 45 and a new 40 stamps the badge; for other goals only a rise
			// does.
			if (starGoal.GetType() == typeof(BAG_GoalTimeElapsed))
			{
				if (endShiftData.highScore < startShiftData.highScore || startShiftData.highScore == 0)
				{
					newHighScore = true;
				}
			}
			else
			{
				if (endShiftData.highScore > startShiftData.highScore)
				{
					newHighScore = true;
				}
			}

			// show image with a sound
			if (newHighScore)
			{
				// The badge fades in while shrinking from 2x to 1.2x, then a crash shake and the
				// stamp sound both land at 0.4 s, when the shrink ends.
				FadeSprite.Do(highScoreSprite, EZAnimation.ANIM_MODE.From, Color.clear, Color.white, EZAnimation.linear, 0.2f, 0);
				
				AnimateScale.Do(highScoreSprite.gameObject, EZAnimation.ANIM_MODE.From, Vector3.one * 2.0f, Vector3.one * 1.2f, EZAnimation.quinticIn, 0.4f, 0);
				
				Crash.Do(highScoreSprite.gameObject, Vector3.one * 0.2f, 0.2f, 0.4f);
				
				Managers.Audio.PlaySoundDelay(ResourceManager.gameplayBundle.RetrieveAsset("sfx_ui_score_stamp") as AudioClip, 0.4f);
				
				// Half a second lets the stamp finish before the medals start.
				yield return new WaitForSeconds(0.5f);
			}
			
			// this handles all medals tally and animating themselves
			yield return StartCoroutine(medalsComponent.ShowMedals(startShiftData, endShiftData));

		}

		// Reached even when the shift has no star goal, so the buttons always become usable.
		ActivateButtons();
	}
	
	IEnumerator DoResultsScreenFailure()
	{
		BAG_StarGoal starGoal = Managers.Game.currentShift.starGoal;
		
		// check if a specific end condition caused the failure, so we can display its message
		BAG_Goal[] endConditions = Managers.Game.currentShift.endConditionGoals;
		
		// Opaque red overlay for failure, faded in over half a second.
		backgroundColor = new Color(0.7058f, 0.1961f, 0.1412f, 0.92f);
		StartCoroutine(Managers.Gui.ShowPanelOverlay(0.5f, backgroundColor));
		
		Managers.Audio.PlaySound(ResourceManager.gameplayBundle.RetrieveAsset("sfx_level_fail") as AudioClip);
		
		BAG_Goal endCondition = null;
		bool endConditionCausedFailure = false;
		// Only the first end condition that is met and blocks progression on failure is used for
		// the message.
		for (int i = 0; i < endConditions.Length; i++)
		{
			if (endConditions[i].EndConditionsMet() && endConditions[i].progressionResult == ProgressionResult.Block_Progression_OnFailure)
			{
				endCondition = endConditions[i];
				endConditionCausedFailure = true;
				break;
			}
		}
		
		if (endConditionCausedFailure && endCondition != null)
		{
			// The star display is switched off and the fail reason shown instead; some goal types
			// also get a matching graphic at the star position.
			starParent.SetActiveRecursively(false);
			failureLabel.Text = endCondition.GetFailMessage();
			
			if (endCondition.GetType() == typeof(BAG_GoalTimeLimit))
			{
				GameObject timeGO = Instantiate(clockIconPrefab, starParent.transform.position, Quaternion.identity) as GameObject;
				timeGO.transform.parent = transform;
				Util.SetLayerRecursively(timeGO, "Overlay");
				
				SpriteText[] spriteTexts = timeGO.GetComponentsInChildren<SpriteText>();
				
				for (int i = 0; i < spriteTexts.Length; i++)
				{
					// Every text in the clock prefab shows the same formatted time limit.
					spriteTexts[i].Text = ((BAG_GoalTimeLimit)endCondition).GetFormattedTimeLimit();
				}
			}
			else if (endCondition.GetType() == typeof(BAG_GoalDontBreakGrocery)) 
			{
				// gather the visible strikes
				int strikeCount = ((BAG_GoalDontBreakGrocery)endCondition).maxBrokenGroceries + 1;
				// One more strike than allowed is shown, since that is the count that ended the
				// shift; for example a limit of 2 shows 3 strikes.
				GameObject[] strikes = new GameObject[strikeCount];
				
				float xOffset = 0.0f;
				for (int i = 0; i < strikeCount; i++)
				{
					Vector3 spawnPos = starParent.transform.position;
					spawnPos.x += xOffset;
					
					strikes[i] = Instantiate(Settings.Gui.strikePrefab, spawnPos, Quaternion.identity) as GameObject;
					Util.SetLayerRecursively(strikes[i], "Overlay");
					strikes[i].transform.localScale = Vector3.one * 1.5f;
					
					PackedSprite strikeSprite = strikes[i].GetComponent<PackedSprite>();
					strikeSprite.SetState((int)StrikeState.Employee_Mistake);
					
					// Strikes sit 1.8 units apart, so three strikes land at x offsets 0, 1.8 and
					// 3.6 from the star position.
					xOffset += 1.8f;
				}
				
				// group them together to make moving them easier
				Bounds bounds = strikes[0].renderer.bounds;
				for (int i = 1; i < strikeCount; i++)
				{
					bounds.Encapsulate(strikes[i].renderer.bounds);
				}
				
				GameObject strikeContainer = new GameObject("Strike_Container");
				strikeContainer.transform.position = bounds.center;
				
				// parent each strike correctly
				for (int i = 0; i < strikeCount; i++)
				{
					strikes[i].transform.parent = strikeContainer.transform;
				}
				
				// Moving the container onto the star position centres the whole row there, instead
				// of starting the row at it.
				strikeContainer.transform.position = starParent.transform.position;
				strikeContainer.transform.parent = starParent.transform;
			}
			else if (endCondition.GetType() == typeof(BAG_GoalBagCount))
			{
				GameObject bagCountGO = Instantiate(bagCountPrefab, starParent.transform.position, Quaternion.identity) as GameObject;
				Util.SetLayerRecursively(bagCountGO, "Overlay");
				bagCountGO.transform.parent = transform;
				// The bag-count graphic shows the maximum number of bags allowed.
				bagCountGO.GetComponent<UIButton>().Text = ((BAG_GoalBagCount)endCondition).maxNumBags.ToString();
			}
		}
		else if (starGoal.GetStarsAchieved() == 0)
		{
			failureLabel.Text = starGoal.GetFailMessage();
			starValueLabels[0].Text = starGoal.GetFormattedStarValue(0);
			for (int i = 1; i < starValueLabels.Length; i++)
			{
				starValueLabels[i].Hide(true);
			}
		}
		
		ActivateButtons();
		yield break;
	}

	// Hide by moving off screen
	public void Hide()
	{
		// The panel is moved to x = -30 rather than deactivated.
		transform.position = new Vector3(-30.0f, 0.0f, -8.0f);
	}
	
	// Set the tally label value
	public void SetTallyValue(string tallyValue)
	{
		// Writes the same text into both tally labels found by Setup.
		for (int i = 0; i < scoreLabels.Length; i++)
		{
			scoreLabels[i].Text = tallyValue;
		}
	}
	
	// Achieve star at index, and lower it
	public void AchieveStar(int starIndex)
	{
		if (starThresholdPassed[starIndex] == false)
		{
			AnimateScale.Do(starFillSprites[starIndex].gameObject, EZAnimation.ANIM_MODE.From, Vector3.zero, Vector3.one, EZAnimation.spring, 0.3f, 0.0f);
			AnimateScale.Do(starValueLabels[starIndex].gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.circOut, 0.3f, 0.0f);
			FadeText.Do(starValueLabels[starIndex], EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), EZAnimation.linear, 0.2f, 0);
			
			// The following star label springs in only when a further star sprite exists, so the
			// last star reveals nothing.
			if (starSprites.Length > starIndex + 1)
			{
				// reveal the next star message
				AnimateScale.Do(starValueLabels[starIndex + 1].gameObject, EZAnimation.ANIM_MODE.From, Vector3.zero, Vector3.one, EZAnimation.spring, 0.3f, 0.0f);
			}
			
			// Star index 0 plays "sfx_ui_results_star1", index 1 plays "sfx_ui_results_star2", and
			// so on.
			string starSFX = "sfx_ui_results_star" + (starIndex + 1);
			Managers.Audio.PlaySound(ResourceManager.gameplayBundle.RetrieveAsset(starSFX) as AudioClip);
			
			starThresholdPassed[starIndex] = true;
		}
	}

	
	private void PositionUIForScreenWidth()
	{
		// figure out what the edges of the screen are
		Vector3 bottomLeftButtonSlot = GameObject.Find("Bottom_Left_Slot1").transform.position;
		Vector3 bottomRightButtonSlot = GameObject.Find("Bottom_Right_Slot1").transform.position;
		Vector3 temp;
		
		// 'LEVEL SELECT' button
		temp = levelSelectButtonPanel.transform.localPosition;
		temp.x = bottomLeftButtonSlot.x + 0.3f;
		levelSelectButtonPanel.transform.localPosition = temp;
		
		// 'NEXT' button
		temp = nextButtonPanel.transform.localPosition;
		temp.x = bottomRightButtonSlot.x - 0.3f;
		nextButtonPanel.transform.localPosition = temp;
		// The leaderboard panel takes the same spot as the next button.
		leaderboardButtonPanel.transform.localPosition = temp;
		
		// feedback button
		temp = feedbackButton.transform.localPosition;
		temp.x = bottomRightButtonSlot.x + 0.6f;
		feedbackButton.transform.localPosition = temp;
	}
	
	private void PositionUIForAds()
	{
		// Buttons shrink to 80% and every element is lifted by part of the ad height so the bottom
		// banner does not cover them; buttons rise by adHeight times 0.8, medals by half and stars
		// by a fifth.
		buttonScale = 0.8f;
		
		levelSelectButtonPanel.transform.Translate(0.0f, AdvertManager.adHeight * buttonScale, 0.0f, Space.World);
		replayButtonPanel.transform.Translate(0.0f, AdvertManager.adHeight * buttonScale, 0.0f, Space.World);
		nextButtonPanel.transform.Translate(0.0f, AdvertManager.adHeight * buttonScale, 0.0f, Space.World);
		leaderboardButtonPanel.transform.Translate(0.0f, AdvertManager.adHeight * buttonScale, 0.0f, Space.World);
		
		medalsComponent.transform.Translate(0.0f, AdvertManager.adHeight * 0.5f, 0.0f, Space.World);
		medalsComponent.transform.localScale *= 0.9f;
		
		starParent.transform.Translate(0.0f, AdvertManager.adHeight * 0.2f, 0.0f, Space.World);
		starParent.transform.localScale *= 0.8f;
	}
	
	// Sparkly stuff.
	public void SparkleSequence()
	{
		// Three rounds, each staggering the sprites 0.3 s apart starting at 1.0 s: sprite 0 at
		// 1.0, sprites 1 and 2 at 1.3, then 3, 4 and 5 at 1.6, 1.9 and 2.2. The delay is not
		// advanced after sprite 5, so the next round's sprite 0 starts with it. At least six
		// sparkle sprites are needed.
		float totalDelay = 1.0f;
		for (int i = 0; i < 3; i++ )
		{
			SparkleFadeInOut(sparkleSprites[0], totalDelay);

			totalDelay += 0.3f;
			// Tiny sparkles.
			for (int n = 1; n < 3; n++)
			{
				SparkleFadeInOut(sparkleSprites[n], totalDelay);
			}

			totalDelay += 0.3f;
			// Big sparkles
			SparkleFadeInOut(sparkleSprites[3], totalDelay);
			totalDelay += 0.3f;
			SparkleFadeInOut(sparkleSprites[4], totalDelay);
			totalDelay += 0.3f;
			SparkleFadeInOut(sparkleSprites[5], totalDelay);
		}
	}

	public void ActivateButtons()
	{
		// The next button is enabled here even when it was not shown; a hidden panel stays at zero
		// scale from Setup.
		levelSelectButton.controlIsEnabled = true;
		replayButton.controlIsEnabled = true;
		nextButton.controlIsEnabled = true;
	}
	
	private void SparkleFadeInOut(PackedSprite sparkle, float delay)
	{
		// Fades in over 0.3 s, then the second fade starts 0.3 s later, once the first has
		// finished, and fades it back out.
		FadeSprite.Do(sparkle, EZAnimation.ANIM_MODE.From, new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), EZAnimation.quarticIn, 0.3f, delay);
		FadeSprite.Do(sparkle, EZAnimation.ANIM_MODE.From, new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), EZAnimation.quarticOut, 0.3f, delay + 0.3f);
	}
	
   
	#endregion
	#region UI Events
	
	// Controller the behaviour of the Level Select button
	public void LevelSelect()
	{
		Managers.Gui.PlayBackwardButtonPress();
		
		// The overlay and banners are cleared before the state change so they do not linger into
		// the menu.
		StartCoroutine(Managers.Gui.HidePanelOverlay(0.5f));
		
		AdvertManager.Banner_Hide();

		if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			LiteManager.Banner_Hide(false);
		}
		
		// Standard, rampage and puzzle levels return to their shift list; all other level types go
		// back to the pack list.
		if (Managers.Game.currentShift.levelType == LevelType.Standard || Managers.Game.currentShift.levelType == LevelType.Rampage || Managers.Game.currentShift.levelType == LevelType.Puzzle)
		{
			// we need to display either the Rampage or Standard shift select popup
			Managers.Game.SetState(GameState.SHIFT_SELECT);
		}
		else
		{
			Managers.Game.SetState(GameState.PACK_SELECT);
		}
	}

	// Controller for the Next shift button
	public void Next()
	{
		if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			LiteManager.Banner_Hide(false);
		}
		
		AdvertManager.Banner_Hide();
		
		ShiftPack currentPack = Managers.Game.currentShiftPack;
		// When the next index is past the end of the pack, or that shift is unlocked, it loads
		// directly; only a locked next shift inside the pack leads to one of the popups below.
		int nextShiftIndex = currentPack.currentShiftIndex + 1;
		if (nextShiftIndex < currentPack.shifts.Count && currentPack.IsShiftUnlocked(nextShiftIndex) == false)
		{
			// force unlock next shift if it IAP-only
			if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && !Managers.Profile.IAP_GameUnlock_Unlocked_Get() && currentPack.shifts[nextShiftIndex].iapOnly)
			{
				currentPack.LoadNextShift();
			}
			else if (BuildSettings.BuildVariant == HVBuildVariant.PackUnlock || BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && Managers.Profile.IAP_GameUnlock_Unlocked_Get())
			{
				// The shortfall is the unlock requirement minus what the profile has earned; for
				// example a shift needing 30 stars with 22 earned gives 8. Stars are checked
				// before medals and the shortfall stays 0 when neither is required.
				int amountStillNeeded = 0;
				if (currentPack.shifts[nextShiftIndex].starsToUnlock > 0)
				{
					amountStillNeeded = currentPack.shifts[nextShiftIndex].starsToUnlock - Managers.Profile.GetTotalStarsEarned();
				}
				else if (currentPack.shifts[nextShiftIndex].medalsToUnlock > 0)
				{
					amountStillNeeded = currentPack.shifts[nextShiftIndex].medalsToUnlock - Managers.Profile.GetTotalMedalsEarned();
				}
				
				// push paid packs with the text for us!
				switch (currentPack.id)
				{
				case 2: // rampage levels
					// Closing the popup returns to shift select.
					PopupCatalog.Popup_PackUnlock_RampageLevelsLocked(amountStillNeeded, delegate(Popup pPopup) { Managers.Game.SetState(GameState.SHIFT_SELECT); });
					break;
				
				case 3: // puzzle levels
					PopupCatalog.Popup_PackUnlock_PuzzleLevelsLocked(amountStillNeeded, delegate(Popup pPopup) { Managers.Game.SetState(GameState.SHIFT_SELECT); });
					break;
						
				case 7: // frankenfizzy levels
					PopupCatalog.Popup_PackUnlock_FrankenfizzyLevelsLocked(amountStillNeeded, delegate(Popup pPopup) { Managers.Game.SetState(GameState.SHIFT_SELECT); } );
					break;
				}
			}
			// or popup for lite levels
			else if (BuildSettings.BuildVariant == HVBuildVariant.Lite && !currentPack.shifts[nextShiftIndex].lite)
			{
				PopupCatalog.Popup_Lite_NextLevelLocked();
			}
			else if (Managers.Game.currentShiftPack.shifts[Managers.Game.currentShiftPack.currentShiftIndex + 1].starsToUnlock > 0)
			{
				Managers.Profile.PopUp_CantProgress(Profile.CantProgressPopUpType.Stars, Managers.Game.currentShiftPack.shifts[Managers.Game.currentShiftPack.currentShiftIndex + 1].starsToUnlock);
			}
			else if (Managers.Game.currentShiftPack.shifts[Managers.Game.currentShiftPack.currentShiftIndex + 1].medalsToUnlock > 0)
			{
				Managers.Profile.PopUp_CantProgress(Profile.CantProgressPopUpType.Medals, Managers.Game.currentShiftPack.shifts[Managers.Game.currentShiftPack.currentShiftIndex + 1].medalsToUnlock);
			}
		}
		else
		{
			currentPack.LoadNextShift();
		}
	}
	
	// Controller for the Reset button
	public void Reset()
	{
		Managers.Game.ResetLevel();
	}
	
	public void AndroidButtons_Set()
	{
		DeviceManager.Android_Buttons_Set(LevelSelect, null, null);
	}
	
	public void ShiftSelectButtonPressed(ref POINTER_INFO ptr)
	{
		// Only a tap acts; other pointer events on the button are ignored.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// clear words on waiting for the chartboost to hide
			if (BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost)
			{
				Managers.ChartBoost.OnLeavingGameLevel();
			}
			
			LevelSelect();
		}
	}
	
	public void ResetButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Managers.Gui.PlayForwardButtonPress();
			
			StartCoroutine(Managers.Gui.HidePanelOverlay(0.5f));
			
			if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
			{
				LiteManager.Banner_Hide(false);
			}
			
			// clear words on waiting for the chartboost to hide
			AdvertManager.Banner_Hide();
			if (BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost)
			{
				Managers.ChartBoost.OnLeavingGameLevel();
			}
			
			// The overlay, banners and ad provider are cleared before the level restarts.
			Reset();
		}
	}

	public void NextButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Managers.Gui.PlayForwardButtonPress();
			
			// clear words on waiting for the chartboost to hide
			if (BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost)
			{
				Managers.ChartBoost.OnLeavingGameLevel();
			}
			
			Next();
		}
	}
	
	public void LeaderboardButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Managers.Gui.PlayForwardButtonPress();
			
			// only take action if we should be here, sanity-check the leaderboardID (because button will always be visible here)
			if (SocialGamingManager.Leaderboards_LeaderboardIDFromPack(Managers.Game.currentShiftPack) != string.Empty)
			{
				// Defaults to the first pack's event so a pack id not listed still sends one.
				AnalyticsManager.AnalyticsButtonEvent analythingId = AnalyticsManager.AnalyticsButtonEvent.GameCenterUltimateBagger;
				
				switch (Managers.Game.currentShiftPack.id)
				{
				case 4: // ultimate bagger levels
					analythingId = AnalyticsManager.AnalyticsButtonEvent.GameCenterUltimateBagger;
					break;
				
				case 5: // endless rampage levels
					analythingId = AnalyticsManager.AnalyticsButtonEvent.GameCenterEndlessRampage;
					break;

				case 6: // power surge levels
					analythingId = AnalyticsManager.AnalyticsButtonEvent.GameCenterPowerSurge;
					break;
				}
				AnalyticsManager.ButtonEvent_Set(analythingId);
				
				// An unauthenticated player is only sent to sign in; the leaderboard opens on a
				// later tap.
				if (SocialGamingManager.IsPlayerAuthenticated())
				{
					SocialGamingManager.Leaderboards_Show(SocialGamingManager.Leaderboards_LeaderboardIDFromPack(Managers.Game.currentShiftPack));
				}
				else
				{
					SocialGamingManager.AuthenticatePlayer();
				}
			}
		}
	}
	
	public void FeedbackButtonDelegate(ref POINTER_INFO ptr)
	{
		// A tap must also clear the spam protector's time gap and resume check before feedback
		// opens with the localised shift name.
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && feedbackBSP.TimeCheck() && feedbackBSP.ResumeCheck())
		{
			AnalyticsManager.ButtonEvent_Set(AnalyticsManager.AnalyticsButtonEvent.FeedbackLevel);
			WWWManager.FeedbackLevel_Show(LanguageManager.String_TryGetValue(Managers.Game.currentShift.shiftData.name));
		}
	}
	
	public void OnApplicationPause(bool pPaused)
	{
		// Tells the spam protector the app has resumed so its resume check can take that into
		// account.
		if(!pPaused)
		{
			feedbackBSP.Event_Resume();	
		}
	}
	
	#endregion
}
