// The settings prefabs (settings_global, settings_debug, settings_localization) and the manager prefabs they name,
// which Managers creates at the start: the EZ GUI manager, the camera, the GUI manager with its overlays and
// screen anchors, the grocery drag and grouping managers and the achievement manager with its toast.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		// The game's server: a server on this machine (see README).
		const string ServerURL = "http://127.0.0.1:8642/";

		// Filled by the gameplay and frenzy content (the prefabs of their areas).
		static partial void FillGameplaySettings(BAG_GameplaySettings settings);
		/// <summary>
		/// These are partial methods. If no declaration implements one, C# drops the call, and the
		/// fields it would fill stay unset.
		/// </summary>
		static partial void FillGuiSettings(BAG_GUISettings settings);
		static partial void FillGroups(GroupingManager grouping);
		static partial void FillGroceryDrag(BAG_GroceryDrag drag);

		static partial void RegisterSettings()
		{
			// The packs are registered first, then the three settings prefabs.
			RegisterPacks();

			Register("settings_debug", go =>
			{
				BAG_DebugSettings debug = go.AddComponent<BAG_DebugSettings>();
				// The version string and the integer version are set separately; keep them in
				// step.
				debug.versionNumber = "1.0";
				debug.versionInteger = 1;
				debug.bundleID = "com.garsania.bagit";
				debug.serverURL = ServerURL;
				// The weight display follows Debug.isDebugBuild: it is on in development builds
				// and off in release builds.
				debug.showWeight = Debug.isDebugBuild;
			});

			Register("settings_global", go =>
			{
				go.AddComponent<BAG_AudioSettings>();

				BAG_GameplaySettings gameplay = go.AddComponent<BAG_GameplaySettings>();
				// The manager prefabs are made while settings_global itself is being built, and
				// are held in its fields.
				gameplay.ezguiManagerPrefab = Kit.Prefab("EZGUI_Manager", EZGUIManager);
				gameplay.cameraPrefab = Kit.Prefab("Main_Camera", MainCamera);
				gameplay.guiManagerPrefab = Kit.Prefab("GUI_Manager", GUIManager);
				// The drag and grouping builders add the component, then hand it to a partial Fill
				// method, so other content sets its fields.
				gameplay.dragManagerPrefab = Kit.Prefab("Drag_Manager", d => FillGroceryDrag(d.AddComponent<BAG_GroceryDrag>()));
				gameplay.groupingManagerPrefab = Kit.Prefab("Grouping_Manager", g => FillGroups(g.AddComponent<GroupingManager>()));
				gameplay.achievementManager = Kit.Prefab("Achievement_Manager", AchievementManager);
				// This runs after every manager field above is set, so the gameplay content sees a
				// filled component.
				FillGameplaySettings(gameplay);

				BAG_GUISettings gui = go.AddComponent<BAG_GUISettings>();
				gui.anchorPrefab = Kit.Prefab("Screen_Anchors", ScreenAnchors);
				gui.processingIcon = Kit.Prefab("Processing_Icon", ProcessingIcon);
				gui.loadingPanelPrefab = Kit.Prefab("Loading_Panel", LoadingPanel);
				// Likewise, this runs after the anchor, processing and loading fields are set.
				FillGuiSettings(gui);
			});

			Register("settings_localization", go =>
			{
				LanguagePrefab languages = go.AddComponent<LanguagePrefab>();
				// There is one font, Default. Its map is the same Fonts/Default text that
				// EZGUIManager uses as defaultFont. The material and texture lists are empty
				// arrays, not null.
				languages.fonts = new LanguageFont[] { new LanguageFont { name = "Default", materialResourcePath = "Materials/font", map = Kit.Text("Fonts/Default") } };
				languages.materials = new LanguageMaterial[0];
				languages.textures = new LanguageTexture[0];
			});
		}

		#region Managers
		static void EZGUIManager(GameObject go)
		{
			UIManager ui = go.AddComponent<UIManager>();
			ui.defaultFont = Kit.Text("Fonts/Default");
			ui.defaultFontMaterial = Kit.Material("font");
		}

		// An orthographic camera over the 640x960 screen: 10 by 15 world units, seeing everything in front of z -50.
		static void MainCamera(GameObject go)
		{
			// The MainCamera tag lets Camera.main find this camera.
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 0f, -50f);
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			// orthographicSize is half the visible height: 7.5 gives 15 units. At the 640x960
			// aspect, that gives 10 units of width.
			camera.orthographicSize = 7.5f;
		}

		static void GUIManager(GameObject go)
		{
			GUIManager gui = go.AddComponent<GUIManager>();
			// At 12 by 18, the overlay is larger than the 10 by 15 view, so it covers it with a
			// margin. Its collider is the same size as the sprite.
			gui.fadeOverlayPrefab = Kit.Prefab("Fade_Overlay", overlay =>
			{
				overlay.transform.position = new Vector3(0f, 0f, -9f);
				SimpleSprite sprite = overlay.AddComponent<SimpleSprite>();
				sprite.width = 12f;
				sprite.height = 18f;
				overlay.AddComponent<BoxCollider>().size = new Vector3(12f, 18f, 0.1f);
			});
			gui.spriteMaterial = Kit.Material("sprites");
			gui.textureMaterial = Kit.Material("textures");
		}

		// The screen's corners, where the game lines up its buttons.
		static void ScreenAnchors(GameObject go)
		{
			// The x and y values are offsets from each corner, 64 inward. They are negative on the
			// right and at the top.
			Anchor(go, "Bottom_Left", EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_LEFT, EZScreenPlacement.VERTICAL_ALIGN.SCREEN_BOTTOM, 0f, 0f);
			Anchor(go, "Bottom_Right", EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_RIGHT, EZScreenPlacement.VERTICAL_ALIGN.SCREEN_BOTTOM, 0f, 0f);
			Anchor(go, "Bottom_Left_Slot1", EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_LEFT, EZScreenPlacement.VERTICAL_ALIGN.SCREEN_BOTTOM, 64f, 64f);
			Anchor(go, "Bottom_Right_Slot1", EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_RIGHT, EZScreenPlacement.VERTICAL_ALIGN.SCREEN_BOTTOM, -64f, 64f);
			Anchor(go, "Top_Right_Slot1", EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_RIGHT, EZScreenPlacement.VERTICAL_ALIGN.SCREEN_TOP, -64f, -64f);
		}

		static void Anchor(GameObject parent, string name, EZScreenPlacement.HORIZONTAL_ALIGN h, EZScreenPlacement.VERTICAL_ALIGN v, float x, float y)
		{
			EZScreenPlacement placement = Kit.Add<EZScreenPlacement>(parent.transform, name);
			placement.horizontal = h;
			placement.vertical = v;
			// The z of 50 is the camera's distance from z 0, since the camera sits at z -50.
			placement.screenPos = new Vector3(x, y, 50f);
		}

		static void ProcessingIcon(GameObject go)
		{
			// At z -30 the processing icon is in front of popups at z -20 and the fade overlay at
			// z -9.
			go.transform.position = new Vector3(0f, 0f, -30f);
			Kit.Sprite<PackedSprite>(go.transform, "Spinner", 1.5f, 1.5f);
			Kit.Label(go.transform, "Processing_Text", "", 0.5f, 0f, -1.5f);
		}
		#endregion

		#region Achievements
		static void AchievementManager(GameObject go)
		{
			AchievementManager manager = go.AddComponent<AchievementManager>();
			manager.notificationPrefab = Kit.Prefab("Achievement_Notification", AchievementNotification);

			// The limit is the count to reach and the second number is the points. Completed
			// achievements give 20 points and mastered ones give 40. Limits run 3, 2 or 1 by mode.
			manager.achStandardCompleted = Achievement<Achievement>("StandardCompleted", 3, 20);
			manager.achRampageCompleted = Achievement<Achievement>("RampageCompleted", 3, 20);
			manager.achPuzzleCompleted = Achievement<Achievement>("PuzzleCompleted", 3, 20);
			manager.achFizzyCompleted = Achievement<Achievement>("FizzyCompleted", 2, 20);
			manager.achBalancedBreakfastCompleted = Achievement<Achievement>("BalancedBreakfastCompleted", 2, 20);
			manager.achEndlessCompleted = Achievement<Achievement>("EndlessCompleted", 1, 20);
			manager.achStandardMastered = Achievement<Achievement>("StandardMastered", 3, 40);
			manager.achRampageMastered = Achievement<Achievement>("RampageMastered", 3, 40);
			manager.achPuzzleMastered = Achievement<Achievement>("PuzzleMastered", 3, 40);
			manager.achFizzyMastered = Achievement<Achievement>("FizzyMastered", 2, 40);
			manager.achBalancedBreakfastMastered = Achievement<Achievement>("BalancedBreakfastMastered", 2, 40);
			manager.achEndlessMastered = Achievement<Achievement>("EndlessMastered", 1, 40);
			manager.achGameFullBags = Achievement<Achievement>("GameFullBags", 10, 20);
			manager.achGameBagsBagged = Achievement<Achievement>("GameBagsBagged", 50, 20);
			// These keys use Achievement subclasses with their own tracking. Achievement<T> builds
			// each one through its new() constraint.
			manager.achUltimateBaggerFullBags = Achievement<AchievementUltimateBaggerFullBags>("UltimateBaggerFullBags", 5, 30);
			manager.achRampageObjectsDestroyed = Achievement<AchievementRampageCombo>("RampageObjectsDestroyed", 5, 20);
			manager.achGameFizzyExplodeDamage = Achievement<AchievementFizzyExplode>("GameFizzyExplodeDamage", 1, 20);
			manager.achGameObjectsDestroyed = Achievement<Achievement>("GameObjectsDestroyed", 100, 20);
			manager.achEndlessRampageCombo = Achievement<AchievementEndlessRampageCombo>("EndlessRampageCombo", 15, 30);
			manager.achPowerSurgeNoBreaks = Achievement<AchievementPowerSurgeNoBreaks>("PowerSurgeNoBreaks", 1, 30);
			manager.achGameLastMinuteSave = Achievement<AchievementLastMinuteSave>("GameLastMinuteSave", 1, 20);
			manager.achGameObjectsGroupedBaggingMode = Achievement<Achievement>("GameObjectsGroupedBaggingMode", 1, 20);
			manager.achStandardLevel1Fail = Achievement<Achievement>("StandardLevel1Fail", 1, 10);
			manager.achGamePersistence = Achievement<AchievementPersistence>("GamePersistence", 1, 20);
			manager.achGameRateTheGame = Achievement<Achievement>("GameRateTheGame", 1, 10);
			manager.achGameObjectsOneOfEach = Achievement<Achievement>("GameObjectsOneOfEach", 1, 20);
			manager.achGameObjectsGrouped = Achievement<Achievement>("GameObjectsGrouped", 25, 20);
			manager.achGameObjectsGroupedLevel = Achievement<Achievement>("GameObjectsGroupedLevel", 5, 20);
			// Only this achievement is given a Level lifespan; all the others keep their default.
			manager.achGameObjectsGroupedLevel.lifespan = global::AchievementManager.Lifespan.Level;
			manager.achGameCheckInDays = Achievement<AchievementCheckInDays>("GameCheckInDays", 5, 30);
		}

		static T Achievement<T>(string key, int limit, int points) where T : Achievement, new()
		{
			T achievement = new T();
			achievement.key = key;
			achievement.limit = limit;
			achievement.points = points;
			return achievement;
		}

		// The toast that springs in from the top of the screen when an achievement is earned.
		static void AchievementNotification(GameObject go)
		{
			// At z -40 the toast is in front of the popups (z -20) and the processing icon (z
			// -30).
			go.transform.position = new Vector3(0f, 0f, -40f);
			AchievementNotification notification = go.AddComponent<AchievementNotification>();
			Kit.Sprite<PackedSprite>(go.transform, "Background", 9f, 1.6f);
			// The header is localised, but the title starts empty. Both sit 0.6 right of centre,
			// clear of the icon at x -3.6.
			notification.header = Kit.LocalisedLabel(go.transform, "Header", "Achievement.Unlocked", 0.35f, 0.6f, 0.4f);
			notification.achievementTitle = Kit.Label(go.transform, "Title", "", 0.45f, 0.6f, -0.2f);
			notification.iconPosition = Kit.Go("Icon", go.transform, -3.6f, 0f, -0.1f).transform;
			// This is the same material the achievement list rows use for their icons.
			notification.iconMaterial = Kit.Material("achievement_icon");
		}
		#endregion
	}
}
