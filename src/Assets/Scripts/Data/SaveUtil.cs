/*
 * Locates save files and reconciles two copies of one profile into a single DataFile. Both merge
 * entry points build DataFile objects for two paths and pass them to MergeDataFiles with the first
 * file also as the destination, so the returned object is that first file carrying the merged
 * values. Profile's Android constructor calls MergeInternalExternalSaveData and then
 * MergeBackupSaveData; other platforms never merge. Progress keys are built from Profile's public
 * suffix constants, so the two classes must agree on key names.
 */
using UnityEngine;

public class SaveUtil
{
    /// <summary>
    /// Both path getters use Application.persistentDataPath on every platform except Android, where
    /// they call the private Android helpers instead.
    /// </summary>
    public static string GetInternalDataPath()
    {
        string path = Application.persistentDataPath;
        if (Application.platform == RuntimePlatform.Android)
        {
            path = GetAndroidLocalPath();
        }
        return path;
    }

    public static string GetExternalDataPath()
    {
        string path = Application.persistentDataPath;
        if (Application.platform == RuntimePlatform.Android)
        {
            path = GetAndroidExternalPath();
        }
        return path;
    }

    /// <summary>
    /// The internal file is passed both as destination and as first source. This method does not
    /// flush the result; Profile does.
    /// </summary>
    public static DataFile MergeInternalExternalSaveData(string saveFileName)
    {
        string internalPath = GetInternalDataPath();
        string externalPath = GetExternalDataPath();
        DataFile internalDataFile = new DataFile(internalPath + "/" + saveFileName + ".txt");
        DataFile externalDataFile = new DataFile(externalPath + "/" + saveFileName + ".txt");
        Util.Log("Searching for data file at " + internalDataFile.filePath);
        Util.Log("Searching for data file at " + externalDataFile.filePath);
        return MergeDataFiles(internalDataFile, internalDataFile, externalDataFile);
    }

    /// <summary>
    /// Pairs the main file with its _backup copy in the same internal folder, and the main file's
    /// object receives the merged values.
    /// </summary>
    public static DataFile MergeBackupSaveData(string saveFileName)
    {
        string path = GetInternalDataPath();
        DataFile dataFile = new DataFile(path + "/" + saveFileName + ".txt");
        DataFile backupFile = new DataFile(path + "/" + saveFileName + "_backup.txt");
        return MergeDataFiles(dataFile, dataFile, backupFile);
    }

