using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Frontend screen listing shift packs in a snapping scroll list. Enter and Exit are coroutines run
/// on state changes; taps, snaps and the back and leaderboard buttons arrive through the delegates
/// below.
/// </summary>
public class BAG_PackSelect : MonoBehaviour {

	public UIScrollList		packSelectScrollList;	
	public SpriteText		headerLabel;
	public UIPanel			backButtonPanel;
	public UIButton			backButton;
	
	public UIPanel			leaderboardsPanel;
	public UIButton			leaderboardsButton;

	public UIPanel			starPanel;
	public SpriteText		starLabel;
	public UIPanel			medalPanel;
	public SpriteText		medalLabel;
	
	public UIPanelManager	frontendPanelManager;

	public GameObject		comingSoonPackPrefab;
	public GameObject		liteUpsellPackPrefab;
	public GameObject		padlockPrefab;
	public GameObject		iapPadlockPrefab;
	public GameObject		percentagePrefab;
	public GameObject		highScorePrefab;
	
	private List<PackSelectIcon>	packSelectIcons;
	private UIListItemContainer 	lastSnappedContainer = null;
	private AudioClip				listSwipeSound;
	private bool					listItemTapped = false;
	private bool					leaderboardsButtonVisible = true;

	// Use this for initialization
	void Start () {
		
		// Icons are built once here; Enter only refreshes and animates them.
		CreatePackIcons();
		
		backButton.SetInputDelegate(BackButtonDelegate);
		leaderboardsButton.SetInputDelegate(LeaderboardsButtonDelegate);

		PositionUIForScreenWidth();
		
		if (AdvertManager.IsDisplayingBanner())
		{
			// Position elements on-screen above banner advert
			PositionUIForAds();
		}

		// Swipe sound is fetched by name and played on each snap to a different item.
		listSwipeSound = (AudioClip)ResourceManager.commonBundle.RetrieveAsset("sfx_packs_swipe");
	}
	
	public IEnumerator Enter(GameState fromState)
	{
		frontendPanelManager.BringInImmediate(3);
		
		// Only arrivals from MAIN_MENU or SHIFT_SELECT fade in; other states enter with no fade.
		if (fromState == GameState.MAIN_MENU)
		{
			StartCoroutine(Managers.Gui.FadeIn(1f));
		}
		else if (fromState == GameState.SHIFT_SELECT)
		{
			StartCoroutine(Managers.Gui.FadeIn(1f));
		}		
		
		yield return null;	// Icons first shown now run Start (their texts) before they are refreshed.
		RefreshPackIcons();
		
		backButtonPanel.BringIn();

		// Runs after RefreshPackIcons, so the list lands on the current pack with its state
		// already updated.
		PositionListAtPack(Managers.Game.currentShiftPack);
		
		// Show leaderboards button if platform is available
		if (SocialGamingManager.Leaderboards_Available() &&
		    IsPackInList(Managers.Game.currentShiftPack) &&
			SocialGamingManager.Leaderboards_LeaderboardIDFromPack(Managers.Game.currentShiftPack) != string.Empty)
		{
			// ShowLeaderboardButton only acts while the flag is false, so the flag is cleared
			// first to force the BringIn.
			leaderboardsButtonVisible = false;	// Allow ShowLeaderboardButton to run
			ShowLeaderboardButton();
		}
		else
		{
			leaderboardsButtonVisible = false;
			// Zero scale hides the panel at once, with no transition.
			leaderboardsPanel.transform.localScale = Vector3.zero;
		}
				
		for (int i = 0 ; i < packSelectIcons.Count ; i++)
		{
			packSelectIcons[i].AnimateIn();
		}

		starLabel.Text = string.Format("{0}", Managers.Profile.GetTotalStarsEarned());
		medalLabel.Text = string.Format("{0}", Managers.Profile.GetTotalMedalsEarned());
		
		// Add new analytics state...
		AnalyticsManager.State_Set(AnalyticsManager.AnalyticsState.AisleSelect);
		
		// Set Android hardware button functionality
		DeviceManager.Android_Buttons_Set(GoTo_MainMenu,null,null);

		// Clears the tap latch set when a pack was chosen, so a pack can be picked again after
		// coming back.
		listItemTapped = false;
		
		// Input is re-enabled here after BackButtonDelegate turned it off.
		Managers.Game.inputActive = true;
		
		// Show Banner ads now we're back in the frontend flow, with no clearance popup for first showing
		AdvertManager.Banner_Show(AdvertManager.BannerAdType.CenterBottom);
						
		if (fromState == GameState.MAIN_MENU) {
			
			// IAP Prompts
			if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock &&
			    !Managers.Profile.IAP_GameUnlock_Unlocked_Get() )
			{
				// Show popup every second launch
				int	launchCount = Managers.Profile.Analytics_LaunchCount();
				// Odd positive launch counts (1, 3, 5...) qualify. The static flag stops a repeat
				// once the popup has shown.
				if (!PopupManager.popupIAPPackSelectShown && launchCount > 0 && launchCount % 2 == 1)
				{
					// Short delay so the popup does not land on top of the entry animation.
					yield return new WaitForSeconds(0.7f);
					PopupManager.popupIAPPackSelectShown = true;
					PopupCatalog.Popup_IAP_Upsell();
				}
			}
		}
		
