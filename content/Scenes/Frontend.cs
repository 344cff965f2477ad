// lvl_frontend: the doors (BAG_Frontend) and the frontend's screens, one panel each in the frontend's
// UIPanelManager (0 main menu, 1 credits, 3 pack select, 4 shift select). A screen's script sits outside its
// panel, so that GameManager finds it while the panel is dismissed. Here: the doors and the main menu with its
// options drawer, language flags and idle gag; the other screens come from their own files.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Scenes
	{
		static partial void RegisterFrontend()
		{
			Register("lvl_frontend", Frontend);
			RegisterFrontendScreens();
		}

		static partial void RegisterFrontendScreens();

		// The other screens of lvl_frontend, from their own files.
		static partial void BuildCredits(Transform root, BAG_Frontend frontend, UIPanel panel);
		static partial void BuildPackSelect(Transform root, BAG_Frontend frontend, UIPanel panel);
		static partial void BuildShiftSelect(Transform root, BAG_Frontend frontend, UIPanel panel);

		static void Frontend()
		{
			GameObject root = Kit.Go("Frontend", null);
			BAG_Frontend frontend = root.AddComponent<BAG_Frontend>();

			// The doors close in the middle of the screen; each opens 10 units to its side.
			frontend.leftDoorSprite = Kit.Sprite<SimpleSprite>(root.transform, "Door_Left", 5f, 15f, 0f, 0f, 10f);
			frontend.leftDoorSprite.anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_RIGHT;
			frontend.leftDoorSprite.gameObject.AddComponent<MoveAnim>();
			frontend.rightDoorSprite = Kit.Sprite<SimpleSprite>(root.transform, "Door_Right", 5f, 15f, 0f, 0f, 10f);
			frontend.rightDoorSprite.anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT;
			frontend.rightDoorSprite.gameObject.AddComponent<MoveAnim>();

			frontend.panelManager = Kit.Add<UIPanelManager>(root.transform, "Frontend_Panels");
			Transform panels = frontend.panelManager.transform;

			MainMenu(root.transform, frontend, Kit.Screen(panels, "Main_Menu_Panel", 0));
			BuildCredits(root.transform, frontend, Kit.Screen(panels, "Credits_Panel", 1));
			BuildPackSelect(root.transform, frontend, Kit.Screen(panels, "Pack_Select_Panel", 3));
			BuildShiftSelect(root.transform, frontend, Kit.Screen(panels, "Shift_Select_Panel", 4));
		}

		#region Main menu
		static void MainMenu(Transform root, BAG_Frontend frontend, UIPanel panel)
		{
			BAG_MainMenu menu = Kit.Add<BAG_MainMenu>(root, "Main_Menu");
			menu.frontend = frontend;

			menu.logoSprite = Kit.Control<UIButton3D>(panel.transform, "Logo", 8f, 4f, 0f, 3.5f);
			menu.logoButton = (UIButton3D)menu.logoSprite;

			menu.playButtonPanel = Kit.Panel(panel.transform, "Play_Panel", 0, 0f, -1.5f);
			menu.playButton = Kit.Control<UIButton>(menu.playButtonPanel.transform, "Play_Button", 4f, 1.6f, 0f, 0f, 0f, "Button.Play");
			menu.classicButton = Kit.Control<UIButton3D>(panel.transform, "Classic_Button", 4f, 1.4f, 0f, -0.8f, 0f, "Button.Classic");
			menu.challengeButton = Kit.Control<UIButton3D>(panel.transform, "Challenge_Button", 4f, 1.4f, 0f, -2.6f, 0f, "Button.Challenge");

			menu.infoButtonPanel = Kit.Panel(panel.transform, "Info_Button_Panel", 0, 4f, -6.5f);
			menu.infoButton = Kit.Control<UIButton>(menu.infoButtonPanel.transform, "Info_Button", 1.4f, 1.4f, 0f, 0f, 0f, "Button.Info");

			menu.optionsButtonPanel = Kit.Panel(panel.transform, "Options_Button_Panel", 0, -4f, -6.5f);
			menu.optionsButton = Kit.Control<UIButton>(menu.optionsButtonPanel.transform, "Options_Button", 1.4f, 1.4f, 0f, 0f, -1f, "Button.Options");
			menu.optionsPanel = Kit.Panel(panel.transform, "Options_Panel", 0, -4f, -6.5f, 1f);
			menu.optionsScript = Options(menu.optionsPanel.gameObject, menu.optionsButton);

			LanguageSelect(menu, panel.transform);

			menu.mainMenuAnim = Kit.Add<MainMenuAnim>(panel.transform, "Main_Menu_Anim");
			menu.mainMenuAnim.sodaPrefab = Prefabs.Get("Groceries/Soda");
			menu.mainMenuAnim.milkPrefab = Prefabs.Get("Groceries/Milk");
		}

		// The drawer of the options button: its buttons slide out of the button when it is pressed.
		static BAG_Options Options(GameObject drawer, UIButton optionsButton)
		{
			BAG_Options options = drawer.AddComponent<BAG_Options>();
			options.optionsButtonIcon = Kit.Sprite<PackedSprite>(optionsButton.transform, "Options_Icon", 1f, 1f, 0f, 0f, -0.1f);

			options.soundButton = OptionButton(drawer.transform, "Sound_Button", "Button.Sound", out options.soundToggleIcon, 2);
			options.trailerButton = OptionButton(drawer.transform, "Trailer_Button", "Button.Trailer", out options.trailerIcon, 2);
			options.feedbackButton = OptionButton(drawer.transform, "Feedback_Button", "Button.Feedback", out options.feedbackIcon, 1);
			options.referralButton = OptionButton(drawer.transform, "Referral_Button", "Button.Referral", out options.referralIcon, 1);

			options.gameCenterButtonPrefab = Kit.Prefab("Options_GameCenter_Button", go => OptionButtonPrefab(go, "Button.Leaderboards"));
			options.skynetButtonPrefab = Kit.Prefab("Options_SkyNet_Button", go => OptionButtonPrefab(go, "Button.Leaderboards"));
			options.openFeintButtonPrefab = Kit.Prefab("Options_OpenFeint_Button", go => OptionButtonPrefab(go, "Button.Leaderboards"));
			options.achievementsButtonPrefab = Kit.Prefab("Options_Achievements_Button", go => OptionButtonPrefab(go, "Button.Achievements"));
			options.purchaseRefreshButtonPrefab = Kit.Prefab("Options_Restore_Button", go => OptionButtonPrefab(go, "Button.RestorePurchases"));
			options.liteUpsellButtonPrefab = Kit.Prefab("Options_Lite_Upsell_Button", go =>
			{
				Kit.Control<UIButton3D>(go.transform, "Lite_Upsell_Button", 3f, 1.2f, 0f, 0f, 0f, "LiteGameUnlock.PopUp.LetsGoButton");
			});
			return options;
		}

		static UIButton OptionButton(Transform drawer, string name, string labelKey, out PackedSprite icon, int iconStates)
		{
			UIButton button = Kit.Control<UIButton>(drawer, name, 1.4f, 1.4f, 0f, 0f, 0f, labelKey);
			icon = Kit.Sprite<PackedSprite>(button.transform, name.Replace("Button", "Icon"), 1f, 1f, 0f, 0f, -0.1f);
			icon.animations = new SpriteAnim[iconStates];
			for (int i = 0; i < iconStates; i++)
				icon.animations[i] = new SpriteAnim { name = "State" + i };
			return button;
		}

		// A drawer button made by BAG_Options: the button, with its icon as first child.
		static void OptionButtonPrefab(GameObject go, string labelKey)
		{
			UIButton button = go.AddComponent<UIButton>();
			button.width = button.height = 1.4f;
			go.AddComponent<BoxCollider>().size = new Vector3(1.4f, 1.4f, 0.2f);
			Kit.Sprite<PackedSprite>(go.transform, "Icon", 1f, 1f, 0f, 0f, -0.1f);
			Kit.LocalisedLabel(go.transform, "control_text", labelKey, 0.5f);
		}

		// The language button at the top right corner; its flags (one a language) drop down from it.
		static void LanguageSelect(BAG_MainMenu menu, Transform panel)
		{
			Transform corner = Kit.Go("Language_Corner", panel, 5f, 7.5f, -1f).transform;
			menu.languageButtonGO = Kit.Go("Language_Button_Panel", corner, -1f, -1f);
			menu.languageButton = Kit.Control<UIButton3D>(menu.languageButtonGO.transform, "Language_Button", 1.4f, 1.4f, 0f, 0f, -0.5f, "Button.Language");
			menu.languageSelectScript = Kit.Add<BAG_LanguageSelect>(menu.languageButtonGO.transform, "Language_Select");
			menu.languageSelectScript.languageSelectButtonPanel = menu.languageButtonGO;
			menu.languageSelectScript.mainFlagIcon = Flag(menu.languageButton.transform, "Main_Flag");
			menu.languageSelectScript.flagsPrefab = Kit.Prefab("Language_Flag", go =>
			{
				UIButton3D button = go.AddComponent<UIButton3D>();
				button.width = button.height = 1.4f;
				go.AddComponent<BoxCollider>().size = new Vector3(1.4f, 1.4f, 0.2f);
				Flag(go.transform, "Flag_Icon");
			});
		}

		// A flag sprite, one state a language (English, French, Italian, German, Spanish, Japanese, ...).
		static PackedSprite Flag(Transform parent, string name)
		{
			PackedSprite flag = Kit.Sprite<PackedSprite>(parent, name, 1f, 0.7f, 0f, 0f, -0.1f);
			flag.animations = new SpriteAnim[10];
			for (int i = 0; i < flag.animations.Length; i++)
				flag.animations[i] = new SpriteAnim { name = "Flag" + i };
			return flag;
		}
		#endregion
	}
}
