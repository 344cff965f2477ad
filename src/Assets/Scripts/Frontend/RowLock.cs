/*
 * Opens a level-locked popup for a locked row. In PackUnlock builds, or in GameUnlock builds where
 * the game unlock is owned, a tap on the child button opens a popup chosen by the current pack id
 * and passes the count given to SetNeededCollectibles.
 */
using UnityEngine;

public class RowLock : MonoBehaviour
{
	int 	neededCollectibles;
	
	void Start()
	{
		// In any other build no delegate is attached, so taps on this row do nothing here.
		if(BuildSettings.BuildVariant == HVBuildVariant.PackUnlock || 
		   (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && Managers.Profile.IAP_GameUnlock_Unlocked_Get())
		)
		{
			UIButton3D button = GetComponentInChildren<UIButton3D>();
			
			if(button != null)
			{
				button.SetInputDelegate(LockInputDelegate);
			}
		}
	}
	
	public void SetNeededCollectibles(int unlockValue)
	{
		neededCollectibles = unlockValue;
	}
	
	void LockInputDelegate( ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{			
			// Pack ids other than the listed cases open no popup.
			switch(Managers.Game.currentShiftPack.id)
			{
				//	RAMPAGE
				case 2:
					PopupCatalog.Popup_PackUnlock_RampageLevelsLocked(neededCollectibles, null);
					break;
					
				//	PUZZLE
				case 3:
					PopupCatalog.Popup_PackUnlock_PuzzleLevelsLocked(neededCollectibles, null);
					break;
					
				//	FRANKENFIZZY
				case 7:
					PopupCatalog.Popup_PackUnlock_FrankenfizzyLevelsLocked(neededCollectibles, null);
					break;
				
				case 9:
					PopupCatalog.Popup_PackUnlock_BalancedBreakfastLevelsLocked(neededCollectibles, null);
					break;
			}
		}
	}
}
