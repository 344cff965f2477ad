/*
 * Decides after play whether to ask the player to rate the game, using launch count, play time and
 * show count saved in the profile against a baseline. Process applies build exclusions, a minimum
 * play time since the last prompt and a star or gold-medal gate, then accepts any of three
 * triggers. On success it saves a new baseline and calls Show, which queues a generic popup
 * through PopupManager. The button handlers report analytics and store the new rating state, and
 * the rate button opens a store page. sessionHasShown allows at most one prompt per session until
 * Event_Session_Start clears it.
 */
using UnityEngine;
using System;

public class RatingManager
{
	/// <summary>
	/// The numeric values are used as the column index into STATE_PROFILES and in the message-index
	/// modulus.
	/// </summary>
	public enum RatingState
	{
		Virgin = 0,
    	Later = 1,
    	Rated = 2
	}
	
    public enum RatingTrigger
    {
        Session = 0,
        Time = 1,
        Unlock = 2
    }
	
	/// <summary>
	/// sessions is launches since the last prompt; interval and minTime are in hours and are
	/// multiplied by 60*60 before being compared with play time.
	/// </summary>
	public struct RatingProfile
	{
		public int sessions;
		public float interval;
		public float minTime;
	
		public RatingProfile(int pSessions, float pInterval, float pMinTime)
		{
			sessions = pSessions;
			interval = pInterval;
			minTime = pMinTime;
		}
	}
	
	public struct RatingText
	{
		public string title;
		public string message;
	
		public RatingText(string pTitle, string pMessage)
		{
			title = pTitle;
			message = pMessage;
		}
	}
	
	#region Variables...
	public static bool DEBUG = false;

    /// <summary>
    /// Row 0 is for full builds and row 1 for Lite, with columns indexed by RatingState. Lite rows
    /// require 0 sessions, so any non-negative launch difference satisfies the session trigger.
    /// </summary>
    private static readonly RatingProfile[,] STATE_PROFILES = {{new RatingProfile(8, 2f, 1f), 
															    new RatingProfile(16, 4f, 2f), 
															    new RatingProfile(32, 8f, 1f)},
															   {new RatingProfile(0, 0.5f, 0.5f), 
															    new RatingProfile(0, 1f, 1f),
															    new RatingProfile(0, 3f, 3f)}};

    /// <summary>
    /// Localization keys, indexed by the message index from Process. Show uses only the message
    /// keys and passes an empty title.
    /// </summary>
    private static RatingText[] TEXT = {new RatingText("Rating.Message0.Title","Rating.Message0.Body"),
    		   							new RatingText("Rating.Message1.Title","Rating.Message1.Body"),
    		 							new RatingText("Rating.Message2.Title","Rating.Message2.Body")};
    
	private static bool sessionHasShown = false;
    /// <summary>
    /// Kept static so that Show's button handlers can report which trigger fired, in the order
    /// session, then time, then unlock.
    /// </summary>
    private static bool conditionSession;
    private static bool conditionTime;
    private static bool conditionUnlock;
	#endregion
	
	#region Setup...
	/// <summary>
	/// Returns true only when a popup was queued. Example for a full build in state Later: more
	/// than 7200 of play time since the baseline is required, then 16 launches, 14400 of play time,
	/// or a pack unlock.
	/// </summary>
	public static bool Process(bool pStarThreshold,bool pEarnedGoldMedal,bool pUnlockedPack,System.Action<Popup> pClosedCallback)
	{
		bool shown = false;
		RatingState state = Managers.Profile.Rating_State_Get();
		int stateProfilesIndex = (BuildSettings.BuildVariant==HVBuildVariant.Lite) ? 1 : 0;

		if (DEBUG)
		{
			Util.Log(">>> RATING : State="+state+", Data={"+Managers.Profile.Analytics_LaunchCount()+" : "+Managers.Profile.Rating_LaunchCount_Get()+" : "+Managers.Profile.Rating_ShowCount_Get()+" : "+Managers.Profile.Rating_Time_Get()+" : "+AnalyticsManager.Session_GetTotalPlayTime()+" : "+pUnlockedPack+"}");
		}
		
		float playTimeExtra = AnalyticsManager.Session_GetTotalPlayTime() - Managers.Profile.Rating_Time_Get();

		if (!sessionHasShown && BuildSettings.BuildTarget!=HVBuildTarget.SkyNet && BuildSettings.BuildTarget!=HVBuildTarget.ChinaMobile && BuildSettings.BuildTarget!=HVBuildTarget.Fuhu && BuildSettings.BuildTarget!=HVBuildTarget.Incross)
        {
    		if (!(BuildSettings.BuildVariant == HVBuildVariant.Lite && BuildSettings.BuildTarget == HVBuildTarget.Nook))
			{
	        	// DEBUG skips only the minimum-time check; the other gates still apply.
	        	if (DEBUG || playTimeExtra > STATE_PROFILES[stateProfilesIndex,(int)state].minTime*60*60)
	        	{
					if (pStarThreshold || pEarnedGoldMedal)
					{
						int sessionExtra = Managers.Profile.Analytics_LaunchCount() - Managers.Profile.Rating_LaunchCount_Get();
		
						conditionSession = (sessionExtra >= STATE_PROFILES[stateProfilesIndex,(int)state].sessions);
						conditionTime = playTimeExtra >= STATE_PROFILES[stateProfilesIndex,(int)state].interval*60*60;
						conditionUnlock = pUnlockedPack || Managers.Profile.Rating_Queue_Get();
						
						if (DEBUG)
						{
							Util.Log(">>> RATING : State="+state+", Pack Unlock="+conditionUnlock+", Time Unlock="+conditionTime+", Launch Unlock="+conditionSession);
						}
						
						if (conditionUnlock || conditionTime || conditionSession)
						{
							// A Rated player is asked again only when the stored rating version
							// differs from the current version number.
							if (state == RatingState.Later || state == RatingState.Virgin || (state == RatingState.Rated && Managers.Profile.Ratings_Version_Get() != Settings.Debug.versionNumber))
							{
								// A pack unlock does not prompt now; it sets the queued flag,
								// which later calls read back as the unlock trigger, and the
								// baseline is not reset.
								if (pUnlockedPack)
								{
									Managers.Profile.Rating_Queue_Set(true);
								}
								else
								{
									// A version mismatch selects message 2. Otherwise the index is
									// show count mod (state+1): Virgin always gives 0, and Later
									// alternates, so a show count of 3 gives 3 % 2 = 1.
									int index = (Managers.Profile.Ratings_Version_Get() != Settings.Debug.versionNumber)? 2
									                                                                                     : Managers.Profile.Rating_ShowCount_Get() % ((int)state + 1);
									// The baseline is saved before showing, so the next Process
									// measures launches and play time from this prompt.
									ResetAndSave();
									shown = true;
									sessionHasShown = true;
									Show(pClosedCallback,index);
								}
							}
						}
					}
	        	}
	        }
       	}
		
		return shown;
	}
	#endregion
	
