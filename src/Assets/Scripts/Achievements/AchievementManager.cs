/*
 * Singleton that owns every achievement in stack. Awake builds the array and, unless SILENT,
 * creates one notification object. Init then loads each entry from the DataFile and, on a first
 * run, backfills progress from the rating state and shift pack state. Update passes the frame time
 * to each entry. Level loads reset entries by Lifespan and then save. An achievement event queues
 * a popup, the notification's hidden callback dequeues it, and the next one is shown.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour
{
	/// <summary>
	/// Handlers can return true to skip the sound and the popup. With several handlers attached,
	/// the C# delegate call yields the last handler's return value.
	/// </summary>
	public delegate bool AchievementAchieved(Achievement pAchievement);
	public AchievementAchieved __achieved;

	public delegate void AchievementChanged(Achievement pAchievement);
	public AchievementChanged __changed;

	public const string PATH = "achievements.txt";
	public const string ACHIEVEMENT_ICON_PATH = "Achievement_Icons/";
	
	/// <summary>
	/// Event_Level_Loaded and Event_Level_Changed read this to choose which entries to reset;
	/// nothing in this class resets Eternal entries.
	/// </summary>
	public enum Lifespan
	{
		Eternal = 0, //only resets when data path is deleted
		Level, //only resets when leveling
		SinglePlay, //only resets when a level is loaded
	}
	
	/// <summary>
	/// Read in Awake, so it must be set before the manager awakes to suppress creating the
	/// notification.
	/// </summary>
	public static bool SILENT;
	
	private DataFile file;
	/// <summary>
	/// True when no achievements file existed at Init; only then does Sync backfill progress.
	/// </summary>
	private bool firstTime;
	
	private AchievementNotification notification;
	
	/// <summary>
	/// The head is the achievement being shown. It stays queued until the notification reports it
	/// is hidden, so a Count of 1 right after Enqueue means nothing was showing.
	/// </summary>
	private Queue<Achievement> achievedQueue = new Queue<Achievement>();
	
	[HideInInspector]
	public Achievement[] stack;
	
	//Prefabs
	public GameObject notificationPrefab;
	
	//Specific achievements
	public Achievement achStandardCompleted;
	public Achievement achRampageCompleted;
	public Achievement achPuzzleCompleted;
	public Achievement achFizzyCompleted;
	public Achievement achBalancedBreakfastCompleted;
	public Achievement achEndlessCompleted;
	
	public Achievement achStandardMastered;
	public Achievement achRampageMastered;
	public Achievement achPuzzleMastered;
	public Achievement achFizzyMastered;
	public Achievement achBalancedBreakfastMastered;
	public Achievement achEndlessMastered;

	public AchievementPowerSurgeNoBreaks achPowerSurgeNoBreaks;

	public AchievementEndlessRampageCombo achEndlessRampageCombo;
	
	public Achievement achGameBagsBagged;
	public Achievement achGameObjectsGrouped;
	public Achievement achGameObjectsDestroyed;
	public AchievementRampageCombo achRampageObjectsDestroyed;
	public Achievement achGameFullBags;
	public AchievementUltimateBaggerFullBags achUltimateBaggerFullBags;
	
	public AchievementLastMinuteSave achGameLastMinuteSave;
	public AchievementCheckInDays achGameCheckInDays;
	
	public Achievement achStandardLevel1Fail;
	public Achievement achGameObjectsGroupedLevel;
	public Achievement achGameObjectsGroupedBaggingMode;
	public AchievementPersistence achGamePersistence;
	public Achievement achGameRateTheGame;
	public AchievementFizzyExplode achGameFizzyExplodeDamage;
	public Achievement achGameObjectsOneOfEach;
	
	public static AchievementManager instance = null;
	
	private int achIndex;
	/// <summary>
	/// Stays -1 until Init stores the loaded level; OnLevelWasLoaded compares against it.
	/// </summary>
	private int level = -1;
	
	void Awake()
	{
		// A later duplicate destroys itself before changing instance or stack, so the first
		// manager is kept.
		if(instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		
		stack = new Achievement[]{
			achStandardCompleted,
			achRampageCompleted,
			achPuzzleCompleted,
			achFizzyCompleted,
			achBalancedBreakfastCompleted,
			achEndlessCompleted,
			achStandardMastered,
			achRampageMastered,
			achPuzzleMastered,
			achFizzyMastered,
			achBalancedBreakfastMastered,
			achEndlessMastered,
			achGameFullBags,
			achGameBagsBagged,
			achUltimateBaggerFullBags,
			achRampageObjectsDestroyed,
			achGameFizzyExplodeDamage,
			achGameObjectsDestroyed,
			achEndlessRampageCombo,
			achPowerSurgeNoBreaks,
			achGameLastMinuteSave,
			achGameObjectsGroupedBaggingMode,
			achStandardLevel1Fail,
			achGamePersistence,
			achGameRateTheGame,
			achGameObjectsOneOfEach,
			achGameObjectsGrouped, 
			achGameObjectsGroupedLevel,
			achGameCheckInDays,
			};
		
		if(!SILENT) {
			// The notification persists across scene loads and stays inactive until the first
			// achievement is queued.
			GameObject copy = Instantiate(notificationPrefab) as GameObject;
			notification = copy.GetComponent<AchievementNotification>();
			notification.SetHiddenDelegate(Event_Notification_Hidden);
			DontDestroyOnLoad(notification);
			notification.gameObject.SetActiveRecursively(false);
		}
		
		// The flag is set here because this entry is a plain Achievement, not a subclass that sets
		// it in its constructor.
		achGameObjectsGroupedLevel.socialGamingIgnoreCount = true;
		
		// Must run after stack is built, because Init loads data into each entry.
		Init();
	}
	
	void Update()
	{
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			// Timed entries, such as the power surge timer, advance only through this call.
			stack[iStack].Update(Time.deltaTime);
		}
	}
	
	void OnApplicationPause(bool pPaused)
	{
		// Saves only when pausing, not on resume.
		if(pPaused)
		{
			Save();
		}
	}
	
	void OnApplicationQuit()
	{
		Save();
	}
	
	/// <summary>
	/// SinglePlay entries reset on every load, while Level entries reset only when the index
	/// changes. For example, reloading level 3 while on level 3 keeps Level progress.
	/// </summary>
	void OnLevelWasLoaded(int pLevel)
	{
		Event_Level_Loaded();
		if(pLevel != level)
		{
			Event_Level_Changed();
		}
		level = pLevel;
		Save();
	}
	
	public void Init()
	{
		string filePath = SaveUtil.GetInternalDataPath();
		// Checked before the DataFile is opened, so firstTime reflects whether a save existed at
		// launch.
		firstTime = !File.Exists(filePath + "/" + PATH);
		file = new DataFile(filePath + "/" + PATH);
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			stack[iStack].Data_Get(ref file);
		}
		// Storing the current level means the first load of a different scene counts as a level
		// change.
		level = Application.loadedLevel;
		
		Sync();
	}
	
	//Social Gaming Intregration
	public Dictionary<string, float> GetProgressForGameCenter()
	{
		Dictionary<string, float> progressDict = new Dictionary<string, float>();
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			if(stack[iStack].IsAchieved())
			{
				// Achieved entries report 100. Unachieved entries flagged socialGamingIgnoreCount
				// are left out, and the others report ratio × 100, for example 0.25 gives 25.
				// Dictionary.Add throws if two entries share a formatted key.
				progressDict.Add(stack[iStack].GetFormattedKey(), 100f);
			}
			else if(!stack[iStack].socialGamingIgnoreCount)
			{
				progressDict.Add(stack[iStack].GetFormattedKey(), stack[iStack].ratio * 100f);
			}
		}
		return progressDict;
	}
	
	//Social Gaming
	public float GetAchievementCompletion()
	{
		int achieved = 0;
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			if(stack[iStack].IsAchieved())
			{
				achieved++;
			}
		}
		// Returns a fraction from 0 to 1 of the 29 entries, for example 3 achieved gives 3/29 ≈
		// 0.103.
		return ((float)achieved) / stack.Length;
	}
	
	public int GetAchievementPointsEarned()
	{
		int points = 0;
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			if(stack[iStack].IsAchieved())
			{
				points += stack[iStack].points;
			}
		}
		return points;
	}
	
	public int GetAchievementPointsTotal()
	{
		int points = 0;
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			points += stack[iStack].points;
		}
		return points;
	}
	
	void ShowNextAchievementNotification()
	{
		if(!SILENT)
		{
			if(achievedQueue.Count > 0)
			{
				//If there is something in the achievement queue, then show it
				Achievement achievement = achievedQueue.Peek();
				notification.SetUI(achievement.title, achievement.key);
				// Slides in for 0.5 s, stays 3 s, then slides out over 0.5 s.
				notification.ShowAndHide(0.5f, 3f, 0.5f);
			}
			else
			{
				//Otherwise, hide it
				notification.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	void Save()
	{
		// file is null until Init has run.
		if(file != null)
		{
			for(int iStack = 0; iStack < stack.Length; iStack++)
			{
				stack[iStack].Data_Set(ref file);
			}
			file.Flush(false);
		}
	}
	
	void Sync()
	{
		// Runs only on a first launch, so existing progress is credited once to the new
		// achievement data.
		if(firstTime)
		{
			RatingManager.RatingState ratingState = Managers.Profile.Rating_State_Get();
			if(ratingState == RatingManager.RatingState.Rated)
			{
				achGameRateTheGame.Increment(1);
			}
			int endlessObCompleted = 0;
			int endlessObMastered = 0;
			// Loads the pack data on demand so the loop below has an array to read.
			if(Managers.Game.shiftPacks == null)
			{
				Managers.Game.LoadShiftPackData();
			}
			for(int iPack = 0; iPack < Managers.Game.shiftPacks.Length; iPack++)
			{
				ShiftPack pack = Managers.Game.shiftPacks[iPack];
				// Packs 4, 5 and 6 all count toward the Endless achievements, one step per pack.
				// Ids without a case, such as 8, are skipped.
				switch(pack.id)
				{
				case 1:
					if(pack.CompletedAllLevels())
					{
						achStandardCompleted.Increment(1);
					}
					if(pack.MasteredAllLevels())
					{
						achStandardMastered.Increment(1);
					}
					break;
				case 2:
					if(pack.CompletedAllLevels())
					{
						achRampageCompleted.Increment(1);
					}
					if(pack.MasteredAllLevels())
					{
						achRampageMastered.Increment(1);
					}
					break;
				case 3:
					if(pack.CompletedAllLevels())
					{
						achPuzzleCompleted.Increment(1);
					}
					if(pack.MasteredAllLevels())
					{
						achPuzzleMastered.Increment(1);
					}
					break;
				case 4:
					if(pack.CompletedAllLevels())
					{
						endlessObCompleted++;
					}
					if(pack.MasteredAllLevels())
					{
						endlessObMastered++;
					}
					break;
				case 5:
					if(pack.CompletedAllLevels())
					{
						endlessObCompleted++;
					}
					if(pack.MasteredAllLevels())
					{
						endlessObMastered++;
					}
					break;
				case 6:
					if(pack.CompletedAllLevels())
					{
						endlessObCompleted++;
					}
					if(pack.MasteredAllLevels())
					{
						endlessObMastered++;
					}
					break;
				case 7:
					if(pack.CompletedAllLevels())
					{
						achFizzyCompleted.Increment(1);
					}
					if(pack.MasteredAllLevels())
					{
						achFizzyMastered.Increment(1);
					}
					break;
				case 9:
					if(pack.CompletedAllLevels())
					{
						achBalancedBreakfastCompleted.Increment(1);
					}
					if(pack.MasteredAllLevels())
					{
						achBalancedBreakfastMastered.Increment(1);
					}
					break;
				}
			}
			// For example, with packs 4 and 6 completed this is Increment(2). With none completed
			// it is Increment(0).
			achEndlessCompleted.Increment(endlessObCompleted);
			achEndlessMastered.Increment(endlessObMastered);
		}
	}
	
	bool NothingAchieved()
	{
		bool result = true;
		// Stops at the first achieved entry and returns false; returns true only if no entry is
		// achieved.
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			if(stack[iStack].IsAchieved())
			{
				result = false;
				break;
			}
		}
		return result;
	}
	
	//Events
	private void Event_Notification_Hidden(AchievementNotification pNotification)
	{
		// Removes the achievement that was just shown. The next one is shown, or the notification
		// is deactivated when the queue is empty.
		achievedQueue.Dequeue();
		ShowNextAchievementNotification();
	}
	
	void Event_Level_Changed()
	{
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			if(stack[iStack].lifespan == Lifespan.Level)
			{
				stack[iStack].Reset();
			}
		}
	}
	
	void Event_Level_Loaded()
	{
		for(int iStack = 0; iStack < stack.Length; iStack++)
		{
			if(stack[iStack].lifespan == Lifespan.SinglePlay)
			{
				stack[iStack].Reset();
			}
		}
	}
	
	//Make public methods for achievement changed/achieved
	#region increment/decrement/public
	public void Event_Achievement_Changed(Achievement pAchievement)
	{
		if(__changed != null)
		{
			__changed(pAchievement);
		}
	}
	public void Event_Achievement_Achieved(Achievement pAchievement)
	{
		// Logged before the handlers run, whatever they return.
		AnalyticsManager.Achievement_Event(pAchievement.key);
		
		bool codeproceeded = false;
		if(__achieved != null)
		{
			codeproceeded = __achieved(pAchievement);
		}
		if(!codeproceeded)
		{
			AudioClip clip = Resources.Load("Common/SFX/sfx_popup_appear") as AudioClip;
			Managers.Audio.PlaySound(clip);
			achievedQueue.Enqueue(pAchievement);
			// A Count of 1 means the queue was empty and nothing was on screen. Later entries wait
			// for the hidden callback.
			if(achievedQueue.Count == 1 && !SILENT)
			{
				notification.gameObject.SetActiveRecursively(true);
				ShowNextAchievementNotification();
			}
			
		}
		
		// Progress is saved right after each achievement.
		Save();
	}
	#endregion
}
