/*
 * Describes one shift: its static definition (name, scene, unlock rules) and the player's progress
 * in it (stars, medals, high score, playthrough counts). Unlocking, saving and loading are
 * delegated to Managers.Profile. Unlock state is keyed by the string from GetShiftId, and
 * SaveShiftData and LoadShiftData are handed the whole object. GetShiftId and index only give real
 * values once shiftPack is set.
 */
using UnityEngine;

public class ShiftData
{
    public ShiftPack shiftPack;

    public string name;
    public string description;
    public string sceneFilename;
    
    public bool iapOnly;
    public bool iapUnlock;
    public bool lite;
    
    public int starsToUnlock = -1;
    public int medalsToUnlock = -1;
    public int couponsToUnlock = -1;
    
    public int starsEarned;
    public bool earnedSilverMedal;
    public bool earnedGoldMedal;
    
    public int highScore;

    public int successfulPlaythroughs;
    public int failedPlaythroughs;

    /// <summary>
    /// Position of this shift within its pack, or -1 when no pack is assigned.
    /// </summary>
    public int index
    {
        get
        {
            if(shiftPack != null)
            {
                return shiftPack.GetShiftIndex(this);
            }
            
            return -1;
        }
    }

    public ShiftData()
    {
        name = "Untitled";
        description = "Undefined Level";
        // Defaults to the name of the scene loaded at the moment of construction.
        sceneFilename = Application.loadedLevelName;
    }
    
    /// <summary>
    /// The checks run in a fixed order. In a GameUnlock build, an iapOnly shift is locked until the
    /// purchase is made, and an iapUnlock shift opens once it is. On the ChinaMobile target,
    /// iapUnlock shifts are always open. A Lite build locks every shift not marked lite. Only then
    /// is the saved profile state consulted.
    /// </summary>
    public bool IsUnlocked()
    {
        if(BuildSettings.BuildVariant == HVBuildVariant.GameUnlock)
        {   // Unlock content is split once unlocked.
            if(!Managers.Profile.IAP_GameUnlock_Unlocked_Get() && iapOnly)
            {
                return false;
            }
            if(Managers.Profile.IAP_GameUnlock_Unlocked_Get() && iapUnlock)
            {
                return true;
            }
        }
        
        if(BuildSettings.BuildTarget == HVBuildTarget.ChinaMobile && iapUnlock)
        {
            return true;
        }
        
        if(BuildSettings.BuildVariant == HVBuildVariant.Lite && !lite)
        {
            return false;
        }
		
        // With no shiftPack, GetShiftId returns null, and that null is passed to the profile.
        return Managers.Profile.IsShiftUnlocked(GetShiftId());
    }
    
    public void SetUnlocked(bool isUnlocked)
    {
        Managers.Profile.UnlockShift(GetShiftId(), isUnlocked);
    }

    public bool HasCompleted()
    {
        return successfulPlaythroughs > 0;
    }

    public bool HasMastered()
    {
        // Mastery needs exactly three stars plus both medals.
        return starsEarned == 3 && earnedSilverMedal && earnedGoldMedal;
    }
    
    public void SaveData()
    {
        Managers.Profile.SaveShiftData(this);
    }
    
    public void GetData()
    {
        Managers.Profile.LoadShiftData(this);
    }

    public string GetShiftId()
    {
        if(shiftPack != null)
        {
            // The id joins pack id and position, e.g. pack "city" at index 2 gives "city-2".
            // Reordering shifts in a pack therefore changes the key used for unlock state.
            return shiftPack.id + "-" + shiftPack.GetShiftIndex(this);
        }
        
        return null;
    }
    
    /// <summary>
    /// Encodes the medals as silver 1, gold 2 and both 3, so 0 means none.
    /// </summary>
    public int GetMedals()
    {
        int returnVal = 0;
        if(earnedSilverMedal && !earnedGoldMedal)
        {
            returnVal = 1;
        }
        else if(!earnedSilverMedal && earnedGoldMedal)
        {
            returnVal = 2;
        }
        else if(earnedSilverMedal && earnedGoldMedal)
        {
            returnVal = 3;
        }
        
        return returnVal;
    }

    /// <summary>
    /// Field-by-field copy. The constructor's defaults are overwritten, and the copy is given the
    /// same shiftPack.
    /// </summary>
    public ShiftData Copy()
    {
        ShiftData returnData = new ShiftData();
        returnData.shiftPack = shiftPack;
        returnData.name = name;
        returnData.description = description;
        returnData.sceneFilename = sceneFilename;
        returnData.iapOnly = iapOnly;
        returnData.iapUnlock = iapUnlock;
        returnData.lite = lite;
        
        returnData.starsToUnlock = starsToUnlock;
        returnData.medalsToUnlock = medalsToUnlock;
        returnData.couponsToUnlock = couponsToUnlock;
        
        returnData.starsEarned = starsEarned;
        returnData.earnedSilverMedal = earnedSilverMedal;
        returnData.earnedGoldMedal = earnedGoldMedal;

        returnData.highScore = highScore;

        returnData.successfulPlaythroughs = successfulPlaythroughs;
        returnData.failedPlaythroughs = failedPlaythroughs;

        return returnData;
    }
}