	#region GUI...
	public static void Show(Action<Popup> pClosedCallback, int pMessageIndex)
	{
		// Captured when the popup opens so that choosing Later never downgrades a player who had
		// already rated.
		RatingState oState = Managers.Profile.Rating_State_Get();
		RatingText text = TEXT[pMessageIndex];
		PopupManager.PopUp_Show_Generic(string.Empty, 
			                            (GameObject)Resources.Load("Common/Icons/ui_popup_icon_rate"),
			                            Vector3.one, 
			                            Vector3.zero,
			                            LanguageManager.String_GetValue(text.message),
			                            LanguageManager.String_GetValue("Rating.Button.Rate"),
			                            LanguageManager.String_GetValue("Rating.Button.Later"),
			                            null,
			                            null,
			                            pClosedCallback,
			                            (Popup pPopup) =>
			                            {
			                            	AnalyticsManager.PopUp_Rate_Event(AnalyticsManager.AnalyticsPopUpRateButtonEvent.Yes, conditionSession ? RatingTrigger.Session : (conditionTime ? RatingTrigger.Time : RatingTrigger.Unlock), Managers.Profile.Rating_State_Get());
			                                Managers.Profile.Rating_State_Set(RatingState.Rated);
			                                Launch();
			                            },
			                            (Popup pPopup) =>
			                            {
			                            	AnalyticsManager.PopUp_Rate_Event(AnalyticsManager.AnalyticsPopUpRateButtonEvent.Later, conditionSession ? RatingTrigger.Session : (conditionTime ? RatingTrigger.Time : RatingTrigger.Unlock), Managers.Profile.Rating_State_Get());
			                                Managers.Profile.Rating_State_Set((oState == RatingState.Rated) ? RatingState.Rated : RatingState.Later);
			                            });
	}

	/// <summary>
	/// Counts the achievement, then picks the store page by build target first, then the Lite
	/// variant, then the Chinese language build, with a default for all other builds.
	/// </summary>
	private static void Launch()
	{		
		AchievementManager.instance.achGameRateTheGame.Increment(1);

		string ratingUrl = "http://tinyurl.com/BagItHD";
		if (BuildSettings.BuildTarget == HVBuildTarget.LGTablet)
		{
			ratingUrl = "http://tinyurl.com/BagItIphone";
		}
		else if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
		{
			ratingUrl = "http://tinyurl.com/BagItLite";
		}
        else if (BuildSettings.BuildLanguage == HVBuildLanguage.Chinese)
        {
            ratingUrl = "http://tinyurl.com/BagItChinese";
        }
		else
		{
			ratingUrl = "http://tinyurl.com/BagItHD";
		}

		WWWManager.OpenURL(ratingUrl);
	}
	#endregion
	
	#region Save / Offline...
	/// <summary>
	/// Stores current play time and launch count as the new baseline and increments the show count;
	/// Process subtracts this baseline to get playTimeExtra and sessionExtra.
	/// </summary>
	private static void ResetAndSave()
	{
		Managers.Profile.Rating_Set(AnalyticsManager.Session_GetTotalPlayTime(),Managers.Profile.Analytics_LaunchCount(),Managers.Profile.Rating_ShowCount_Get() + 1);
	}
	#endregion
	
	#region Events...
	/// <summary>
	/// Lets the next Process call prompt again in the new session.
	/// </summary>
	public static void Event_Session_Start()
	{
		sessionHasShown = false;
	}
	
	public static void Event_Session_End()
	{
		
	}
	#endregion
}
