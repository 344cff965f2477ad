/*
 * Tracks one achievement as a counter that is compared against `limit`. `Increment` and `Set`
 * change `count` and report through `AchievementManager.instance`: `Event_Achievement_Changed`
 * when the count moves, and `Event_Achievement_Achieved` when the count first reaches `limit`. The
 * `title` and `description` properties look up localized text by `key` and substitute the limit
 * into it. `Data_Get` and `Data_Set` save and load `count` in a `DataFile`. Once `count` reaches
 * `limit`, `Set` and `Reset` leave it unchanged and `Increment` reports `AlreadyAchieved`.
 */
using System;

using UnityEngine;
using P31RestKit;

[System.Serializable]
public class Achievement
{
    public enum IncrementResult
    {
        NotAchieved,
        Achieved,
        AlreadyAchieved
    };

    protected const string DATA_DELIMETER = "??";
    protected const string DATA_COUNT = "Count";
    protected const string LOCALIZATION_PREFIX = "Achievement.";
    protected const string LOCALIZATION_TITLE = ".Title";
    protected const string LOCALIZATION_DESCRIPTION = ".Description";

    // Editted Data
    public int limit;
    public string key;
    public AchievementManager.Lifespan lifespan;
    public int points;

    // Changing data
    protected int count;

    // ReadOnly Data
    [HideInInspector]
    public bool socialGamingIgnoreCount;

    /// <summary>
    /// Float division, so a count of 3 with a limit of 4 gives 0.75. `Increment` can overshoot the
    /// limit, so a limit of 5 and a count of 7 gives 1.4. A zero limit yields Infinity or NaN, not
    /// an exception.
    /// </summary>
    public float ratio {
        get {
            return (float)count / (float)limit;
        }
    }

    public string title {
        get {
            // `String_Process` replaces `<COUNT>` in the looked-up text with `limit`.
            return String_Process(LanguageManager.String_TryGetValue( LOCALIZATION_PREFIX + key + LOCALIZATION_TITLE ));
        }
    }

    public string description {
        get {
            return String_Process(LanguageManager.String_TryGetValue( LOCALIZATION_PREFIX + key + LOCALIZATION_DESCRIPTION ));
        }
    }

    public string titleKey {
        get {
            return LOCALIZATION_PREFIX + key + LOCALIZATION_TITLE;
        }
    }

    public string descriptionKey {
        get {
            return LOCALIZATION_PREFIX + key + LOCALIZATION_DESCRIPTION;
        }
    }

    #region Class Methods
    public string GetFormattedKey()
    {
        // Chinese builds need their own achievement keys without breaking the ones used by the US store.
        string keyPrefix = "";
        // `&&` binds tighter than `||`, so this reads as (Universal and Chinese) or iPhoneOnly. In
        // those builds a key "X" becomes the bundle ID followed by ".X".
        if(BuildSettings.BuildTarget == HVBuildTarget.iOSUniversal && BuildSettings.BuildLanguage == HVBuildLanguage.Chinese 
            || BuildSettings.BuildTarget == HVBuildTarget.iOSiPhoneOnly)
        {
             keyPrefix = Settings.Debug.bundleID+".";
        }

        return keyPrefix+key;
    }

    public virtual void Update(float timeDelta)
    {
        // do nothing
    }

    /// <summary>
    /// Adds `pValue` only while the count is under `limit`, so a completed achievement stays
    /// frozen. `Achieved` is returned and broadcast only on the call that crosses the limit. A
    /// negative `pValue` lowers the count without raising the changed event.
    /// </summary>
    public virtual IncrementResult Increment(int pValue)
    {
        IncrementResult result = IncrementResult.NotAchieved;
        if(count >= limit)
        {
            result = IncrementResult.AlreadyAchieved;
        }
        else
        {
            count += pValue;
            // Notify listeners that our count has changed
            if(count >= limit)
            {
                result = IncrementResult.Achieved;
            }
            if(pValue > 0)
            {
                AchievementManager.instance.Event_Achievement_Changed(this);
            }
        }
        if(result == IncrementResult.Achieved)
        {
            AchievementManager.instance.Event_Achievement_Achieved(this);
        }
        return result;
    }

    /// <summary>
    /// Overwrites the count with no comparison to its old value, so the changed event fires even
    /// when nothing changed. It reports `Achieved` whenever `pValue` is at or above `limit`.
    /// </summary>
    public IncrementResult Set(int pValue)
    {
        IncrementResult result = IncrementResult.NotAchieved;
        if(!IsAchieved())
        {
            count = pValue;
            // notify listeners that our count has changed
            AchievementManager.instance.Event_Achievement_Changed(this);
            if(count >= limit)
            {
                result = IncrementResult.Achieved;
            }
        }
        else
        {
            result = IncrementResult.AlreadyAchieved;
        }

        if(result == IncrementResult.Achieved)
        {
            AchievementManager.instance.Event_Achievement_Achieved(this);
        }
        return result;
    }

    public bool IsAchieved()
    {
        return count >= limit;
    }

    /// <summary>
    /// A completed achievement keeps its count, so a reset never un-achieves it.
    /// </summary>
    public virtual void Reset()
    {
        if(!IsAchieved())
        {
            count = 0;
        }
    }
    #endregion

    #region Accessors
    public int GetCount() { return count; }
    #endregion

    #region Strings
    /// <summary>
    /// Substitutes the target (`limit`), not the current progress. With a limit of 50, "Bag
    /// &lt;COUNT&gt; items" becomes "Bag 50 items".
    /// </summary>
    public virtual String String_Process( string pStringIn )
    {
        string newString = pStringIn;
        newString = String_Replace( newString, "<COUNT>", limit.ToString() );
        return newString;
    }

    protected virtual string String_Replace( string pString, string pWhat, string pWith )
    {
        return pString.Replace( pWhat, pWith );
    }
    #endregion

    #region Save/Load Methods
    public virtual void Data_Get(ref DataFile oDataFile)
    {
        // A key of "Bagger" is stored as "Bagger??Count". When that entry is absent, `count` keeps
        // its current value.
        string countKey = key+DATA_DELIMETER+DATA_COUNT;
        if(oDataFile.HasKey(countKey))
        {
            count = oDataFile.GetInt(countKey);
        }
    }

    public virtual void Data_Set(ref DataFile oDataFile)
    {
        oDataFile.SetInt(key+DATA_DELIMETER+DATA_COUNT, count);
    }

    #endregion
}
