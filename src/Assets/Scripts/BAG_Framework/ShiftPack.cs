using UnityEngine;
using System.Collections.Generic;

// A pack of shifts, read from its pack file, with its unlock rules and the player's progress through it.
//
// The pack file holds blocks of "key: value" lines, split by blank lines ('#' starts a comment): the first
// block is the pack (id, name, starsToUnlock, medalsToUnlock, lite, iapOnly and the four row locks
// rowLockedStars, rowLockedMedals, rowLockedIAP, rowLockedLite as comma-separated lists), each further
// block a shift (name, description, sceneFilename, iapOnly, iapUnlock, lite, starsToUnlock, medalsToUnlock).
public class ShiftPack
{
    private const int ROW_COUNT = 4;

    public int id;
    public string packName = string.Empty;
    public List<ShiftData> shifts = new List<ShiftData>();
    public int currentShiftIndex;

    public int starsToUnlock;
    public int medalsToUnlock;
    public bool lite;
    public bool iapOnly;

    public int[] rowLockedStars = new int[ROW_COUNT];
    public int[] rowLockedMedals = new int[ROW_COUNT];
    public bool[] rowLockedIAP = new bool[ROW_COUNT];
    public bool[] rowLockedLite = new bool[ROW_COUNT];

    // Copied from the pack's PackData by GameManager.
    public GameObject packArtPrefab;
    public GameObject packIconPrefab;
    public GameObject packTypePrefab;
    public string unlockMessage;
    public GameObject[] rowUnlockIconPrefabs;
    public string[] rowUnlockMessages;
    public GameObject[] shiftSelectGroceryPrefabs;
    public GameObject shiftSelectStagePrefab;
    public Color shiftSelectStageColor;
    public Color[] shiftSelectStageColors;

    public ShiftPack(TextAsset packFile)
    {
        if (packFile == null)
        {
            return;
        }

        string[] blocks = packFile.text.Replace("\r", "").Split(new string[] { "\n\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        bool packBlock = true;
        foreach (string block in blocks)
        {
            Dictionary<string, string> values = ParseBlock(block);
            if (values.Count == 0)
            {
                continue;
            }
            if (packBlock)
            {
                ReadPack(values);
                packBlock = false;
            }
            else
            {
                // A shift's saved progress is keyed by its index, so it is read once the shift is in the pack.
                ShiftData shift = ReadShift(values);
                shifts.Add(shift);
                shift.GetData();
            }
        }
    }

    #region Pack file

    private static Dictionary<string, string> ParseBlock(string block)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (string rawLine in block.Split('\n'))
        {
            string line = rawLine.Trim();
            int separator = line.IndexOf(':');
            if (line.Length == 0 || line.StartsWith("#") || separator < 0)
            {
                continue;
            }
            values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
        }
        return values;
    }

    private void ReadPack(Dictionary<string, string> values)
    {
        id = GetInt(values, "id", 0);
        packName = GetString(values, "name", string.Empty);
        starsToUnlock = GetInt(values, "starsToUnlock", 0);
        medalsToUnlock = GetInt(values, "medalsToUnlock", 0);
        lite = GetBool(values, "lite", false);
        iapOnly = GetBool(values, "iapOnly", false);
        for (int row = 0; row < ROW_COUNT; row++)
        {
            rowLockedStars[row] = int.Parse(GetListItem(values, "rowLockedStars", row, "0"));
            rowLockedMedals[row] = int.Parse(GetListItem(values, "rowLockedMedals", row, "0"));
            rowLockedIAP[row] = bool.Parse(GetListItem(values, "rowLockedIAP", row, "false"));
            rowLockedLite[row] = bool.Parse(GetListItem(values, "rowLockedLite", row, "false"));
        }
    }

    private ShiftData ReadShift(Dictionary<string, string> values)
    {
        ShiftData shift = new ShiftData();
        shift.shiftPack = this;
        shift.name = GetString(values, "name", shift.name);
        shift.description = GetString(values, "description", shift.description);
        shift.sceneFilename = GetString(values, "sceneFilename", shift.sceneFilename);
        shift.iapOnly = GetBool(values, "iapOnly", false);
        shift.iapUnlock = GetBool(values, "iapUnlock", false);
        shift.lite = GetBool(values, "lite", false);
        shift.starsToUnlock = GetInt(values, "starsToUnlock", shift.starsToUnlock);
        shift.medalsToUnlock = GetInt(values, "medalsToUnlock", shift.medalsToUnlock);
        return shift;
    }

    private static string GetString(Dictionary<string, string> values, string key, string defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : defaultValue;
    }

    private static int GetInt(Dictionary<string, string> values, string key, int defaultValue)
    {
        return int.Parse(GetString(values, key, defaultValue.ToString()));
    }

    private static bool GetBool(Dictionary<string, string> values, string key, bool defaultValue)
    {
        return bool.Parse(GetString(values, key, defaultValue.ToString()));
    }

    private static string GetListItem(Dictionary<string, string> values, string key, int index, string defaultValue)
    {
        string[] items = GetString(values, key, string.Empty).Split(',');
        return index < items.Length && items[index].Trim().Length > 0 ? items[index].Trim() : defaultValue;
    }

    #endregion

    #region Unlocking

    // Mirrors ShiftData.IsUnlocked: the build variant's locks first, then the saved unlock. A pack that asks
    // for no stars, medals or purchase is open from the start.
    public bool IsUnlocked()
    {
        if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && !Managers.Profile.IAP_GameUnlock_Unlocked_Get() && iapOnly)
        {
            return false;
        }

        if (BuildSettings.BuildVariant == HVBuildVariant.Lite && !lite)
        {
            return false;
        }

        if (starsToUnlock <= 0 && medalsToUnlock <= 0 && !iapOnly)
        {
            return true;
        }

        return Managers.Profile.IsPackUnlocked(id);
    }

