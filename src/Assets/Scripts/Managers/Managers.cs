/*
 * Each static accessor calls CreateManagers before returning its field, so the first read anywhere
 * builds the hub. AddComponent runs Awake at once, so the fields are filled by the time the
 * accessor returns. Awake sets things up in a fixed order: settings, profile, data services, then
 * the prefab-made managers. Update polls the services each frame, and the application callbacks
 * save the profile and pass suspend, resume and quit on to them.
 */
using UnityEngine;
using System;

// The game's hub: created on first use, kept across scenes. It loads the settings, opens the profile,
// starts the services and creates the manager objects from the prefabs named in the gameplay settings,
// then hands on the app's pause, resume and quit.
public class Managers : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. CreateManagers reads it to tell whether the hub exists.
	/// </summary>
	public static Managers instance = null;
	/// <summary>
	/// Raising this quits the app on the next Update, which clears it first.
	/// </summary>
	public static bool triggerShutDown = false;

	private static GameManager game;
	private static AudioManager audioManager;
	private static GUIManager gui;
	private static Profile profile;
	private static GroupingManager grouping;
	private static BAG_GroceryDrag groceryDrag;
	private static UIManager ezgui;
	private static GameObject cameraGO;
	private static ChartBoostManager chartBoost;

	/// <summary>
	/// Runs once on the next resume, then is cleared.
	/// </summary>
	private static Action appResumedCallback;
	/// <summary>
	/// Only ForceQuit sets this. It makes OnApplicationQuit skip its saves.
	/// </summary>
	private static bool forceQuit = false;

	#region Accessors

	public static GameManager Game { get { CreateManagers(); return game; } }
	public static AudioManager Audio { get { CreateManagers(); return audioManager; } }
	public static GUIManager Gui { get { CreateManagers(); return gui; } }
	public static Profile Profile { get { CreateManagers(); return profile; } }
	public static GroupingManager Grouping { get { CreateManagers(); return grouping; } }
	public static BAG_GroceryDrag GroceryDrag { get { CreateManagers(); return groceryDrag; } }
	public static UIManager EZGUI { get { CreateManagers(); return ezgui; } }
	public static GameObject CameraGO { get { CreateManagers(); return cameraGO; } }
	public static ChartBoostManager ChartBoost { get { CreateManagers(); return chartBoost; } }

	#endregion

	#region Creation

	public static void CreateManagers()
	{
		// Once Awake has set instance, later calls create nothing.
		if (instance == null)
		{
			GameObject managersGO = new GameObject("Managers");
			managersGO.AddComponent<Managers>();
		}
	}

	private void Awake()
	{
		// Set first so that any setup step below that reads an accessor finds this hub instead of
		// starting a second one.
		instance = this;
		DontDestroyOnLoad(gameObject);
		triggerShutDown = false;

		// Settings come first: the prefabs created below are read from Settings.Gameplay.
		gameObject.AddComponent<Settings>().Setup();
		profile = new Profile("profile0");

		ResourceManager.Init();
		ResourceManager.commonBundle.Load();
		DataManager.Init();
		LanguageManager.SetInitialLanguage();
		DeviceManager.Init();

		audioManager = gameObject.AddComponent<AudioManager>();
		game = gameObject.AddComponent<GameManager>();
		chartBoost = new ChartBoostManager();
		gameObject.AddComponent<PushManager>();

		// The managers become children of this object, so DontDestroyOnLoad keeps them across
		// scenes too.
		ezgui = CreateFromPrefab(Settings.Gameplay.ezguiManagerPrefab).GetComponent<UIManager>();
		cameraGO = CreateFromPrefab(Settings.Gameplay.cameraPrefab);
		gui = CreateFromPrefab(Settings.Gameplay.guiManagerPrefab).GetComponent<GUIManager>();
		groceryDrag = CreateFromPrefab(Settings.Gameplay.dragManagerPrefab).GetComponent<BAG_GroceryDrag>();
		grouping = CreateFromPrefab(Settings.Gameplay.groupingManagerPrefab).GetComponent<GroupingManager>();
		// Created only when no achievement manager exists yet. It is not kept in a field here.
		if (AchievementManager.instance == null)
		{
			CreateFromPrefab(Settings.Gameplay.achievementManager);
		}

		AnalyticsManager.Init();
		CurrencyManager.Init();
		MoneyManager.Init();
		AdvertManager.Init();
	}

	private GameObject CreateFromPrefab(GameObject prefab)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		// Drops the "(Clone)" suffix Unity adds, so the object carries the prefab's name.
		go.name = prefab.name;
		go.transform.parent = transform;
		return go;
	}

	#endregion

	#region Updates

	private void Update()
	{
		// The quit request is handled before the per-frame service updates, and the return skips
		// them for that frame.
		if (triggerShutDown)
		{
			triggerShutDown = false;
			Application.Quit();
			return;
		}

		DeviceManager.Update();
		AnalyticsManager.Update();
		AdvertManager.Update();
		ServerUtils.Update();
	}

	private void OnLevelWasLoaded(int level)
	{
		CurrencyManager.Event_LevelLoaded();
		MoneyManager.OnLevelLoaded();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			PopupManager.Event_App_Suspend();
			AnalyticsManager.Event_App_Suspend();
			// The profile is saved on every suspend, before the ad, currency and money services
			// are told.
			profile.Save();
			AdvertManager.Event_App_Suspend();
			CurrencyManager.Event_App_Suspend();
			MoneyManager.OnAppSuspend();
		}
		else
		{
			AnalyticsManager.Event_App_Resume();
			AdvertManager.Event_App_Resume();
			CurrencyManager.Event_App_Resume();
			MoneyManager.OnAppResume();

			if (appResumedCallback != null)
			{
				// Cleared before the call, so the callback runs only once, and one that registers
				// a new callback keeps it for the next resume.
				Action callback = appResumedCallback;
				appResumedCallback = null;
				callback();
			}
		}
	}

	private void OnApplicationQuit()
	{
		AnalyticsManager.Event_App_Quit();
		// A forced quit leaves the save files as they are on disk (they were just replaced).
		if (!forceQuit)
		{
			profile.Save();
			CurrencyManager.Event_App_Quit();
			MoneyManager.OnAppQuit();
		}
	}

	#endregion

	// Called once, the next time the app comes back from the background.
	public static void SetAppResumedCallback(Action callback)
	{
		// A later call replaces one that has not run yet.
		appResumedCallback = callback;
	}

	public static void ForceQuit()
	{
		// Set before quitting so that OnApplicationQuit leaves the save files untouched.
		forceQuit = true;
		Application.Quit();
	}
}