    // Take the contents of dataFile1 and dataFile2 and merge them, saving the resulting merged
    // data into saveTo.
    public static DataFile MergeDataFiles(DataFile saveTo, DataFile dataFile1, DataFile dataFile2)
    {
        Util.Log("Merging:\n" + dataFile1.filePath + "\n" + dataFile2.filePath);
        // Fixed layout: packs 1 to 6. Packs 1 to 3 have 16 shifts (indices 0 to 15) and packs 4 to
        // 6 have one each, giving keys such as 2_unlocked and 2-15_unlocked.
        int packCount = 6;

        for (int i = 1; i <= packCount; i++)
        {
            string packPrefix = i.ToString();
            bool file1PackUnlocked = dataFile1.GetBool(packPrefix + Profile.unlocked, false);
            bool file2PackUnlocked = dataFile2.GetBool(packPrefix + Profile.unlocked, false);
            // A pack unlocked in either file is unlocked in the result. A pack locked in both is
            // skipped, which leaves saveTo's keys for it and its shifts as they were.
            if (file1PackUnlocked || file2PackUnlocked)
            {
                saveTo.SetBool(packPrefix + Profile.unlocked, true);
                int shiftCountPerPack = 16;
                if (i > 3)
                {
                    shiftCountPerPack = 1;
                }
                // Set once a shift locked in both files is met. From then on, in pack 1 only,
                // later shifts are written locked even if a file had them unlocked. For example,
                // shift 0 unlocked, shift 1 locked in both and shift 2 unlocked in the second file
                // gives shift 2 locked with zeroed stats.
                bool lockedShiftFound = false;
                for (int j = 0; j < shiftCountPerPack; j++)
                {
                    string shiftPrefix = packPrefix + "-" + j.ToString();
                    bool file1ShiftUnlocked = dataFile1.GetBool(shiftPrefix + Profile.unlocked, false);
                    bool file2ShiftUnlocked = dataFile2.GetBool(shiftPrefix + Profile.unlocked, false);
                    // Stats start at zero. They stay zero for shifts written locked or locked in
                    // both files, and they are written for every shift of an unlocked pack.
                    int highScore = 0;
                    int stars = 0;
                    bool medal1 = false;
                    bool medal2 = false;
                    int successfulPlaythroughs = 0;
                    int failedPlaythroughs = 0;

                    if (file1ShiftUnlocked || file2ShiftUnlocked)
                    {
                        if (i == 1 && lockedShiftFound)
                        {
                            saveTo.SetBool(shiftPrefix + Profile.unlocked, false);
                        }
                        else
                        {
                            saveTo.SetBool(shiftPrefix + Profile.unlocked, true);
                            // Numbers take the larger value of the two files: a high score of 1200
                            // against 950 keeps 1200, and a tie takes the second file's equal
                            // value. This shift's reads all come before its stats are written,
                            // which matters because saveTo and dataFile1 are the same object in
                            // both callers.
                            int dataFile1HighScore = dataFile1.GetInt(shiftPrefix + Profile.highScore, 0);
                            int dataFile2HighScore = dataFile2.GetInt(shiftPrefix + Profile.highScore, 0);
                            if (dataFile1HighScore > dataFile2HighScore)
                            {
                                highScore = dataFile1HighScore;
                            }
                            else
                            {
                                highScore = dataFile2HighScore;
                            }
                            int dataFile1Stars = dataFile1.GetInt(shiftPrefix + Profile.stars, 0);
                            int dataFile2Stars = dataFile2.GetInt(shiftPrefix + Profile.stars, 0);
                            if (dataFile1Stars > dataFile2Stars)
                            {
                                stars = dataFile1Stars;
                            }
                            else
                            {
                                stars = dataFile2Stars;
                            }
                            // A medal is kept if either file has it.
                            bool dataFile1Medal1 = dataFile1.GetBool(shiftPrefix + Profile.medal1, false);
                            bool dataFile2Medal1 = dataFile2.GetBool(shiftPrefix + Profile.medal1, false);
                            if (dataFile1Medal1 || dataFile2Medal1)
                            {
                                medal1 = true;
                            }
                            bool dataFile1Medal2 = dataFile1.GetBool(shiftPrefix + Profile.medal2, false);
                            bool dataFile2Medal2 = dataFile2.GetBool(shiftPrefix + Profile.medal2, false);
                            if (dataFile1Medal2 || dataFile2Medal2)
                            {
                                medal2 = true;
                            }
                            int dataFile1SuccessfulPlaythroughs = dataFile1.GetInt(shiftPrefix + Profile.successfulPlaythroughs, 0);
                            int dataFile2SuccessfulPlaythroughs = dataFile2.GetInt(shiftPrefix + Profile.successfulPlaythroughs, 0);
                            if (dataFile1SuccessfulPlaythroughs > dataFile2SuccessfulPlaythroughs)
                            {
                                successfulPlaythroughs = dataFile1SuccessfulPlaythroughs;
                            }
                            else
                            {
                                successfulPlaythroughs = dataFile2SuccessfulPlaythroughs;
                            }
                            int dataFile1FailedPlaythroughs = dataFile1.GetInt(shiftPrefix + Profile.failedPlaythroughs, 0);
                            int dataFile2FailedPlaythroughs = dataFile2.GetInt(shiftPrefix + Profile.failedPlaythroughs, 0);
                            if (dataFile1FailedPlaythroughs > dataFile2FailedPlaythroughs)
                            {
                                failedPlaythroughs = dataFile1FailedPlaythroughs;
                            }
                            else
                            {
                                failedPlaythroughs = dataFile2FailedPlaythroughs;
                            }
                        }
                    }
                    else
                    {
                        lockedShiftFound = true;
                    }
                    saveTo.SetInt(shiftPrefix + Profile.highScore, highScore);
                    saveTo.SetInt(shiftPrefix + Profile.stars, stars);
                    saveTo.SetBool(shiftPrefix + Profile.medal1, medal1);
                    saveTo.SetBool(shiftPrefix + Profile.medal2, medal2);
                    saveTo.SetInt(shiftPrefix + Profile.successfulPlaythroughs, successfulPlaythroughs);
                    saveTo.SetInt(shiftPrefix + Profile.failedPlaythroughs, failedPlaythroughs);
                }
            }
        }

        // The merge only ever sets the purchase flag to true, when either file has it, and never
        // clears it.
        bool file1IapUnlocked = dataFile1.GetBool(Profile.IAP_GAMEUNLOCK_UNLOCKED, false);
        bool file2IapUnlocked = dataFile2.GetBool(Profile.IAP_GAMEUNLOCK_UNLOCKED, false);
        if (file1IapUnlocked || file2IapUnlocked)
        {
            saveTo.SetBool(Profile.IAP_GAMEUNLOCK_UNLOCKED, true);
        }

        return saveTo;
    }

    private static string GetAndroidLocalPath()
    {
        return "";
    }

    private static string GetAndroidExternalPath()
    {
        return "";
    }
}
