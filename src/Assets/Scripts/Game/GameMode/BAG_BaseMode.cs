/*
 * Runs one shift of the bagging game from scene setup through results. Awake registers the mode
 * with the game manager, snapshots the shift data, resolves end-condition goals, picks the level
 * type and loads resource bundles. Start builds the environment, bag, panels and HUD, finds
 * customers and goals, then shows the intro, which starts DoGameplay. DoGameplay runs the
 * subclass's StartShift, PlayShift and EndShift in order, then saves, reports, unlocks and chooses
 * post-shift popups. Meanwhile Update and the end-condition coroutines write the shared
 * shiftSuccess and shiftEnded flags, which subclasses read through IsShiftFailed and
 * ReachedShiftEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Subclasses supply the three shift phases and may override the setup, panel and bag hooks; this
/// base owns the lifecycle and the outcome flags.
/// </summary>
public abstract class BAG_BaseMode : MonoBehaviour {
	public bool showBaggingTutorial = false;
	public bool showBaggingIcon = false;

	public bool puzzleMode = false;
	
	/// <summary>
	/// Objects whose BAG_Goal components become endConditionGoals in Awake; null entries leave null
	/// slots, which every loop over endConditionGoals skips.
	/// </summary>
	public GameObject[] endConditions;

	public BAG_GoalList goalList;
	public BAG_CustomerList customerList;
	
	public bool groupingsEnabled = true;
	/// <summary>
	/// shiftData is the live record written by SaveShiftData, while shiftDataStart is copied from
	/// it in Awake before play. Comparing the two shows what changed this shift, such as a new gold
	/// medal or a first completion.
	/// </summary>
	public ShiftData shiftData;
	public ShiftData shiftDataStart;
	
	/// <summary>
	/// Update polls end conditions in every state except INACTIVE; FinishCurrentBag sets BAGCHECK
	/// and DoGameplay sets RESULTS.
	/// </summary>
	[@HideInInspector] public GameplayState gameplayState;
	
	[@HideInInspector] public BAG_ConveyorSettings conveyorSettings;
	[@HideInInspector] public BAG_BaseScoringRules scoringRules;
	
	/// <summary>
	/// Seconds passed to Bag.DoBagCheck when a bag is finished automatically.
	/// </summary>
	public float baggingModeDuration = 5.0f;
	
	/// <summary>
	/// Starts true and is cleared only by a progression-blocking end condition, a final check with
	/// zero stars, or EndLevel_Failure.
	/// </summary>
	protected bool shiftSuccess = true;
	/// <summary>
	/// Once true, EndConditionMet ignores any further goals and ReachedShiftEnd reports the shift
	/// as over.
	/// </summary>
	protected bool shiftEnded = false;
	/// <summary>
	/// Set only by the EndLevel_ methods, so DoGameplay skips its final end-condition check and the
	/// outcome they set stands.
	/// </summary>
	private bool forceStop = false;
	
	#region Persistent References
	
	[@HideInInspector] public Bag bag = null;
	[@HideInInspector] public BAG_Grid grid;
	[@HideInInspector] public BAG_Conveyor conveyor;
	[@HideInInspector] public GameObject backgroundGO;
	[@HideInInspector] public BAG_Goal[] goals;
	[@HideInInspector] public BAG_StarGoal starGoal;
	
	[@HideInInspector] public BAG_Customer[] customers;
	
	/// <summary>
	/// Index into customers; Start passes the customer at this index to the conveyor when
	/// prepopulating.
	/// </summary>
	protected int currentCustomerIndex = 0;
	/// <summary>
	/// One slot per customer, allocated in Start; slots that stay null are skipped by the
	/// broken-item counts.
	/// </summary>
	[@HideInInspector] public CustomerData[] finishedCustomers;
	
	[@HideInInspector] public BAG_Goal[] endConditionGoals;

	[@HideInInspector] public BAG_Intro introPanel;
	[@HideInInspector] public BAG_Paused pausePanel;
	[@HideInInspector] public BAG_Results resultsPanel;
	
	[@HideInInspector] public LevelType levelType = LevelType.Standard;
	/// <summary>
	/// Matches levelType, except that packs 7 and 9 are reported as Fizzy and BalancedBreakfast.
	/// </summary>
	[@HideInInspector] public LevelType analyticsLevelType = LevelType.Standard;
	[@HideInInspector] public LevelFailType levelFailType = LevelFailType.None;
	/// <summary>
	/// Pack completion fraction captured in Start; a rise from below 1 to at least 1 by the end of
	/// the shift fires the pack-finished analytics event.
	/// </summary>
	[@HideInInspector] public float levelPackFinished = 0.0f;

	#endregion
	
	#region Monobehaviour
	
	/// <summary>
	/// Order matters here. shiftData must be found before it is copied. Initialize runs before
	/// ParseType, so an override can still affect the scoringRules that ParseType inspects, and
	/// LoadResourceBundles depends on the level type that ParseType sets.
	/// </summary>
	void Awake() {

		Managers.Game.currentShift = this;
		shiftData = Managers.Game.FindShiftDataForCurrentLevel ();
		// The snapshot is taken before play can change shiftData.
		shiftDataStart = shiftData.Copy ();

		conveyorSettings = GetComponent<BAG_ConveyorSettings>();
		
		// Same length as endConditions, so indexes line up even where an entry is null.
		endConditionGoals = new BAG_Goal[endConditions.Length];
		for (int i = 0; i < endConditions.Length; i++) {
			if (endConditions[i] != null) {
				endConditionGoals[i] = endConditions[i].GetComponent<BAG_Goal>();
			}
		}
		
		Managers.Grouping.SetGroupingsEnabled(groupingsEnabled);

		Initialize();

		ParseType();
		LoadResourceBundles();

		AnalyticsManager.State_Set (AnalyticsManager.AnalyticsState.Level);
		AnalyticsManager.Level_Start (shiftData, analyticsLevelType);
	}
	
	/// <summary>
	/// Runs as a coroutine. One frame passes after the environment is spawned and before the bag,
	/// panels and HUD are set up. Customers and goals are then resolved, and the intro is shown
	/// last.
	/// </summary>
	IEnumerator Start () {

		EventManager.FireEvent(new EventBase(EventKind.EventLevelStarted));

		SetupEnvironment();
		yield return null;

		SetupBag();
		SetupPanels();
		SetupHUD();

		FindCustomers();
		// Allocated only after FindCustomers so it has one slot per customer.
		finishedCustomers = new CustomerData[customers.Length];
		FindGoals();
		// SetStarMode needs the starGoal that FindGoals has just resolved.
		scoringRules.SetStarMode(starGoal);

		if (shiftDataStart.shiftPack != null) {
			levelPackFinished = shiftDataStart.shiftPack.GetFinished();
		}

		levelFailType = LevelFailType.None;

		// currentCustomerIndex is still 0 here, so the first customer is the one passed to
		// Prepopulate.
		if (conveyorSettings.prepopulateConveyor) {
			conveyor.Prepopulate(customers[currentCustomerIndex]);
		}

		// The intro panel receives StartGameplay as its callback; on a restarted shift
		// ShowIntroScreen calls it directly.
		ShowIntroScreen();
		yield return null;
	}
	
	void OnEnable() {
		Enabled();
	}
	
	void OnDisable() {
		Disabled();
	}

	/// <summary>
	/// Pauses only during placement or bag check. restartedShift suppresses the pause screen until
	/// ShowIntroScreen clears that flag.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (paused && Managers.Game.gameState == GameState.GAMEPLAY) {
			if (gameplayState == GameplayState.PLACEMENT || gameplayState == GameplayState.BAGCHECK) {
				// If the shift is restarting, don't allow the pause screen to pop up...
				if (!Managers.Game.restartedShift) {
					ShowPauseScreen();
				}
			}
		}
	}
	
	/// <summary>
	/// Polls with finalCheck false, so No_Effect goals and the zero-star rule wait for DoGameplay's
	/// final check.
	/// </summary>
	void Update() {
		if (gameplayState != GameplayState.INACTIVE) {
			CheckEndConditions(false);
		}
	}
	
	#endregion
	
	#region State Management
	
	/// <summary>
	/// The Enabled/Disabled pair keeps the bag-finished listener registered only while the
	/// component is enabled; overrides should call the base method to keep it.
	/// </summary>
	protected virtual void Enabled() {
		EventManager.AddListener (OnBagFinished, EventKind.EventBagFinished);
	}
	
	protected virtual void Disabled() {
		EventManager.RemoveListener (OnBagFinished, EventKind.EventBagFinished);
	}
	
	#endregion
	
	#region Event Handlers
	
	/// <summary>
	/// Resets the per-level grouped-objects achievement counter every time a bag finishes.
	/// </summary>
	protected virtual void OnBagFinished(EventBase evt) {
		AchievementManager.instance.achGameObjectsGroupedLevel.Reset();
	}
	
	#endregion
	
	#region Gameplay Management
	
	protected abstract IEnumerator StartShift ();
	protected abstract IEnumerator PlayShift ();
	protected abstract IEnumerator EndShift ();
	
	protected void StartGameplay() {
		StartCoroutine(DoGameplay());
	}
	
	/// <summary>
	/// Enables input and pause and shows the goals. It then waits for StartShift and PlayShift to
	/// finish, hides the goals, fixes the outcome with a final check and runs EndShift. Saving,
	/// reporting, unlocking and popup selection all follow EndShift.
	/// </summary>
	IEnumerator DoGameplay() {
		AndroidButtons_Set();
		
		Managers.Game.inputActive = true;
		
		if (BAG_HUD.instance != null) {
			BAG_HUD.instance.EnablePauseButton();
		}

		EventManager.FireEvent(new EventBase(EventKind.EventShiftStarted));
		
		for (int i = 0; i < endConditionGoals.Length; i++) {
			if (endConditionGoals[i] != null) {
				endConditionGoals[i].Show();
			}
		}
		if (starGoal != null) {
			starGoal.Show();
		}

		yield return StartCoroutine(StartShift());
		yield return StartCoroutine(PlayShift());
		
		if (pausePanel != null) {
			pausePanel.Hide();
		}

		if (BAG_HUD.instance != null) {
			BAG_HUD.instance.DisablePauseButton();
		}
		
		for (int i=0; i<endConditionGoals.Length; i++) {
			if (endConditionGoals[i] != null) {
				endConditionGoals[i].Hide();
			}
		}

		// Without this guard, a forced success could be turned into a failure by the final check.
		if (!forceStop) {
			CheckEndConditions(true);
		}
		
		// The outcome is settled from here on; ApplyPhysics and every later step read it.
		gameplayState = GameplayState.RESULTS;
		
		if (bag != null) {
			bag.ApplyPhysics(shiftSuccess);
		}
		
		// Failed shifts wait the configured delay before EndShift and the results run.
		if (!shiftSuccess) {
			yield return new WaitForSeconds(Settings.Gameplay.pauseBeforeFailScreen);
		}
		
		AchievementManager.instance.achGameCheckInDays.Increment(1);
		// Multi-bag mode instead counts each finished bag in FinishCurrentBag, so it is excluded
		// here to avoid double counting.
		if (GetType() != typeof(BAG_MultiBagMode) && shiftSuccess) {
			AchievementManager.instance.achGameBagsBagged.Increment(1);
		}

		// Marked ended before EndShift, so any end condition that fires later returns early in
		// EndConditionMet.
		shiftEnded = true;
		
		yield return StartCoroutine(EndShift());

		EventManager.FireEvent(new EventBase(EventKind.EventShiftFinished));

		SaveShiftData();
		ReportScores();

		CheckPackCompletionAchievements(Managers.Game.currentShiftPack.id);

		// On success this is None. On failure it becomes NoStar only when no stars were earned and
		// no end condition recorded a type. For example, a time-limit failure keeps Time even with
		// zero stars.
		levelFailType = shiftSuccess ? LevelFailType.None : GetStars() == 0 && levelFailType == LevelFailType.None ? LevelFailType.NoStar : levelFailType;
		AnalyticsManager.Level_Finish(shiftDataStart, levelFailType, (int)scoringRules.GetScore(), GetStars(), shiftData.GetMedals(), GetBrokenItems(), GetBrokenItemList());	
		// Fires only on the shift that takes the pack across completion, for example 0.9 in Start
		// and 1.0 now; a pack already at 1.0 never fires it again.
		if (levelPackFinished < 1.0f && shiftDataStart.shiftPack.GetFinished() >= 1.0f) {
			AnalyticsManager.LevelPackEvent_Finish(levelType, shiftDataStart.shiftPack);
		}

		//See if new levels were unlocked.
		List<ShiftPack> unlockedPacks = null;
		List<ShiftData> unlockedLevels = null;
		//If the player succeeded, proceed to the next level.
		if(shiftSuccess) {
			//Grab all the packs that we can unlock as a result of completing this level
			int totalStars= Managers.Profile.GetTotalStarsEarned ();
			int totalMedals = Managers.Profile.GetTotalMedalsEarned ();
			unlockedPacks = Managers.Game.UnlockQualifiedPacks (totalStars, totalMedals);
			unlockedLevels= Managers.Game.UnlockQualifiedLevels (totalStars, totalMedals);
		}
		
		if (shiftSuccess) {
			Managers.Game.currentShiftPack.AttemptUnlockNextShift();
			
			if (BuildSettings.BuildTarget == HVBuildTarget.Android_LA) {
				IddictionManager.Event_Level_Success();
			}
		}
		
		//Special case for the Level 1 Fail achievement
		if (shiftData.shiftPack.id == 1 && shiftData.index == 0 && !AchievementManager.instance.achStandardLevel1Fail.IsAchieved() && !shiftSuccess) {
			AchievementManager.instance.achStandardLevel1Fail.Increment(1);
		}
		
		// Both successes and failures are recorded until the persistence achievement is earned.
		if (!AchievementManager.instance.achGamePersistence.IsAchieved()) {
			if (shiftSuccess) {
				AchievementManager.instance.achGamePersistence.RecordSuccess();
			}
			else {
				AchievementManager.instance.achGamePersistence.RecordFailure();
			}
		}

		//Let chartboost know...
		if (shiftSuccess && BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost) {
			Managers.ChartBoost.OnCompletingGameLevel();
		}

		// results popup is an overlay over the main game, so it works a little differently
		yield return StartCoroutine(ShowResultsScreen());
		
		//Let the player move to the next level
		if (shiftSuccess) {
			
			// Show the IAP prompt for the final pack in the trial in the game unlock build...
			bool showingIAPPopup = false;
			// For the GameUnlock variant without the unlock purchase, finishing a pack's trial
			// levels shows that pack's purchase popup for packs 1 to 3. The flag is set for any
			// pack id, which suppresses the reward popups below.
			if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock &&
				Managers.Profile.IAP_GameUnlock_Unlocked_Get() == false &&
				Managers.Game.currentShiftPack.CompletedTrialLevels()) {
				
					switch (Managers.Game.currentShiftPack.id) {
					case 1:
						PopupCatalog.Popup_IAP_FinishedPack1Trial(false);
						break;
					case 2:
						PopupCatalog.Popup_IAP_FinishedPack2Trial(false);
						break;
					case 3:
						PopupCatalog.Popup_IAP_FinishedPack3Trial(false);
						break;
					}
				
					showingIAPPopup = true;
				}
			
			// Show the Lite IAP prompt when completing all the levels...
			if (BuildSettings.BuildVariant == HVBuildVariant.Lite) {
				// Every shift flagged lite, in every pack, must be completed; non-lite shifts are
				// ignored.
				bool completedAllLevels = true;
				
				for (int i=0; i<Managers.Game.shiftPacks.Length; i++) {
					ShiftPack pack = Managers.Game.shiftPacks [i];
					for (int j=0; j<pack.shifts.Count; j++) {
						if (pack.shifts [j].lite &&
						    !pack.shifts [j].HasCompleted ()) {
							completedAllLevels = false;
						}
					}
				}
				
				if (completedAllLevels) {
					PopupCatalog.Popup_Lite_CompletedAllLevels ();
					showingIAPPopup = true;
				}
			}
			
			// Records whether a reward popup was shown; the rating prompt runs only if none was.
			bool xRewarded = false;
			
			if (!showingIAPPopup) {
				// Only the first unlocked pack gets a popup. In Lite, or in a GameUnlock build
				// without the purchase, a pack with exactly one shift gets none and xRewarded
				// stays false.
				if (unlockedPacks != null && unlockedPacks.Count > 0) {
					if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock &&
						Managers.Profile.IAP_GameUnlock_Unlocked_Get() == false &&
						unlockedPacks[0].shifts.Count == 1) {
						
					}
					else if (BuildSettings.BuildVariant == HVBuildVariant.Lite &&
						     unlockedPacks[0].shifts.Count == 1) {
						
					}
					else {
						RewardType rewardType = RewardType.None;
						// Stars take precedence, so a pack needing both stars and medals is shown
						// as a star reward; a pack needing neither gives None.
						if (unlockedPacks[0].starsToUnlock > 0) {
							rewardType = RewardType.Stars;
						}
						else if (unlockedPacks[0].medalsToUnlock > 0) {
							rewardType = RewardType.Medals;
						}
						
						PopupCatalog.Popup_Reward_PackUnlock(unlockedPacks[0], rewardType);
						
						xRewarded = true;
					}
				}
				else if (unlockedLevels != null && unlockedLevels.Count > 0) {
					// A level-row popup appears only when no pack unlocked, never in Lite or in a
					// GameUnlock build without the purchase, and shows only the first unlocked
					// level.
					if (BuildSettings.BuildVariant != HVBuildVariant.GameUnlock ||
					    Managers.Profile.IAP_GameUnlock_Unlocked_Get() == true) {
						if (BuildSettings.BuildVariant != HVBuildVariant.Lite) {
							PopupCatalog.Popup_Reward_LevelRowUnlock(unlockedLevels[0]);
							
							xRewarded = true;
						}
					}
				}
			}
			
			if (!xRewarded) {
				// Passes whether more than one star was earned and whether the gold medal state
				// changed during this shift.
				RatingManager.Process(GetStars() > 1, shiftDataStart.earnedGoldMedal != shiftData.earnedGoldMedal, false, null);
			}
		}
	}
	
	/// <summary>
	/// Pairs the gameplay bundle with one extra bundle chosen by level type: standard for Standard
	/// and UltimateBagger, rampage for the rampage types and PowerSurge, puzzle for Puzzle and
	/// Frenzy. Any other type leaves the second entry null.
	/// </summary>
	private void LoadResourceBundles() {
		ResourceBundle puzzOrRampBundle = null;
		if (levelType == LevelType.Standard || levelType == LevelType.UltimateBagger) {
			puzzOrRampBundle = ResourceManager.standardBundle;
		}
		else if (levelType == LevelType.Rampage || levelType == LevelType.EndlessRampage || levelType == LevelType.PowerSurge) {
			puzzOrRampBundle = ResourceManager.rampageBundle;
		}
		else if (levelType == LevelType.Puzzle || levelType == LevelType.Frenzy) {
			puzzOrRampBundle = ResourceManager.puzzleBundle;
		}
		
		ResourceManager.Swap(new ResourceBundle[]{ResourceManager.gameplayBundle, puzzOrRampBundle});
	}
	
	#endregion
	
	#region Settings
	
	/// <summary>
	/// Hook called in Awake after end conditions and groupings are set and before ParseType.
	/// </summary>
	protected virtual void Initialize() {}
	
	#endregion
	
	#region Setup
	
	/// <summary>
	/// All three panels are instantiated each time. The results and pause panels start hidden, and
	/// the intro sits at (-30, 0, -8) until it is shown.
	/// </summary>
	protected virtual void SetupPanels() {
		// INTRO PANEL
		GameObject introGO = Object.Instantiate(Settings.Gui.introPanelPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		introPanel = introGO.GetComponent<BAG_Intro>();
		introPanel.transform.position = new Vector3(-30, 0, -8);

		// RESULTS PANEL
		GameObject resultsGO = Object.Instantiate(Settings.Gui.resultsPanelPrefab) as GameObject;
		resultsPanel = resultsGO.GetComponent<BAG_Results>();
		resultsPanel.Hide();

		// PAUSE PANEL
		GameObject pauseGO = Object.Instantiate(Settings.Gui.pausePanelPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		pausePanel = pauseGO.GetComponent<BAG_Paused>();
		pausePanel.Hide();
	}
	
	/// <summary>
	/// The conveyor is found by its Conveyor tag right after the prefabs spawn, so one of them must
	/// carry that tag. In puzzle mode each direct child sprite of the background gets a fixed tint.
	/// </summary>
	protected virtual void SetupEnvironment() {
		Object.Instantiate(Settings.Gameplay.baseEnvironmentPrefab);
		Object.Instantiate(Settings.Gameplay.conveyorPrefab);
		backgroundGO = Object.Instantiate(Resources.Load("env_default")) as GameObject;
		conveyor = GameObject.FindGameObjectWithTag("Conveyor").GetComponent<BAG_Conveyor>();

		if (puzzleMode) {
			foreach (Transform trans in backgroundGO.transform) {
				SpriteRoot root = trans.GetComponent<SpriteRoot>();
				if (root != null) {
					//HARD CODED COLOR FOR PUZZLE!!!
					root.SetColor(new Color(.5f, .96f, .5f, 1.0f));
				}
			}
		}
	}
	
	/// <summary>
	/// Adopts a bag already in the scene, tagged Bag, or spawns one through NewBag.
	/// </summary>
	protected virtual void SetupBag () {
		if (bag == null) {
			GameObject bagGO = GameObject.FindGameObjectWithTag("Bag");
			if (bagGO != null) {
				bag = bagGO.GetComponent<Bag>();
			}
		}
		
		if (bag != null) {
			// Reposition the bag to the default position...
			bag.transform.position = Settings.Gameplay.bagPrefab.transform.position;
			grid = bag.GetComponentInChildren<BAG_Grid>();
			// Searches the whole scene, not only the bag's children. Groceries flagged
			// notGameplayRelated are left untouched, and the rest are marked bagged, released,
			// snapped to the grid and added to the bag.
			BAG_Grocery[] groceries = FindObjectsOfType(typeof(BAG_Grocery)) as BAG_Grocery[];
			
			for (int i = 0; i < groceries.Length; i++) {
				if (groceries[i].notGameplayRelated) {
					continue;
				}
				
				Util.SetLayerRecursively(groceries[i].gameObject, "InBag");
				groceries[i].isBagged = true;
				groceries[i].GotoState(GroceryState.RELEASED);
				grid.SnapGroceryToGrid(groceries[i], true, true);

				// Disable collision meshes so the grocery doesn't bump into anything...
				foreach (Transform child in groceries[i].transform) {
					// Dynamic collision children are switched off so placed groceries stop
					// colliding.
					if (child.tag == "Collision_Dynamic") {
						child.gameObject.SetActiveRecursively(false);
					}
				}
				
				bag.AddGrocery(groceries[i]);
			}	
		}
		else {
			NewBag ();
		}
	}
	
	/// <summary>
	/// BAG_HUD.instance is used straight after the HUD prefab is instantiated. The HUD starts
	/// hidden and its pause button routes to ShowPauseScreen.
	/// </summary>
	protected virtual void SetupHUD() {
		Object.Instantiate(Settings.Gui.hudPrefab, new Vector3(0, 0, -8), Quaternion.identity);
		BAG_HUD.instance.PositionAnchors();
		
		BAG_HUD.instance.Hide();
		BAG_HUD.instance.__pauseButtonPressed = ShowPauseScreen;
	}
	
	/// <summary>
	/// Looks up the list by tag, then by name. If neither exists it logs an error and returns with
	/// customers unassigned. Found customers are disabled here.
	/// </summary>
	private void FindCustomers() {
		GameObject customerListGO = GameObject.FindGameObjectWithTag("Customers");
		if (customerListGO == null) {
			customerListGO = GameObject.Find("Customers");
		}
		
		if (customerListGO == null) {
			Debug.LogError("Couldn't find a customer list in this level.  Make sure you have a customer list with the 'Customers' tag!");
			return;
		}
		
		customerList = customerListGO.GetComponent<BAG_CustomerList>();
		
		if (customerList != null) {
			customers = new BAG_Customer[customerList.customers.Length];
			for (int i=0; i<customerList.customers.Length; i++) {
				BAG_Customer customer = customerList.customers[i].GetComponent<BAG_Customer>();
				// A list entry without a BAG_Customer leaves a null slot in customers.
				if (customer == null) {
					Debug.LogError("Customer named " + customerList.customers[i].name + " does not have a customer component! Skipping...");
					continue;
				}
				customer.enabled = false;
				customers[i] = customer;
			}
		}
	}
	
	/// <summary>
	/// A goalList set on the component is used as is; otherwise it is found by tag, then by name.
	/// If the list has no star goal, any BAG_StarGoal in the scene is used instead.
	/// </summary>
	private void FindGoals() {
		if (goalList == null) {
			GameObject goalListGO = GameObject.FindGameObjectWithTag("Goals");
			if (goalListGO == null) {
				goalListGO = GameObject.Find("Goals");
				if(goalListGO == null){
					Debug.LogError("No goals found for this level!");
					return;
				}
			}
			goalList = goalListGO.GetComponent<BAG_GoalList>();
		}
		
		if (goalList != null) {
			starGoal = goalList.starGoal;
			if (starGoal == null) {
				BAG_StarGoal starGoalInScene = FindObjectOfType(typeof(BAG_StarGoal)) as BAG_StarGoal;
				if (starGoalInScene != null) {
					starGoal = starGoalInScene;
				} else {
					Debug.LogError("A star goal couldn't be found in this level!");
				}
			}
			
			// SaveShiftData treats goals[0] as the silver-medal goal and goals[1] as the gold one.
			// An empty list leaves goals unchanged, and entries lacking the component stay null.
			if (goalList.goals.Length > 0) {
				goals = new BAG_Goal[goalList.goals.Length];
				for (int i=0; i<goalList.goals.Length; i++) {
					goals[i] = goalList.goals[i].GetComponent<BAG_Goal>();
					if(goals[i] == null){
						Debug.LogError("Object " + i + " in BAG_GoalList has no goal component!");
					}
				}
			}
		}
	}

	/// <summary>
	/// The checks run in order. A single-bag scoring hook counts as Puzzle only when puzzleMode is
	/// on; otherwise the later checks apply, and a type matching none of them becomes Standard.
	/// </summary>
	private void ParseType() {
		//First from the ScoringHooks type if possible
		if (scoringRules is BAG_SingleBagScoringHooks && puzzleMode) {
			levelType = LevelType.Puzzle;
		} else if (scoringRules is BAG_RampageScoringHooks || scoringRules is BAG_RampageLaneComboScoringHooks) {
			levelType = LevelType.Rampage;
		} else if (scoringRules is BAG_RampageLaneScoringHooks) {
			levelType = LevelType.EndlessRampage;
		} else if (scoringRules is BAG_ExpressLaneScoringHooks) {
			levelType = LevelType.UltimateBagger;
		} else if (scoringRules is BAG_PowerSurgeScoringHooks) {
			levelType = LevelType.PowerSurge;
		} else if (scoringRules is BAG_FrenzyScoringHooks) {
			levelType = LevelType.Frenzy;
		} else {
			levelType = LevelType.Standard;
		}

		if (Managers.Game.currentShiftPack != null &&
				    Managers.Game.currentShiftPack.id == 7) {
			analyticsLevelType = LevelType.Fizzy;
		} else if (Managers.Game.currentShiftPack != null &&
				   Managers.Game.currentShiftPack.id == 9) {
			analyticsLevelType = LevelType.BalancedBreakfast;
		} else {
			analyticsLevelType = levelType;
		}
	}
	
	#endregion
	
	#region Panel Management
	
	/// <summary>
	/// A restarted shift skips the intro and clears restartedShift, so the next shift shows the
	/// intro again.
	/// </summary>
	protected virtual void ShowIntroScreen() {
		if (!Managers.Game.restartedShift) {
			introPanel.Show(starGoal, goals, shiftDataStart, StartGameplay);
		}
		else {
			Managers.Game.restartedShift = false;
			StartGameplay();
		}
	}
	
	/// <summary>
	/// Popups queued before the results are dropped; popups raised after this returns, in
	/// DoGameplay, still show.
	/// </summary>
	protected virtual IEnumerator ShowResultsScreen() {
		// Get rid of any popups that may be waiting to show
		PopupManager.ClearPopupQueue();

		// show results screen
		yield return StartCoroutine(resultsPanel.Show(shiftSuccess, shiftDataStart, shiftData));

	}
	
	/// <summary>
	/// The game pauses even when no pause panel exists.
	/// </summary>
	protected virtual void ShowPauseScreen() {
		Managers.Game.PauseGame();
		if (pausePanel != null) {
			pausePanel.Show();
		}
	}
	
	#endregion
	
	#region  End Conditions
	
	/// <summary>
	/// Each in-use end-condition goal fires at most once. Clearing inUse stops it from firing
	/// again, its effect runs as a separate coroutine, and a Block_Progression_OnFailure goal marks
	/// the shift failed. The final check also fails a shift that earned zero stars, even when no
	/// goal blocked progression.
	/// </summary>
	private void CheckEndConditions(bool finalCheck) {
		for (int i = 0; i < endConditionGoals.Length; i++) {
			if (endConditionGoals[i] != null && endConditionGoals[i].inUse) {
				
				// Check to make sure we should actually check this shift
				if (!finalCheck && endConditionGoals[i].gameplayResult == GameplayResult.No_Effect) {
					continue;
				}
				
				if (endConditionGoals[i].EndConditionsMet()) {
					// Just met the end condition...
					endConditionGoals[i].inUse = false;
					
					StartCoroutine(EndConditionMet(endConditionGoals[i]));
					
					if (endConditionGoals[i].progressionResult == ProgressionResult.Block_Progression_OnFailure) {
						shiftSuccess = false;
					}
				}
			}
		}
		
		if (finalCheck) {
			if (starGoal.GetStarsAchieved() == 0) {
				shiftSuccess = false;
			}
		}
	}
	
	/// <summary>
	/// The fail type is recorded even after the shift has ended, so a time-limit or broken-grocery
	/// goal met in the final check still labels the failure. Autobag finishes the bag without
	/// waiting. Autobag_And_EndShift waits for the bag check and then ends the shift.
	/// EndShift_Immediate fires bag-finished only if a bag is mid-placement, then stops dragging
	/// and ends the shift.
	/// </summary>
	protected virtual IEnumerator EndConditionMet(BAG_Goal endCondition) {
		if (endCondition.gameplayResult == GameplayResult.EndShift_Immediate &&
			endCondition is BAG_GoalTimeLimit) {
			levelFailType = LevelFailType.Time;
		} else if (endCondition.gameplayResult == GameplayResult.EndShift_Immediate &&
				   endCondition is BAG_GoalDontBreakGrocery) {
			levelFailType = LevelFailType.Strikes;
		}
		
		if (shiftEnded) {
			// Shift has already ended, so no need to do anything.
			yield break;
		}
		
		GameplayResult result = endCondition.gameplayResult;

		switch (result) {
		case GameplayResult.Autobag:
			StartCoroutine(FinishCurrentBag());
			break;
		case GameplayResult.Autobag_And_EndShift:
			yield return StartCoroutine(FinishCurrentBag());
			shiftEnded = true;
			break;
		case GameplayResult.EndShift_Immediate:
			if (bag != null && gameplayState == GameplayState.PLACEMENT) {
				EventManager.FireEvent (new EventBase(EventKind.EventBagFinished, bag.bagData));
			}
			Managers.GroceryDrag.StopDragging();
			shiftEnded = true;
			break;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Returns at once if the bag is already being checked, so overlapping autobag triggers run
	/// only one check. In multi-bag mode each finished bag counts toward bags bagged unless the
	/// shift has already failed.
	/// </summary>
	public IEnumerator FinishCurrentBag() {
		// Don't let us finish up a bag that is being bagged...
		if (bag.beingBagged) { 
			yield break;
		}
		Managers.GroceryDrag.StopDragging();
		gameplayState = GameplayState.BAGCHECK;
		yield return StartCoroutine(bag.DoBagCheck(baggingModeDuration));
		
		if (GetType() == typeof(BAG_MultiBagMode) && !IsShiftFailed()) {
			AchievementManager.instance.achGameBagsBagged.Increment(1);
		}		
	}
	
	public virtual void NewBag() {
		GameObject rootbag = Object.Instantiate(Settings.Gameplay.bagPrefab, Settings.Gameplay.bagPrefab.transform.position, Settings.Gameplay.bagPrefab.transform.rotation) as GameObject;
		bag = rootbag.GetComponent<Bag>();
		grid = rootbag.GetComponentInChildren<BAG_Grid>();
	}
	
	/// <summary>
	/// The base mode always allows a new bag; overrides may refuse.
	/// </summary>
	public virtual bool ShouldSpawnNewBag() {
		return true;
	}
	
	public bool IsShiftFailed() {
		return !shiftSuccess;
	}
	
	/// <summary>
	/// Overrides can add their own end criteria; the base mode reports only shiftEnded.
	/// </summary>
	public virtual bool ReachedShiftEnd() {
		if (shiftEnded) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True if any customer still holds groceries; every customer is checked without stopping
	/// early.
	/// </summary>
	public bool CustomersHaveGroceries() {
		bool haveGroceries = false;
		
		for (int i=0; i<customers.Length; i++) {
			if (customers[i].HasGroceries()) {
				haveGroceries = true;
			}
		}
		
		return haveGroceries;
	}
	
	#endregion
	
	#region Reporting
	
	/// <summary>
	/// Reports starGoal.goalValue, truncated to an int, to the pack's leaderboard; an empty ID
	/// skips the report.
	/// </summary>
	protected virtual void ReportScores() {
		string leaderboardID = SocialGamingManager.Leaderboards_LeaderboardIDFromPack(Managers.Game.currentShiftPack);
		if (leaderboardID != string.Empty) {
			SocialGamingManager.Leaderboards_ReportScore(leaderboardID, (int)starGoal.goalValue);
		}
	}

	/// <summary>
	/// Only a successful shift can improve records, but both playthrough counters update before
	/// saving. For time-elapsed star goals lower is better and a stored 0 means no score yet, so 45
	/// replaces 60 or 0; for other goals a higher value wins. Medal flags, once earned, are never
	/// cleared.
	/// </summary>
	private void SaveShiftData() {
		if (shiftData == null) {
			return;
		}
		if (shiftSuccess) {
			if (starGoal.GetType() == typeof(BAG_GoalTimeElapsed)) {
				if ((int)starGoal.goalValue < shiftData.highScore || shiftData.highScore == 0) {
					shiftData.highScore = (int)starGoal.goalValue;
				}
			} else {
				if ((int)starGoal.goalValue > shiftData.highScore) {
					shiftData.highScore = (int)starGoal.goalValue;
				}
			}
	
			if (starGoal.GetStarsAchieved() > shiftData.starsEarned) {
				shiftData.starsEarned = starGoal.GetStarsAchieved();
			}
	
			if (!shiftData.earnedSilverMedal) {
				shiftData.earnedSilverMedal = goals[0].MedalConditionsMet();
			}
	
			if (!shiftData.earnedGoldMedal) {
				shiftData.earnedGoldMedal = goals[1].MedalConditionsMet();
			}	
			
		}
		
		if(shiftSuccess){
			shiftData.successfulPlaythroughs++;
		}else{
			shiftData.failedPlaythroughs++;
		}
		
		shiftData.SaveData();
	}
	
	/// <summary>
	/// Packs 1, 2, 3, 7 and 9 set their own completed and mastered counts, packs 4 to 6 share the
	/// endless achievements, and any other id changes nothing.
	/// </summary>
	private void CheckPackCompletionAchievements(int pPackId) {
	
		int packLevelsCompleted = Managers.Game.currentShiftPack.GetLevelsCompleted ();
		int packLevelsMastered = Managers.Game.currentShiftPack.GetLevelsMastered ();
		
		switch (pPackId) {
		case 1:
			AchievementManager.instance.achStandardCompleted.Set(packLevelsCompleted);
			AchievementManager.instance.achStandardMastered.Set(packLevelsMastered);
			break;
			
		case 2:
			AchievementManager.instance.achRampageCompleted.Set(packLevelsCompleted);
			AchievementManager.instance.achRampageMastered.Set(packLevelsMastered);
			break;
			
		case 3:
			AchievementManager.instance.achPuzzleCompleted.Set(packLevelsCompleted);
			AchievementManager.instance.achPuzzleMastered.Set(packLevelsMastered);
			break;
			
		case 4:
		case 5:
		case 6:
			CheckEndlessCompletionAchievements();
			break;
			
		case 7:
			AchievementManager.instance.achFizzyCompleted.Set(packLevelsCompleted);
			AchievementManager.instance.achFizzyMastered.Set(packLevelsMastered);
			break;
			
		case 9:
			AchievementManager.instance.achBalancedBreakfastCompleted.Set(packLevelsCompleted);
			AchievementManager.instance.achBalancedBreakfastMastered.Set(packLevelsMastered);
			break;
		}
	}
	
	/// <summary>
	/// Increments only on the first completion or mastery, found by comparing the start snapshot
	/// with the saved record.
	/// </summary>
	private void CheckEndlessCompletionAchievements() {
		if (shiftData.HasCompleted () && !shiftDataStart.HasCompleted ())
			AchievementManager.instance.achEndlessCompleted.Increment(1);
		
		if (shiftData.HasMastered () && !shiftDataStart.HasMastered ())
			AchievementManager.instance.achEndlessMastered.Increment(1);
	}
	
	/// <summary>
	/// Returns zero when there is no star goal.
	/// </summary>
	protected int GetStars() {
		int starCount = 0;
		
		if (starGoal != null) {
			starCount = starGoal.GetStarsAchieved();
		}
		return starCount;
	}
	
	/// <summary>
	/// Counts broken groceries in every finished customer's bags. It then adds the current bag
	/// unless that bag is already the newest bag recorded for the last customer, so no bag is
	/// counted twice.
	/// </summary>
	protected int GetBrokenItems() {
		int brokenCount = 0;

		for (int i=0; i<finishedCustomers.Length; i++) {
			if (finishedCustomers[i] != null) {
				for (int j=0; j<finishedCustomers[i].bags.Count; j++) {
					for (int k=0; k<finishedCustomers[i].bags[j].groceries.Count; k++) {
						if (finishedCustomers[i].bags[j].groceries[k].isBroken)
							brokenCount++;
					}
				}
			}
		}

		CustomerData fcd = finishedCustomers[finishedCustomers.Length - 1];
		if (bag != null && fcd != null) {
			if (fcd.bags.Count == 0 || bag.bagData != fcd.bags[fcd.bags.Count - 1]) {
				for (int k=0; k<bag.bagData.groceries.Count; k++) {
					if (bag.bagData.groceries[k].isBroken)
						brokenCount++;
				}				
			}
		}

		return brokenCount;
	}

	/// <summary>
	/// Tallies broken groceries by groceryType, with the same double-count rule as GetBrokenItems;
	/// groceryType values must be below 10 to index the tally. Two broken items of type 2 and one
	/// of type 5 give {2=2, 5=1}, and none gives {}.
	/// </summary>
	protected string GetBrokenItemList() {
		string ret = string.Empty;
		int[] ary = new int[10];

		for (int i=0; i<finishedCustomers.Length; i++) {
			if (finishedCustomers[i] != null) {
				for (int j=0; j<finishedCustomers[i].bags.Count; j++) {
					for (int k=0; k<finishedCustomers[i].bags[j].groceries.Count; k++) {
						if (finishedCustomers[i].bags[j].groceries[k].isBroken)
							ary[(int)finishedCustomers[i].bags[j].groceries[k].groceryType]++;
					}
				}
			}
		}

		CustomerData fcd = finishedCustomers[finishedCustomers.Length - 1];
		if (bag != null && fcd != null) {
			if (fcd.bags.Count == 0 || bag.bagData != fcd.bags[fcd.bags.Count - 1]) {
				for (int k=0; k<bag.bagData.groceries.Count; k++) {
					if (bag.bagData.groceries[k].isBroken)
						ary[(int)bag.bagData.groceries[k].groceryType]++;
				}				
			}
		}

		for (int i=0; i<ary.Length; i++) {
			if (ary[i] > 0) {
				ret += i.ToString() + "=" + ary[i].ToString() + ", ";
			}
		}
		// Drops the trailing ", " before wrapping the list in braces.
		ret = "{" + (ret.Length > 0 ? ret.Substring(0, ret.Length - 2) : ret) + "}";
		ary = null;
		return ret;
	}
	
	#endregion
	
	#region Android
	
	/// <summary>
	/// The first and third Android buttons open the pause screen; the second gets no handler.
	/// </summary>
	public void AndroidButtons_Set() {
		DeviceManager.Android_Buttons_Set(
			delegate {
				ShowPauseScreen();
			},
			null,
			delegate {
				ShowPauseScreen();
			}
		);
	}
	
	#endregion
	
	#region Internal Controls Test
	
	/// <summary>
	/// Sets both outcome flags and forceStop, so DoGameplay skips its final check and keeps this
	/// success.
	/// </summary>
	private void EndLevel_Success () {
		forceStop = true;
		
		shiftSuccess = true;
		shiftEnded = true;
	}
	
	/// <summary>
	/// Same as EndLevel_Success, but forces a failure.
	/// </summary>
	private void EndLevel_Failure () {
		forceStop = true;
		
		shiftSuccess = false;
		shiftEnded = true;
	}
	
	#endregion
}
