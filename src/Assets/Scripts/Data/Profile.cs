/*
 * Keeps one player's progress, settings and assorted flags in a single DataFile addressed by
 * string keys, and exposes typed getters and setters over it. The constructor picks the file. On
 * Android it merges internal with external storage and then the main file with its backup; on
 * other platforms it opens the profile's text file under the internal data path. Pack and shift
 * keys are an id followed by a suffix constant such as _unlocked, the same scheme SaveUtil uses
 * when merging. Setters only call DataFile setters. Outside the Android constructor path, Save is
 * the only place Flush is called, so callers must invoke Save after changes.
 */
using UnityEngine;

public class Profile
{
    /// <summary>
    /// Chooses which total PopUp_CantProgress compares against pCount and which localized noun it
    /// puts in the title and message.
    /// </summary>
    public enum CantProgressPopUpType
    {
        Medals,
        Stars,
    }
    /// <summary>
    /// Localization keys looked up through LanguageManager when the can't-progress popup is built.
    /// </summary>
    private const string CANT_PROGRESS_TITLE = "Popup.CantProgress.Title";
    private const string CANT_PROGRESS_MESSAGE = "Popup.CantProgress.Message";
    private const string CANT_PROGRESS_CLOSE = "Popup.CantProgress.Button.Close";
    private const string CANT_PROGRESS_OK = "Popup.CantProgress.Button.Okay";

    /// <summary>
    /// Key suffixes appended to a pack id or shift id. They are public because
    /// SaveUtil.MergeDataFiles builds the same keys, so changing a value here stops existing saves
    /// from being read under that key.
    /// </summary>
    public const string unlocked = "_unlocked";
    public const string highScore = "_highScore";
    public const string stars = "_stars";
    public const string medal1 = "_medal1";
    public const string medal2 = "_medal2";
    public const string successfulPlaythroughs = "_successfulPlaythroughs";
    public const string failedPlaythroughs = "_failedPlaythroughs";

    /// <summary>
    /// Whole-profile keys used without any prefix. starCount and medalCount are running totals that
    /// SaveShiftData raises by the newly earned amounts.
    /// </summary>
    private const string starCount = "starCount";
    private const string medalCount = "medalCount";
    private const string settingsAudio = "settingsAudio";
    private const string settingsLanguage = "settingsLanguage";
    private const string settingsGameCenterAttempts = "settingsGameCenterAttempts";
    private const string activeLeaderboardType = "activeLeaderboardType";

    /// <summary>
    /// Backing store for every getter and setter in this class, assigned once in the constructor.
    /// </summary>
    private DataFile saveData;

    //anlaylytic track
    private const string ANALYTICS_BOOTCOUNT = "analyticsBootCount";
    private const string ANALYTICS_LAUNCHCOUNT = "analyticsLaunchCount";
    private const string ANALYTICS_TOTALTIME = "analyticsTotalTime";

    //rating manager
    private const string RATING_STATE = "ratingState";
    private const string RATING_TIME = "ratingTime";
    private const string RATING_LAUNCHCOUNT = "ratingLaunchCount";
    private const string RATING_SHOWCOUNT = "ratingShowCount";
    private const string RATING_VERSION = "ratingVersion";
    private const string RATING_QUEUED = "ratingQueued";

    // IAP
    public const string IAP_GAMEUNLOCK_UNLOCKED = "iapu";
    private const string IAP_SAWTRIALPOPUP1 = "sawtrialpopup1";
    private const string IAP_SAWTRIALPOPUP2 = "sawtrialpopup2";
    private const string IAP_SAWTRIALPOPUP3 = "sawtrialpopup3";
    private const string IAP_POPUPTIMER = "iapPopupTimer";

    //Lite
    private const string LITE_SAWGAMECOMPLETEDPOPUP = "sawgamecompletedpopup";

    //idicition
    private const string IDDICTION_TIME = "iddictionTime";
    private const string IDDICTION_GOTFORFREE = "iddictionGotForFree";
    private const string IDDICTION_TIME_YEAR = "iddictionTimeYear";
    private const string IDDICTION_TIME_MONTH = "iddictionTimeMonth";
    private const string IDDICTION_TIME_DAY = "iddictionTimeDay";
    private const string IDDICTION_TIME_HOUR = "iddictionTimeHour";
    private const string IDDICTION_TIME_MINUTE = "iddictionTimeMin";
    private const string IDDICTION_TIME_SECOND = "iddictionTimeSecond";