    // Whether stars or medals earned in play can unlock this pack: not while the build variant keeps it locked
    // (a pack sold with the game unlock before that is bought, a full-game pack in Lite).
    public bool CanUnlock()
    {
        if (BuildSettings.BuildVariant == HVBuildVariant.GameUnlock && !Managers.Profile.IAP_GameUnlock_Unlocked_Get() && iapOnly)
        {
            return false;
        }

        if (BuildSettings.BuildVariant == HVBuildVariant.Lite && !lite)
        {
            return false;
        }

        return starsToUnlock > 0 || medalsToUnlock > 0;
    }

    public void SetUnlocked(bool pValue)
    {
        Managers.Profile.UnlockPack(id, pValue);
    }

    public bool IsShiftUnlocked(int shiftIndex)
    {
        return shifts[shiftIndex].IsUnlocked();
    }

    public bool IsNextShiftUnlocked()
    {
        return currentShiftIndex + 1 < shifts.Count && IsShiftUnlocked(currentShiftIndex + 1);
    }

    // After a success, opens the next shift when it follows on without asking for stars or medals (those
    // unlock through GameManager.UnlockQualifiedLevels).
    public void AttemptUnlockNextShift()
    {
        int nextShiftIndex = currentShiftIndex + 1;
        if (nextShiftIndex < shifts.Count && !shifts[nextShiftIndex].IsUnlocked() &&
            shifts[nextShiftIndex].starsToUnlock < 0 && shifts[nextShiftIndex].medalsToUnlock < 0)
        {
            shifts[nextShiftIndex].SetUnlocked(true);
        }
    }

    #endregion

    #region Shifts

    public ShiftData GetShiftData()
    {
        return shifts[currentShiftIndex];
    }

    public int GetShiftIndex(ShiftData shift)
    {
        return shifts.IndexOf(shift);
    }

    public void LoadNextShift()
    {
        Managers.Game.LoadShift(currentShiftIndex + 1);
    }

    #endregion

    #region Progress

    public int GetStarsEarned()
    {
        int total = 0;
        foreach (ShiftData shift in shifts)
        {
            total += shift.starsEarned;
        }
        return total;
    }

    public int GetMedalsEarned()
    {
        int total = 0;
        foreach (ShiftData shift in shifts)
        {
            total += (shift.earnedSilverMedal ? 1 : 0) + (shift.earnedGoldMedal ? 1 : 0);
        }
        return total;
    }

    public int GetLevelsCompleted()
    {
        return shifts.FindAll(shift => shift.HasCompleted()).Count;
    }

    public int GetLevelsMastered()
    {
        return shifts.FindAll(shift => shift.HasMastered()).Count;
    }

    public bool CompletedAllLevels()
    {
        return GetLevelsCompleted() == shifts.Count;
    }

    public bool MasteredAllLevels()
    {
        return GetLevelsMastered() == shifts.Count;
    }

    // In the game-unlock trial, whether every shift that is not sold separately has been completed.
    public bool CompletedTrialLevels()
    {
        return shifts.TrueForAll(shift => shift.iapOnly || shift.HasCompleted());
    }

    // The share of the pack's shifts completed, from 0 to 1.
    public float GetFinished()
    {
        return shifts.Count == 0 ? 0f : GetLevelsCompleted() / (float)shifts.Count;
    }

    // The share of the pack's stars (3 a shift) and medals (2 a shift) earned, in whole percent.
    public int GetCompletionPercent()
    {
        return shifts.Count == 0 ? 0 : (GetStarsEarned() + GetMedalsEarned()) * 100 / (shifts.Count * 5);
    }

    #endregion
}