		yield break;
	}
	
	public IEnumerator Exit(GameState toState)
	{		
		backButtonPanel.Dismiss();
		
		// Hide leaderboard
		if (SocialGamingManager.IsPlayerAuthenticated())
		{
			// The button is only hidden when a player is authenticated.
			HideLeaderboardButton();
		}

		// Hide Banner Ads going forward
		if (toState == GameState.GAMEPLAY) {
			AdvertManager.Banner_Hide ();
		}
		
		for (int i = 0 ; i < packSelectIcons.Count ; i++)
		{
			packSelectIcons[i].AnimateOut();
		}
				
		// Remove currentPack after leaving pack selection and returning to main menu
		if (BuildSettings.BuildVariant == HVBuildVariant.Lite &&
		    toState == GameState.MAIN_MENU)
		{
			// With the pack cleared, the next Enter positions the Lite list at index 0.
			Managers.Game.currentShiftPack = null;
		}

		// Fade To Black or Wait, Before Dismissing Frontend Panels
		if (toState == GameState.SHIFT_SELECT) {
			// Both paths take 0.5 s, so AnimateOut can play before the panels are dismissed.
			yield return StartCoroutine(Managers.Gui.FadeOut(0.5f,Color.black));
		} else {
			yield return new WaitForSeconds(0.5f);
		}
		
		frontendPanelManager.DismissImmediate();
		
		yield break;
	}
	
	
	//-------------------------------------------------
	//	STARTUP
	//-------------------------------------------------
	
	void CreatePackIcons()
	{
		// Icon order is the Lite upsell icon (Lite only), then the packs, then "coming soon"
		// (non-Lite only). PositionListAtPack treats each icon's index as the scroll item index.
		packSelectIcons = new List<PackSelectIcon>();
		
		// Create free upsell pack icon for Lite version
		if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			UIListItemContainer newItem = (UIListItemContainer)packSelectScrollList.CreateItem(liteUpsellPackPrefab);
			PackSelectIcon packSelectIcon = newItem.GetComponent<PackSelectIcon>();
			if (packSelectIcon != null)
			{
				// No SetPack here; the tap handlers treat a null pack as this upsell icon.
				packSelectIcon.tapButton = newItem.GetComponentInChildren<UIButton3D>();
				packSelectIcon.tapButton.SetInputDelegate(ListItemInputDelegate);
				packSelectIcon.listContainer = newItem;
				packSelectIcon.packSelect = this;
				packSelectIcons.Add(packSelectIcon);
			}
		}
		
		// Pack data is loaded lazily if nothing has loaded it yet.
		if (Managers.Game.shiftPacks == null)
		{
			Managers.Game.LoadShiftPackData();	
		}
		
		for (int i = 0 ; i < Managers.Game.shiftPacks.Length ; i++)
		{
			// Ignore all premium build shiftpacks in Lite
			if (BuildSettings.BuildVariant == HVBuildVariant.Lite &&
			    (BuildSettings.BuildTarget == HVBuildTarget.iOSUniversal || BuildSettings.BuildTarget == HVBuildTarget.iOS) && 
			    Managers.Game.shiftPacks[i].lite == false)
			{
				continue;
			}
			
			UIListItemContainer	newItem = (UIListItemContainer)packSelectScrollList.CreateItem(Managers.Game.shiftPacks[i].packIconPrefab);
			PackSelectIcon		packSelectIcon = newItem.GetComponent<PackSelectIcon>();
			
			if (packSelectIcon != null)
			{
				packSelectIcon.SetPack(Managers.Game.shiftPacks[i]);	
				packSelectIcon.tapButton = newItem.GetComponentInChildren<UIButton3D>();
				packSelectIcon.tapButton.SetInputDelegate(ListItemInputDelegate);
				packSelectIcon.listContainer = newItem;
				packSelectIcon.packSelect = this;
				packSelectIcons.Add(packSelectIcon);
			}
		}
		
		// Create "coming soon" pack icon
		if (BuildSettings.BuildVariant != HVBuildVariant.Lite)
		{
			UIListItemContainer newItem = (UIListItemContainer)packSelectScrollList.CreateItem(comingSoonPackPrefab);
			PackSelectIcon		packSelectIcon = newItem.GetComponent<PackSelectIcon>();
			if (packSelectIcon != null)
			{
				packSelectIcon.tapButton = newItem.GetComponentInChildren<UIButton3D>();
				packSelectIcon.tapButton.SetInputDelegate(ListItemInputDelegate);
				packSelectIcon.listContainer = newItem;
				packSelectIcon.packSelect = this;
				packSelectIcons.Add(packSelectIcon);
			}
		}
	}
	
	void RefreshPackIcons()
	{
		for (int i = 0 ; i < packSelectIcons.Count ; i++)
		{
			packSelectIcons[i].RefreshFromPackState();
		}
	}
	
	//
	// Is specified pack present in packSelect list (view)?
	//
	
	bool IsPackInList(ShiftPack pack)
	{
		// Compares by reference. A null pack is never found.
		bool	found = false;
		
		if (pack != null)
		{
			for (int i = 0 ; i < packSelectIcons.Count; i++)
			{
				if (packSelectIcons[i].GetPack() == pack)
				{
					found = true;
				}
			}
		}
	
		return found;
	}
	
	//
	// Position the list at the corret pack - based on the last selected pack
	//
	
	void PositionListAtPack(ShiftPack pack)
	{
		// Falls back to the first item when pack is null or absent. If several icons hold the
		// pack, the last match wins.
		int	initialPackIndex = 0;
		if (pack != null)
		{
			for (int i = 0 ; i < packSelectIcons.Count ; i++)
			{
				if (packSelectIcons[i].GetPack() == pack)
				{
					initialPackIndex = i;
				}
			}
		}
		
		// The snap delegate is detached during this programmatic scroll. That way no swipe sound,
		// scan analytics or leaderboard toggle fires, and lastSnappedContainer is set by hand
		// before it is reattached.
		packSelectScrollList.RemoveItemSnappedDelegate(ListItemSnappedDelegate);
		packSelectScrollList.ScrollToItem(initialPackIndex,0);	// Specify time of 0 to prevent leaderboards button appearing and snap works
		packSelectScrollList.SetSelectedItem(initialPackIndex);
		lastSnappedContainer = (UIListItemContainer)packSelectScrollList.SelectedItem;
		packSelectScrollList.AddItemSnappedDelegate(ListItemSnappedDelegate);
	}
	
	//-------------------------------------------------
	//	LAYOUT
	//-------------------------------------------------
	
	void PositionUIForScreenWidth()
	{
		// Move camera to stablise
		GameObject.Find("Bottom_Left").GetComponent<EZScreenPlacement>().SetCamera();
		// Anchors are placed against the camera before the slot positions are read from them.
		GameObject.Find("Bottom_Right").GetComponent<EZScreenPlacement>().SetCamera();
		
		// Get positioning slots
		Vector3 bottomLeftSlot = GameObject.Find("Bottom_Left_Slot1").transform.position;
		Vector3 bottomRightSlot = GameObject.Find("Bottom_Right_Slot1").transform.position;
		
		// Position bottom left and right buttons
		Vector3 backPos = backButtonPanel.transform.localPosition;
		// Only x is copied from the slot; each panel keeps its own y and z.
		backPos.x = bottomLeftSlot.x;
		backButtonPanel.transform.localPosition = backPos;
		
		Vector3 leaderboardsPos = leaderboardsPanel.transform.localPosition;
		leaderboardsPos.x = bottomRightSlot.x;
		leaderboardsPanel.transform.localPosition = leaderboardsPos;
		
		// Position stars and medals
		Vector3 starPos = starPanel.transform.localPosition;
		starPos.x = bottomLeftSlot.x;
		starPanel.transform.localPosition = starPos;
		
		Vector3 medalPos = medalPanel.transform.localPosition;
		medalPos.x = bottomRightSlot.x;
		medalPanel.transform.localPosition = medalPos;
	}
	
	void PositionUIForAds()
	{
		// Header and list rise by a fifth of the banner height. The bottom buttons rise by the
		// full height, so they clear the banner.
		headerLabel.transform.Translate(0,AdvertManager.adHeight * 0.2f,0);
		packSelectScrollList.transform.Translate(0,AdvertManager.adHeight * 0.2f,0);
		
		backButtonPanel.transform.Translate(0,AdvertManager.adHeight,0);
		leaderboardsPanel.transform.Translate(0,AdvertManager.adHeight,0);
	}
	
	//
	// Show/Hide Leaderboard button
	//
	
	void ShowLeaderboardButton()
	{
		if (leaderboardsButtonVisible == false)
		{
			// A dismiss still running would fight the BringIn, so it is stopped first.
			// HideLeaderboardButton does the mirror image.
			EZTransition dismissTransition = leaderboardsPanel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward);
			dismissTransition.StopSafe();
			leaderboardsPanel.BringIn();
			leaderboardsButtonVisible = true;
		}
		else
		{
			// Do nothing - currently visible
		}
	}

	void HideLeaderboardButton()
	{
		if (leaderboardsButtonVisible)
		{
			EZTransition bringInTransition = leaderboardsPanel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward);
			bringInTransition.StopSafe();
			leaderboardsPanel.Dismiss();
			leaderboardsButtonVisible = false;
		}
		else
		{
			// Do nothing - currently hidden
		}
	}
	
	//-------------------------------------------------
	//	CALLBACKS
	//-------------------------------------------------	
	
	public void ListItemInputDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		
		// Fail-safe against new input over-rides during scrolling
		Vector3		originalMotion = ptr.origPos - ptr.devicePos;
		// A press that drifted more than 50 units horizontally is treated as a swipe, not a tap.
		if (Mathf.Abs(originalMotion.x) > 50f)
		{
			Util.Log("PackScrollList: Aborting tap - too much movement.");
			return;
		}
		
		UIButton3D		tappedButton = (UIButton3D)ptr.targetObj;
		PackSelectIcon	tappedPackIcon = null;

		for (int i = 0 ; i < packSelectIcons.Count ; i++)
		{
			if (packSelectIcons[i].tapButton == tappedButton)
			{
				tappedPackIcon = packSelectIcons[i];
				break;
			}
		}

		if (tappedPackIcon == null)
		{
			return;	// No icon found
		}
		
		// Only tappable when icon is currently snapped...
		if (tappedPackIcon.listContainer != lastSnappedContainer)
		{
			return;
		}

		// The latch blocks a second selection while the first one is already changing state; Enter
		// clears it.
		if (listItemTapped == false)
		{
			// An unlocked pack opens in every build variant. Locked packs get a variant-specific
			// popup, and a variant with no branch does nothing.
			if (tappedPackIcon.GetPack() != null &&
			    tappedPackIcon.GetPack().IsUnlocked())
			{
				// Select a pack, if player has interacted with the unlocked pack
				ListItemInputDelegate_Unlocked(tappedPackIcon.GetPack());
			}
			else if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock)
			{
				if (Managers.Profile.IAP_GameUnlock_Unlocked_Get() == false)
				{
					ListItemInputDelegate_GameUnlock(tappedPackIcon.GetPack());
				}
				else
				{
					// Player has paid for the game, show pack unlock messages...
					ListItemInputDelegate_PackUnlock(tappedPackIcon.GetPack());
				}
			}
			else if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
			{
				ListItemInputDelegate_Lite(tappedPackIcon.GetPack());
			}
			else if (BuildSettings.BuildVariant == HVBuildVariant.PackUnlock)
			{
				ListItemInputDelegate_PackUnlock(tappedPackIcon.GetPack());
			}
		}
	}
	
	void ListItemInputDelegate_Unlocked(ShiftPack pSelectedPack)
	{
		Managers.Gui.PlayForwardButtonPress();
		Managers.Game.currentShiftPack = pSelectedPack;
		// Every selection starts the pack at its first shift.
		Managers.Game.currentShiftPack.currentShiftIndex = 0;
		AnalyticsManager.LevelPackEvent_Set(Managers.Game.currentShiftPack.packName);
		listItemTapped = true;
		
		// A pack with a single shift skips shift selection and loads straight into play.
		if (Managers.Game.currentShiftPack.shifts.Count == 1)
		{
			Managers.Game.LoadShift(0);
		}
		else
		{				
			Managers.Game.SetState(GameState.SHIFT_SELECT);
		}
	}
	
	void ListItemInputDelegate_GameUnlock(ShiftPack pSelectedPack)
	{
		if (pSelectedPack == null)
		{
			return;
		}
	
		//	Work out how many stars player needs to earn to unlock pack
		int	starsShort = pSelectedPack.starsToUnlock - Managers.Profile.GetTotalStarsEarned();

		// IAP Pack (only sold separately, never unlocked from game progress)
		if (pSelectedPack.iapOnly)
		{
			PopupCatalog.Popup_IAP_Upsell();
		}
		else if (pSelectedPack.id == 2)
		{
			PopupCatalog.Popup_IAP_RampageLocked(starsShort);
		}
		else if (pSelectedPack.id == 3)
		{
			PopupCatalog.Popup_IAP_PuzzleLocked(starsShort);
		}
	}
	
	void ListItemInputDelegate_PackUnlock(ShiftPack pSelectedPack)
	{
		if (pSelectedPack == null)
		{
			return;
		}
	
		//	Work out how many stars player needs to earn to unlock pack
		int	starsShort = pSelectedPack.starsToUnlock - Managers.Profile.GetTotalStarsEarned();
		int	medalsShort = pSelectedPack.medalsToUnlock - Managers.Profile.GetTotalMedalsEarned();

		// Ids 4, 5 and 6 are gated by medals and the rest by stars. Ids without a case show no
		// popup.
		switch (pSelectedPack.id)
		{
			case 2:
				PopupCatalog.Popup_PackUnlock_RampageLocked(starsShort);
				break;
			case 3:
				PopupCatalog.Popup_PackUnlock_PuzzleLocked(starsShort);
				break;
			case 4:
				PopupCatalog.Popup_PackUnlock_UltimateBaggerLocked(medalsShort);
				break;
			case 5:
				PopupCatalog.Popup_PackUnlock_EndlessRampageLocked(medalsShort);
				break;
			case 6:
				PopupCatalog.Popup_PackUnlock_PowerSurgeLocked(medalsShort);
				break;
			case 7:
				PopupCatalog.Popup_PackUnlock_FrankenfizzyLocked(starsShort);
				break;
			case 9:
				PopupCatalog.Popup_PackUnlock_BalancedBreakfastLocked(starsShort);
				break;
		}
	}
	
	void ListItemInputDelegate_Lite(ShiftPack pSelectedPack)
	{
		// Pack null for pack select upsell icon
		if (pSelectedPack == null)
		{
			// Incross in-game ad popup (normal popup if GameUpgrade build)
			if (BuildSettings.BuildTarget == HVBuildTarget.Incross)
			{
				PopupCatalog.Popup_Lite_Upsell(AnalyticsManager.AnalyticsLite.MainMenuButton);
			}
			// Other App Store, redirect player
			else
			{
				AnalyticsManager.Lite_Set(AnalyticsManager.AnalyticsLite.PackSelectUpsellIcon);
				LiteManager.LinkToPaidVersion();				
			}
		}
		// Locked paid shift pack
		else if (pSelectedPack.lite == false)
		{
			// Fallback analytics tag for paid packs with no case below.
			AnalyticsManager.AnalyticsLite lPackAnalytics = AnalyticsManager.AnalyticsLite.PackSelectUpsellIcon;
			switch (pSelectedPack.id)
			{
				case 4:
					lPackAnalytics = AnalyticsManager.AnalyticsLite.PackSelectUltimateBagger;
					break;
				case 5:
					lPackAnalytics = AnalyticsManager.AnalyticsLite.PackSelectEndlessRampage;
					break;
				case 6:
					lPackAnalytics = AnalyticsManager.AnalyticsLite.PackSelectPowerSurge;
					break;					
			}
			
			// Incross in-game ad popup (normal popup if GameUpgrade build)
			if (BuildSettings.BuildTarget == HVBuildTarget.Incross)
			{
				// Incross shows an in-game popup. Other targets log the analytics tag and then
				// link out to the paid version.
				PopupCatalog.Popup_Lite_Upsell(AnalyticsManager.AnalyticsLite.MainMenuButton);
			}
			// Other App Store, redirect player
			else
			{
				AnalyticsManager.Lite_Set(lPackAnalytics);
				LiteManager.LinkToPaidVersion();				
			}
		}
		// Locked lite shift pack
		else
		{
			// Locked Lite packs without one of these ids show no popup.
			if (pSelectedPack.id == 2)
			{
				//	Work out how many stars player needs to earn to unlock pack
				int	starsShort = pSelectedPack.starsToUnlock - Managers.Profile.GetTotalStarsEarned();
		
				PopupCatalog.Popup_Lite_RampageLocked(starsShort);
			}
			else if (pSelectedPack.id == 3)
			{
				//	Work out how many stars player needs to earn to unlock pack
				int	starsShort = pSelectedPack.starsToUnlock - Managers.Profile.GetTotalStarsEarned();
		
				PopupCatalog.Popup_Lite_PuzzleLocked(starsShort);
			}
			else if (pSelectedPack.id == 7)
			{
				//	Work out how many stars player needs to earn to unlock pack
				int	starsShort = pSelectedPack.starsToUnlock - Managers.Profile.GetTotalStarsEarned();
		
				PopupCatalog.Popup_Lite_FrankenfizzyLocked(starsShort);
			}
			else if (pSelectedPack.id == 9)
			{
				//	Work out how many stars player needs to earn to unlock pack
				int	starsShort = pSelectedPack.starsToUnlock - Managers.Profile.GetTotalStarsEarned();
		
				PopupCatalog.Popup_Lite_BalancedBreakfastLocked(starsShort);
			}
		}
	}
	
	public void ListItemSnappedDelegate(IUIListObject obj)
	{
		UIListItemContainer	newSnappedContainer = (UIListItemContainer)obj;
		PackSelectIcon		newSnappedPackSelectIcon = null;
				
		// Re-snapping to the same item plays no sound and logs no scan.
		if (obj == lastSnappedContainer)
		{
			return; // Same Pack
		}
		
		// Play audio
		Managers.Audio.PlaySound(listSwipeSound);
		AnalyticsManager.LevelPackEvent_Scan();

		// One pass notifies both the icon snapped away from and the one snapped to.
		for (int j = 0 ; j < packSelectIcons.Count ; j++)
		{
			if (packSelectIcons[j].listContainer == lastSnappedContainer)
			{
				packSelectIcons[j].SnappedAway();
			}
			else if (packSelectIcons[j].listContainer == newSnappedContainer)
			{
				packSelectIcons[j].SnappedTo();
				newSnappedPackSelectIcon = packSelectIcons[j];
			}
		}
		
		// Show leaderboards button when the player is interacting with downloaded pack with valid leaderboard;
		if (SocialGamingManager.Leaderboards_Available() &&
		    newSnappedPackSelectIcon.GetPack() != null &&
		    SocialGamingManager.Leaderboards_LeaderboardIDFromPack(newSnappedPackSelectIcon.GetPack()) != string.Empty)
		{
			ShowLeaderboardButton();
		}
		else
		{
			HideLeaderboardButton();
		}

		// Updated last, because the loop above still needs the previous container.
		lastSnappedContainer = newSnappedContainer;
	}
		
	public void BackButtonDelegate(ref POINTER_INFO ptr)
	{
		// inputActive is cleared before navigating, so repeated taps during the transition are
		// ignored.
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP || Managers.Game.inputActive == false)
		{
			return;
		}
		
		Managers.Game.inputActive = false;
		GoTo_MainMenu();
	}
	
	/// <summary>
	/// Also registered as the Android hardware back handler in Enter.
	/// </summary>
	private void GoTo_MainMenu()
	{	
		Managers.Gui.PlayBackwardButtonPress();
		Managers.Game.SetState(GameState.MAIN_MENU);
	}
	
	public void LeaderboardsButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// We only want to respond to leaderboards press if user in appropriate menu state...
			PackSelectIcon	tappedPackIcon = null;
			for (int j = 0 ; j < packSelectIcons.Count ; j++)
			{
				// The target pack comes from the currently snapped icon, not from the button
				// itself.
				if (packSelectIcons[j].listContainer == lastSnappedContainer)
				{
					tappedPackIcon = packSelectIcons[j];
					break;	// Exit 'for' loop early
				}
			}
			
			if (tappedPackIcon != null && tappedPackIcon.GetPack() != null &&
			    SocialGamingManager.Leaderboards_LeaderboardIDFromPack(tappedPackIcon.GetPack()) != string.Empty)
			{
				// Analytics event
				AnalyticsManager.AnalyticsButtonEvent	lButtonEvent = AnalyticsManager.AnalyticsButtonEvent.GameCenterUltimateBagger;
				switch(tappedPackIcon.GetPack().id)
				{
				case 4:
					lButtonEvent = AnalyticsManager.AnalyticsButtonEvent.GameCenterUltimateBagger;
					break;
				case 5:
					lButtonEvent = AnalyticsManager.AnalyticsButtonEvent.GameCenterEndlessRampage;
					break;
				case 6:
					lButtonEvent = AnalyticsManager.AnalyticsButtonEvent.GameCenterPowerSurge;
					break;
				}
				
			    AnalyticsManager.ButtonEvent_Set(lButtonEvent);

				SocialGamingManager.Leaderboards_Show(SocialGamingManager.Leaderboards_LeaderboardIDFromPack(tappedPackIcon.GetPack()));
			}
		}
	}
}
