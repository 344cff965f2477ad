/*
 * Records gameplay analytics for the game and sends them as named events with string parameters.
 * Init and Session_Start open a reporting session. State_Set, the Level_* methods and the other
 * public event methods build a parameter dictionary and pass it to LogEvent, which queues an
 * AnalyticsLogEvent while the queue is active. Update drains that queue one entry per call, and
 * Session_Stop flushes whatever is left after logging its session summary. All state is static and
 * shared between calls, so the Event_App_* hooks rely on a fixed order: change the state first,
 * then stop or start the session.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnalyticsManager
{
	#region enums

	/// <summary>
	/// The order of these values must match BUTTON_EVENT_NAMES, because ButtonEvent_Set indexes
	/// that array with the enum's int value. Play is reported as "Start", since that is the string
	/// at its position.
	/// </summary>
	public enum AnalyticsButtonEvent
	{
		Options,
		SoundOn,
		SoundOff,
		Play,
		Facebook,
		Twitter,
		Website,
		FeedbackGeneral,
		FeedbackLevel,
		Recommend,
		LevelPauseLevels,
		LevelPauseRestart,
		LevelPauseResume,
		Trailer,
		LevelHUDRestart,
		GameCenterMainMenu,
		GameCenterUltimateBagger,
		GameCenterEndlessRampage,
		GameCenterPowerSurge,
		GameCenterAchievements,
		Classic,
		Challenge
	}

	/// <summary>
	/// Indexed into POPUP_REWARD_BUTTONEVENT_NAMES by int value, so the order must stay Go,
	/// Continue.
	/// </summary>
	public enum AnalyticsPopUpRewardButtonEvent
	{
		Go,
		Continue
	}

	/// <summary>
	/// Indexed into POPUP_RATE_BUTTONEVENT_NAMES, so the order must match that array.
	/// </summary>
	public enum AnalyticsPopUpRateButtonEvent
	{
		Yes,
		Later
	}

	/// <summary>
	/// Indexed into SESSION_ENDTYPE_NAMES when Session_Stop fills the ExitType parameter.
	/// </summary>
	public enum AnalyticsSessionEndType
	{
		Suspend,
		Quit
	}

	/// <summary>
	/// Each value's position selects its label in LITE_NAMES, which Lite_Set sends as the Type
	/// parameter.
	/// </summary>
	public enum AnalyticsLite
	{
		MainMenuLogo,
		MainMenuButton,
		PackSelectUpsellIcon,
		PackSelectUltimateBagger,
		PackSelectEndlessRampage,
		PackSelectPowerSurge,
		LevelSelectAvailible,
		BannerResults,
		BannerPause,
		AllLevelsComplete,
		NextLevelLocked
	}

	/// <summary>
	/// Indexed into STATE_NAMES for the State Enter and Exit labels, so adding a value also needs a
	/// matching string at the same position.
	/// </summary>
	public enum AnalyticsState
	{
		Start,
		Quit,
		Suspend,
		MainMenu,
		Customize,
		Credits,
		AisleSelect,
		LevelSelect,
		Level,
		Achievements
	}

	/// <summary>
	/// Indexed into SESSION_LASTLEVELSTATUS to build the "Session : Last Level : ..." label. None
	/// means no level finished since Session_Start.
	/// </summary>
	public enum AnalyticsLastLevelState
	{
		None,
		Success,
		Failure
	}

	/// <summary>
	/// Indexed into LEVEL_END_NAMES for the session summary, where LevelSelect appears as "Level
	/// End". Level_End itself sends the enum name via ToString instead.
	/// </summary>
	public enum AnalyticsLevelEnd
	{
		NextLevel,
		LevelSelect,
		InPlay
	}

	/// <summary>
	/// Sent by name through ToString in Level_End, so renaming a value changes the reported string.
	/// </summary>
	public enum AnalyticsLevelEndType
	{
		Normal,
		QuitApp,
		SuspendApp
	}

	/// <summary>
	/// Sent by name through ToString as the Screen parameter of the Facebook and tutorial events.
	/// </summary>
	public enum AnalyticsLevelScreen
	{
		Intro,
		Powerups,
		Pause,
		Results
	}


	#endregion
	
	#region properties

	/// <summary>
	/// Session_Start picks between the two iOS keys according to the build type.
	/// </summary>
	private const string KEY_ANDROID 			= "YOUR_FLURRY_ANDROID_KEY";
	private const string KEY_ANDROID_DEBUG 		= "YOUR_FLURRY_ANDROID_DEBUG_KEY"; 
	private const string KEY_ANDROID_CHINAMOBILE = "YOUR_FLURRY_ANDROID_CHINAMOBILE_KEY";
	private const string KEY_ANDROID_INCROSS	= "YOUR_FLURRY_ANDROID_INCROSS_KEY";
	private const string KEY_ANDROID_INCROSS_LITE = "YOUR_FLURRY_ANDROID_INCROSS_LITE_KEY";
	private const string KEY_IOS 				= "YOUR_FLURRY_IOS_KEY";
	private const string KEY_IOS_DEBUG 			= "YOUR_FLURRY_IOS_DEBUG_KEY";

	private const bool DEBUG = false;
	
	/// <summary>
	/// Wall-clock start of the current session. Every "Time" parameter measured from session start
	/// is taken from this.
	/// </summary>
	static private System.DateTime sessionTimeStart;
	/// <summary>
	/// Set by Level_Finish and reset to None by Session_Start. It decides which form of the Last
	/// Level event Session_Stop sends.
	/// </summary>
	static private AnalyticsLastLevelState sessionLastLevelState = AnalyticsLastLevelState.None;
	static private AnalyticsLevelEnd sessionLastLevelEnd = AnalyticsLevelEnd.LevelSelect;
	static private LevelType sessionLastLevelType = LevelType.Standard;

	/// <summary>
	/// Start of the current attempt, reset on every Level_Start and Level_Resume. Level_Finish
	/// measures its Time and FPS from here.
	/// </summary>
	static private System.DateTime levelSessionTimeStart;
	static private LevelType levelType;
	/// <summary>
	/// Start of the whole stay on one level across restarts. Level_End and the first-time star and
	/// medal events measure from here.
	/// </summary>
	static private System.DateTime levelTimeStart;
	static private int levelFramesStart;
	static private int levelStarsStart;
	static private int levelScoreStart;
	static private int levelMedalsStart;

	/// <summary>
	/// Result of the most recent Level_Finish. Level_End reports it, and Level_Resume copies it
	/// back into the *Start fields.
	/// </summary>
	static private int levelStarsLast;
	static private int levelScoreLast;
	static private int levelMedalsLast;

	/// <summary>
	/// Per-level attempt counters. They are zeroed only when Level_Start sees a different level or
	/// type, so restarts of the same level keep accumulating.
	/// </summary>
	static private int levelFails;
	static private int levelRestarts;
	static private int levelSuccess;

	static private System.DateTime stateTimeStart;

	/// <summary>
	/// Indexed by (int)LevelType. These two arrays and levelTypeCounts and levelTypeTimes all have
	/// nine entries, so a tenth level type would overflow every one of them.
	/// </summary>
	static private string[] LEVEL_TYPE_NAMES				= {"Standard", "Rampage", "Puzzle", "Endless Express Lane", "Endless Rampage Lane", "Endless Power Surge", "Fizzy", "Frenzy", "Balanced Breakfast"};
	static private string[] LEVEL_TYPE_ABBREVIATIONS		= {"STD", "RAM", "PUZ", "ULB", "ENR", "POS", "FIZ", "FRE", "BAL"};
	static private string[] LEVEL_END_NAMES					= {"Next Level", "Level End", "In Play"};
	static private string[] STATE_NAMES 					= {"Start", "Quit", "Suspend", "Main Menu", "Customize", "Credits", "Aisle Select", "Level Select", "Level", "Achievements"};
	static private string[] BUTTON_EVENT_NAMES 				= {"Options", "SoundOn", "SoundOff", "Start", "Facebook", "Twitter", "Website", "Feedback General", "Feedback Level", "Recommend", "Level Pause Levels", "Level Pause Restart", "Level Pause Resume", "Trailer", "Level HUD Restart", "Game Center Main Menu", "Game Center Ultimate Bagger", "Game Center Endless Rampage", "Game Center Power Surge", "Game Center Achievements", "Classic", "Challenge"};
	/// <summary>
	/// Indexed by (int)LevelFailType in Level_Finish's failure branch.
	/// </summary>
	static private string[] FAIL_TYPE_NAMES					= {"NoStar", "Time", "Strikes", "Other"};
	static private string[] SESSION_ENDTYPE_NAMES			= {"Suspend", "Quit"};
	static private string[] SESSION_LASTLEVELSTATUS			= {"None", "Success", "Failure"};
	static private string[] POPUP_REWARD_BUTTONEVENT_NAMES	= {"Go", "Continue"};
	static private string[] POPUP_RATE_BUTTONEVENT_NAMES	= {"Yes", "Later"};
	static private string[] POPUP_RATE_STATE_NAMES			= {"Virgin", "Later", "Rated"};
	static private string[] POPUP_RATE_TRIGGER_NAMES		= {"Session", "Time", "Unlock"};
	static private string[] LITE_NAMES = {"Main Menu Logo", "Main Menu Button", "Pack Select Upsell Icon", "Pack Select Ultimate Bagger", "Pack Select Endless Rampage", "Pack Select Power Surge", "Level Select Availible", "Banner Results", "Banner Pause", "All Levels Complete", "Next Level Locked"};
	/// <summary>
	/// Level_Finish sends a threshold event when a first successful clear brings the completed
	/// count to exactly one of these values, for example 12.
	/// </summary>
	static private int[] COMPLETED_THRESHOLDS				= {4, 8, 12, 16, 20, 24, 28, 32, 36, 40, 44, 48, 51};

	/// <summary>
	/// Guards Session_Start and Session_Stop so that each runs its body only once per start/stop
	/// pair.
	/// </summary>
	static private bool running = false;
	/// <summary>
	/// Lets the platform session start only once per process, while later Session_Start calls after
	/// a resume only reset counters.
	/// </summary>
	static private bool iosSessionStarted = false;

	/// <summary>
	/// A value of -1 is a sentinel meaning "not yet read". Session_SetTotalCounts fills these on
	/// the first State_Set of a session.
	/// </summary>
	static private int sessionStartStars = 0;
	static private int sessionStartMedals = 0;
	static private int sessionLastLevelID = -1;

	/// <summary>
	/// True between Level_Start and Level_Finish, meaning an attempt is in play. Level_Start uses
	/// it to tell a restart from a replay, and Level_Quit uses it to choose InPlay.
	/// </summary>
	static private bool levelSessionActive = false;
	static private int levelSessionFramesStart = 0;
	static private int levelID = -1;
	/// <summary>
	/// Remembers the level so that Level_Resume can restore levelID after the app comes back into
	/// the Level state.
	/// </summary>
	static private int levelIDPrevious = -1;
	/// <summary>
	/// Set when State_Set leaves the Level state, so the next Level_Start of a different level does
	/// not log a second Level End for the one already closed.
	/// </summary>
	static private bool levelQuit = false;

	/// <summary>
	/// Per-type play counts and accumulated seconds, indexed by (int)LevelType. Session_Start
	/// replaces them and Session_Stop reports them.
	/// </summary>
	static private int[] levelTypeCounts 	= new int[9];
	static private float[] levelTypeTimes 	= new float[9];

	/// <summary>
	/// Makes LevelPackEvent_Scan report at most once per session.
	/// </summary>
	static private bool levelPackScanned = false;

	static private AnalyticsState state = AnalyticsState.Start;
	/// <summary>
	/// The state before the last change. Event_App_Resume returns to it, and because
	/// State_Set(Suspend) stores the pre-suspend state here, it holds that state on resume.
	/// </summary>
	static private AnalyticsState statePrevious = AnalyticsState.Start;

	static private int stateFramesStart = 0;

	/// <summary>
	/// When true, LogEvent queues events instead of sending them directly.
	/// </summary>
	static private bool logStackActive = true;
	static List<AnalyticsLogEvent> logStack = new List<AnalyticsLogEvent>();
	/// <summary>
	/// Mirrors logStack.Count and is refreshed after every add and removal.
	/// </summary>
	static int logStackCount = 0;
	const int STACK_THRESHOLD = 512;

	// PARAMETERS
	private const string PARAM_TIME					= "Time";
	private const string PARAM_FPS					= "FPS";
	private const string PARAM_FROM				 	= "From";
	private const string PARAM_NAME					= "Name";
	private const string PARAM_TYPE					= "Type";
	private const string PARAM_STARS				= "Stars";
	private const string PARAM_SCORE				= "Score";
	private const string PARAM_MEDALS				= "Medals";
	private const string PARAM_TOTALSTARS			= "TotalStars";
	private const string PARAM_TOTALMEDALS			= "TotalMedals";
	private const string PARAM_DELTASTARS			= "DeltaStars";
	private const string PARAM_DELTAMEDALS			= "DeltaMedals";
	private const string PARAM_COMPLETE				= "Complete";
	private const string PARAM_ATTEMPTS				= "Attempts";
	private const string PARAM_COUNT				= "Count";
	private const string PARAM_ACTION				= "Action";
	private const string PARAM_EXITLEVEL			= "ExitLevel";
	private const string PARAM_CONDITION			= "Condition";
	private const string PARAM_STATE				= "State";
	private const string PARAM_SCREEN				= "Screen";
	private const string PARAM_GOLD					= "Gold";
	private const string PARAM_GOLDFORSTARS			= "GoldForStars";
	private const string PARAM_GOLDFORMEDALS		= "GoldForMedals";
	private const string PARAM_HIGHSCORE			= "HighScore";
	private const string PARAM_FAIL					= "Fail";
	private const string PARAM_SUCCESS				= "Success";
	private const string PARAM_RESTART				= "Restart";
	private const string PARAM_END					= "EndWhere";
	private const string PARAM_ENDTYPE				= "EndType";
	private const string PARAM_BROKEN				= "ItemsBroken";
	private const string PARAM_MOSTBROKEN			= "BrokenList";
	private const string PARAM_FAILTYPE				= "FailedBy";

	private const string PARAM_SESSION_LAUNCHCOUNT	= "LaunchCount";
	private const string PARAM_SESSION_SOUND		= "Sound";
	private const string PARAM_SESSION_ENDTYPE		= "ExitType";
	private const string PARAM_SESSION_LANGUAGE		= "Language";

	private const string PARAM_META_CHANNEL			= "DistributionChannel";
	private const string PARAM_META_PURCHASETYPE	= "PurchaseType";
	private const string PARAM_META_LANGUAGE		= "Language";

	// EVENT LABELS
	private const string LABEL_DELIMETER					= " : ";
	private const string LABEL_STATE						= "State";
	private const string LABEL_STATE_ENTER					= "State : Enter";
	private const string LABEL_STATE_EXIT					= "State : Exit";
	private const string LABEL_LEVEL						= "Level";
	private const string LABEL_LEVEL_START					= "Level : Start";
	private const string LABEL_LEVEL_RESUME					= "Level : Resume";
	private const string LABEL_LEVEL_END					= "Level : End";
	private const string LABEL_LEVEL_RESTART				= "Level : Restart";
	private const string LABEL_LEVEL_SUCCESS				= "Level : Success";
	private const string LABEL_LEVEL_FAIL					= "Level : Fail";
	private const string LABEL_LEVEL_ONESTAR				= "Level : One Star";
	private const string LABEL_LEVEL_TWOSTAR				= "Level : Two Star";
	private const string LABEL_LEVEL_THREESTAR				= "Level : Three Star";
	private const string LABEL_LEVEL_THRESHOLD				= "Level : Level Threshold ";
	private const string LABEL_LEVEL_MEDALSILVER			= "Level : Silver Medal";
	private const string LABEL_LEVEL_MEDALGOLD				= "Level : Gold Medal";
	private const string LABEL_LEVEL_MEDALBOTH				= "Level : Both Medals";
	private const string LABEL_BUTTONEVENT					= "Button";
	private const string LABEL_LEVELPACKEVENT				= "Level Pack";
	private const string LABEL_LEVELPACKEVENT_OPEN			= "Level Pack : Open";
	private const string LABEL_LEVELPACKEVENT_SCAN			= "Level Pack : Scan";
	private const string LABEL_LEVELPACKEVENT_UNLOCK		= "Level Pack : Unlock";
	private const string LABEL_LEVELPACKEVENT_FINISHED		= "Level Pack : Finished";
	private const string LABEL_SESSION						= "Session";
	private const string LABEL_SESSION_END					= "Session : End";
	private const string LABEL_SESSION_TYPEPLAYCOUNT		= "Session : Type Play Count";
	private const string LABEL_SESSION_LASTLEVEL			= "Session : Last Level";
	private const string LABEL_POPUP 						= "Popup";
	private const string LABEL_POPUP_REWARD 				= "Popup : Reward";
	private const string LABEL_POPUP_RATE					= "Popup : Rate";
	private const string LABEL_LITE							= "Lite";
	private const string LABEL_ACHIEVEMENT					= "Achievement";
	private const string LABEL_META							= "Meta";
	private const string LABEL_FACEBOOK_LOGIN				= "Facebook : Login";
	private const string LABEL_FACEBOOK_LOGOUT				= "Facebook : Logout";
	private const string LABEL_FACEBOOK_INVITE				= "Facebook : Invite";
	private const string LABEL_FRENZY_POWERUPS				= "Frenzy : Powerup : Used";
	private const string LABEL_FRENZY_ENDLEVEL				= "Frenzy : Level : End";
	private const string LABEL_FRENZY_SCORE_6M				= "Frenzy : Score : Over 6M";
	private const string LABEL_FRENZY_SCORE_5M				= "Frenzy : Score : 5M - 6M";
	private const string LABEL_FRENZY_SCORE_4M				= "Frenzy : Score : 4M - 5M";
	private const string LABEL_FRENZY_SCORE_3M				= "Frenzy : Score : 3M - 4M";
	private const string LABEL_FRENZY_SCORE_2M				= "Frenzy : Score : 2M - 3M";
	private const string LABEL_FRENZY_SCORE_1M				= "Frenzy : Score : 1M - 2M";
	private const string LABEL_FRENZY_SCORE_500K			= "Frenzy : Score : 500K - 1M";
	private const string LABEL_FRENZY_SCORE_0K				= "Frenzy : Score : Under 500K";
	private const string LABEL_FRENZY_GOLD_3K				= "Frenzy : Gold : Over 3K";
	private const string LABEL_FRENZY_GOLD_2K				= "Frenzy : Gold : 2K - 3K";
	private const string LABEL_FRENZY_GOLD_1K				= "Frenzy : Gold : 1K - 2K";
	private const string LABEL_FRENZY_GOLD_0K				= "Frenzy : Gold : Under 1K";
	private const string LABEL_FRENZY_TUTORIAL_WELCOME		= "Frenzy : Tutorial : Welcome";
	private const string LABEL_FRENZY_TUTORIAL_MULTIPLIER	= "Frenzy : Tutorial : Multiplier";
	private const string LABEL_FRENZY_TUTORIAL_COINS		= "Frenzy : Tutorial : Coins";
	private const string LABEL_FRENZY_TUTORIAL_BUTTON		= "Frenzy : Tutorial : Button";
	private const string LABEL_FRENZY_UPSELL				= "Frenzy : Upsell";
	private const string LABEL_FRENZY_UPSELL_ITEM			= "Frenzy : Upsell : Item";

	// META CHANNEL VALUES
	private const string VALUE_META_CHANNEL_APPLE	= "Apple";
	private const string VALUE_META_CHANNEL_SKYNET	= "SkyNet";
	private const string VALUE_META_CHANNEL_GOOGLE	= "Google";
	private const string VALUE_META_CHANNEL_NOOK	= "Nook";
	private const string VALUE_META_CHANNEL_AMAZON	= "Amazon";
	private const string VALUE_META_CHANNEL_MOBIROO	= "Mobiroo";
	private const string VALUE_META_CHANNEL_SAMSUNG	= "Samsung";
	private const string VALUE_META_CHANNEL_FUHU	= "Fuhu";
	private const string VALUE_META_CHANNEL_CHINAMOBILE = "China Mobile";
	private const string VALUE_META_CHANNEL_INCROSS	= "Incross";
	private const string VALUE_META_CHANNEL_TMOBILE	= "T-Mobile";


	#endregion
	
	#region methods

	#region CORE

	/// <summary>
	/// Resets the state machine to Start with no current level, stamps the state timer and frame
	/// count, and then opens the session.
	/// </summary>
	public static void Init()
	{
		state = AnalyticsState.Start;
		levelID = -1;
		stateTimeStart = System.DateTime.Now;
		stateFramesStart = Time.frameCount;
		Session_Start();
	}

	/// <summary>
	/// Expected to be called regularly, for example once per frame, so that queued events drain.
	/// </summary>
	public static void Update()
	{
		Stack_Update();
	}

	#endregion

	#region AnalyticsLogEvent

	/// <summary>
	/// Flushes and removes only the oldest queued event, so a burst of N events takes N calls to
	/// drain, in the order they were logged.
	/// </summary>
	private static void Stack_Update()
	{
		if (logStackCount > 0)
		{
			logStack[0].Flush();
			logStack.RemoveAt(0);
			logStackCount = logStack.Count;
		}
	}

	/// <summary>
	/// Wraps the name and parameters in an AnalyticsLogEvent and appends it to the queue.
	/// </summary>
	private static void Stack_Add(string pEventName, Dictionary<string, string> pParameters)
	{
		AnalyticsLogEvent newEvent = new AnalyticsLogEvent(pEventName, pParameters);
		logStack.Add(newEvent);
		logStackCount = logStack.Count;
	}

	/// <summary>
	/// Drains the whole queue in order before the session is marked stopped, so nothing queued is
	/// left waiting for further Update calls.
	/// </summary>
	private static void Stack_FlushAllSafely()
	{
		while (logStackCount > 0)
		{
			logStack[0].Flush();
			logStack.RemoveAt(0);
			logStackCount = logStack.Count;
		}
	}

	#endregion

	#region LOG

	/// <summary>
	/// Sends straight to FlurryBinding, bypassing the queue. The false argument is passed to the
	/// binding's logEvent call unchanged.
	/// </summary>
	public static void LogFlurryEvent(string pEventName)
	{
		FlurryBinding.logEvent(pEventName, false);
    }


    public static void LogFlurryEvent(string pEventName, Dictionary<string, string> pParameters)
	{
		FlurryBinding.logEventWithParameters(pEventName, pParameters, false);
	}

	/// <summary>
	/// The single routing point for internal events. With the queue active the event waits for
	/// Update or Session_Stop; otherwise it is sent immediately, and a null dictionary selects the
	/// overload without parameters.
	/// </summary>
	private static void LogEvent(string pEventName, Dictionary<string, string> pParameters)
	{
		if (logStackActive)
		{
			Stack_Add(pEventName, pParameters);
		}
		else
		{
			if (pParameters != null)
			{
				LogFlurryEvent(pEventName, pParameters);
			}
			else
			{
				LogFlurryEvent(pEventName);
			}
		}
	}

	#endregion

	#region SESSION

	/// <summary>
	/// Does nothing while a session is running. Otherwise it starts the platform session once,
	/// using the publish key only for Publish builds, and resets session timing, last-level status,
	/// the star and medal sentinels, the scan flag and the per-type counters. It then notifies
	/// RatingManager.
	/// </summary>
	public static void Session_Start()
	{
		string sKey = string.Empty;

		if (!running)
		{
			if (!iosSessionStarted)
			{
				sKey = BuildSettings.BuildType == HVBuildType.Publish ? KEY_IOS : KEY_IOS_DEBUG;
				FlurryBinding.startSession(sKey);
				iosSessionStarted = true;
			}

			sessionTimeStart = System.DateTime.Now;
			sessionLastLevelState = AnalyticsLastLevelState.None;
			sessionStartStars = -1;
			sessionStartMedals = -1;
			levelPackScanned = false;

			levelTypeCounts = new int[9];
			levelTypeTimes = new float[9];

			running = true;

			RatingManager.Event_Session_Start();
		}
	}

	/// <summary>
	/// Runs only while a session is running. It sends the session end event, nine per-type
	/// play-count events, one last-level event and the metadata event, in that order. It then
	/// flushes the queue and clears running. The same dictionary is cleared and refilled between
	/// events.
	/// </summary>
	public static void Session_Stop(AnalyticsSessionEndType pEndType)
	{
		Dictionary<string, string> paramaters = new Dictionary<string, string>();

		if (running)
		{
			RatingManager.Event_Session_End();

			// Elapsed seconds of this session, which is never negative, saved to the profile
			// before being reported.
			float playTime = Util_SafeDeltaTime(sessionTimeStart);

			Managers.Profile.Analytics_SaveOnQuit(playTime);

			paramaters.Add(PARAM_TIME, Math.Round(playTime).ToString());
			paramaters.Add(PARAM_SESSION_LAUNCHCOUNT, Managers.Profile.Analytics_LaunchCount().ToString());
			paramaters.Add(PARAM_SESSION_SOUND, Managers.Profile.Settings_GetAudio().ToString());
			// The gain since the counts were first read in this session, for example 30 total
			// minus 25 at start gives 5.
			paramaters.Add(PARAM_DELTASTARS, (Managers.Profile.GetTotalStarsEarned() - sessionStartStars).ToString());
			paramaters.Add(PARAM_DELTAMEDALS, (Managers.Profile.GetTotalMedalsEarned() - sessionStartMedals).ToString());
			paramaters.Add(PARAM_SESSION_ENDTYPE, SESSION_ENDTYPE_NAMES[(int)pEndType]);

			// The language code is added only when a language is set.
			if (LanguageManager.language != null)
			{
				paramaters.Add(PARAM_SESSION_LANGUAGE, LanguageManager.language.code);
			}

			LogEvent(LABEL_SESSION_END, paramaters);

			// One event per level type, for example "Session : Type Play Count : 02 PUZ" with that
			// type's rounded seconds and play count.
			for (int i = 0; i < levelTypeCounts.Length; i++)
			{
				paramaters.Clear();
				paramaters.Add(PARAM_TIME, Math.Round(levelTypeTimes[i]).ToString());
				paramaters.Add(PARAM_COUNT, levelTypeCounts[i].ToString());

				LogEvent(LABEL_SESSION_TYPEPLAYCOUNT + " : " + Level_MakePackName((LevelType)i), paramaters);
			}

			// The detailed form names both the last finished level and the level current at exit.
			// The short form, used when no level finished this session, carries only the session
			// time.
			if (sessionLastLevelState != AnalyticsLastLevelState.None)
			{
				paramaters.Clear();
				paramaters.Add(PARAM_TIME, Math.Round(playTime).ToString());
				paramaters.Add(PARAM_NAME, Level_MakeName(sessionLastLevelID, sessionLastLevelType));
				paramaters.Add(PARAM_TYPE, LEVEL_TYPE_NAMES[(int)sessionLastLevelType]);
				paramaters.Add(PARAM_EXITLEVEL, Level_MakeName(levelID, levelType));
				paramaters.Add(PARAM_FAIL, levelFails.ToString());
				paramaters.Add(PARAM_SUCCESS, levelSuccess.ToString());
				paramaters.Add(PARAM_RESTART, levelRestarts.ToString());
				paramaters.Add(PARAM_END, LEVEL_END_NAMES[(int)sessionLastLevelEnd]);

				LogEvent(LABEL_SESSION_LASTLEVEL + " : " + SESSION_LASTLEVELSTATUS[(int)sessionLastLevelState], paramaters);
			}
			else
			{
				paramaters.Clear();
				paramaters.Add(PARAM_TIME, Math.Round(playTime).ToString());

				LogEvent(LABEL_SESSION_LASTLEVEL + " : " + SESSION_LASTLEVELSTATUS[(int)sessionLastLevelState], paramaters);
			}

			Metadata_Log();

			Stack_FlushAllSafely();

			running = false;
		}
	}

	/// <summary>
	/// Adds the time stored in the profile to the seconds elapsed in the live session.
	/// </summary>
	public static float Session_GetTotalPlayTime()
	{
		return Managers.Profile.Analytics_TotalTime() + Util_SafeDeltaTime(sessionTimeStart);
	}

	/// <summary>
	/// Captures the session's starting totals only once, while they still hold the -1 sentinel that
	/// Session_Start sets.
	/// </summary>
	private static void Session_SetTotalCounts()
	{
		if (sessionStartStars == -1 || sessionStartMedals == -1)
		{
			sessionStartStars = Managers.Profile.GetTotalStarsEarned();
			sessionStartMedals = Managers.Profile.GetTotalMedalsEarned();
		}
	}

	#endregion
	
	#region META

	/// <summary>
	/// Maps the build target to a channel name, with "PC" for any target not listed. It pairs this
	/// with the build variant as purchase type and the language name, or an empty string when no
	/// language is set.
	/// </summary>
	public static void Metadata_Log()
	{
		string channel = string.Empty;

		switch (BuildSettings.BuildTarget)
		{
		    case HVBuildTarget.iPhone:
		    case HVBuildTarget.iOSUniversal:
		        {
		            channel = VALUE_META_CHANNEL_APPLE;
		        }
		        break;
			
			case HVBuildTarget.SkyNet:
				{
					channel = VALUE_META_CHANNEL_SKYNET;
				}
				break;

		    case HVBuildTarget.Android:
		        {
		            channel = VALUE_META_CHANNEL_GOOGLE;
		        }
		        break;

		    case HVBuildTarget.Nook:
		        {
		            channel = VALUE_META_CHANNEL_NOOK;
		        }
		        break;

		    case HVBuildTarget.Amazon:
		        {
		            channel = VALUE_META_CHANNEL_AMAZON;
		        }
		        break;

			case HVBuildTarget.Mobiroo:
		        {
		            channel = VALUE_META_CHANNEL_MOBIROO;
		        }
		        break;

			case HVBuildTarget.SamsungAndroid:
		        {
		            channel = VALUE_META_CHANNEL_SAMSUNG;
		        }
		        break;

			case HVBuildTarget.Fuhu:
		        {
		            channel = VALUE_META_CHANNEL_FUHU;
		        }
		        break;

			case HVBuildTarget.ChinaMobile:
		        {
		            channel = VALUE_META_CHANNEL_CHINAMOBILE;
		        }
		        break;

		    case HVBuildTarget.Incross:
		        {
		            channel = VALUE_META_CHANNEL_INCROSS;
		        }
		        break;

		    case HVBuildTarget.TMobile:
		        {
		            channel = VALUE_META_CHANNEL_TMOBILE;
		        }
		        break;

			default:
				{
					channel = "PC";
				}
				break;
		}

		string type = BuildSettings.BuildVariant.ToString();

		string language = LanguageManager.language != null ? LanguageManager.language.name : string.Empty;

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(PARAM_META_CHANNEL, channel);
		parameters.Add(PARAM_META_PURCHASETYPE, type);
		parameters.Add(PARAM_META_LANGUAGE, language);

		LogEvent(LABEL_META, parameters);
	}

	#endregion

	#region STATE

	/// <summary>
	/// Reads the starting totals on every call, even when the state does not change. On a real
	/// change it closes any open level, logs the exit of the old state with its duration and
	/// average FPS, logs entry to the new one with a From parameter, and restarts the state timer.
	/// </summary>
	public static void State_Set(AnalyticsState pState)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		Session_SetTotalCounts();

		if (state != pState)
		{
			// Leaving the Level state ends the level first, so its Level End event is queued
			// before the State Exit event.
			if (state == AnalyticsState.Level)
			{
				Level_Quit(pState);
			}

			float stateTime = Util_SafeDeltaTime(stateTimeStart);
			int deltaFrames = Time.frameCount - stateFramesStart;
			// Integer frames are divided by float seconds, so this is float division, for example
			// 300 frames over 10 s gives 30.
			int fps = (int)Math.Round(deltaFrames/stateTime);

			parameters.Add(PARAM_TIME, Math.Round(stateTime).ToString());
			parameters.Add(PARAM_FPS, fps.ToString());

			LogEvent(LABEL_STATE_EXIT + LABEL_DELIMETER + STATE_NAMES[(int)state], parameters);

			parameters.Clear();
			parameters.Add(PARAM_FROM, STATE_NAMES[(int)state]);

			LogEvent(LABEL_STATE_ENTER + LABEL_DELIMETER + STATE_NAMES[(int)pState], parameters);

			statePrevious = state;
			state = pState;

			stateTimeStart = System.DateTime.Now;

			stateFramesStart = Time.frameCount;
		}
	}

	#endregion

	#region LEVEL

	/// <summary>
	/// Builds the pack name plus a three-digit index, for example type 1 with index 7 gives "01 RAM
	/// 007".
	/// </summary>
	public static string Level_MakeName(int pLevelIndex, LevelType pType)
	{
		return (Level_MakePackName(pType) + " " + pLevelIndex.ToString("D3"));
	}

	/// <summary>
	/// Builds a two-digit type number plus the abbreviation at that index, for example type 3 gives
	/// "03 ULB".
	/// </summary>
	public static string Level_MakePackName(LevelType pType)
	{
		return ((int)pType).ToString("D2") + " " + LEVEL_TYPE_ABBREVIATIONS[(int)pType];
	}

	/// <summary>
	/// Decides how to treat the start. If it is the same level and type with an attempt still
	/// active, it logs a restart. If it is the same level after a finish, it is a replay that keeps
	/// the counters. A different level closes the previous one with NextLevel, unless that one was
	/// already quit, and resets the counters and baselines from pShiftData. In every case it logs
	/// Level Start, marks an attempt active and counts one play for the type.
	/// </summary>
	public static void Level_Start(ShiftData pShiftData, LevelType pType)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		if (levelID == pShiftData.index && levelType == pType)
		{
			if (levelSessionActive)
			{
				Level_Restart();
			}
		}
		else
		{
			// The check levelID >= 0 skips closing a level when none has been started since Init.
			if (levelID >= 0 && !levelQuit)
			{
				Level_End(AnalyticsLevelEnd.NextLevel, AnalyticsLevelEndType.Normal);
			}

			levelFails = 0;
			levelRestarts = 0;
			levelSuccess = 0;

			levelID = pShiftData.index;
			levelIDPrevious = levelID;
			levelType = pType;
			levelTimeStart = System.DateTime.Now;
			levelFramesStart = Time.frameCount;
			levelScoreStart = pShiftData.highScore;
			levelStarsStart = pShiftData.starsEarned;
			levelMedalsStart = pShiftData.GetMedals();

			levelStarsLast = levelStarsStart;
			levelScoreLast = levelScoreStart;
			levelMedalsLast = levelMedalsStart;
		}

		parameters.Add(PARAM_HIGHSCORE, levelScoreStart.ToString());
		parameters.Add(PARAM_STARS, levelStarsStart.ToString());
		parameters.Add(PARAM_MEDALS, levelMedalsStart.ToString());

		LogEvent(LABEL_LEVEL_START + LABEL_DELIMETER + Level_MakeName(levelID, levelType), parameters);

		levelSessionActive = true;
		levelQuit = false;

		// Counts every start, including restarts and replays, toward the type's play count.
		levelTypeCounts[(int)levelType]++;

		levelSessionTimeStart = System.DateTime.Now;
		levelSessionFramesStart = Time.frameCount;
	}

	/// <summary>
	/// Restores the level that was active before suspension and restarts its timers. Its last
	/// results become the new baselines. The counters and levelSessionActive are left unchanged.
	/// </summary>
	public static void Level_Resume()
	{
		levelID = levelIDPrevious;
		levelQuit = false;
		levelTimeStart = System.DateTime.Now;
		levelFramesStart = Time.frameCount;
		levelStarsStart = levelStarsLast;
		levelScoreStart = levelScoreLast;
		levelMedalsStart = levelMedalsLast;
		levelSessionTimeStart = System.DateTime.Now;
		levelSessionFramesStart = Time.frameCount;
	}

	/// <summary>
	/// Logs the baseline values captured at Level_Start and then counts the restart.
	/// </summary>
	private static void Level_Restart()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_HIGHSCORE, levelScoreStart.ToString());
		parameters.Add(PARAM_STARS, levelStarsStart.ToString());
		parameters.Add(PARAM_MEDALS, levelMedalsStart.ToString());

		LogEvent(LABEL_LEVEL_RESTART + LABEL_DELIMETER + Level_MakeName(levelID, levelType), parameters);

		levelRestarts++;
	}
	
	/// <summary>
	/// Ends an attempt. It logs success or failure with time, FPS, score and breakage, and records
	/// this level as the session's last level. It fires first-time events for each star and medal
	/// tier newly reached. pShiftData must still hold the values from before this result, because
	/// the comparisons rely on them.
	/// </summary>
	public static void Level_Finish(ShiftData pShiftData, LevelFailType pFail, int pScore, int pStars, int pMedals, int pItemsBroken, string pBrokenItemList)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		levelSessionActive = false;

		float sessionTime = Util_SafeDeltaTime(levelSessionTimeStart);
		int sessionFrames = Time.frameCount - levelSessionFramesStart;

		int fps = (int)Math.Round(sessionFrames/sessionTime);

		parameters.Add(PARAM_TIME, Math.Round(sessionTime).ToString());
		parameters.Add(PARAM_FPS, fps.ToString());
		parameters.Add(PARAM_SCORE, pScore.ToString());
		parameters.Add(PARAM_STARS, pStars.ToString());
		parameters.Add(PARAM_MEDALS, pMedals.ToString());
		parameters.Add(PARAM_BROKEN, pItemsBroken.ToString());
		parameters.Add(PARAM_MOSTBROKEN, pBrokenItemList);

		if (pFail == LevelFailType.None)
		{
			levelSuccess++;

			LogEvent(LABEL_LEVEL_SUCCESS + LABEL_DELIMETER + Level_MakeName(levelID, levelType), parameters);

			sessionLastLevelState = AnalyticsLastLevelState.Success;
		}
		else
		{
			levelFails++;

			parameters.Add(PARAM_FAILTYPE, FAIL_TYPE_NAMES[(int)pFail]);

			LogEvent(LABEL_LEVEL_FAIL + LABEL_DELIMETER + Level_MakeName(levelID, levelType), parameters);

			sessionLastLevelState = AnalyticsLastLevelState.Failure;
		}

		sessionLastLevelID = levelID;
		sessionLastLevelType = levelType;

		// For each tier that this result reaches but the saved data did not, for example 3 stars
		// now against 1 saved, events for tiers 2 and 3 are sent.
		for (int i = 1; i <= 3; i++)
		{
			if (pStars >= i && pShiftData.starsEarned < i)
			{
				Level_StarDeltaFirstTime(i);
			}
		}

		for (int i = 1; i <= 3; i++)
		{
			if (pMedals >= i && pShiftData.GetMedals() < i)
			{
				Level_MedalDeltaFirstTime(i);
			}
		}

		// Only a first successful clear can trigger a threshold event, and only when the profile's
		// completed count equals a threshold exactly.
		if (pShiftData.successfulPlaythroughs == 0 && pFail == LevelFailType.None)
		{
			int levelsCompleted = Managers.Profile.GetCompleted();

			for (int i = 0; i < COMPLETED_THRESHOLDS.Length; i++)
			{
				if (COMPLETED_THRESHOLDS[i] == levelsCompleted)
				{
					Level_LevelCompletionThreshold(COMPLETED_THRESHOLDS[i]);
				}
			}
		}

		levelStarsLast = pStars;
		levelScoreLast = pScore;
		levelMedalsLast = pMedals;
    }

	/// <summary>
	/// Reports the whole stay on the level from levelTimeStart, with the last attempt's results and
	/// the accumulated counters. It adds that time to the type's total and records how the level
	/// ended for the session summary.
	/// </summary>
	private static void Level_End(AnalyticsLevelEnd pEndBy, AnalyticsLevelEndType pEndType)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		float levelTime = Util_SafeDeltaTime(levelTimeStart);
		int deltaFrames = Time.frameCount - levelFramesStart;
		int fps = (int)Math.Round(deltaFrames/levelTime);

		parameters.Add(PARAM_TIME, Math.Round(levelTime).ToString());
		parameters.Add(PARAM_FPS, fps.ToString());
		parameters.Add(PARAM_SCORE, levelScoreLast.ToString());
		parameters.Add(PARAM_STARS, levelStarsLast.ToString());
		parameters.Add(PARAM_MEDALS, levelMedalsLast.ToString());
		parameters.Add(PARAM_FAIL, levelFails.ToString());
		parameters.Add(PARAM_SUCCESS, levelSuccess.ToString());
		parameters.Add(PARAM_RESTART, levelRestarts.ToString());
		parameters.Add(PARAM_END, pEndBy.ToString());
		parameters.Add(PARAM_ENDTYPE, pEndType.ToString());

		LogEvent(LABEL_LEVEL_END + LABEL_DELIMETER + Level_MakeName(levelID, levelType), parameters);

		levelTypeTimes[(int)levelType] += levelTime;

		sessionLastLevelEnd = pEndBy;
	}

	/// <summary>
	/// Uses InPlay when an attempt is still active and LevelSelect otherwise. Moving to Quit or
	/// Suspend marks the end type as an app exit, and any other target is Normal. It sets levelQuit
	/// so the level is not closed twice.
	/// </summary>
	private static void Level_Quit(AnalyticsState pToState)
	{
		AnalyticsLevelEnd endBy = AnalyticsLevelEnd.LevelSelect;
		AnalyticsLevelEndType endType = AnalyticsLevelEndType.Normal;

		if (levelSessionActive)
		{
			endBy = AnalyticsLevelEnd.InPlay;
		}

		switch (pToState)
		{
			case AnalyticsState.Quit:
			{
				endType = AnalyticsLevelEndType.QuitApp;
			}
			break;

			case AnalyticsState.Suspend:
			{
				endType = AnalyticsLevelEndType.SuspendApp;
			}
			break;

			default:
			{
				endType = AnalyticsLevelEndType.Normal;
			}
			break;
		}

		Level_End(endBy, endType);
		levelQuit = true;
	}

	/// <summary>
	/// pStarCount must be 1 to 3, because it selects from a three-entry label array. Attempts
	/// counts successes, failures and restarts so far on this level.
	/// </summary>
	private static void Level_StarDeltaFirstTime(int pStarCount)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		float levelTime = Util_SafeDeltaTime(levelTimeStart);

		parameters.Add(PARAM_TIME, Math.Round(levelTime).ToString());
		parameters.Add(PARAM_ATTEMPTS, (levelSuccess + levelFails + levelRestarts).ToString());
		parameters.Add(PARAM_RESTART, levelRestarts.ToString());
		parameters.Add(PARAM_FAIL, levelFails.ToString());
		parameters.Add(PARAM_SUCCESS, levelSuccess.ToString());

		string[] events = {LABEL_LEVEL_ONESTAR, LABEL_LEVEL_TWOSTAR, LABEL_LEVEL_THREESTAR};

		LogEvent(events[pStarCount - 1] + LABEL_DELIMETER + Level_MakeName(levelID, levelType), parameters);
	}

	/// <summary>
	/// pMedalCount 1, 2 and 3 map to the silver, gold and both-medals labels respectively.
	/// </summary>
	private static void Level_MedalDeltaFirstTime(int pMedalCount)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		float levelTime = Util_SafeDeltaTime(levelTimeStart);

		parameters.Add(PARAM_TIME, Math.Round(levelTime).ToString());
		parameters.Add(PARAM_ATTEMPTS, (levelSuccess + levelFails + levelRestarts).ToString());
		parameters.Add(PARAM_RESTART, levelRestarts.ToString());
		parameters.Add(PARAM_FAIL, levelFails.ToString());
		parameters.Add(PARAM_SUCCESS, levelSuccess.ToString());

		string[] events = {LABEL_LEVEL_MEDALSILVER, LABEL_LEVEL_MEDALGOLD, LABEL_LEVEL_MEDALBOTH};

		LogEvent(events[pMedalCount - 1] + LABEL_DELIMETER + Level_MakeName(levelID, levelType), parameters);
	}

	/// <summary>
	/// The threshold number is appended directly to the label, for example "Level : Level Threshold
	/// 12".
	/// </summary>
	private static void Level_LevelCompletionThreshold(int pThreshold)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_TOTALMEDALS, Managers.Profile.GetTotalMedalsEarned().ToString());
		parameters.Add(PARAM_TOTALSTARS, Managers.Profile.GetTotalStarsEarned().ToString());

		LogEvent(LABEL_LEVEL_THRESHOLD + pThreshold, parameters);
	}

	#endregion
	
	#region BUTTONEVENT

	/// <summary>
	/// The button's name comes from BUTTON_EVENT_NAMES and forms the event label, with seconds
	/// since session start as Time.
	/// </summary>
	public static void ButtonEvent_Set(AnalyticsButtonEvent oEvent)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		float playTime = Util_SafeDeltaTime(sessionTimeStart);

		parameters.Add(PARAM_TIME, Math.Round(playTime).ToString());

		LogEvent(LABEL_BUTTONEVENT + LABEL_DELIMETER + BUTTON_EVENT_NAMES[(int)oEvent],  parameters);
	}

	/// <summary>
	/// All Lite events share one label, and the specific trigger goes in the Type parameter.
	/// </summary>
	public static void Lite_Set(AnalyticsLite oEvent)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_TYPE, LITE_NAMES[(int)oEvent]);

		LogEvent(LABEL_LITE, parameters);
	}

	#endregion

	#region POPUP

	/// <summary>
	/// Passes -1 as the level so that the label uses only the pack name.
	/// </summary>
	public static void PopUp_Reward_Event(int pPackID, AnalyticsPopUpRewardButtonEvent pEvent)
	{
		PopUp_Reward_Event(pPackID, -1, pEvent);
	}

	/// <summary>
	/// pPackID is cast to LevelType to build the label, giving the pack name alone when pLevelID is
	/// negative. Name and Type describe the current tracked level, not pLevelID. It sends two
	/// events: one with the action as a parameter, and one with the action appended to the label.
	/// </summary>
	public static void PopUp_Reward_Event(int pPackID, int pLevelID, AnalyticsPopUpRewardButtonEvent pEvent)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		string levelName = pLevelID >= 0 ? Level_MakeName(pLevelID, (LevelType)pPackID) : Level_MakePackName((LevelType)pPackID);

		float playTime = Util_SafeDeltaTime(sessionTimeStart);

		parameters.Add(PARAM_TIME, Math.Round(playTime).ToString());
		parameters.Add(PARAM_ACTION, POPUP_REWARD_BUTTONEVENT_NAMES[(int)pEvent]);
		parameters.Add(PARAM_TOTALSTARS, Managers.Profile.GetTotalStarsEarned().ToString());
		parameters.Add(PARAM_TOTALMEDALS, Managers.Profile.GetTotalMedalsEarned().ToString());
		parameters.Add(PARAM_NAME, Level_MakeName(levelID, levelType));
		parameters.Add(PARAM_TYPE, LEVEL_TYPE_NAMES[(int)levelType]);

		LogEvent(LABEL_POPUP_REWARD + LABEL_DELIMETER + levelName, parameters);

		parameters.Clear();
		parameters.Add(PARAM_TIME, Math.Round(playTime).ToString());
		parameters.Add(PARAM_TOTALSTARS, Managers.Profile.GetTotalStarsEarned().ToString());
		parameters.Add(PARAM_TOTALMEDALS, Managers.Profile.GetTotalMedalsEarned().ToString());
		parameters.Add(PARAM_NAME, Level_MakeName(levelID, levelType));
		parameters.Add(PARAM_TYPE, LEVEL_TYPE_NAMES[(int)levelType]);

		LogEvent(LABEL_POPUP_REWARD + LABEL_DELIMETER + levelName + LABEL_DELIMETER + POPUP_REWARD_BUTTONEVENT_NAMES[(int)pEvent], parameters);
	}
	
	/// <summary>
	/// Combines the popup choice, the rating state and trigger names and the current level into one
	/// "Popup : Rate : ..." event. The state and trigger names are indexed by the enums' int
	/// values.
	/// </summary>
	public static void PopUp_Rate_Event(AnalyticsPopUpRateButtonEvent pEvent, RatingManager.RatingTrigger pTrigger, RatingManager.RatingState pState)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		float playTime = Util_SafeDeltaTime(sessionTimeStart);

		parameters.Add(PARAM_TIME, Math.Round(playTime).ToString());
		parameters.Add(PARAM_STATE, POPUP_RATE_STATE_NAMES[(int)pState]);
		parameters.Add(PARAM_CONDITION, POPUP_RATE_TRIGGER_NAMES[(int)pTrigger]);
		parameters.Add(PARAM_NAME, Level_MakeName(levelID, levelType));
		parameters.Add(PARAM_TYPE, LEVEL_TYPE_NAMES[(int)levelType]);
		parameters.Add(PARAM_SESSION_LAUNCHCOUNT, Managers.Profile.Analytics_LaunchCount().ToString());

		LogEvent(LABEL_POPUP_RATE + LABEL_DELIMETER + POPUP_RATE_BUTTONEVENT_NAMES[(int)pEvent], parameters);
	}

	#endregion

	#region LEVELPACKEVENT

	/// <summary>
	/// Sends the pack name as the last part of the label, with seconds since session start.
	/// </summary>
	public static void LevelPackEvent_Set(string pPackName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
			
		float playTime = Util_SafeDeltaTime(sessionTimeStart);

		parameters.Add(PARAM_TIME, Math.Round(playTime).ToString());

		LogEvent(LABEL_LEVELPACKEVENT_OPEN + LABEL_DELIMETER + pPackName,  parameters);
	}

	/// <summary>
	/// Sends only the first call after each Session_Start, because Session_Start clears
	/// levelPackScanned.
	/// </summary>
	public static void LevelPackEvent_Scan()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		if (!levelPackScanned)
		{
			float playTime = Util_SafeDeltaTime(sessionTimeStart);

			parameters.Add(PARAM_TIME, Math.Round(playTime).ToString());

			LogEvent(LABEL_LEVELPACKEVENT_SCAN, parameters);

			levelPackScanned = true;
		}
	}

	/// <summary>
	/// Sends profile totals and launch count along with the unlock so the progress at that moment
	/// is recorded.
	/// </summary>
	public static void LevelPackEvent_Unlock(string pPackName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		float playTime = Util_SafeDeltaTime(sessionTimeStart);

		parameters.Add(PARAM_TIME, Math.Round(playTime).ToString());
		parameters.Add(PARAM_TOTALSTARS, Managers.Profile.GetTotalStarsEarned().ToString());
		parameters.Add(PARAM_TOTALMEDALS, Managers.Profile.GetTotalMedalsEarned().ToString());
		parameters.Add(PARAM_SESSION_LAUNCHCOUNT, Managers.Profile.Analytics_LaunchCount().ToString());

		LogEvent(LABEL_LEVELPACKEVENT_UNLOCK + LABEL_DELIMETER + pPackName,  parameters);
	}

	/// <summary>
	/// Combines profile totals with the pack's own stars, medals and completion percent. The label
	/// uses the numbered pack name of pLevelType.
	/// </summary>
	public static void LevelPackEvent_Finish(LevelType pLevelType, ShiftPack pLevelPack)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_TOTALSTARS, Managers.Profile.GetTotalStarsEarned().ToString());
		parameters.Add(PARAM_TOTALMEDALS, Managers.Profile.GetTotalMedalsEarned().ToString());
		parameters.Add(PARAM_STARS, pLevelPack.GetStarsEarned().ToString());
		parameters.Add(PARAM_MEDALS, pLevelPack.GetMedalsEarned().ToString());
		parameters.Add(PARAM_COMPLETE, pLevelPack.GetCompletionPercent().ToString());
		parameters.Add(PARAM_SESSION_LAUNCHCOUNT, Managers.Profile.Analytics_LaunchCount().ToString());

		LogEvent(LABEL_LEVELPACKEVENT_FINISHED + LABEL_DELIMETER + Level_MakePackName(pLevelType), parameters);
	}

	#endregion

	#region Achievements

	/// <summary>
	/// The achievement key becomes the last part of the label.
	/// </summary>
	public static void Achievement_Event(string xKey)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		float playTime = Util_SafeDeltaTime(sessionTimeStart);

		parameters.Add(PARAM_TIME, Math.Round(playTime).ToString());
		parameters.Add(PARAM_SESSION_LAUNCHCOUNT, Managers.Profile.Analytics_LaunchCount().ToString());
		
		LogEvent(LABEL_ACHIEVEMENT + LABEL_DELIMETER + xKey, parameters);
	}

	#endregion

	#region Facebook

	public static void Facebook_Login(AnalyticsLevelScreen pScreen)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_SCREEN, pScreen.ToString());

		LogEvent(LABEL_FACEBOOK_LOGIN, parameters);
	}

	public static void Facebook_Logout(AnalyticsLevelScreen pScreen)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_SCREEN, pScreen.ToString());

		LogEvent(LABEL_FACEBOOK_LOGOUT, parameters);
	}

	/// <summary>
	/// Sends an empty dictionary rather than null, so LogEvent queues it like any other event.
	/// </summary>
	public static void Facebook_Invite()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		LogEvent(LABEL_FACEBOOK_INVITE, parameters);
	}

	#endregion

	#region Frenzy

	public static void Powerup_Used(string pName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_NAME, pName);

		LogEvent(LABEL_FRENZY_POWERUPS, parameters);
	}

	public static void Frenzy_Tutorial_Welcome()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		LogEvent(LABEL_FRENZY_TUTORIAL_WELCOME, parameters);
	}

	public static void Frenzy_Tutorial_Multiplier()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		LogEvent(LABEL_FRENZY_TUTORIAL_MULTIPLIER, parameters);
	}

	public static void Frenzy_Tutorial_Coins(int pCoinsForStars, int pCoinsForMedals)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_GOLDFORSTARS, pCoinsForStars.ToString());
		parameters.Add(PARAM_GOLDFORMEDALS, pCoinsForMedals.ToString());

		LogEvent(LABEL_FRENZY_TUTORIAL_COINS, parameters);
	}

	public static void Frenzy_Tutorial_Button(AnalyticsLevelScreen pScreen)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_SCREEN, pScreen.ToString());

		LogEvent(LABEL_FRENZY_TUTORIAL_BUTTON, parameters);
	}

	/// <summary>
	/// Sorts score and gold into buckets using strict greater-than, so exactly 5,000,000 lands in
	/// "4M - 5M" and exactly 3000 gold in "2K - 3K". It sends a score-bucket event and a
	/// gold-bucket event, both carrying the powerup counts, and then a summary event.
	/// pPowerupCounts must not be null, because both helpers enumerate it.
	/// </summary>
	public static void Frenzy_Level_End(int pScore, int pGold, Dictionary<string, int> pPowerupCounts)
	{
		string score = LABEL_FRENZY_SCORE_0K;
		if (pScore > 6000000)
		{
			score = LABEL_FRENZY_SCORE_6M;
		}
		else if (pScore > 5000000)
		{
			score = LABEL_FRENZY_SCORE_5M;
		}
		else if (pScore > 4000000)
		{
			score = LABEL_FRENZY_SCORE_4M;
		}
		else if (pScore > 3000000)
		{
			score = LABEL_FRENZY_SCORE_3M;
		}
		else if (pScore > 2000000)
		{
			score = LABEL_FRENZY_SCORE_2M;
		}
		else if (pScore > 1000000)
		{
			score = LABEL_FRENZY_SCORE_1M;
		}
		else if (pScore > 500000)
		{
			score = LABEL_FRENZY_SCORE_500K;
		}

		Frenzy_Score(score, pPowerupCounts);

		string gold = LABEL_FRENZY_GOLD_0K;
		if (pGold > 3000)
		{
			gold = LABEL_FRENZY_GOLD_3K;
		}
		else if (pGold > 2000)
		{
			gold = LABEL_FRENZY_GOLD_2K;
		}
		else if (pGold > 1000)
		{
			gold = LABEL_FRENZY_GOLD_1K;
		}

		Frenzy_Gold(gold, pPowerupCounts);

		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_SCORE, score);
		parameters.Add(PARAM_GOLD, gold);

		LogEvent(LABEL_FRENZY_ENDLEVEL, parameters);
	}

	/// <summary>
	/// Copies each powerup count into a string parameter keyed by the powerup name, under the
	/// score-bucket label.
	/// </summary>
	private static void Frenzy_Score(string pEventLabel, Dictionary<string, int> pPowerupCounts)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		foreach (KeyValuePair<string, int> item in pPowerupCounts)
		{
			parameters.Add(item.Key, item.Value.ToString());
		}

		LogEvent(pEventLabel, parameters);
	}

	/// <summary>
	/// Same as Frenzy_Score, but under the gold-bucket label.
	/// </summary>
	private static void Frenzy_Gold(string pEventLabel, Dictionary<string, int> pPowerupCounts)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		foreach (KeyValuePair<string, int> item in pPowerupCounts)
		{
			parameters.Add(item.Key, item.Value.ToString());
		}

		LogEvent(pEventLabel, parameters);
	}

	public static void Frenzy_Upsell_Open(int pCoinCount)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_GOLD, pCoinCount.ToString());

		LogEvent(LABEL_FRENZY_UPSELL, parameters);
	}

	public static void Frenzy_Upsell_Item(string pItemName)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add(PARAM_NAME, pItemName.ToString());

		LogEvent(LABEL_FRENZY_UPSELL_ITEM, parameters);
	}

	#endregion

	#region UTIL

	/// <summary>
	/// Joins the entries as key=value pairs separated by commas, in the dictionary's enumeration
	/// order, for example "Time=12, FPS=30".
	/// </summary>
	static private string Util_RenderDictionary(Dictionary<string, string> pParams)
	{
		List<string> stringSegments = new List<string>();

		foreach (KeyValuePair<string, string> item in pParams)
		{
			stringSegments.Add(item.Key + "=" + item.Value);
		}

		// Join the segments
		return string.Join(", ", stringSegments.ToArray());
	}

	/// <summary>
	/// Seconds elapsed since oTime, clamped to 0 so that a clock change cannot produce a negative
	/// duration.
	/// </summary>
	private static float Util_SafeDeltaTime(System.DateTime oTime)
	{
		return Mathf.Max((float)System.DateTime.Now.Subtract(oTime).TotalSeconds, 0);
	}

	#endregion
	
	#region Events

	/// <summary>
	/// Changing the state first closes any open level and logs the state exit, and only then does
	/// Session_Stop log the summary and flush the queue.
	/// </summary>
	public static void Event_App_Suspend()
	{
		State_Set(AnalyticsState.Suspend);
		Session_Stop(AnalyticsSessionEndType.Suspend);
	}
	
	public static void Event_App_Resume()
	{
		// The app was resumed

		Session_Start();
		// statePrevious is the state from before the suspend, so this leaves Suspend and returns
		// to it.
		State_Set(statePrevious);

		// Restarting the level timers is needed only when the resumed state is a level.
		if (state == AnalyticsState.Level)
		{
			Level_Resume();
		}
	}
	
	/// <summary>
	/// Same order as suspend, but the state and end type are Quit.
	/// </summary>
	public static void Event_App_Quit()
	{
		State_Set(AnalyticsState.Quit);
		Session_Stop(AnalyticsSessionEndType.Quit);
	}

	#endregion

	#endregion
}
