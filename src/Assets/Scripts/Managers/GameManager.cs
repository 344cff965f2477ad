/*
 * Runs the game's top-level state machine. SetState records the state being left, announces the
 * new one through EventManager and starts one coroutine for the target state. That coroutine exits
 * the UI being left, loads a scene behind a black fade and loading popup when needed, enters the
 * new UI, and then fires the one-shot transition callback. Shift pack data is built from a
 * resource prefab filtered by build type, and building it also unlocks any packs and shifts the
 * player's stars and medals now qualify for. currentShiftPack and its currentShiftIndex are the
 * shared selection that LoadShift writes and DoGameplay reads to choose the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameManager : MonoBehaviour {
	
	/// <summary>
	/// The callback receives the state the transition started from, not the state it reached.
	/// </summary>
	public delegate void StateTransitionCallback(GameState fromState);
	
	/// <summary>
	/// SetState copies gameState into prevState before overwriting it, so prevState is always the
	/// state most recently left; both begin at GAME_INIT so the first transition can be recognised.
	/// </summary>
	public GameState prevState = GameState.GAME_INIT;
	public GameState gameState = GameState.GAME_INIT;
	
	/// <summary>
	/// Destroyed in OnDisable; GroupingManager reads its gameplayState to decide whether groupings
	/// trigger visibly.
	/// </summary>
	public BAG_BaseMode currentShift;
    /// <summary>
    /// Set by ResetLevel and cleared by DoLoadFrontend, so it stays true across restarts until the
    /// player returns to the frontend.
    /// </summary>
    public bool restartedShift = false;
	/// <summary>
	/// Cleared at the start of every SetState call, so input is off while any transition runs.
	/// </summary>
	private bool _inputActive = false;
	public bool inputActive {
		get { return _inputActive; }
		set { _inputActive = value; }
	}
	
	/// <summary>
	/// Written by FindShiftDataForCurrentLevel when the loaded scene matches a shift; LoadShift
	/// writes its index before DoGameplay picks the scene from it.
	/// </summary>
	public ShiftPack currentShiftPack;
	
	/// <summary>
	/// Holds only the packs whose maxBuildType is at or above the current build type, in prefab
	/// order.
	/// </summary>
	public ShiftPack[] shiftPacks;
	/// <summary>
	/// LoadShiftPackData assigns this only when BuildBlitz is Include; FindShiftDataForCurrentLevel
	/// and GetShiftPackFromID skip it while it is null.
	/// </summary>
	public ShiftPack frenzyPack;
	
	public bool gamePaused = false;
	
	//C# earlier than v4.0 Action type is not available. Creating my own version here.
	public StateTransitionCallback __stateTransitionEnded;
	
	/// <summary>
	/// Durations passed to the audio and overlay fades.
	/// </summary>
	private float AUDIO_FADE_OUT_SECONDS = 0.3f;
	private float OVERLAY_FADE_OUT_SECONDS = 0.3f;
	private float OVERLAY_FADE_IN_SECONDS = 0.3f;
	
	/// <summary>
	/// When the packs are not yet built, they are loaded first. The scene name then picks the first
	/// state: the frontend scene enters MAIN_MENU, the startup scene sets no state, and any other
	/// scene is treated as a level already loaded and enters GAMEPLAY.
	/// </summary>
	void Start(){
		if(shiftPacks == null){
			LoadShiftPackData();
		}

		if(Application.loadedLevelName == "lvl_frontend") {
			SetState(GameState.MAIN_MENU);
		} else if(Application.loadedLevelName != "lvl_startup"){
			SetState(GameState.GAMEPLAY);
		}
	}
	
	void OnDisable(){
		Destroy(currentShift);
		currentShift = null;
	}
	
	/// <summary>
	/// Builds a ShiftPack from each entry's text file and copies the prefab and message fields onto
	/// it. The casts compare enum ordinals, so an entry whose maxBuildType ordinal is 2 is kept
	/// when the build type ordinal is 1 or 2 and dropped when it is 3.
	/// </summary>
	public void LoadShiftPackData(){
		GameObject settingsPrefab = Resources.Load("settings_packs", typeof(GameObject)) as GameObject;
		BAG_PackSelectDataProvider settingsData = settingsPrefab.GetComponent<BAG_PackSelectDataProvider>();
		
		List<ShiftPack> packsInBuild = new List<ShiftPack>();
		for(int i = 0; i < settingsData.shiftPacks.Length; i++){
			if((int)settingsData.shiftPacks[i].maxBuildType >= (int)BuildSettings.BuildType){
				ShiftPack shiftPack = new ShiftPack(settingsData.shiftPacks[i].packTextFile);
				shiftPack.packArtPrefab = settingsData.shiftPacks[i].packArtPrefab;
				shiftPack.packIconPrefab = settingsData.shiftPacks[i].packIconPrefab;
				shiftPack.packTypePrefab = settingsData.shiftPacks[i].packTypePrefab;
				shiftPack.unlockMessage = settingsData.shiftPacks[i].unlockMessage;
				shiftPack.rowUnlockIconPrefabs = settingsData.shiftPacks[i].rowUnlockIconPrefabs;
				shiftPack.rowUnlockMessages = settingsData.shiftPacks[i].rowUnlockMessages;
				shiftPack.shiftSelectGroceryPrefabs = settingsData.shiftPacks[i].rowGroceryPrefabs;
				shiftPack.shiftSelectStagePrefab = settingsData.shiftPacks[i].shiftSelectStagePrefab;
				shiftPack.shiftSelectStageColor = settingsData.shiftPacks[i].shiftSelectStageColor;
				shiftPack.shiftSelectStageColors = settingsData.shiftPacks[i].shiftSelectStageColors;
				packsInBuild.Add(shiftPack);
			}
		}
		
		if(BuildSettings.BuildBlitz == HVBuildBlitz.Include){
			frenzyPack = new ShiftPack(settingsData.frenzyPack.packTextFile);
		}

		// The array is replaced only after the loop, so the unlock checks below see the filtered
		// set.
		shiftPacks = packsInBuild.ToArray();
		
		// Unlock added story shifts if player has enough stars.
		int totalStars = Managers.Profile.GetTotalStarsEarned();
		// The profile totals are checked right after loading, so packs and shifts unlocked between
		// sessions are flagged now.
		int totalMedals = Managers.Profile.GetTotalMedalsEarned();
		List<ShiftPack> unlockedPacks = UnlockQualifiedPacks(totalStars, totalMedals);
		List<ShiftData> unlockedLevels = UnlockQualifiedLevels(totalStars, totalMedals);

        // Only the first newly unlocked pack gets a popup. Its reward type is Stars when it needed
        // stars, otherwise Medals when it needed medals, otherwise None.
        if (unlockedPacks != null && unlockedPacks.Count > 0)
        {
			RewardType earnedRewardType = RewardType.None;
			if(unlockedPacks[0].starsToUnlock > 0){
				earnedRewardType = RewardType.Stars;
			} else if(unlockedPacks[0].medalsToUnlock > 0){
				earnedRewardType = RewardType.Medals;
			}
			
			PopupCatalog.Popup_Reward_PackUnlock(unlockedPacks[0], earnedRewardType);
        }
	}
	
	/// <summary>
	/// An already selected pack answers directly. Otherwise every build pack and then the frenzy
	/// pack are searched for a shift whose scene matches the loaded scene, and the match becomes
	/// the selection. For example, a match at shifts[2] of the second pack sets that pack with
	/// index 2. With no match, a pack built from null is selected, holding one default ShiftData
	/// linked back to it, so later calls return that same dummy.
	/// </summary>
	public ShiftData FindShiftDataForCurrentLevel(){
		if(currentShiftPack != null){
			return currentShiftPack.GetShiftData();
		}
		
		// Covers a call made before Start has built the packs.
		if(shiftPacks == null || shiftPacks.Length <= 0){
			LoadShiftPackData();
		}
		
		foreach(ShiftPack pack in shiftPacks){
			for(int i = 0; i < pack.shifts.Count; i++){
				if(pack.shifts[i].sceneFilename == Application.loadedLevelName){
					currentShiftPack = pack;
					currentShiftPack.currentShiftIndex = i;
					return pack.shifts[i];
				}
			}
		}
		
		if(BuildSettings.BuildBlitz == HVBuildBlitz.Include && frenzyPack != null){
			for(int i = 0; i < frenzyPack.shifts.Count; i++){
				if(frenzyPack.shifts[i].sceneFilename == Application.loadedLevelName){
					currentShiftPack = frenzyPack;
					currentShiftPack.currentShiftIndex = i;
					return currentShiftPack.shifts[i];
				}
			}
		}
		
		// If no shift has been found, return this dummy data.
        currentShiftPack = new ShiftPack(null);
        ShiftData dummyShiftData = new ShiftData();
        dummyShiftData.shiftPack = currentShiftPack;
        currentShiftPack.shifts.Add(dummyShiftData);
        return dummyShiftData;
	}

	public void SetState(GameState newState){
		SetState(newState, false);
	}

	/// <summary>
	/// Listeners receive the state-changed event before the transition coroutine starts. A state
	/// with no case here, such as GAME_INIT, only updates the fields and fires the event, and it
	/// never calls FireTransitionEnded.
	/// </summary>
	public void SetState(GameState newState, bool forceLevelReload){
		inputActive = false;
		
		prevState = gameState;
		gameState = newState;
		
		EventManager.FireEvent(new EventBase(EventKind.EventGameStateChanged, newState));
		
		switch(newState){
		case GameState.MAIN_MENU:
			StartCoroutine(DoMainMenu(prevState, forceLevelReload));
			break;
        case GameState.CREDITS:
            StartCoroutine(DoCredits(prevState, forceLevelReload));
            break;
        case GameState.PACK_SELECT:
            StartCoroutine(DoPackSelect(prevState, forceLevelReload));
            break;
		case GameState.SHIFT_SELECT:
			StartCoroutine(DoShiftSelect(prevState, forceLevelReload));
			break;
		case GameState.GAMEPLAY:
			StartCoroutine(DoGameplay(prevState, forceLevelReload));
			break;
		case GameState.ACHIEVEMENTS:
			StartCoroutine(DoAchievements(prevState, forceLevelReload));
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// The achievements UI exits before any scene load, because loading the frontend replaces that
	/// scene. The pack-select and credits exits come after the load check and so only animate when
	/// the frontend stayed loaded. Coming from GAME_INIT, the frontend bundle is loaded before its
	/// intro and loop tracks are fetched.
	/// </summary>
	private IEnumerator DoMainMenu(GameState fromState, bool forceLevelReload){
		if(fromState == GameState.ACHIEVEMENTS){
			AchievementsUI achievementState = FindObjectOfType(typeof(AchievementsUI)) as AchievementsUI;
			if(achievementState != null){
				yield return StartCoroutine(achievementState.Exit(GameState.MAIN_MENU));
			}
		}
		 
		
		if(Application.loadedLevelName != "lvl_frontend" || forceLevelReload){
			yield return StartCoroutine(DoLoadFrontend(fromState));
		}
		
		if(fromState == GameState.PACK_SELECT) {
			BAG_PackSelect packSelectScript = FindObjectOfType(typeof(BAG_PackSelect)) as BAG_PackSelect;
			if(packSelectScript != null){
				yield return StartCoroutine(packSelectScript.Exit(GameState.MAIN_MENU));
			}
		}
		if(fromState == GameState.CREDITS) {
			BAG_Credits creditsScript = FindObjectOfType(typeof(BAG_Credits)) as BAG_Credits;
			if(creditsScript != null){
				yield return StartCoroutine(creditsScript.Exit(GameState.MAIN_MENU));
			}
		}
		if(fromState == GameState.GAME_INIT){
			ResourceManager.frontendBundle.Load();
			AudioClip introTrack = ResourceManager.frontendBundle.RetrieveAsset("mus_frontend_intro") as AudioClip;
			AudioClip[] loopingTracks = new AudioClip[]{ResourceManager.frontendBundle.RetrieveAsset("mus_frontend") as AudioClip};
			Managers.Audio.PlayMusicSequence("menu.startup", introTrack, loopingTracks, true, 0f, false);
		}
		
		// The frontend scene must contain a BAG_MainMenu, since Enter is called on the lookup
		// result directly.
		BAG_MainMenu mainMenuScript = FindObjectOfType(typeof(BAG_MainMenu)) as BAG_MainMenu;
		yield return StartCoroutine(mainMenuScript.Enter(fromState));
		FireTransitionEnded(fromState);
	}
    
    /// <summary>
    /// Leaves the main menu in the current scene, reloads the frontend only when it is not loaded
    /// or a reload is forced, then enters the credits screen.
    /// </summary>
    private IEnumerator DoCredits(GameState fromState, bool forceLevelReload)
    {
        if (fromState == GameState.MAIN_MENU)
        {
            BAG_MainMenu mainMenuScript = FindObjectOfType(typeof(BAG_MainMenu)) as BAG_MainMenu;
            if (mainMenuScript != null)
            {
                yield return StartCoroutine(mainMenuScript.Exit(GameState.CREDITS));
            }
        }
        
        if(Application.loadedLevelName != "lvl_frontend" || forceLevelReload)
        {
            yield return StartCoroutine(DoLoadFrontend(fromState));
        }
        
        BAG_Credits creditsScript = FindObjectOfType(typeof(BAG_Credits)) as BAG_Credits;
        yield return StartCoroutine(creditsScript.Enter(fromState));
        FireTransitionEnded(fromState);
    }

    /// <summary>
    /// Exits whichever of the main menu or shift select is being left, ensures the frontend is
    /// loaded, then enters pack select.
    /// </summary>
    private IEnumerator DoPackSelect(GameState fromState, bool forceLevelReload)
    {
        if (fromState == GameState.MAIN_MENU)
        {
            BAG_MainMenu mainMenuScript = FindObjectOfType(typeof(BAG_MainMenu)) as BAG_MainMenu;
            if (mainMenuScript != null)
            {
                yield return StartCoroutine(mainMenuScript.Exit(GameState.PACK_SELECT));
            }
        }
        else if (fromState == GameState.SHIFT_SELECT)
        {
            BAG_ShiftSelect shiftSelectScript = FindObjectOfType(typeof(BAG_ShiftSelect)) as BAG_ShiftSelect;
            if (shiftSelectScript != null)
            {
                yield return StartCoroutine(shiftSelectScript.Exit(GameState.PACK_SELECT));
            }
        }

        if (Application.loadedLevelName != "lvl_frontend" || forceLevelReload)
        {
            yield return StartCoroutine(DoLoadFrontend(fromState));
        }
        BAG_PackSelect packSelectScript = FindObjectOfType(typeof(BAG_PackSelect)) as BAG_PackSelect;
        yield return StartCoroutine(packSelectScript.Enter(fromState));
        FireTransitionEnded(fromState);
    }
	
	/// <summary>
	/// Moving from SHIFT_SELECT to SHIFT_SELECT exits and re-enters the same screen. Coming from
	/// GAMEPLAY, the frontend loop is requested again after DoLoadFrontend has already started it.
	/// </summary>
	private IEnumerator DoShiftSelect(GameState fromState, bool forceLevelReload){
		if(fromState == GameState.PACK_SELECT) {
			BAG_PackSelect packSelectScript = FindObjectOfType(typeof(BAG_PackSelect)) as BAG_PackSelect;
			if(packSelectScript != null){
				yield return StartCoroutine(packSelectScript.Exit(GameState.SHIFT_SELECT));
			}
		} else if(fromState == GameState.SHIFT_SELECT) {
			BAG_ShiftSelect shiftSelect = FindObjectOfType(typeof(BAG_ShiftSelect)) as BAG_ShiftSelect;
			if(shiftSelect != null){
				yield return StartCoroutine(shiftSelect.Exit(GameState.SHIFT_SELECT));
			}
		}
		
		if(Application.loadedLevelName != "lvl_frontend" || forceLevelReload){
			yield return StartCoroutine(DoLoadFrontend(fromState));
		}
		
		if(fromState == GameState.GAMEPLAY){
			AudioClip[] loopingTracks = new AudioClip[]{ResourceManager.frontendBundle.RetrieveAsset("mus_frontend") as AudioClip};
			Managers.Audio.PlayMusicSequence("menu.gameplay", null, loopingTracks, true, 1f, true);
		}
		
		BAG_ShiftSelect shiftSelectScript = FindObjectOfType(typeof(BAG_ShiftSelect)) as BAG_ShiftSelect;
		yield return StartCoroutine(shiftSelectScript.Enter(fromState));
		FireTransitionEnded(fromState);
	}

    /// <summary>
    /// Music keeps playing only when coming from GAME_INIT or restarting gameplay. levelToLoad
    /// stays empty when prevState is GAME_INIT, so the level opened at startup is kept rather than
    /// reloaded. A single-shift pack always plays shift 0, and with no pack selected the current
    /// scene is reloaded.
    /// </summary>
    private IEnumerator DoGameplay(GameState fromState, bool forceLevelReload)
    {
        if (fromState != GameState.GAME_INIT && fromState != GameState.GAMEPLAY)
        {
            Managers.Audio.StopMusic(AUDIO_FADE_OUT_SECONDS);
        }

        string levelToLoad = string.Empty;
        if (prevState != GameState.GAME_INIT)
        {
            if (currentShiftPack != null && currentShiftPack.shifts != null)
            {
                if (currentShiftPack.shifts.Count == 1)
                {
                    currentShiftPack.currentShiftIndex = 0;
                }
                levelToLoad = currentShiftPack.shifts[currentShiftPack.currentShiftIndex].sceneFilename;
            }
            else
            {
                levelToLoad = Application.loadedLevelName;
            }

        }



        // The interstitial runs when the loaded scene differs from levelToLoad, which includes an
        // empty levelToLoad, or when the pack has exactly one shift. Restarting the same level of
        // a multi-shift pack skips it.
        if (Application.loadedLevelName != levelToLoad || (currentShiftPack != null && currentShiftPack.shifts != null && currentShiftPack.shifts.Count == 1))
        {
            yield return StartCoroutine(AdvertManager.Interstitial_Show_Coroutine());
        }

        // The overlay is pinned to black after the fade so the screen stays covered while the old
        // UI exits and the scene loads.
        PopupManager.Popup_Show_Loading(null);
        yield return StartCoroutine(Managers.Gui.FadeOut(OVERLAY_FADE_OUT_SECONDS, Color.black));
        Managers.Gui.SetFadeOverlay(Color.black);

        if (fromState == GameState.SHIFT_SELECT)
        {
            BAG_ShiftSelect shiftSelectScript = FindObjectOfType(typeof(BAG_ShiftSelect)) as BAG_ShiftSelect;
            if (shiftSelectScript != null)
            {
                yield return StartCoroutine(shiftSelectScript.Exit(GameState.GAMEPLAY));
            }
        }
        else if (fromState == GameState.PACK_SELECT)
        {
            BAG_PackSelect packSelectScript = FindObjectOfType(typeof(BAG_PackSelect)) as BAG_PackSelect;
            if (packSelectScript != null)
            {
                yield return StartCoroutine(packSelectScript.Exit(GameState.GAMEPLAY));
            }
        }

        // No load happens when no scene name was chosen, and the wait loop is skipped.
        AsyncOperation asyncLoading = null;
        if (levelToLoad != string.Empty)
        {
            asyncLoading = Application.LoadLevelAsync(levelToLoad);
        }
        if (asyncLoading != null)
        {
            while (!asyncLoading.isDone)
            {
                yield return null;
            }
        }

        // One extra frame passes after the load completes before the popup hides and the fade-in
        // begins.
        yield return null;

        PopupManager.Popup_Hide_Loading();

        yield return StartCoroutine(Managers.Gui.FadeIn(OVERLAY_FADE_IN_SECONDS));
        FireTransitionEnded(fromState);
    }
    	
	/// <summary>
	/// Always loads the achievements scene. The main menu exits only after the screen is black. The
	/// fade-in is started without waiting, so it plays alongside AchievementsUI.Enter.
	/// </summary>
	private IEnumerator DoAchievements(GameState fromState, bool forceLevelReload){
		PopupManager.Popup_Show_Loading(null);
		yield return StartCoroutine(Managers.Gui.FadeOut(OVERLAY_FADE_OUT_SECONDS, Color.black));
		Managers.Gui.SetFadeOverlay(Color.black);
		
		if(fromState == GameState.MAIN_MENU){
			BAG_MainMenu mainMenuScript = FindObjectOfType(typeof(BAG_MainMenu)) as BAG_MainMenu;
			yield return StartCoroutine(mainMenuScript.Exit(GameState.ACHIEVEMENTS));
		}

		AsyncOperation asyncLoading = Application.LoadLevelAsync("lvl_achievements");
		while(!asyncLoading.isDone){
			yield return null;
		}
		
		PopupManager.Popup_Hide_Loading();
		
		StartCoroutine(Managers.Gui.FadeIn(OVERLAY_FADE_IN_SECONDS));
		AchievementsUI achievementsUI = FindObjectOfType(typeof(AchievementsUI)) as AchievementsUI;
		yield return StartCoroutine(achievementsUI.Enter(fromState));
		FireTransitionEnded(fromState);
	}

	/// <summary>
	/// Music is left running when coming from achievements and is restarted at the end only in the
	/// other cases. The interstitial is skipped when leaving the startup scene. The bundles are
	/// swapped to the frontend one and a frame passes before the load. The fade-in is not awaited,
	/// so the caller's Enter overlaps it.
	/// </summary>
	private IEnumerator DoLoadFrontend(GameState fromState){
		if(fromState != GameState.ACHIEVEMENTS){
			Managers.Audio.StopMusic(AUDIO_FADE_OUT_SECONDS);
		}
		restartedShift = false;
		
		PopupManager.Popup_Show_Loading(null);
		yield return StartCoroutine(Managers.Gui.FadeOut(OVERLAY_FADE_OUT_SECONDS, Color.black));
		Managers.Gui.SetFadeOverlay(Color.black);
		
		if(Application.loadedLevelName != "lvl_startup"){
			yield return StartCoroutine(AdvertManager.Interstitial_Show_Coroutine());
		}
         
		ResourceManager.Swap(new ResourceBundle[]{ResourceManager.frontendBundle});
		yield return null;
		
		AsyncOperation asyncLoading = Application.LoadLevelAsync("lvl_frontend");
		while(!asyncLoading.isDone){
			yield return null;
		}
		
		PopupManager.Popup_Hide_Loading();
		
		StartCoroutine(Managers.Gui.FadeIn(OVERLAY_FADE_IN_SECONDS));
		
		if(fromState != GameState.ACHIEVEMENTS){
			AudioClip[] loopingTracks = new AudioClip[]{ResourceManager.frontendBundle.RetrieveAsset("mus_frontend") as AudioClip};
			Managers.Audio.PlayMusicSequence("menu.gameplay", null, loopingTracks, true, 2f, true);
		}
	}
	
	/// <summary>
	/// One-shot: the delegate is cleared after it runs, so listeners must re-register for every
	/// transition. A handler assigned from inside the callback is cleared by the next line.
	/// </summary>
	private void FireTransitionEnded(GameState fromState){
		if(__stateTransitionEnded != null){
			__stateTransitionEnded(fromState);
			__stateTransitionEnded = null;
		}
	}
	
	/// <summary>
	/// Needs currentShiftPack to be set. The index is what DoGameplay uses to pick the scene.
	/// </summary>
	public void LoadShift(int shiftIndex){
		currentShiftPack.currentShiftIndex = shiftIndex;
		SetState(GameState.GAMEPLAY);
	}
	
	/// <summary>
	/// Because gameState is already GAMEPLAY here, DoGameplay keeps the music and reloads the
	/// current shift's scene.
	/// </summary>
	public void ResetLevel(){
		restartedShift = true;
		SetState(GameState.GAMEPLAY);
	}
	
	/// <summary>
	/// A time scale of 0 halts scaled time; the event carries true so listeners can react.
	/// </summary>
	public void PauseGame(){
		Time.timeScale = 0f;
		gamePaused = true;
		
		EventManager.FireEvent(new EventBase(EventKind.EventGamePaused, true));
	}
	
	public void UnpauseGame(){
		Time.timeScale = 1f;
		gamePaused = false;
		
		EventManager.FireEvent(new EventBase(EventKind.EventGamePaused, false));
	}
	
	/// <summary>
	/// Only locked packs that CanUnlock are considered. The medal threshold is tried first, then
	/// the star threshold, and a threshold of 0 disables that criterion. For example, with 0 medals
	/// required and 30 stars required, a player with 35 stars unlocks the pack by stars. An
	/// analytics event is sent for each pack after the scan.
	/// </summary>
	public List<ShiftPack> UnlockQualifiedPacks(int currentStars, int currentMedals){
		List<ShiftPack> unlockedPacks = new List<ShiftPack>();
		for(int i = 0; i < shiftPacks.Length; i++){
			if(!shiftPacks[i].IsUnlocked() && shiftPacks[i].CanUnlock()){

				if(shiftPacks[i].medalsToUnlock > 0 && currentMedals >= shiftPacks[i].medalsToUnlock){
					shiftPacks[i].SetUnlocked(true);
					unlockedPacks.Add(shiftPacks[i]);
				} else if(shiftPacks[i].starsToUnlock > 0 && currentStars >= shiftPacks[i].starsToUnlock){
					shiftPacks[i].SetUnlocked(true);
					unlockedPacks.Add(shiftPacks[i]);
				}
			}
		}
		for(int i = 0; i < unlockedPacks.Count; i++){
			AnalyticsManager.LevelPackEvent_Unlock(unlockedPacks[i].packName);
		}
		return unlockedPacks;
	}


    /// <summary>
    /// Thresholds here are compared with &gt;= 0, so 0 means met at once and only a negative value
    /// disables a criterion. For example, a shift with medalsToUnlock -1 and starsToUnlock 10
    /// unlocks for a player with 12 stars. The frenzy pack's shifts are not scanned.
    /// </summary>
    public List<ShiftData> UnlockQualifiedLevels(int currentStars, int currentMedals)
    {
        List<ShiftData> unlockedShifts = new List<ShiftData>();

        for (int i = 0; i < this.shiftPacks.Length; i++)
        {
            for (int j = 0; j < this.shiftPacks[i].shifts.Count; j++)
            {
                ShiftData sd = this.shiftPacks[i].shifts[j];
                if (!sd.IsUnlocked())
                {
                    if (sd.medalsToUnlock >= 0 && currentMedals >= sd.medalsToUnlock)
                    {
                        sd.SetUnlocked(true);
                        unlockedShifts.Add(sd);
                    }
                    else if (sd.starsToUnlock >= 0 && currentStars >= sd.starsToUnlock)
                    {
                        sd.SetUnlocked(true);
                        unlockedShifts.Add(sd);
                    }
                }
            }
        }
        

        return unlockedShifts;
    }
	
	/// <summary>
	/// Build packs are searched in order, so the first pack with a duplicate id wins; the frenzy
	/// pack is checked last, and null means no match.
	/// </summary>
	public ShiftPack GetShiftPackFromID(int id){
		for(int i = 0; i < shiftPacks.Length; i++){
			if(shiftPacks[i].id == id){
				return shiftPacks[i];
			}
		}
		if(frenzyPack != null && frenzyPack.id == id){
			return frenzyPack;
		}
		return null;
	}
	
}