    //Tutoriral
    private const string TUTORIAL_COINS_SEEN = "sawCoinsTutorial";

    //Frenzy Mode
    private const string FRENZY_PROMO_SEEN = "sawFrenzyPromo";

    //FaceBook Leaderboard
    private const string FB_HIGH_SCORE = "fbHighScore";
    private const string FB_RANK = "fbRank";
    private const string FB_ACTIVE_PLAYERS = "fbActivePlayers";
    private const string FB_INITIAL_FLAG = "fbInitialFlag";

    /// <summary>
    /// On Android the internal/external merge result is flushed first, so the backup merge reads
    /// the reconciled main file. The backup merge result becomes saveData and is written out with
    /// SaveBackup.
    /// </summary>
    public Profile(string profileName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            DataFile mergedData = SaveUtil.MergeInternalExternalSaveData(profileName);
            mergedData.Flush(true);

            saveData = SaveUtil.MergeBackupSaveData(profileName);
            saveData.SaveBackup();
        }
        else
        {
            string path = SaveUtil.GetInternalDataPath();
            saveData = new DataFile(path + "/" + profileName + ".txt");
        }

        Util.Log("Using save data at location: " + saveData.filePath);
        // Written on every construction, so the stored name always matches profileName even after
        // merging.
        saveData.SetString("name", profileName);
    }

    /// <summary>
    /// Single place outside the constructor that flushes saveData; every setter below depends on it
    /// being called later.
    /// </summary>
    public void Save()
    {
        saveData.Flush(false);
    }

    /// <summary>
    /// Clears every key but restores the profile name, then flushes, so the file still identifies
    /// its profile after a reset.
    /// </summary>
    public void Erase()
    {
        string name = saveData.GetString("name");
        saveData.DeleteAll();
        saveData.SetString("name", name);
        Save();
    }

    /// <summary>
    /// Sums the stars each loaded ShiftPack reports instead of reading the stored starCount key,
    /// and returns 0 when shiftPacks is null.
    /// </summary>
    public int GetTotalStarsEarned()
    {
        int starTotal = 0;
        if (Managers.Game.shiftPacks != null)
        {
            for (int i = 0; i < Managers.Game.shiftPacks.Length; i++)
            {
                starTotal += Managers.Game.shiftPacks[i].GetStarsEarned();
            }
        }
        return starTotal;
    }

    /// <summary>
    /// Same approach as GetTotalStarsEarned, summing medals from the loaded packs.
    /// </summary>
    public int GetTotalMedalsEarned()
    {
        int medalTotal = 0;
        if (Managers.Game.shiftPacks != null)
        {
            for (int i = 0; i < Managers.Game.shiftPacks.Length; i++)
            {
                medalTotal += Managers.Game.shiftPacks[i].GetMedalsEarned();
            }
        }
        return medalTotal;
    }

    /// <summary>
    /// The key is the numeric id plus _unlocked, so pack 2 reads 2_unlocked. A missing key means
    /// locked.
    /// </summary>
    public bool IsPackUnlocked(int packId)
    {
        return saveData.GetBool(packId + unlocked, false);
    }

    /// <summary>
    /// Passing false writes an explicit locked flag rather than removing the key.
    /// </summary>
    public void UnlockPack(int packId, bool isUnlocked)
    {
        saveData.SetBool(packId + unlocked, isUnlocked);
    }

    /// <summary>
    /// SaveUtil builds shift prefixes as pack number, dash, index (for example 1-0), so its merge
    /// only covers shift ids in that form.
    /// </summary>
    public bool IsShiftUnlocked(string shiftId)
    {
        return saveData.GetBool(shiftId + unlocked, false);
    }

    public void UnlockShift(string shiftId, bool isUnlocked)
    {
        saveData.SetBool(shiftId + unlocked, isUnlocked);
    }

    /// <summary>
    /// Writes one shift's results into saveData without calling Save. The high score and
    /// playthrough counts are overwritten with the shift's values. Stars and medals only move
    /// upward and add to the running totals.
    /// </summary>
    public void SaveShiftData(ShiftData shift)
    {
        string shiftId = shift.GetShiftId();

        saveData.SetInt(shiftId + highScore, shift.highScore);
        int starTotal = saveData.GetInt(starCount);

        //increment star total;
        int shiftStars = saveData.GetInt(shiftId + stars, 0);
        // Only gains count. A stored 1 with 3 earned adds 2 to starCount and stores 3; earning 2
        // against a stored 3 changes nothing.
        int starDifference = shift.starsEarned - shiftStars;
        if (starDifference > 0)
        {
            starTotal += starDifference;
            saveData.SetInt(starCount, starTotal);
            saveData.SetInt(shiftId + stars, shift.starsEarned);
        }

        // award medal 1?
        bool hadMedal1 = saveData.GetBool(shiftId + medal1);
        bool hasMedal2 = saveData.GetBool(shiftId + medal2);

        // Counts only medals newly earned in this call, so medalCount rises once per medal and
        // never again for one already recorded.
        int newMedalTotal = 0;
        if (!hadMedal1 && shift.earnedSilverMedal)
        {
            newMedalTotal++;
            saveData.SetBool(shiftId + medal1, true);
        }

        // award medal 2?
        if (!hasMedal2 && shift.earnedGoldMedal)
        {
            newMedalTotal++;
            saveData.SetBool(shiftId + medal2, true);
        }

        if (newMedalTotal > 0)
        {
            int medalTotal = saveData.GetInt(medalCount);
            medalTotal += newMedalTotal;
            saveData.SetInt(medalCount, medalTotal);
        }

        // calculate star total for leaderboard
        int currentStarTotal = GetTotalStarsEarned();
        SocialGamingManager.Leaderboards_ReportScore_Stars(currentStarTotal);

        // calculate medal total for leaderboard
        int currentMedalTotal = GetTotalMedalsEarned();
        SocialGamingManager.Leaderboards_ReportScore_Medals(currentMedalTotal);

        // playthroughs
        saveData.SetInt(shiftId + successfulPlaythroughs, shift.successfulPlaythroughs);
        saveData.SetInt(shiftId + failedPlaythroughs, shift.failedPlaythroughs);
    }

    /// <summary>
    /// Reads the same per-shift keys SaveShiftData writes. Any missing key yields 0 or false, so a
    /// shift with no saved data loads as untouched.
    /// </summary>
    public void LoadShiftData(ShiftData shift)
    {
        string shiftId = shift.GetShiftId();
        shift.highScore = saveData.GetInt(shiftId + highScore, 0);
        shift.starsEarned = saveData.GetInt(shiftId + stars, 0);
        shift.earnedSilverMedal = saveData.GetBool(shiftId + medal1, false);
        shift.earnedGoldMedal = saveData.GetBool(shiftId + medal2, false);
        shift.successfulPlaythroughs = saveData.GetInt(shiftId + successfulPlaythroughs, 0);
        shift.failedPlaythroughs = saveData.GetInt(shiftId + failedPlaythroughs, 0);
    }

    /// <summary>
    /// Shows a localized popup that tells the player how many more medals or stars they need to
    /// reach pCount. The &lt;HOWMANY&gt; and &lt;WHAT&gt; placeholders in the message and
    /// &lt;WHAT&gt; in the title are filled here.
    /// </summary>
    public void PopUp_CantProgress(CantProgressPopUpType pType, int pCount)
    {
        string lIconPart = string.Empty;
        string lMessage = string.Empty;

        // Names the icon child that the setup callback hides: StarIcon when pType is Medals,
        // MedalIcon otherwise.
        lIconPart = (pType == CantProgressPopUpType.Medals) ? "StarIcon" : "MedalIcon";

        int lCurrent = 0;

        if (pType == CantProgressPopUpType.Medals)
        {
            // The Medals/Stars choice also picks which running total is compared, always from the
            // loaded packs.
            lCurrent = GetTotalMedalsEarned();
        }
        else
        {
            lCurrent = GetTotalStarsEarned();
        }

        // For example, pCount 30 with 22 stars earned shows 8 in the message.
        int lRemaining = pCount - lCurrent;

        // The message template must contain the literal <HOWMANY> and <WHAT> tokens for the counts
        // and noun to appear.
        lMessage = LanguageManager.String_TryGetValue(CANT_PROGRESS_MESSAGE);
        lMessage = lMessage.Replace("<HOWMANY>", lRemaining.ToString());
        lMessage = lMessage.Replace("<WHAT>",
            (pType == CantProgressPopUpType.Medals)
             ? LanguageManager.String_TryGetValue("Popup.CantProgress.Medals")
             : LanguageManager.String_TryGetValue("Popup.CantProgress.Stars")
        );

        // The title gets the same localized Medals or Stars word as the message, and the lock icon
        // prefab is loaded from Resources on every call.
        PopupManager.PopUp_Show_Generic(LanguageManager.String_TryGetValue(CANT_PROGRESS_TITLE).Replace("<WHAT>", (pType == CantProgressPopUpType.Medals) ? LanguageManager.String_TryGetValue("Popup.CantProgress.Medals") : LanguageManager.String_TryGetValue("Popup.CantProgress.Stars")),
            Resources.Load("Common/Icons/ui_packs_lock") as GameObject,
            Vector3.one,
            Vector3.zero,
            lMessage,
            LanguageManager.String_TryGetValue(CANT_PROGRESS_OK),
            string.Empty,
            null,
            delegate(Popup pPopup)
            {
                // Setup callback: writes pCount, the required total, onto the lock icon's text,
                // hides the child named by lIconPart, and binds the Android buttons to the popup's
                // left button.
                GameObject lIcon = pPopup.GetIcon();
                SpriteText lSpriteText = lIcon.GetComponentInChildren<SpriteText>();
                lSpriteText.Text = pCount.ToString();

                foreach (Transform item in lIcon.transform)
                {
                    if (item.name == lIconPart)
                    {
                        item.GetComponent<PackedSprite>().Hide(true);
                    }
                }

                // The left button is passed as both the first and third argument of the Android
                // button binding.
                DeviceManager.Android_Buttons_Set(pPopup.LeftButton, null, pPopup.LeftButton);
            },
            null,
            delegate(Popup pPopup)
            {
                ((GenericPopup)pPopup).StartCoroutine(Managers.Gui.HidePanelOverlay(0.5f));
                // After starting the 0.5 second overlay hide as a coroutine on the popup, this
                // callback sends the game back to pack selection.
                Managers.Game.SetState(GameState.PACK_SELECT);
            },
            delegate
            {
                // Restores the results panel's Android button bindings, but only when a current
                // shift with a results panel exists.
                if (Managers.Game.currentShift != null && Managers.Game.currentShift.resultsPanel != null)
                {
                    Managers.Game.currentShift.resultsPanel.AndroidButtons_Set();
                }
            }
        );
    }

    /// <summary>
    /// Marks every pack and every shift unlocked through the ShiftPack and ShiftData methods,
    /// zeroes each row's star and medal requirement, then calls Save. The zeroed rowLockedStars and
    /// rowLockedMedals arrays change only the in-memory packs, because this class never writes them
    /// to saveData.
    /// </summary>
    public void UnlockAll()
    {
        ShiftPack lPack;
        ShiftPack[] lPacksNormal = Managers.Game.shiftPacks;
        for (int i = 0; i < lPacksNormal.Length; i++)
        {
            lPack = lPacksNormal[i];
            lPack.SetUnlocked(true);

            for (int j = 0; j < lPack.shifts.Count; j++)
            {
                lPack.shifts[j].SetUnlocked(true);
            }

            for (int j = 0; j < lPack.rowLockedStars.Length; j++)
            {
                lPack.rowLockedStars[j] = 0;
                lPack.rowLockedMedals[j] = 0;
            }
        }

        Save();
    }

    /// <summary>
    /// Counts the shifts across all loaded packs whose IsUnlocked is true.
    /// </summary>
    public int GetUnlocked()
    {
        int lUnlockedCount = 0;

        ShiftPack lPack;
        ShiftPack[] lPacksNormal = Managers.Game.shiftPacks;
        for (int i = 0; i < lPacksNormal.Length; i++)
        {
            lPack = lPacksNormal[i];
            for (int j = 0; j < lPack.shifts.Count; j++)
            {
                ShiftData lData = lPack.shifts[j];
                lUnlockedCount += ((lData.IsUnlocked()) ? 1 : 0);
            }
        }

        return lUnlockedCount;
    }

    /// <summary>
    /// A shift counts as completed once it has at least one successful playthrough, whatever its
    /// stars or medals.
    /// </summary>
    public int GetCompleted()
    {
        int lCompletedCount = 0;

        ShiftPack lPack;
        ShiftPack[] lPacksNormal = Managers.Game.shiftPacks;
        for (int i = 0; i < lPacksNormal.Length; i++)
        {
            lPack = lPacksNormal[i];
            for (int j = 0; j < lPack.shifts.Count; j++)
            {
                ShiftData lData = lPack.shifts[j];
                lCompletedCount += ((lData.successfulPlaythroughs > 0) ? 1 : 0);
            }
        }

        return lCompletedCount;
    }

    public void Settings_SetAudio(bool pAudioOn)
    {
        saveData.SetBool(settingsAudio, pAudioOn);
    }

    /// <summary>
    /// Audio defaults to on when the key was never written.
    /// </summary>
    public bool Settings_GetAudio()
    {
        bool lAudioOn = true;

        if (saveData.HasKey(settingsAudio))
        {
            lAudioOn = saveData.GetBool(settingsAudio);
        }

        return lAudioOn;
    }

    public void Settings_SetLanguage(string language)
    {
        saveData.SetString(settingsLanguage, language);
    }

    /// <summary>
    /// Returns the string None when no language has been stored.
    /// </summary>
    public string Settings_GetLanguage()
    {
        return saveData.GetString(settingsLanguage, "None");
    }

    public void Settings_SetGameCenterAttempts(int attempts)
    {
        saveData.SetInt(settingsGameCenterAttempts, attempts);
    }

    /// <summary>
    /// Reads 0 until a value is stored.
    /// </summary>
    public int Settings_GetGameCenterAttempts()
    {
        return saveData.GetInt(settingsGameCenterAttempts, 0);
    }

    public void ActiveLeaderboardType_Set(int pLeaderboardType)
    {
        saveData.SetInt(activeLeaderboardType, pLeaderboardType);
    }

    /// <summary>
    /// Stored as a plain int with 0 as the default.
    /// </summary>
    public int ActiveLeaderboardType_Get()
    {
        return saveData.GetInt(activeLeaderboardType, 0);
    }

    //anaylitics track
    public void Analytics_SaveOnQuit(float pSessionTime)
    {
        // Each quit adds one launch and the session length, so a stored total of 120.5 plus a
        // session of 30 becomes 150.5. Launches are counted here on quit, while boots are counted
        // separately by Analytics_RecordBoot.
        saveData.SetInt(ANALYTICS_LAUNCHCOUNT, Analytics_LaunchCount() + 1);
        saveData.SetFloat(ANALYTICS_TOTALTIME, Analytics_TotalTime() + pSessionTime);
    }

    public void Analytics_RecordBoot()
    {
        // Boot count starts from 0 when absent and rises by one per call.
        int lCount = Analytics_BootCount();
        ++lCount;
        saveData.SetInt(ANALYTICS_BOOTCOUNT, lCount);
    }

    public int Analytics_BootCount()
    {
        return saveData.GetInt(ANALYTICS_BOOTCOUNT, 0);
    }


    /// <summary>
    /// Falls back to 0 when the key is absent, the same result as the defaulted read in
    /// Analytics_BootCount.
    /// </summary>
    public int Analytics_LaunchCount()
    {
        int lCount = 0;

        if (saveData.HasKey(ANALYTICS_LAUNCHCOUNT))
        {
            lCount = saveData.GetInt(ANALYTICS_LAUNCHCOUNT);
        }

        return lCount;
    }

    public float Analytics_TotalTime()
    {
        float lTotalTime = 0.0f;

        if (saveData.HasKey(ANALYTICS_TOTALTIME))
        {
            lTotalTime = saveData.GetFloat(ANALYTICS_TOTALTIME);
        }

        return lTotalTime;
    }

    /// <summary>
    /// Only year, month, day and hour are stored, so a time set at 14:37 reads back as 14:00. With
    /// nothing stored it falls back to the year-1900 defaults, far earlier than any time Set would
    /// write.
    /// </summary>
    public System.DateTime Iddiction_LastDisplayTime_Get()
    {
        int year = saveData.GetInt(IDDICTION_TIME_YEAR, 1900);
        int month = saveData.GetInt(IDDICTION_TIME_MONTH, 1);
        int day = saveData.GetInt(IDDICTION_TIME_DAY, 1);
        int hour = saveData.GetInt(IDDICTION_TIME_HOUR, 0);

        return new System.DateTime(year, month, day, hour, 0, 0);
    }
    public void Iddiction_LastDisplayTime_Set(System.DateTime displayTime)
    {
        saveData.SetInt(IDDICTION_TIME_YEAR, displayTime.Year);
        saveData.SetInt(IDDICTION_TIME_MONTH, displayTime.Month);
        saveData.SetInt(IDDICTION_TIME_DAY, displayTime.Day);
        saveData.SetInt(IDDICTION_TIME_HOUR, displayTime.Hour);

    }
    public bool Iddiction_GotForFree_Get()
    {
        return saveData.GetBool(IDDICTION_GOTFORFREE, false);
    }
    public void Iddiction_GotForFree_Set(bool gotForFree)
    {
        saveData.SetBool(IDDICTION_GOTFORFREE, gotForFree);
    }
    /// <summary>
    /// Lets callers tell an explicit false apart from a value that was never written.
    /// </summary>
    public bool Iddiction_GotForFree_HasKey()
    {
        return saveData.HasKey(IDDICTION_GOTFORFREE);
    }

    #region STAR_RATING_MANAGER_SAVE

    /// <summary>
    /// Each rating getter returns a default when its key is absent: the Virgin state, time 0, not
    /// queued, and counts of 0.
    /// </summary>
    public RatingManager.RatingState Rating_State_Get()
    {
        RatingManager.RatingState lState = RatingManager.RatingState.Virgin;

        if (saveData.HasKey(RATING_STATE))
        {
            // The state is stored as its int value, so reordering RatingState members would change
            // how saved states read back.
            lState = (RatingManager.RatingState)saveData.GetInt(RATING_STATE);
        }

        return lState;
    }

    public float Rating_Time_Get()
    {
        float lTime = 0.0f;

        if (saveData.HasKey(RATING_TIME))
        {
            lTime = saveData.GetFloat(RATING_TIME);
        }

        return lTime;
    }

    public bool Rating_Queue_Get()
    {
        bool lQueue = false;

        if (saveData.HasKey(RATING_QUEUED))
        {
            lQueue = saveData.GetBool(RATING_QUEUED);
        }

        return lQueue;
    }

    public int Rating_LaunchCount_Get()
    {
        int lCount = 0;

        if (saveData.HasKey(RATING_LAUNCHCOUNT))
        {
            lCount = saveData.GetInt(RATING_LAUNCHCOUNT);
        }

        return lCount;
    }

    public int Rating_ShowCount_Get()
    {
        int lCount = 0;

        if (saveData.HasKey(RATING_SHOWCOUNT))
        {
            lCount = saveData.GetInt(RATING_SHOWCOUNT);
        }

        return lCount;
    }

    /// <summary>
    /// With no stored version it reports the running build's version number, so a fresh profile
    /// looks as if it was last rated on the current version.
    /// </summary>
    public string Ratings_Version_Get()
    {
        string lVersion = Settings.Debug.versionNumber;

        if (saveData.HasKey(RATING_VERSION))
        {
            lVersion = saveData.GetString(RATING_VERSION);
        }

        return lVersion;
    }

    /// <summary>
    /// Records one rating prompt by storing the time, the launch and show counts and the current
    /// version, and it clears the queued flag.
    /// </summary>
    public void Rating_Set(float pLastTime, int pLaunchCount, int pShowCount)
    {
        saveData.SetFloat(RATING_TIME, pLastTime);
        saveData.SetInt(RATING_LAUNCHCOUNT, pLaunchCount);
        saveData.SetInt(RATING_SHOWCOUNT, pShowCount);
        saveData.SetString(RATING_VERSION, Settings.Debug.versionNumber);
        saveData.SetBool(RATING_QUEUED, false);
    }

    public void Rating_State_Set(RatingManager.RatingState pState)
    {
        saveData.SetInt(RATING_STATE, (int)pState);
    }

    public void Rating_Queue_Set(bool xQueue)
    {
        saveData.SetBool(RATING_QUEUED, xQueue);
    }

    public void Rating_ShowCount_Set(int pCount)
    {
        saveData.SetInt(RATING_SHOWCOUNT, pCount);
    }

    #endregion STAR_RATING_MANAGER_SAVE

    #region IAP_RELATED

    /// <summary>
    /// A missing key reads as not unlocked.
    /// </summary>
    public bool IAP_GameUnlock_Unlocked_Get()
    {
        bool lUnlocked = false;
        if (saveData.HasKey(IAP_GAMEUNLOCK_UNLOCKED))
        {
            lUnlocked = saveData.GetBool(IAP_GAMEUNLOCK_UNLOCKED);
        }
        return lUnlocked;
    }

    public void IAP_GameUnlock_Unlocked_Set(bool pValue)
    {
        saveData.SetBool(IAP_GAMEUNLOCK_UNLOCKED, pValue);
    }

    /// <summary>
    /// Only indices 1 to 3 map to keys. Any other index is ignored here and reads as false in the
    /// getter.
    /// </summary>
    public void IAP_SawTrialPopup_Set(int index, bool sawIt)
    {
        switch (index)
        {
            case 1:
                saveData.SetBool(IAP_SAWTRIALPOPUP1, sawIt);
                break;
            case 2:
                saveData.SetBool(IAP_SAWTRIALPOPUP2, sawIt);
                break;
            case 3:
                saveData.SetBool(IAP_SAWTRIALPOPUP3, sawIt);
                break;
        }
    }
    public bool IAP_SawTrialPopup_Get(int index)
    {
        switch (index)
        {
            case 1:
                return saveData.GetBool(IAP_SAWTRIALPOPUP1, false);
            case 2:
                return saveData.GetBool(IAP_SAWTRIALPOPUP2, false);
            case 3:
                return saveData.GetBool(IAP_SAWTRIALPOPUP3, false);
            default:
                return false;
        }
    }

    /// <summary>
    /// Reads 0 until a timer value is stored.
    /// </summary>
    public float IAP_PopupTimer_Get()
    {
        return saveData.GetFloat(IAP_POPUPTIMER, 0.0f);
    }
    public void IAP_PopupTimer_Set(float time)
    {
        saveData.SetFloat(IAP_POPUPTIMER, time);
    }

    #endregion IAP_RELATED

    #region LITE
    public void Lite_SawGameFinishedPopup_Set(bool sawIt)
    {
        saveData.SetBool(LITE_SAWGAMECOMPLETEDPOPUP, sawIt);
    }
    /// <summary>
    /// Like the tutorial and Frenzy flags below, it reads false until set.
    /// </summary>
    public bool Lite_SawGameFinishedPopup_Get()
    {
        return saveData.GetBool(LITE_SAWGAMECOMPLETEDPOPUP, false);
    }

    #endregion LITE

    #region TUTORIAL

    public void Tutorial_SawCoinsTutorial_Set(bool pSawIt)
    {
        saveData.SetBool(TUTORIAL_COINS_SEEN, pSawIt);
    }
    public bool Tutorial_SawCoinsTutorial_Get()
    {
        return saveData.GetBool(TUTORIAL_COINS_SEEN, false);
    }

    #endregion TUTORIAL

    #region FRENZY_MODE
    public void Frenzy_SawPromo_Set(bool pSawIt)
    {
        saveData.SetBool(FRENZY_PROMO_SEEN, pSawIt);
    }
    public bool Frenzy_SawPromo_Get()
    {
        return saveData.GetBool(FRENZY_PROMO_SEEN, false);
    }

    #endregion FRENZY_MODE

    #region FACEBOOK_LEADERBOARD

    /// <summary>
    /// Cached Facebook leaderboard values, each reading 0 until set.
    /// </summary>
    public void FbLeaderboard_Score_Set(int pScore)
    {
        saveData.SetInt(FB_HIGH_SCORE, pScore);
    }
    public int FbLeaderboard_Score_Get()
    {
        return saveData.GetInt(FB_HIGH_SCORE, 0);
    }

    public void FbLeaderboard_Rank_Set(int pRank)
    {
        saveData.SetInt(FB_RANK, pRank);
    }
    public int FbLeaderboard_Rank_Get()
    {
        return saveData.GetInt(FB_RANK, 0);
    }

    public void FbLeaderboard_ActivePlayers_Set(int pActive)
    {
        saveData.SetInt(FB_ACTIVE_PLAYERS, pActive);
    }
    public int FbLeaderboard_ActivePlayers_Get()
    {
        return saveData.GetInt(FB_ACTIVE_PLAYERS, 0);
    }

    public void FbLeaderboard_Initial_Set(bool pSet)
    {
        saveData.SetBool(FB_INITIAL_FLAG, pSet);
    }
    /// <summary>
    /// Defaults to true when never set, unlike the other flags in this class, which default to
    /// false.
    /// </summary>
    public bool FbLeaderboard_Initial_Get()
    {
        return saveData.GetBool(FB_INITIAL_FLAG, true);
    }

    #endregion FACEBOOK_LEADERBOARD
}
