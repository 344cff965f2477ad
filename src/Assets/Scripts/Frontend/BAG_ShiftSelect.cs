/*
 * Builds and tears down the shift select screen for the current shift pack. The screen is a
 * 16-slot grid of four rows of four, and each slot gets a shelf grocery model and a button chosen
 * by the shift's unlock and completion state. Enter calls SetupShiftSelect, which runs the load
 * steps in a fixed order because each step reads arrays filled by the one before it. Exit destroys
 * the objects those steps stored in the private arrays and lists. Tapping an unlocked shift loads
 * the shift index stored in the button's Data, and the back button returns to pack select.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
 
public class BAG_ShiftSelect : MonoBehaviour
{	
	//*******************************
	//** Constants
	//*******************************
	private const int SLOTS = 16;

	//*******************************
	//** Public Vars
	//*******************************
	
	public GameObject 		shiftNumberPrefab;
	public GameObject 		shiftLockedButtonPrefab;
	public GameObject 		shiftNewButtonPrefab;
	public GameObject 		shiftSelectButtonPrefab;
	public GameObject 		shiftRowLockPrefab;
	public GameObject 		iapRowLockPrefab;
	public UIPanel			backButtonPanel;
	public UIButton			backButton;
	public UIPanel			starPanel;
	public SpriteText		starLabel;
	public UIPanel			medalPanel;
	public SpriteText		medalLabel;
	public SpriteText		percentageLabel;
	public UIPanelManager 	frontendPanelManager;
    public Material stageBackgroundMaterial;
    public Material blackMaterial;

	//*******************************
	//** Private Vars
	//*******************************	
	private GameObject 		stage;
	/// <summary>
	/// Component on the stage instance that is created in LoadStage; it is used to colour, enable
	/// and disable the four shelf rows.
	/// </summary>
	private BAG_StageFreezer 	stageFreezer;
	
	/// <summary>
	/// Per-slot arrays indexed by shift index 0 to 15. Entries stay null for slots with no shift,
	/// no grocery prefab, or a lite-locked row, so every reader checks for null.
	/// </summary>
	private Transform[]		shiftSlots;
	private UIButton3D[]		shiftButtons;
	private BAG_Grocery[]		shiftButtonGroceries;
	
	/// <summary>
	/// Row lock overlays created in LoadRowLocks, kept here so that Exit can destroy them.
	/// </summary>
	private List<GameObject> 	rowUnlockGameObjects;

	/// <summary>
	/// Set only by DisplayLiteUpsell, so both stay null unless a lite-locked row exists; Exit
	/// checks them for null.
	/// </summary>
	private SpriteText		liteUpsellText;
	private UIButton3D		liteUpsellButton;

	//*******************************
	//** Shift Select Methods
	//*******************************
	// Run when the game object is created

	IEnumerator Start()
	{
		// Allocated once here. Exit destroys the objects these reference and empties the row lock
		// list, but keeps the containers.
		rowUnlockGameObjects 	= new List<GameObject>();
		shiftSlots				  = new Transform[SLOTS];
		shiftButtons			  = new UIButton3D[SLOTS];
		shiftButtonGroceries 	= new BAG_Grocery[SLOTS];

		backButton.SetInputDelegate(BackButtonDelegate);
		
		yield return null;
		
		PositionUIForScreenWidth();
		if(AdvertManager.IsDisplayingBanner())
		{
	    	PositionUIForAds();
		}
		
		// Coming back from gameplay, input is turned on here. Enter turns it on for every other
		// previous state, so it is enabled once either way.
		if(Managers.Game.prevState == GameState.GAMEPLAY)
		{
			Managers.Game.inputActive = true;
		}
	}

	// Screen Manager - Enter State
	public IEnumerator Enter(GameState fromState)
    {
        // Load stage
        frontendPanelManager.BringInImmediate(4);
        // The fade runs as a separate coroutine, so the screen is built while the fade plays.
        StartCoroutine(Managers.Gui.FadeIn(0.5f));
        SetupShiftSelect();

    	AnalyticsManager.State_Set(AnalyticsManager.AnalyticsState.LevelSelect);
        AdvertManager.Banner_Show(AdvertManager.BannerAdType.CenterBottom);
        // Registers a handler that goes to pack select without the inputActive check that
        // BackButtonDelegate applies.
        DeviceManager.Android_Buttons_Set(() =>
        {
            GoTo_PackSelect();
        }, null, null);
        
        if(Managers.Game.prevState != GameState.GAMEPLAY)
        {
        	Managers.Game.inputActive = true;
        }
        yield break;
    }
	
	// Screen Manager - Exit State
	public IEnumerator Exit(GameState toState)
    {
		// Clears the flag BackButtonDelegate checks, so back taps are ignored during teardown.
		Managers.Game.inputActive = false;
		// Only a return to pack select waits for a fade to black before destroying objects.
		if(toState == GameState.PACK_SELECT)
		{
       		yield return StartCoroutine(Managers.Gui.FadeOut(0.5f, Color.black));
		}

        // clean up buttons
        for(int i = 0; i < shiftButtonGroceries.Length; i++)
        {
        	// Slots can be empty (no shift, no grocery prefab, or a lite-locked row), hence the
        	// null checks.
        	if(shiftButtonGroceries[i] != null)
				Destroy(shiftButtonGroceries[i].gameObject);
				
			if(shiftButtons[i] != null)
				Destroy(shiftButtons[i].gameObject);						
        }
        
        // clean up unlock stuff
        for(int i = 0; i < rowUnlockGameObjects.Count; i++)
        {
        	Destroy(rowUnlockGameObjects[i]);
        }
        rowUnlockGameObjects.Clear();
        
        // clean up lite upsell stuff
        if(liteUpsellText != null)
        	Destroy(liteUpsellText.gameObject);
        	
        if(liteUpsellButton != null)
        	Destroy(liteUpsellButton.gameObject);
        
        // clean up stage
        Destroy(stage);
        // The banner shown in Enter is hidden only when entering gameplay; other target states
        // keep it visible.
        if(toState == GameState.GAMEPLAY)
        {
        	AdvertManager.Banner_Hide();
        }
        frontendPanelManager.DismissImmediate();
    }
	
    /// <summary>
    /// Shared by the back button delegate and the handler registered in Enter.
    /// </summary>
    private void GoTo_PackSelect()
    {		
        Managers.Gui.PlayBackwardButtonPress();
        Managers.Game.SetState(GameState.PACK_SELECT);
    }
    
    /// <summary>
    /// Copies the world x of the scene objects Bottom_Left_Slot1 and Bottom_Right_Slot1 into the
    /// panels' local x, keeping their y and z. Back and star panels go left, the medal panel goes
    /// right.
    /// </summary>
    private void PositionUIForScreenWidth()
    {
    	// Position into the corners of the screen.
        Vector3 bottomLeft 		= GameObject.Find("Bottom_Left_Slot1").transform.position;
        Vector3 bottomRight = GameObject.Find("Bottom_Right_Slot1").transform.position;

		Vector3 backPos = backButtonPanel.transform.localPosition;
		backPos.x = bottomLeft.x;
		backButtonPanel.transform.localPosition = backPos;

		Vector3 starPos = starPanel.transform.localPosition;
		starPos.x = bottomLeft.x;
		starPanel.transform.localPosition		= starPos;

		Vector3 medalPos = medalPanel.transform.localPosition;
		medalPos.x = bottomRight.x;
		medalPanel.transform.localPosition	= medalPos;
    }
    
    /// <summary>
    /// Called from Start only while a banner ad shows. It shrinks the back bar to 80% and raises it
    /// by 80% of the ad height.
    /// </summary>
    private void PositionUIForAds()
    {
    	// scale down the default bar
    	backButtonPanel.transform.localScale *= 0.8f;

    	// lift up from bottom of the screen
    	backButtonPanel.transform.Translate(0, AdvertManager.adHeight * 0.8f, 0);
    }
    
    /// <summary>
    /// Instantiates the pack's stage prefab at the prefab's own position, read as a point local to
    /// this object, and parents it here. It then colours the rows and caches the slot anchors that
    /// later steps read.
    /// </summary>
    private void LoadStage()
    {
    	// load stage
		stage = Instantiate(Managers.Game.currentShiftPack.shiftSelectStagePrefab, transform.TransformPoint(Managers.Game.currentShiftPack.shiftSelectStagePrefab.transform.position), Managers.Game.currentShiftPack.shiftSelectStagePrefab.transform.rotation) as GameObject;
		stage.transform.parent = transform;
		stageFreezer = stage.GetComponent<BAG_StageFreezer>();
		
		Color[] colors = Managers.Game.currentShiftPack.shiftSelectStageColors;
		// Row i uses colors[i], clamped to the last entry, so two colours give rows 0 to 3 the
		// colours 0, 1, 1, 1. With an empty array no row colour is set.
		for(int i = 0; i < 4; i++)
		{
			if(colors.Length > 0)
			{
				int index = Mathf.Clamp(i, 0, colors.Length-1);
				stageFreezer.SetRowColor(i, colors[index]);
			}
		}
		// populate shift button start points
		for(int i = 0; i < SLOTS; i++)
		{
			// The stage must contain objects named Grocery_1 to Grocery_16; slot i maps to
			// Grocery_(i+1).
			shiftSlots[i] = GameObject.Find("Grocery_" + (i+1)).transform;
		}
    }

    /// <summary>
    /// Places one grocery per shown shift. The model is chosen per row from
    /// shiftSelectGroceryPrefabs[i / 4], so slots 4 to 7 all use prefab 1.
    /// </summary>
    private void LoadGroceries()
    {
    	for(int i = 0; i < SLOTS; i++)
		{
			// bail out before slots overfill
			if(i >= Managers.Game.currentShiftPack.shifts.Count)
				break;
				
			int artIndex = i / 4;
			// add groceries
			if(Managers.Game.currentShiftPack.shiftSelectGroceryPrefabs[artIndex] != null)
			{
				// Spawns at the slot anchor, then removes the collision children, rigidbody and
				// fragility component so the model is a still display piece on the HUD layer.
				GameObject groceryGo = Instantiate(Managers.Game.currentShiftPack.shiftSelectGroceryPrefabs[artIndex], shiftSlots[i].position, Quaternion.identity) as GameObject;
		
				// clean up proxy go's
				Destroy(groceryGo.transform.FindChild("Collision_Dynamic").gameObject);	
				Destroy(groceryGo.transform.FindChild("Collision_Placement").gameObject);	
				Destroy(groceryGo.rigidbody);
				Destroy(groceryGo.GetComponent<BAG_Fragility>());
				
				// set layer
				Util.SetLayerRecursively(groceryGo, LayerMask.NameToLayer("HUD"));
		
				// keep track of the grocery object
				shiftButtonGroceries[i] = groceryGo.GetComponent<BAG_Grocery>();
				shiftButtonGroceries[i].transform.parent = transform;
				
				// position grocery correctly on shelf
				PositionGroceryOnShelf(shiftButtonGroceries[i]);
			}
		}
    }
    
    /// <summary>
    /// Picks each slot's button. Unlocked and completed shifts get the select button, and unlocked
    /// but unfinished shifts get the new button with its New panel shown. Locked shifts get the
    /// number button if their row has a medal, star or unbought purchase requirement, and a plain
    /// locked button otherwise. Rows locked in the lite build get no button, which leaves
    /// shiftButtons[i] null.
    /// </summary>
    private void LoadButtons()
    {
		// instantiate shift buttons
		int shiftCount = Mathf.Min(Managers.Game.currentShiftPack.shifts.Count, SLOTS);
		for(int i = 0; i < shiftCount; i++)
		{
			int groceryIndex = i / 4;
			
			// set up button
			ShiftData shift = Managers.Game.currentShiftPack.shifts[i];
			GameObject buttonGo = null;
			if(shift.IsUnlocked())
			{
				if(shift.HasCompleted())
				{
					buttonGo = Instantiate(shiftSelectButtonPrefab, shiftSlots[i].position, Quaternion.identity) as GameObject;
				}
				else
				{
					buttonGo = Instantiate(shiftNewButtonPrefab, shiftSlots[i].position, Quaternion.identity) as GameObject;
					BAG_ShiftSelectData shiftData = buttonGo.GetComponent<BAG_ShiftSelectData>();
					shiftData.newPanel.BringIn();
				}
				
				shiftButtons[i] = buttonGo.GetComponent<UIButton3D>();
				// ShiftButtonDelegate casts Data back to int and passes it to LoadShift. Only
				// unlocked buttons get Data and the delegate, so locked buttons load nothing.
				shiftButtons[i].Data = i;
				shiftButtons[i].SetInputDelegate(ShiftButtonDelegate);
				shiftButtons[i].transform.parent = transform;
			}
			else
			{
				// create black outline
				if(shiftButtonGroceries[i] != null)
				{
					// Locked shifts show their grocery as a black silhouette. This relies on
					// LoadGroceries having run first.
					shiftButtonGroceries[i].bodyRenderer.material.color = Color.black;
					shiftButtonGroceries[i].faceRenderer.material.color = Color.black;
				}
				
				// if there are unlock combination available, use mysterious shift button
				bool hasUnlockCombination = false;
				// Example: rowLockedStars[2] = 30 makes every locked shift in slots 8 to 11 a
				// number button.
				if(Managers.Game.currentShiftPack.rowLockedMedals[groceryIndex] > 0 ||
					Managers.Game.currentShiftPack.rowLockedStars[groceryIndex] > 0)
				{
					hasUnlockCombination = true;
				}
				
				// The purchase lock counts only in the GameUnlock build and only before the unlock
				// has been bought.
				if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock &&
					Managers.Profile.IAP_GameUnlock_Unlocked_Get() == false &&
					Managers.Game.currentShiftPack.rowLockedIAP[groceryIndex])
				{
					hasUnlockCombination = true;
				}
				
				// lock rows in the lite version
				if(BuildSettings.BuildVariant == HVBuildVariant.Lite &&
					Managers.Game.currentShiftPack.rowLockedLite[groceryIndex])
				{
					// skip ADDING shift select buttons entirely for rows locked in the lite version
					continue;
				}
				
				// instantiate button
				if(hasUnlockCombination)
				{
					// mysterious button
					buttonGo = Instantiate(shiftNumberPrefab, shiftSlots[i].position, Quaternion.identity) as GameObject;
					// Number and locked buttons get no input delegate and no Data.
					shiftButtons[i] = buttonGo.GetComponent<UIButton3D>();
					shiftButtons[i].transform.parent = transform;
				}
				else
				{
					// locked button
					buttonGo = Instantiate(shiftLockedButtonPrefab, shiftSlots[i].position, Quaternion.identity) as GameObject;
					shiftButtons[i] = buttonGo.GetComponent<UIButton3D>();
					shiftButtons[i].transform.parent = transform;
				}
			}			
		}
	}
    
    /// <summary>
    /// Fills each created button with its 1-based number, stars and medals, and skips empty slots.
    /// It must run after LoadButtons, and every button prefab, locked ones included, needs a
    /// BAG_ShiftSelectData component.
    /// </summary>
    private void PopulateShiftSelectData()
    {
    	int shiftCount = Mathf.Min(Managers.Game.currentShiftPack.shifts.Count, SLOTS);
    	for(int i = 0; i < shiftCount; i++)
    	{
    		ShiftData shift = Managers.Game.currentShiftPack.shifts[i];
    		if(shiftButtons[i] != null)
    		{		
				BAG_ShiftSelectData shiftData = shiftButtons[i].GetComponent<BAG_ShiftSelectData>();
				shiftData.SetShiftNumber((i+1).ToString());
				shiftData.SetStarsEarned(shift.starsEarned);
				shiftData.SetMedalsEarned(shift.earnedSilverMedal, shift.earnedGoldMedal);
			}
		}
    }
    
    /// <summary>
    /// Sets each row's lock from its first shift (slot r*4) in priority order. Rows with no shifts
    /// or an unlocked first shift are enabled. Otherwise the purchase lock is tried, then the lite
    /// lock, then a medal or star lock; a row with none of these is enabled.
    /// </summary>
    private void LoadRowLocks()
    {
    	bool activateLiteUpsell = false;
    	for(int r = 0; r < 4; r++)
		{
			// turn off row lock if grocery is unlocked
			if(r * 4 >= Managers.Game.currentShiftPack.shifts.Count ||
				Managers.Game.currentShiftPack.shifts[r*4].IsUnlocked())
			{	
				stageFreezer.EnableRow(r);
				continue;
			}
			// next attempt at locking with IAP
			else if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock &&
					Managers.Profile.IAP_GameUnlock_Unlocked_Get() == false &&
					Managers.Game.currentShiftPack.rowLockedIAP[r])
			{
				// The overlay spawns at the row's first slot, then is centred at local x 0, raised
				// 1.6 and moved 4 along negative local z.
				GameObject rowUnlockGo = Instantiate(iapRowLockPrefab, shiftSlots[r*4].position, Quaternion.identity) as GameObject;
				rowUnlockGo.transform.parent = transform;
				Vector3 pos = rowUnlockGo.transform.localPosition;
				pos.x = 0;
				pos.y += 1.6f;
				pos.z -= 4;
				rowUnlockGo.transform.localPosition = pos;
				rowUnlockGameObjects.Add(rowUnlockGo);
				stageFreezer.DisableRow(r);
			}
			// next attempt at locking with lite build
			else if(BuildSettings.BuildVariant == HVBuildVariant.Lite && Managers.Game.currentShiftPack.rowLockedLite[r])
			{
				// Lite rows get no overlay of their own; a single upsell over all disabled rows is
				// built after the loop.
				stageFreezer.DisableRow(r);
				activateLiteUpsell = true;
			}
			// next attempt at locking with achievements
			else if(Managers.Game.currentShiftPack.rowLockedMedals[r] > 0 ||
					Managers.Game.currentShiftPack.rowLockedStars[r] > 0)
			{
				GameObject rowUnlockGo = Instantiate(shiftRowLockPrefab, shiftSlots[r*4].position, Quaternion.identity) as GameObject;
				rowUnlockGo.transform.parent = transform;
				Vector3 pos = rowUnlockGo.transform.localPosition;
				pos.x = 0;
				pos.y += 1.6f;
				pos.z -= 4;
				rowUnlockGo.transform.localPosition = pos;
				
				// Names the icon child to hide: medal locks hide StarIcon and star locks hide
				// MedalIcon, so only the matching icon stays visible.
				string hideName = string.Empty;
				// Medals win when both counts are set. The label shows the required total, while
				// RowLock receives required minus earned: 20 needed with 14 earned gives 6, and
				// the value is zero or negative once enough are earned.
				if(Managers.Game.currentShiftPack.rowLockedMedals[r] > 0)
				{
					hideName = "StarIcon";
					rowUnlockGo.GetComponentInChildren<SpriteText>().Text = Managers.Game.currentShiftPack.rowLockedMedals[r].ToString();
					int holdover = Managers.Game.currentShiftPack.rowLockedMedals[r] - Managers.Profile.GetTotalMedalsEarned();
					rowUnlockGo.GetComponent<RowLock>().SetNeededCollectibles(holdover);
				}
				else if(Managers.Game.currentShiftPack.rowLockedStars[r] > 0)
				{
					hideName = "MedalIcon";
					rowUnlockGo.GetComponentInChildren<SpriteText>().Text = Managers.Game.currentShiftPack.rowLockedStars[r].ToString();
					int holdover = Managers.Game.currentShiftPack.rowLockedStars[r] - Managers.Profile.GetTotalStarsEarned();
					rowUnlockGo.GetComponent<RowLock>().SetNeededCollectibles(holdover);
				}
					
				foreach(Transform child in rowUnlockGo.transform)
				{
					// Only direct children are checked, and names must match exactly.
					if(string.Compare(child.name, hideName) == 0)
					{
						child.GetComponent<PackedSprite>().Hide(true);
					}
				}
					
				rowUnlockGameObjects.Add(rowUnlockGo);
				stageFreezer.DisableRow(r);
			}
			else
			{
				stageFreezer.EnableRow(r);
			}
		}
		
		if(BuildSettings.BuildVariant == HVBuildVariant.Lite && activateLiteUpsell)
		{
			DisplayLiteUpsell();
		}
    }
    
    // Populate art, badges, etc
	public void SetupShiftSelect()
    {
        // Layout is refreshed even when no pack is selected. The load calls below depend on their
        // order: stage and anchors, then groceries, then buttons, then button data, then row
        // locks.
        PositionUIForScreenWidth();
    	// Returns with labels unchanged and nothing built.
    	if (Managers.Game.currentShiftPack == null)
		{			
			Debug.LogError("On the shift select screen without first selecting a pack!  This shouldn't be possible during normal gameplay!");
			return;
		}
		
		if(Managers.Game.currentShiftPack.shifts.Count > SLOTS)
		{
			Debug.LogWarning("Too many shifts in this shift pack - only displaying the first 16!");
		}

		// Totals shown here are profile-wide, while the percentage is for this pack only.
		percentageLabel.Text 	= Managers.Game.currentShiftPack.GetCompletionPercent() + "%";
				
		starLabel.Text 		= string.Format("{0}", Managers.Profile.GetTotalStarsEarned());
		medalLabel.Text 	= string.Format("{0}", Managers.Profile.GetTotalMedalsEarned());
		
		LoadStage();
		LoadGroceries();
		LoadButtons();
		PopulateShiftSelectData();
		LoadRowLocks();
    }
    
    /// <summary>
    /// Lowers and/or scales each known grocery type so it sits on the shelf. Translate moves along
    /// the grocery's local axes, and unlisted types keep their prefab scale and slot position.
    /// </summary>
    private void PositionGroceryOnShelf(BAG_Grocery grocery)
    {
    	switch(grocery.groceryData.groceryType)
    	{
    		case GroceryType.MILK:
				grocery.transform.Translate(Vector3.down * 1.22f);
				break;
    		case GroceryType.OJ:
				grocery.transform.Translate(Vector3.down * 0.54f);
				break;
    		case GroceryType.SODA:
				grocery.transform.localScale = Vector3.one * 0.95f;
				grocery.transform.Translate(Vector3.down * 0.8f);
				break;
    		case GroceryType.CEREAL:
				grocery.transform.localScale = Vector3.one * 0.8f;
				grocery.transform.Translate(Vector3.down * 0.8f);
				break;
    		case GroceryType.EGGS:
    			grocery.transform.localScale = Vector3.one * 0.75f;
    			break;
    		default:
    			break;
    	}
    }

    /// <summary>
    /// Builds a tappable label over the disabled rows. A localised SpriteText is centred on the
    /// freezer's disabled-row bounds, tilted 10 degrees and moved 3 units along world negative z.
    /// </summary>
    private void DisplayLiteUpsell()
    {
    	Bounds rowBounds = stageFreezer.GetDisabledRowBounds();
    	
        liteUpsellText = new GameObject("Lite_Text").AddComponent<SpriteText>();
		liteUpsellText.gameObject.layer = LayerMask.NameToLayer("HUD");
		liteUpsellText.renderer.material 		= Managers.EZGUI.defaultFontMaterial;
		liteUpsellText.SetCharacterSize(1.2f);
		liteUpsellText.CharacterSpacing = 1f;
		liteUpsellText.SetColor(new Color(0.91f,0.49f,0.22f,0.9f));
		LanguageLocaliseSpriteText loc = liteUpsellText.gameObject.AddComponent<LanguageLocaliseSpriteText>();
		loc.overrideKey = "LiteGameUnlock.Messaging.LockedOverlay";
		
		liteUpsellText.SetAnchor(SpriteText.Anchor_Pos.Middle_Center);
		liteUpsellText.SetAlignment(SpriteText.Alignment_Type.Center);
		liteUpsellText.transform.parent = transform;
    	liteUpsellText.transform.position = rowBounds.center;
    	liteUpsellText.transform.Rotate(0, 0, 10);
    	liteUpsellText.transform.Translate(0, 0, -3, Space.World);
    	liteUpsellText.transform.localScale = Vector3.one;
    	
    	// The button's collider sits on its own object: its extents come from the row bounds, but
    	// its centre is the text's rendered centre.
    	BoxCollider liteUpsellCollider = new GameObject("Lite_Text_Button").AddComponent<BoxCollider>();
    	liteUpsellCollider.gameObject.layer = LayerMask.NameToLayer("HUD");
    	liteUpsellCollider.transform.parent = transform;
    	
    	liteUpsellCollider.extents = rowBounds.extents;
    	liteUpsellCollider.center = liteUpsellText.renderer.bounds.center;
    	
    	liteUpsellButton = liteUpsellCollider.gameObject.AddComponent<UIButton3D>();
	    liteUpsellButton.SetInputDelegate(LiteUpsellDelegate);
    }
    
	// Set Screen Delegate for Upsell Button
    void LiteUpsellDelegate(ref POINTER_INFO ptr)
	{
		// One build target shows an in-game popup; the others log the analytics event and link to
		// the paid version.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(BuildSettings.BuildTarget == HVBuildTarget.Incross)
			{
				PopupCatalog.Popup_Lite_Upsell(AnalyticsManager.AnalyticsLite.LevelSelectAvailible);
			}
			else
			{
				AnalyticsManager.Lite_Set(AnalyticsManager.AnalyticsLite.LevelSelectAvailible);
				LiteManager.LinkToPaidVersion();
			}
		}
	}

	// Set Screen Delegate for Shift Buttons
	void ShiftButtonDelegate(ref POINTER_INFO ptr)
	{
		// Does not check inputActive. The Data index addresses currentShiftPack.shifts directly.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			int shiftIndex = (int)ptr.targetObj.Data;
			Managers.Game.LoadShift(shiftIndex);
			Managers.Gui.PlayForwardButtonPress();
		}
	}

	// Set Screen Delegate for Back Button
	void BackButtonDelegate(ref POINTER_INFO ptr)
	{
		// The first tap clears inputActive, so repeat taps are ignored until Start or Enter sets
		// it again.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && Managers.Game.inputActive)
		{
			Managers.Game.inputActive = false;
			GoTo_PackSelect();
		}
	}
}
