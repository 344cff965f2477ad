/*
 * Runs the timed frenzy round: it builds the scene, panels and HUD, then drives intro, powerup
 * choice, play, time-up and results through the base mode's state hooks. Static match handlers are
 * called with matched groceries. They check the match, play effects and sound, drop coin and time
 * pickups, and pass a gold-based multiplier to the scoring rules. All static members reach the
 * live mode through inst, so they only work while the component is enabled. Powerups chosen before
 * play are copied into on-screen instances that later hooks activate. InterruptGameplay and
 * ResumeGameplay pause and restart dragging, timers and the conveyor around tutorials and the end
 * of the round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// FrenzyMode -- Handles FrenzyMode gameplay.
/// </summary>
public class FrenzyMode : BAG_BaseMode {
	/// <summary>
	/// Set in Enabled and cleared in Disabled; every static handler below dereferences it, so they
	/// must not run while the mode is disabled.
	/// </summary>
	public static FrenzyMode inst;
	
	public float goldGrocerySpawnChance = 0.1f;
	
	/// <summary>
	/// Chances are compared against Random.value, so 0.25 spawns a time pickup on about a quarter
	/// of three-matches and 1.0 on every four-match; five-matches ignore these and always spawn
	/// one.
	/// </summary>
	public float match3TimeBonusChance = 0.25f;
	public float match4TimeBonusChance = 0.5f;
	public float match5TimeBonusChance = 1.0f;
	
	public float[] coinScoreBonusTiers;
	
	public FrenzyResources resources;
	
	[HideInInspector] public FrenzyEnvironment environment;
	[HideInInspector] public FrenzyIntro frenzyIntro;
	[HideInInspector] public FrenzyPowerupScreen frenzyPowerups;
	[HideInInspector] public FrenzyPause frenzyPause;
	[HideInInspector] public FrenzyResults frenzyResults;
	[HideInInspector] public FrenzyUpsell frenzyUpsell;
	[HideInInspector] public MultiplierHUD multiplierHUD;
	[HideInInspector] public MultiplierRoller multiplierRoller;
	[HideInInspector] public FrenzyLeaderboard leaderboard;
	
	public bool doTutorialFlow = true;
	
	/// <summary>
	/// Filled by PopulatePowerups with the spawned instances, sorted by descending priority; it
	/// stays null until gameplay starts, which is why EndConditionMet checks it.
	/// </summary>
	private List<Powerup> selectedPowerups = null;
	/// <summary>
	/// Set once the timer has run out and no powerup added time; it stops three-match time pickups
	/// and new bags.
	/// </summary>
	private bool timeUp = false;
	
	/// <summary>
	/// Groceries queued by AddToConveyor; PlayShift feeds these to the conveyor before any of the
	/// customer's groceries.
	/// </summary>
	private List<GameObject> addToConveyor = new List<GameObject>();
	
	/// <summary>
	/// Holds both the spawned powerup instances and the empty placeholder slots, so HidePowerups
	/// can slide every slot off screen together.
	/// </summary>
	private List<GameObject> selectedPowerupsUI = new List<GameObject>();
	
	private int startingCoins;
	private int endingCoins;
	
	/// <summary>
	/// Sound handle from SetupEnvironment; -1 until the looping ambient sound has been started.
	/// </summary>
	private int ambientBirdsSoundInstance = -1;
	
	/// <summary>
	/// Uses any scoring component already on the object and adds the frenzy scoring hooks only when
	/// none is present. The roller is added before base.Initialize runs.
	/// </summary>
	protected override void Initialize () {
		scoringRules = GetComponent<BAG_BaseScoringRules>();
		if(scoringRules == null) {
			scoringRules = gameObject.AddComponent<BAG_FrenzyScoringHooks>();
		}
		
		multiplierRoller = gameObject.AddComponent<MultiplierRoller>();
		
		base.Initialize();
	}
	
	#region MonoBehaviour methods
	protected override void Enabled() {
		base.Enabled();
		inst = this;
		
		EventManager.AddListener(OnGroceryBroken, EventKind.EventGroceryBroken);
	}
	protected override void Disabled() {
		base.Disabled();
		inst = null;
		
		EventManager.RemoveListener(OnGroceryBroken, EventKind.EventGroceryBroken);
	}
	#endregion
	
	#region Match handlers
	/// <summary>
	/// Handles a three-match: the groceries glow, then burst, a time pickup may drop at a random
	/// one, and scoring gets a multiplier that doubles per gold grocery, so a match holding two
	/// gold groceries scores with 1 × 2 × 2 = 4.
	/// </summary>
	public static void MatchedThree(List<BAG_Grocery> matched) {
		if(!IsMatchValid(matched)) {
			return;
		}
		
		// Takes the groceries out of matching at once, because their removal only happens later in
		// the glow callback of Match3VFX and they must not join another match meanwhile.
		for(int i=0; i < matched.Count; ++i) {
			matched[i].includeInMatching = false;
		}
		
		PickupMatchThree(matched[Random.Range(0, matched.Count)]);
		Match3VFX(matched);
		Match3SFX(matched[0].groceryData.groceryType);
		
		int multiplier = 1;
		for(int i=0; i < matched.Count; ++i) {
			if(matched[i].frenzyState == GroceryFrenzyState.GOLD) {
				multiplier = multiplier * 2;
			}
		}
		
		inst.scoringRules.MatchThree(matched, multiplier);
	}
	
	/// <summary>
	/// Handles a four-match: one grocery is kept and turned gold while the others are pulled out of
	/// the bag and fly into it.
	/// </summary>
	public static void MatchedFour(List<BAG_Grocery> matched) {
		if(!IsMatchValid(matched)) {
			return;
		}
		
		// The kept grocery is the lowest one nearest the grid's middle; the others are removed
		// from the bag right away and animated away by Match4VFX.
		BAG_Grocery goldGrocery = ChooseGoldGrocery(matched);
		for(int i=0; i < matched.Count; ++i) {
			if(matched[i] != goldGrocery) {
				matched[i].RemoveFromBag();
				matched[i].includeInMatching = false;
			}
		}
		
		Match4VFX(matched, goldGrocery);
		Match4SFX();
		goldGrocery.SetGoldState(GroceryFrenzyState.GOLD, (Managers.Game.currentShift as FrenzyMode).GetGoldMaterial(goldGrocery.groceryData.groceryType));
		PickupMatchFour(goldGrocery);
		
		// This loop runs after the kept grocery was given the GOLD state above, so its new state
		// is what is counted here; an extra gold grocery among the other three doubles the
		// multiplier again.
		int multiplier = 1;
		for(int i=0; i < matched.Count; ++i) {
			if(matched[i].frenzyState == GroceryFrenzyState.GOLD) {
				multiplier = multiplier * 2;
			}
		}
		
		inst.scoringRules.MatchFour(matched, multiplier);
	}
	
	/// <summary>
	/// Handles a five-match by clearing every grocery in the bag, not just the matched ones, while
	/// the multiplier is still counted from the matched groceries only.
	/// </summary>
	public static void MatchedFive(List<BAG_Grocery> matched) {
		if(!IsMatchValid(matched)) {
			return;
		}
		
		// Copies the owners into a separate list first, because RemoveFromBag changes the bag's
		// grocery list that is being walked.
		List<BAG_Grocery> allGroceriesInBag = new List<BAG_Grocery>();
		Bag inBag = inst.bag;
		for(int i=0; i < inBag.bagData.groceries.Count; ++i) {
			allGroceriesInBag.Add(inBag.bagData.groceries[i].owner);
		}
		
		for(int i=0; i < allGroceriesInBag.Count; ++i) {
			allGroceriesInBag[i].RemoveFromBag();
			allGroceriesInBag[i].includeInMatching = false;
		}
		
		Match5VFX(allGroceriesInBag);
		Match5SFX();
		// The guaranteed time pickup is placed at the transform of the first grocery that was in
		// the bag.
		PickupMatchFive(allGroceriesInBag[0]);
		
		int multiplier = 1;
		for(int i=0; i < matched.Count; ++i) {
			if(matched[i].frenzyState == GroceryFrenzyState.GOLD) {
				multiplier = multiplier * 2;
			}
		}
		
		inst.scoringRules.MatchFive(matched, multiplier);
	}
	#endregion
	
	/// <summary>
	/// Grows one bounds box around all matched colliders so the burst particles appear at the
	/// group's centre. Each grocery's glow callback spawns its own particle instance there, so a
	/// three-match yields three overlapping bursts. Each callback also drops a big coin if that
	/// grocery was gold, and then removes the grocery and blows it out of the bag.
	/// </summary>
	public static void Match3VFX(List<BAG_Grocery> matched) {
		if(matched == null || matched.Count <= 0) {
			return;
		}
		
		Bounds collectiveBounds = matched[0].GetColliderBounds();
		
		for(int i=1; i < matched.Count; ++i) {
			collectiveBounds.Encapsulate(matched[i].GetColliderBounds());
		}
		
		for(int i=0; i < matched.Count; ++i) {
			matched[i].PerformGlowEffect(1, 0.2f, 0, (BAG_Grocery grocery) => {
				if(inst.resources.match3Particles != null) {
					GameObject.Instantiate(inst.resources.match3Particles, collectiveBounds.center, Quaternion.identity);
				}
				
				if(grocery.frenzyState == GroceryFrenzyState.GOLD) {
					PickupGoldGroceryMatched(grocery);
				}
				
				grocery.RemoveFromBag();
				grocery.StopAllAudio();
				grocery.ExplodeFromBag();
			});
		}
	}
	/// <summary>
	/// With no chosen grocery this falls back to the three-match effect. Otherwise the particles
	/// are parented to the gold grocery so they follow it.
	/// </summary>
	public static void Match4VFX(List<BAG_Grocery> matched, BAG_Grocery goldGrocery) {
		if(goldGrocery == null) {
			Match3VFX(matched);
			return;
		}
		
		if(inst.resources.match4Particles != null) {
			GameObject attachment = GameObject.Instantiate(inst.resources.match4Particles, goldGrocery.GetColliderBounds().center, Quaternion.identity) as GameObject;
			
			if(goldGrocery != null) {
				attachment.transform.parent = goldGrocery.transform;
			}
		}
		
		if(matched != null) {
			for(int i=0; i < matched.Count; ++i) {
				if(matched[i] != goldGrocery) {
					matched[i].PerformGlowEffect(1, 0.8f, 0, null);
					// The grocery is stored in the animation's Data, so the completion callback
					// knows which grocery to report to scoring and destroy after its 0.4 second
					// flight toward the gold grocery.
					AnimatePosition.Do(matched[i].gameObject, EZAnimation.ANIM_MODE.To, goldGrocery.transform.position, EZAnimation.quarticIn, 0.4f, 0, null, (EZAnimation anim) => {
						Managers.Game.currentShift.scoringRules.GroceryRemoved((anim.Data as BAG_Grocery).groceryData);
						(anim.Data as BAG_Grocery).Destruct();
					}).Data = matched[i];
					if(matched[i].frenzyState == GroceryFrenzyState.GOLD) {
						PickupGoldGroceryMatched(matched[i]);
					}
					// Shrinks to zero over 0.6 seconds, longer than the 0.4 second move, so the
					// grocery is destroyed by the move callback before it is fully shrunk.
					AnimateScale.Do(matched[i].gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.backIn, 0.6f, 0, null, null);
				}
			}
		}
	}
	/// <summary>
	/// Shakes the camera, hands every grocery to physics so it falls freely, and plays the
	/// environment's swipe; the groceries were already removed from the bag by MatchedFive.
	/// </summary>
	public static void Match5VFX(List<BAG_Grocery> matched) {
		if(matched == null || matched.Count == 0) {
			return;
		}
		
		Bounds collectiveBounds = matched[0].GetColliderBounds();
		
		for(int i=1; i < matched.Count; ++i) {
			collectiveBounds.Encapsulate(matched[i].GetColliderBounds());
		}
		
		
		Crash.Do(Managers.CameraGO, Vector3.one * 0.5f, 1f, 0f);
		
		
		for(int i=0; i < matched.Count; ++i) {
			matched[i].SetPhysics(true);
		}
		
		inst.environment.TentacleSwipe();
	}
	
	/// <summary>
	/// Plays the shared match sound and then the sound set for this grocery type; either one is
	/// skipped when its clip is null.
	/// </summary>
	private static void Match3SFX(GroceryType groceryType) {
		if(inst.resources.match3Sfx != null) {
			Managers.Audio.PlaySound(inst.resources.match3Sfx);
		}
		
		AudioClip aud = inst.GetMatch3AudioClip(groceryType);
		if(aud != null) {
			Managers.Audio.PlaySound(aud);
		}
	}
	private static void Match4SFX() {
		if(inst.resources.match4Sfx != null) {
			Managers.Audio.PlaySound(inst.resources.match4Sfx);
		}
	}
	private static void Match5SFX() {
		if(inst.resources.match5Sfx != null) {
			Managers.Audio.PlaySound(inst.resources.match5Sfx);
		}
	}
	
	/// <summary>
	/// A gold grocery that gets matched drops the big coin, while OnGroceryBroken drops the small
	/// coin when a gold grocery breaks.
	/// </summary>
	public static void PickupGoldGroceryMatched(BAG_Grocery atGrocery) {
		GameObject.Instantiate(inst.resources.bigCoinPrefab, atGrocery.GetColliderBounds().center, inst.resources.bigCoinPrefab.transform.rotation);
	}
	public static void PickupGoldGroceryBroken(BAG_Grocery atGrocery) {
		GameObject.Instantiate(inst.resources.smallCoinPrefab, atGrocery.GetColliderBounds().center, inst.resources.smallCoinPrefab.transform.rotation);
	}
	/// <summary>
	/// Random.value lies in the range 0 to 1, so the spawn rate follows match3TimeBonusChance; no
	/// time pickup spawns once time is up.
	/// </summary>
	private static void PickupMatchThree(BAG_Grocery atGrocery) {
		if(Random.value <= inst.match3TimeBonusChance && !inst.timeUp) {
			GameObject.Instantiate(inst.resources.timePickupPrefab, atGrocery.GetColliderBounds().center, inst.resources.timePickupPrefab.transform.rotation);
		}
	}
	private static void PickupMatchFour(BAG_Grocery atGrocery) {
		if(Random.value <= inst.match4TimeBonusChance) {
			GameObject.Instantiate(inst.resources.timePickupPrefab, atGrocery.GetColliderBounds().center, inst.resources.timePickupPrefab.transform.rotation);
		}
	}
	private static void PickupMatchFive(BAG_Grocery atGrocery) {
		GameObject.Instantiate(inst.resources.timePickupPrefab, atGrocery.transform.position, inst.resources.timePickupPrefab.transform.rotation);
	}
	
	/// <summary>
	/// Doubles the scoring multiplier each time the current group is completed, with a cap of 8.
	/// From 1 it goes to 2 and the HUD moves on to the next group. From 4 it goes to 8, the group
	/// label hides and only the multiplier label shows.
	/// </summary>
	public static void GotMultiplierGroup() {
		inst.multiplierRoller.GotCurrentGroup();
		int m = inst.scoringRules.GetMultiplier();
		int newM = m*2;
		if(newM <= 8) {
			inst.scoringRules.SetMultiplier(newM);
		}
		
		if(newM < 8) {
			inst.multiplierHUD.NextMultiplier(inst.multiplierRoller, newM);
		} else {
			inst.multiplierHUD.HideGroupLabel(0.5f);
			inst.multiplierHUD.SetMultiplierLabel(newM);
		}
	}
	
	#region Helper functions
	/// <summary>
	/// A single grocery that is broken, still falling or held by the player makes the whole match
	/// invalid. Every element is checked and no loop ends early.
	/// </summary>
	private static bool IsMatchValid(List<BAG_Grocery> matched) {
		bool valid = true;
		for(int i=0; i < matched.Count; ++i) {
			if(matched[i].groceryData.isBroken) {
				valid = false;
			}
			if(matched[i].falling) {
				valid = false;
			}
			if(Managers.GroceryDrag.IsDraggingGrocery() && Managers.GroceryDrag.draggedGrocery == matched[i]) {
				valid = false;
			}
		}
		
		return valid;
	}
	
	/// <summary>
	/// Picks the grocery with the lowest bottom row, then among groceries on that row the one whose
	/// left column is closest to half of gridX. With bottom rows 2, 1, 1 and 3, left columns 4, 2
	/// and 5 for the tied pair, and gridX 6, the midpoint is 3, so the grocery in column 2
	/// (distance 1) beats column 5 (distance 2). Ties keep the earlier grocery, and an empty list
	/// returns null.
	/// </summary>
	private static BAG_Grocery ChooseGoldGrocery(List<BAG_Grocery> matched) {
		BAG_Grocery bottomMidGrocery = null;
		
		// Sentinel that is larger than any real row, so the first grocery always becomes the
		// starting candidate.
		int lowestFloor = 99999;
		for(int i=0; i < matched.Count; ++i) {
			int currFloor = Managers.Game.currentShift.grid.GetBottomRow(matched[i]);
			if(currFloor < lowestFloor) {
				lowestFloor = currFloor;
				bottomMidGrocery = matched[i];
			}
		}
		
		BAG_Grocery goldGrocery = null;
		
		if(bottomMidGrocery != null) {
			float gridMid = Managers.Game.currentShift.grid.gridX / 2;
			
			BAG_Grocery closestToMid = bottomMidGrocery;
			float currMaxDist = Mathf.Abs(Managers.Game.currentShift.grid.GetLeftColumn(closestToMid) - gridMid);
			for(int i=0; i < matched.Count; ++i) {
				int currFloor = Managers.Game.currentShift.grid.GetBottomRow(matched[i]);
				if(currFloor == lowestFloor) {
					float currMatchedDist = Mathf.Abs(Managers.Game.currentShift.grid.GetLeftColumn(matched[i]) - gridMid);
					if(currMatchedDist < currMaxDist) {
						currMaxDist = currMatchedDist;
						closestToMid = matched[i];
					}
				}
			}
			goldGrocery = closestToMid;
		}
		
		return goldGrocery;
	}
	#endregion
	
	
	#region BAG_BaseMode methods
	/// <summary>
	/// Starts the music and the looping ambient sound at 0.4 volume, then spawns the shared
	/// environment and conveyor. The conveyor is raised 40 units so StartShift can drop it into
	/// view.
	/// </summary>
	protected override void SetupEnvironment() {
		Managers.Audio.PlayMusicSequence("level.frenzy", null, resources.musicClips, true, 0.5f, false);
		ambientBirdsSoundInstance = Managers.Audio.PlaySound(resources.ambientBirdsSfx, true, true);
		Managers.Audio.SetSfxVolume(ambientBirdsSoundInstance, 0.4f);
		GameObject.Instantiate(Settings.Gameplay.baseEnvironmentPrefab);
		GameObject.Instantiate(Settings.Gameplay.conveyorPrefab);
		conveyor = GameObject.FindGameObjectWithTag("Conveyor").GetComponent<BAG_Conveyor>();
		conveyor.transform.Translate(Vector3.up * 40f);
		
		backgroundGO = GameObject.Instantiate(resources.environmentPrefab) as GameObject;
		environment = backgroundGO.GetComponent<FrenzyEnvironment>();
	}
	
	/// <summary>
	/// Creates every frenzy panel at start and hides it at once. The intro and powerup screens hide
	/// through coroutines, the rest hide directly. The leaderboard is placed off to the side at x =
	/// -40.
	/// </summary>
	protected override void SetupPanels() {
		GameObject leaderboardGO = GameObject.Instantiate(
			resources.leaderboardPrefab,
			new Vector3(-40, 0f, 0f),
			Quaternion.identity
		) as GameObject;
		leaderboard = leaderboardGO.GetComponent<FrenzyLeaderboard>();
		
		GameObject introGO = GameObject.Instantiate(
			resources.introPrefab,
			Vector3.zero,
			Quaternion.identity
		) as GameObject;
		frenzyIntro = introGO.GetComponent<FrenzyIntro>();
		StartCoroutine(frenzyIntro.Hide());
		
		GameObject powerupsGO = GameObject.Instantiate(
			resources.powerupScreenPrefab,
			Vector3.zero,
			Quaternion.identity
		) as GameObject;
		frenzyPowerups = powerupsGO.GetComponent<FrenzyPowerupScreen>();
		StartCoroutine(frenzyPowerups.Hide());
		
		GameObject pauseGO = GameObject.Instantiate(
			resources.pauseScreenPrefab,
			Vector3.zero,
			Quaternion.identity
		) as GameObject;
		frenzyPause = pauseGO.GetComponent<FrenzyPause>();
		frenzyPause.Hide();
		
		GameObject resultsGO = GameObject.Instantiate(
			resources.resultsScreenPrefab,
			Vector3.zero,
			Quaternion.identity
		) as GameObject;
		frenzyResults = resultsGO.GetComponent<FrenzyResults>();
		frenzyResults.Hide();
		
		GameObject upsellGO = GameObject.Instantiate(
			resources.upsellScreenPrefab,
			Vector3.zero,
			Quaternion.identity
		) as GameObject;
		frenzyUpsell = upsellGO.GetComponent<FrenzyUpsell>();
		frenzyUpsell.Hide();
	}
	
	/// <summary>
	/// On a first tutorial run the multiplier HUD is never created and multiplier groups are off.
	/// Later code checks multiplierHUD for null for this reason.
	/// </summary>
	protected override void SetupHUD() {
		base.SetupHUD();
		
		if(shiftData.successfulPlaythroughs > 0 || !doTutorialFlow) {
			GameObject multiplierHUDGO = GameObject.Instantiate(resources.multiplierHUDPrefab) as GameObject;
			multiplierHUD = multiplierHUDGO.GetComponent<MultiplierHUD>();
		}
		
		if(shiftData.successfulPlaythroughs == 0 && doTutorialFlow) {
			MultiplierRoller.groupsEnabled = false;
		} else {
			MultiplierRoller.groupsEnabled = true;
		}
	}
	
	/// <summary>
	/// Reuses a bag found by tag in the scene, moves it to the bag prefab's position and raises it
	/// 40 units so StartShift can drop it in. The grid is taken from the bag's children.
	/// </summary>
	protected override void SetupBag() {
		// Get the bag from the scene
		if(bag == null) {
			GameObject bagGO = GameObject.FindGameObjectWithTag("Bag");
			if(bagGO != null) {
				bag = bagGO.GetComponent<Bag>();
			}
		}
		
		if(bag != null) {
			bag.transform.position = Settings.Gameplay.bagPrefab.transform.position;
			bag.transform.Translate(Vector3.up * 40f);
			
			grid = bag.GetComponentInChildren<BAG_Grid>();
		}
	}
	#endregion
	
	#region Event listeners
	/// <summary>
	/// Only gold groceries react when broken, dropping a small coin; other states are ignored.
	/// </summary>
	void OnGroceryBroken(EventBase evtBase) {
		EventGroceryBroken evt = (EventGroceryBroken)evtBase;
		
		BAG_Grocery owner = evt.groceryData.owner;
		switch(owner.frenzyState) {
			case GroceryFrenzyState.GOLD: PickupGoldGroceryBroken(owner); break;
		}
	}
	#endregion
	
	#region State flow
	/// <summary>
	/// A restart after at least one successful playthrough skips the intro and clears the restart
	/// flag. The first tutorial run goes from the intro straight into play. Other runs go from the
	/// intro to powerup selection. Backing out of the intro returns to the main menu.
	/// </summary>
	protected override void ShowIntroScreen() {
		if(!Managers.Game.restartedShift || shiftData.successfulPlaythroughs == 0) {
			environment.SetState(FrenzyEnvironment.EnvironmentState.Intro);
			if(shiftData.successfulPlaythroughs == 0 && doTutorialFlow) {
				frenzyIntro.Show(StartGameplay, () => {
					Managers.Game.SetState(GameState.MAIN_MENU);
				});
			} else {
				frenzyIntro.Show(ShowPowerupScreen, () => {
					Managers.Game.SetState(GameState.MAIN_MENU);
				});
			}
		} else {
			Managers.Game.restartedShift = false;
			ShowPowerupScreen();
		}
	}
	
	/// <summary>
	/// The powerup screen's back action returns to ShowIntroScreen, so the two screens can move
	/// back and forth until play starts.
	/// </summary>
	private void ShowPowerupScreen() {
		environment.SetState(FrenzyEnvironment.EnvironmentState.Powerups);
		frenzyPowerups.Show(StartGameplay, ShowIntroScreen);
	}
	
	protected override void ShowPauseScreen() {
		Managers.Game.PauseGame();
		if(frenzyPause != null) {
			frenzyPause.Show();
		}
	}
	
	/// <summary>
	/// Records the coin balance before play so the results and analytics can report coins earned.
	/// It places the powerups and drops the bag and conveyor 40 units into view. It then either
	/// runs a tutorial sequence or waits 1.2 seconds and activates passive powerups.
	/// </summary>
	protected override IEnumerator StartShift() {
		BAG_HUD.instance.Show();
		BAG_HUD.instance.DisableStars();
		
		Managers.Grouping.SetFrenzyEnabled(true);
		
		startingCoins = CurrencyManager.GetCurrency();
		
		if(multiplierHUD != null) {
			multiplierHUD.SetGroupNameLabel(MultiplierRoller.CurrentGroup.triggerVFXTextLocalized);
			multiplierHUD.Show(1.0f);
		}
		
		PopulatePowerups();
		
		if(bag != null) {
			AnimatePosition.Do(bag.gameObject, EZAnimation.ANIM_MODE.By, Vector3.down * 40f, EZAnimation.bounceOut, 1f, 0f, null, null);
		}
		if(conveyor != null) {
			AnimatePosition.Do(conveyor.gameObject, EZAnimation.ANIM_MODE.By, Vector3.down * 40f, EZAnimation.quarticIn, 1f, 0f, null, null);
		}
		
		environment.SetState(FrenzyEnvironment.EnvironmentState.Gameplay);
		
		bool showingTutorial = false;
		
		// Tutorial pages are picked by playthrough count: the welcome pages on the first run, the
		// multiplier tutorial on the second, and the coins page later if it has not been seen.
		// Each pauses play and resumes once the popup queue empties.
		if(doTutorialFlow) {
			if(shiftData.successfulPlaythroughs == 0) {
				yield return new WaitForSeconds(1f);
				AnalyticsManager.Frenzy_Tutorial_Welcome();
				InterruptGameplay();
				// Show welcome screen
				PopupManager.ClearPopupQueue();
				PopupCatalog.Popup_Tutorial_Welcome();
				PopupCatalog.Popup_Tutorial_Match345();
				PopupCatalog.Popup_Tutorial_Coins();
				PopupManager.SetQueueEmptyCallback(() => {
					ResumeGameplay();
				});
				showingTutorial = true;
			} else if(shiftData.successfulPlaythroughs == 1) {
				InterruptGameplay();
				// Show multiplier tutorial
				List<Group> predefinedGroups = new List<Group>();
				predefinedGroups.Add(Managers.Grouping.FindGroup(GroceryType.MILK, GroceryType.OJ));
				predefinedGroups.Add(Managers.Grouping.FindGroup(GroceryType.WATERMELON, GroceryType.WATERMELON));
				predefinedGroups.Add(Managers.Grouping.FindGroup(GroceryType.OJ, GroceryType.OJ, GroceryType.OJ));
				multiplierRoller.SetPredefinedGroupList(predefinedGroups);
				multiplierRoller.Roll();
				multiplierHUD.SetGroupNameLabel(MultiplierRoller.CurrentGroup.triggerVFXTextLocalized);
				yield return new WaitForSeconds(1f);
				AnalyticsManager.Frenzy_Tutorial_Multiplier();
				// The HUD is pulled 30 units forward and onto the Overlay layer so it shows above
				// the popup. The empty-queue callback below undoes the same offsets and layer.
				multiplierHUD.transform.Translate(Vector3.back * 30f);
				multiplierHUD.transform.Translate(Vector3.up * 0.5f);
				Util.SetLayerRecursively(multiplierHUD.gameObject, "Overlay");
				PopupManager.ClearPopupQueue();
				PopupCatalog.Popup_Tutorial_Multiplier();
				PopupManager.SetQueueEmptyCallback(() => {
					ResumeGameplay();
					multiplierHUD.transform.Translate(Vector3.forward * 30f);
					multiplierHUD.transform.Translate(Vector3.down * 0.5f);
					Util.SetLayerRecursively(multiplierHUD.gameObject, "Background");
					// Passive powerups wait until the tutorial is closed, because the normal path
					// at the end of this method is skipped while a tutorial shows.
					StartCoroutine(ActivatePassivePowerups());
				});
				showingTutorial = true;
			} else if(shiftData.successfulPlaythroughs > 1 && !Managers.Profile.Tutorial_SawCoinsTutorial_Get()) {
				InterruptGameplay();
				PopupCatalog.Popup_Tutorial_Coins();
				PopupManager.SetQueueEmptyCallback(() => {
					ResumeGameplay();
					StartCoroutine(ActivatePassivePowerups());
				});
				showingTutorial = true;
			}
		}
		
		if(!showingTutorial) {
			yield return new WaitForSeconds(1.2f);
			
			yield return StartCoroutine(ActivatePassivePowerups());
		}
	}
	
	/// <summary>
	/// Serves one customer. Each frame, at most one grocery goes onto the conveyor once it is
	/// ready, and queued groceries from AddToConveyor come before the customer's own. The loop runs
	/// until shiftEnded is set elsewhere.
	/// </summary>
	protected override IEnumerator PlayShift() {
		customers[0].BeginCustomer();
		gameplayState = GameplayState.PLACEMENT;
		
		while(!shiftEnded) {
			if(addToConveyor.Count > 0) {
				if(conveyor.ReadyToSpawnGrocery()) {
					conveyor.SpawnGrocery(addToConveyor[0]);
					addToConveyor.RemoveAt(0);
				}
			} else if(customers[0].HasGroceries() && conveyor.ReadyToSpawnGrocery()) {
				conveyor.SpawnGrocery(customers[0].GetNextGroceryObject());
			}
			yield return null;
		}
		
		customers[0].EndCustomer();
		finishedCustomers[currentCustomerIndex] = customers[0].customerData;
		yield break;
	}
	
	/// <summary>
	/// Removes every pickup still on screen and records the ending coin balance. It counts how
	/// often each powerup name was chosen for analytics. Dictionary.Add throws if two resource
	/// powerups share a name.
	/// </summary>
	protected override IEnumerator EndShift() {
		BAG_HUD.instance.Hide();
		
		if(multiplierHUD != null) {
			multiplierHUD.Hide(0.5f);
		}
		
		FrenzyPickup[] pickups = GameObject.FindObjectsOfType(typeof(FrenzyPickup)) as FrenzyPickup[];
		for(int i=0; i < pickups.Length; ++i) {
			GameObject.Destroy(pickups[i].gameObject);
		}
		
		endingCoins = CurrencyManager.GetCurrency();
		
		HidePowerups();
		
		Dictionary<string, int> powerupCounts = new Dictionary<string, int>();
		for(int i=0; i < resources.powerups.Length; ++i) {
			int count = 0;
			
			for(int j=0; j < selectedPowerups.Count; ++j) {
				if(string.Compare(resources.powerups[i].powerupName, selectedPowerups[j].powerupName) == 0) {
					count++;
				}
			}
			
			powerupCounts.Add(resources.powerups[i].powerupName, count);
		}
		
		AnalyticsManager.Frenzy_Level_End((int)starGoal.goalValue, endingCoins-startingCoins, powerupCounts);
		
		yield break;
	}
	
	protected override IEnumerator ShowResultsScreen() {
		environment.SetState(FrenzyEnvironment.EnvironmentState.Results);
		leaderboard.RefreshPlayerScore();
		yield return new WaitForSeconds(0.2f);
		
		// Restart reloads the level and the other action returns to the main menu; the coin value
		// passed is the amount earned during this round.
		frenzyResults.Show(starGoal.goalValue, shiftDataStart, endingCoins-startingCoins, () => { Managers.Game.ResetLevel(); }, () => { Managers.Game.SetState(GameState.MAIN_MENU); });
	}
	
	/// <summary>
	/// Activates the chosen powerups other than the clear-bag ones from last to first, so lowest
	/// priority goes first. If one puts time back on the clock, the end condition is marked in use
	/// and the round goes on. Only when time is really out are time pickups removed, clear-bag
	/// powerups fired, the time-up text and sound shown, the bag and conveyor sent away, and the
	/// base end sequence started.
	/// </summary>
	protected override IEnumerator EndConditionMet(BAG_Goal endCondition) {
		if(selectedPowerups != null) {
			for(int i=selectedPowerups.Count-1; i >= 0; i--) {
				if(selectedPowerups[i].GetType() != typeof(PowerupClearBag)) {
					yield return StartCoroutine(selectedPowerups[i].Activate());
					if(BAG_HUD.instance.timer.GetTime() > 0) {
						endCondition.inUse = true;
						yield break;
					}
				}
			}
		}
		
		if(BAG_HUD.instance.timer.GetTime() > 0) {
			endCondition.inUse = true;
			yield break;
		}
		
		// TIME'S UP!
		timeUp = true;
		InterruptGameplay();
		
		FrenzyPickup[] pickups = GameObject.FindObjectsOfType(typeof(FrenzyPickup)) as FrenzyPickup[];
		for(int i=0; i < pickups.Length; ++i) {
			if(pickups[i].pickupType == FrenzyPickup.FrenzyPickupType.TIME) {
				GameObject.Destroy(pickups[i].gameObject);
			}
		}
		
		if(selectedPowerups != null) {
			for(int i=selectedPowerups.Count-1; i >= 0; i--) {
				if(selectedPowerups[i].GetType() == typeof(PowerupClearBag)) {
					yield return StartCoroutine(selectedPowerups[i].Activate());
				}
			}
		}
		
		InterruptGameplay();
		
		string localizedTimeUp = LanguageManager.String_TryGetValue("GamePlay.Vfx.TimeUp");
		BAG_TextEffect timeUpEffect = Managers.Gui.CreateTextVFX(TextEffect.PopInPunch, new Color(1.0f, 0.5f, 0.0f), localizedTimeUp, Vector3.up*2f, Vector3.zero, 0f, 1.5f, 1f, SpriteText.Anchor_Pos.Middle_Center);
		BAG_TextEffect timeUpShadow = Managers.Gui.CreateTextVFX(TextEffect.PopInPunch, new Color(0.0f, 0.0f, 0.0f, 0.6f), localizedTimeUp, Vector3.up*2f, Vector3.zero, 0f, 1.5f, 1f, SpriteText.Anchor_Pos.Middle_Center);
		// The same text is spawned a second time in translucent black and nudged down-left as a
		// drop shadow, and both are tilted 8 degrees.
		timeUpShadow.transform.Translate(-0.1f, -0.2f, 0.1f);
		
		timeUpEffect.transform.Rotate(0f, 0f, 8f);
		timeUpShadow.transform.Rotate(0f, 0f, 8f);
		
		Managers.Audio.PlaySound(ResourceManager.gameplayBundle.RetrieveAsset("sfx_level_fail") as AudioClip);
		yield return new WaitForSeconds(2f);
		
		if(bag != null) {
			Managers.Audio.PlaySound(ResourceManager.gameplayBundle.RetrieveAsset("sfx_bag_exit") as AudioClip);
			StartCoroutine(bag.DoBagFinish());
		}
		
		if(conveyor != null) {
			for(int i=0; i < conveyor.groceriesOnConveyor.Count; ++i) {
				conveyor.groceriesOnConveyor[i].StopAllAudio();
			}
			conveyor.Hide();
		}
		
		yield return new WaitForSeconds(0.5f);
		
		ResumeGameplay();
		
		StartCoroutine(base.EndConditionMet(endCondition));
	}
	#endregion
	
	/// <summary>
	/// Game Center gets the score only when the shift pack maps to a non-empty leaderboard ID.
	/// Facebook always gets it, and the Facebook rank info is recorded whether or not the post
	/// succeeded.
	/// </summary>
	protected override void ReportScores() {
		string leaderboardID = SocialGamingManager.Leaderboards_LeaderboardIDFromPack(Managers.Game.currentShiftPack);
		
		if(leaderboardID != string.Empty) {
			GameCenterControl.PostScore((int)starGoal.goalValue, leaderboardID);
		}
		
		FacebookControl.PostScore((int)starGoal.goalValue, delegate(bool success) {
			if(success) {
				Debug.Log("Score of " + starGoal.goalValue + " was successfully posted to Facebook!");
			}
			
			leaderboard.RecordFacebookRankInfo();
		});
	}

	/// <summary>
	/// The first run gets only the clear-bag powerups from resources, and later runs get the
	/// player's choice. Each is copied into a new instance, and the list entry is replaced by that
	/// instance so later activation works on the on-screen copy. Slots stack upward 2.2 units apart
	/// and slide in 0.2 seconds after each other. Empty placeholders then fill up to three slots,
	/// so one chosen powerup gets two empty slots.
	/// </summary>
	private void PopulatePowerups() {
		Vector3 basePowerupWorldPosition = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.15f, 0f));
		basePowerupWorldPosition.z = -8;
		basePowerupWorldPosition.x+=1;
		int added = 0;
		float delay = 0;
		
		if(shiftData.successfulPlaythroughs == 0) {
			selectedPowerups = new List<Powerup>();
			for(int i=0; i < resources.powerups.Length; ++i) {
				if(resources.powerups[i].GetType() == typeof(PowerupClearBag)) {
					selectedPowerups.Add(resources.powerups[i]);
				}
			}
		} else {
			selectedPowerups = frenzyPowerups.GetSelectedPowerups();
		}
			
		// Sorts by descending priority; ActivatePassivePowerups and EndConditionMet walk the list
		// backwards, so lower priority runs first.
		selectedPowerups.Sort((Powerup x, Powerup y) => {
			if(x.priority > y.priority) return -1;
			return x.priority < y.priority ? 1 : 0;
		});
		
		for(int i=0; i < selectedPowerups.Count; ++i) {
			GameObject go = Instantiate(selectedPowerups[i].gameObject) as GameObject;
			selectedPowerupsUI.Add(go);
			
			// Create the powerup informational entity
			selectedPowerups[i] = go.GetComponent<Powerup>();
			selectedPowerups[i].Select();
			
			// Position it
			selectedPowerups[i].transform.parent = null;
			selectedPowerups[i].transform.localScale = Vector3.one * 0.55f;
			selectedPowerups[i].transform.position = new Vector3(-50f, 0f, 0f);
			AnimatePosition.Do(selectedPowerups[i].gameObject, EZAnimation.ANIM_MODE.FromTo, basePowerupWorldPosition + Vector3.left * 5f, basePowerupWorldPosition, EZAnimation.backOut, 0.5f, delay, null, null);
			delay+= 0.2f;
			basePowerupWorldPosition.y += 2.2f;
			
			selectedPowerups[i].gameObject.SetActiveRecursively(true);
			selectedPowerups[i].EnableUI();
			selectedPowerups[i].SetUsedDelegate(OnPowerupUsed);
			selectedPowerups[i].GetComponent<SpriteBase>().SetColor(Color.white);
			added++;
		}
		
		while(added < 3) {
			GameObject emptyPowerup = Instantiate(resources.emptyPowerupPrefab, basePowerupWorldPosition, Quaternion.identity) as GameObject;
			selectedPowerupsUI.Add(emptyPowerup);
			emptyPowerup.transform.localScale = Vector3.one * 0.8f;
			
			added++;
			basePowerupWorldPosition.y += 2.2f;
		}
	}
	/// <summary>
	/// Brings the used powerup one unit toward the camera, nudges it right and grows it to 1.8
	/// times its size. Once grown, it shrinks to zero and fades every child sprite to transparent.
	/// </summary>
	private void OnPowerupUsed(Powerup powerup) {
		powerup.transform.Translate(Vector3.back);
		Vector3 origScale = powerup.transform.lossyScale;
		AnimatePosition.Do(powerup.gameObject, EZAnimation.ANIM_MODE.By, Vector3.right, EZAnimation.linear, 0.5f, 0f);
		AnimateScale.Do(powerup.gameObject, EZAnimation.ANIM_MODE.To, origScale * 1.8f, EZAnimation.circIn, 0.5f, 0f, null, (anim) => {
			AnimateScale.Do(powerup.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quarticOut, 0.5f, 0.2f);
			SpriteBase[] sprites = powerup.GetComponentsInChildren<SpriteBase>();
			for(int i=0; i < sprites.Length; ++i) {
				FadeSprite.Do(sprites[i], EZAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), EZAnimation.linear, 0.3f, 0.1f, null, null);
			}
		});
	}
	
	
	/// <summary>
	/// Runs each passive effect to completion before starting the next, from the end of the
	/// priority-sorted list.
	/// </summary>
	private IEnumerator ActivatePassivePowerups() {
		for(int i=selectedPowerups.Count-1; i >= 0; i--) {
			yield return StartCoroutine(selectedPowerups[i].ActivatePassive());
		}
	}
	
	private void HidePowerups() {
		for(int i=0; i < selectedPowerupsUI.Count; ++i) {
			AnimatePosition.Do(selectedPowerupsUI[i], EZAnimation.ANIM_MODE.To, selectedPowerupsUI[i].transform.position + Vector3.left * 5f, EZAnimation.linear, 1f, 0f, null, null);
		}
	}
	
	/// <summary>
	/// Queued groceries go onto the conveyor one per ready frame in PlayShift, ahead of the
	/// customer's groceries.
	/// </summary>
	public void AddToConveyor(GameObject[] groceries) {
		addToConveyor.AddRange(groceries);
	}
	
	#region Audio Getters
	/// <summary>
	/// groceryIndex and goldGroceryMaterials are parallel arrays indexed the same way; a type
	/// missing from groceryIndex falls back to entry 0.
	/// </summary>
	public Material GetGoldMaterial(GroceryType groceryType) {
		int groceryIndex = 0;
		for(int i=0; i < resources.groceryIndex.Length; ++i) {
			if(groceryType == resources.groceryIndex[i]) {
				groceryIndex = i;
				break;
			}
		}
		
		return resources.goldGroceryMaterials[groceryIndex];
	}

	/// <summary>
	/// Uses the same parallel lookup as GetGoldMaterial over match3GrocerySfx, again falling back
	/// to entry 0 for an unlisted type.
	/// </summary>
	public AudioClip GetMatch3AudioClip(GroceryType groceryType) {
		int groceryIndex = 0;
		for(int i=0; i < resources.groceryIndex.Length; ++i) {
			if(groceryType == resources.groceryIndex[i]) {
				groceryIndex = i;
				break;
			}
		}
		
		return resources.match3GrocerySfx[groceryIndex];
	}
	#endregion
	
	public void QueueTutorialCards() {
		PopupCatalog.Popup_Tutorial_Welcome();
		PopupCatalog.Popup_Tutorial_Match345();
		PopupCatalog.Popup_Tutorial_Coins();
		PopupCatalog.Popup_Tutorial_Multiplier();
	}
	
	/// <summary>
	/// Each new bag starts 40 units up and bounces down into place over one second, the same way
	/// the first bag enters.
	/// </summary>
	public override void NewBag() {
		base.NewBag();
		bag.transform.Translate(Vector3.up * 40f);
		AnimatePosition.Do(bag.gameObject, EZAnimation.ANIM_MODE.By, Vector3.down * 40f, EZAnimation.bounceOut, 1f, 0f, null, null);
	}
	
	public override bool ShouldSpawnNewBag() {
		if(timeUp) {
			return false;
		}
		
		return true;
	}
	
	#region Gameplay Interruption
	/// <summary>
	/// Stops dragging, the round timer, every fragility timer and the conveyor. ResumeGameplay
	/// restarts the same four, and tutorials and the time-up sequence bracket their pauses with
	/// this pair.
	/// </summary>
	public void InterruptGameplay() {
		Managers.GroceryDrag.DisableDragging();
		if(BAG_HUD.instance.timer != null) {
			BAG_HUD.instance.timer.Pause();
		}
		BAG_FragilityTimer.PauseAllTimers();
		if(conveyor != null) {
			conveyor.TurnOff();
		}
	}
	
	public void ResumeGameplay() {
		Managers.GroceryDrag.EnableDragging();
		if(BAG_HUD.instance.timer != null) {
			BAG_HUD.instance.timer.Unpause();
		}
		BAG_FragilityTimer.UnpauseAllTimers();
		if(conveyor != null) {
			conveyor.TurnOn();
		}
	}
	#endregion
}
