// The Frenzy screens FrenzyMode creates from its resources: the intro, the powerup shop with Seedy's tips and the
// lucky group's re-roll, the pause and results screens, the leaderboard with its rows and sign-in buttons, the coin
// shop with its buttons, and the coin counter (CurrencyUI) the intro, the shop and the results show.
// A screen waits off screen and inactive until shown; its buttons are in front of it, its background behind.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		static UIButton ScreenButton(Transform parent, string name, string key, float x, float y, float w = 2.4f)
		{
			return Kit.Control<UIButton>(parent, name, w, 1.2f, x, y, -0.5f, key);
		}

		// A label and its shadow (the shadow first, a little behind); returns the label.
		static SpriteText Shadowed(Transform parent, string name, string text, float size, float x, float y, out SpriteText shadow)
		{
			shadow = Kit.Label(parent, name + "_Shadow", text, size, x + 0.05f, y - 0.05f, -0.05f);
			return Kit.Label(parent, name, text, size, x, y, -0.2f);
		}

		#region Intro, pause and results
		static void FrenzyIntroPrefab(GameObject go)
		{
			FrenzyIntro intro = go.AddComponent<FrenzyIntro>();
			intro.headerTransform = Kit.Go("Header", go.transform, -6f, 6.3f).transform;
			Kit.LocalisedLabel(intro.headerTransform, "Frenzy_Title", "Level.8.1.Name", 0.9f, 6f, 0f);
			intro.leaderboardTransform = Kit.Go("Leaderboard_Spot", go.transform, 0f, 4.2f, -0.2f).transform;
			intro.tutorialButton = ScreenButton(go.transform, "Frenzy_Intro_Tutorial", "Button.Tutorial", 4.5f, 5.2f, 1.2f);
			intro.backButton = ScreenButton(go.transform, "Frenzy_Intro_Back", "Button.Back", -4.2f, -6.4f);
			intro.nextButton = ScreenButton(go.transform, "Frenzy_Intro_Next", "Button.Next", 4.2f, -6.4f);
		}

		static void FrenzyPausePrefab(GameObject go)
		{
			FrenzyPause pause = go.AddComponent<FrenzyPause>();
			Kit.LocalisedLabel(go.transform, "Frenzy_Pause_Title", "Pause.Title", 0.9f, 0f, 5f);
			Kit.LocalisedLabel(go.transform, "Frenzy_Best_Title", "Frenzy.BestScore", 0.45f, 0f, 3.4f);
			pause.scoreLabel = Shadowed(go.transform, "Frenzy_Best_Score", "- - -", 0.8f, 0f, 2.5f, out pause.scoreLabelShadow);
			pause.resumeButton = ScreenButton(go.transform, "Frenzy_Resume_Button", "Button.Resume", 0f, 0f, 3f);
			pause.quitButton = ScreenButton(go.transform, "Frenzy_Quit_Button", "Button.Quit", 0f, -1.6f, 3f);
			pause.tutorialButton = ScreenButton(go.transform, "Frenzy_Pause_Tutorial", "Button.Tutorial", 4.5f, 5.2f, 1.2f);
		}

		static void FrenzyResultsPrefab(GameObject go)
		{
			FrenzyResults results = go.AddComponent<FrenzyResults>();
			results.tallyLabel = Shadowed(go.transform, "Frenzy_Score", "0", 1.1f, 0f, 6.3f, out results.tallyLabelShadow);
			results.highScoreStamp = Kit.Sprite<global::Sprite>(go.transform, "High_Score_Stamp", 2f, 1f, 3.4f, 6.3f, -0.4f);
			results.coinsLabel = Kit.Label(go.transform, "Frenzy_Coins_Earned", "", 0.5f, 0f, 5.2f);
			results.leaderboardTransform = Kit.Go("Leaderboard_Spot", go.transform, 0f, 4.2f, -0.2f).transform;
			results.feedbackButton = ScreenButton(go.transform, "Frenzy_Feedback_Button", "Button.Feedback", 4.3f, -4.8f, 1.2f);
			results.backButton = ScreenButton(go.transform, "Frenzy_Results_Back", "Button.Back", -4.2f, -6.4f);
			results.nextButton = ScreenButton(go.transform, "Frenzy_Results_Next", "Button.Next", 4.2f, -6.4f);
			results.coinTallySfx = Sfx("sfx_frenzy_coin_tally");
		}
		#endregion

		#region Powerup shop
		static readonly string[] powerupChoices = { "ClearBag", "FreezeTime", "BonusTime", "Multiplier", "GoldRush", "GoldBomb", "ConveyorStreak" };

		// Seedy's tip bubble at the top, the lucky group with its re-roll (or, on the second run, the call to pick
		// powerups), the seven powerups to pick (in the order of FrenzyResources.powerups), the three picked ones
		// with their prices (a tap on one puts it back), and next and back.
		static void FrenzyPowerupScreenPrefab(GameObject go)
		{
			FrenzyPowerupScreen screen = go.AddComponent<FrenzyPowerupScreen>();
			screen.sillyMessages = new[] { "Frenzy.Seedy.Silly.1", "Frenzy.Seedy.Silly.2", "Frenzy.Seedy.Silly.3" };
			screen.gameplayMessages = new[] { "Frenzy.Seedy.Tip.1", "Frenzy.Seedy.Tip.2", "Frenzy.Seedy.Tip.3", "Frenzy.Seedy.Tip.4" };
			screen.groupMessages = System.Array.ConvertAll(FrenzyGroups(), g => g.groupTipPrefab);
			screen.selectPowerupSfx = Sfx("sfx_frenzy_powerup_select");
			screen.unselectPowerupSfx = Sfx("sfx_frenzy_powerup_unselect");
			screen.rollSfx = Sfx("sfx_frenzy_roll");

			Kit.Sprite<PackedSprite>(go.transform, "Seedy", 1.6f, 2f, -3.8f, 5.2f, -0.2f);
			screen.bubbleGO = Kit.Go("Seedy_Bubble", go.transform, 0.9f, 5.4f, -0.3f);
			screen.bubbleButton = Kit.Control<UIButton3D>(screen.bubbleGO.transform, "Seedy_Bubble_Button", 7f, 2f);
			screen.bubbleMessageTransform = Kit.Go("Bubble_Message", screen.bubbleGO.transform, 0f, 0f, -0.1f).transform;
			screen.bubbleMessageLabel = Kit.Label(screen.bubbleMessageTransform, "Seedy_Says", "", 0.3f);
			screen.bubbleMessageLabel.maxWidth = 6.6f;
			screen.bubbleMessageLabel.multiline = true;

			screen.multiplierParent = Kit.Go("Lucky_Group", go.transform, 0f, 3.2f, -0.3f);
			Kit.LocalisedLabel(screen.multiplierParent.transform, "Lucky_Group_Title", "Frenzy.LuckyGroup", 0.35f, -1f, 0.45f);
			screen.groupNameLabelLocalized = Kit.Label(screen.multiplierParent.transform, "Lucky_Group_Choice", "", 0.45f, -1f, -0.2f).gameObject.AddComponent<LanguageLocaliseSpriteText>();
			screen.rollButton = ScreenButton(screen.multiplierParent.transform, "Roll_Button", "Button.Roll", 3f, 0f, 1.8f);
			screen.rollPriceLabel = Shadowed(screen.rollButton.transform, "Roll_Price", "", 0.3f, 0f, -0.75f, out screen.rollPriceLabelShadow);
			screen.choosePowerupsGO = Kit.Go("Choose_Powerups", go.transform, 0f, 3.2f, -0.3f);
			Kit.LocalisedLabel(screen.choosePowerupsGO.transform, "Choose_Powerups_Text", "Frenzy.ChoosePowerups", 0.45f);

			screen.powerupButtons = new UIButton3D[powerupChoices.Length];
			for (int i = 0; i < powerupChoices.Length; i++)
			{
				float x = i < 4 ? -2.7f + i * 1.8f : -1.8f + (i - 4) * 1.8f, y = i < 4 ? 1.2f : -0.6f;
				screen.powerupButtons[i] = Kit.Control<UIButton3D>(go.transform, "Choose_" + powerupChoices[i], 1.6f, 1.6f, x, y, -0.5f);
			}

			screen.selectedPowerupsPositions = new Transform[3];
			screen.selectedPowerupButtons = new UIButton3D[3];
			screen.selectedPowerupXs = new AutoSprite[3];
			screen.powerupPriceLabels = new SpriteText[3];
			for (int i = 0; i < 3; i++)
			{
				Transform slot = Kit.Go("Slot_" + (i + 1), go.transform, -2.5f + i * 2.5f, -3f, -0.2f).transform;
				screen.selectedPowerupsPositions[i] = slot;
				Kit.Sprite<PackedSprite>(slot, "Slot_Frame_" + (i + 1), 1.8f, 1.8f, 0f, 0f, 0.3f);
				screen.selectedPowerupButtons[i] = Kit.Control<UIButton3D>(slot, "Picked_Powerup_" + (i + 1), 1.6f, 1.6f, 0f, 0f, -0.3f);
				screen.selectedPowerupButtons[i].Color = Color.clear;
				screen.selectedPowerupXs[i] = Kit.Sprite<AutoSprite>(slot, "Remove_X_" + (i + 1), 0.5f, 0.5f, 0.7f, 0.7f, -0.4f);
				screen.powerupPriceLabels[i] = Kit.Label(slot, "Slot_Price_" + (i + 1), "", 0.35f, 0f, -1.2f);
			}

			screen.backButton = ScreenButton(go.transform, "Frenzy_Powerups_Back", "Button.Back", -4.2f, -6.4f);
			screen.nextButton = ScreenButton(go.transform, "Frenzy_Powerups_Next", "Button.Play", 4.2f, -6.4f);
		}
		#endregion

		#region Leaderboard
		// The leaderboard: rows in a list going down, the sign-in buttons under them (the Facebook one, or the Game
		// Center one, or both, as the build has them), the Facebook/Game Center toggle and the spinner while loading.
		// Until a player signs in it shows the player's best and the made-up friends.
		static void FrenzyLeaderboardPrefab(GameObject go)
		{
			FrenzyLeaderboard board = go.AddComponent<FrenzyLeaderboard>();
			board.leaderboardEntryLimit = 8;
			board.leaderboardScrollList = Kit.Add<UIScrollList>(go.transform, "Leaderboard_List", 0f, 0f, -0.1f);
			board.leaderboardScrollList.horizontal = false;
			board.leaderboardScrollList.itemSpacing = 0.85f;
			board.leaderboardEntryPrefab = Kit.Prefab("Frenzy_Leaderboard_Entry", LeaderboardEntryPrefab);
			board.processingOverlay = Kit.Sprite<SimpleSprite>(go.transform, "Leaderboard_Processing_Overlay", 9f, 7f, 0f, -3f, -0.6f).gameObject;
			board.processingIcon = Kit.Sprite<PackedSprite>(go.transform, "Leaderboard_Processing_Icon", 1f, 1f, 0f, -3f, -0.7f).gameObject;
			board.frameBlender = Kit.Sprite<SimpleSprite>(go.transform, "Leaderboard_Frame", 9.4f, 0.4f, 0f, 0.6f, -0.2f).gameObject;

			board.toggleSection = Kit.Go("Leaderboard_Toggles", go.transform, 0f, 0.8f, -0.3f);
			board.facebookToggleIcon = Kit.Sprite<PackedSprite>(board.toggleSection.transform, "FB_Toggle_Icon", 0.8f, 0.8f, -2.5f);
			board.facebookToggleGlow = Kit.Sprite<PackedSprite>(board.facebookToggleIcon.transform, "FB_Toggle_Glow", 1.2f, 1.2f, 0f, 0f, 0.1f);
			board.facebookToggleButton = Kit.Control<UIButton3D>(board.facebookToggleIcon.transform, "FB_Toggle", 1f, 1f, 0f, 0f, -0.1f);
			board.gamecenterToggleIcon = Kit.Sprite<PackedSprite>(board.toggleSection.transform, "GC_Toggle_Icon", 0.8f, 0.8f, 2.5f);
			board.gamecenterToggleGlow = Kit.Sprite<PackedSprite>(board.gamecenterToggleIcon.transform, "GC_Toggle_Glow", 1.2f, 1.2f, 0f, 0f, 0.1f);
			board.gamecenterToggleButton = Kit.Control<UIButton3D>(board.gamecenterToggleIcon.transform, "GC_Toggle", 1f, 1f, 0f, 0f, -0.1f);

			board.facebookLoginPrefab = Kit.Prefab("Frenzy_Login_FB", l => LoginButton(l, "FB_Login_Button", "Leaderboard.Login.Facebook", 0f));
			board.gameCenterLoginPrefab = Kit.Prefab("Frenzy_Login_GC", l => LoginButton(l, "GC_Login_Button", "Leaderboard.Login.GameCenter", 0f));
			board.facebookGameCenterLoginPrefab = Kit.Prefab("Frenzy_Login_FB_GC", l =>
			{
				LoginButton(l, "FB_Login_Button", "Leaderboard.Login.Facebook", -2.3f);
				LoginButton(l, "GC_Login_Button", "Leaderboard.Login.GameCenter", 2.3f);
			});

			// The first is the player (their best score is filled in); the names are language keys.
			board.fakeFriends = new[] {
				new Friend { name = "Leaderboard.Fake.You", plays = true, isPlayer = true, dataSource = ScoreDataSource.GameCenter },
				new Friend { name = "Leaderboard.Fake.Seedy", score = 42000, plays = true, dataSource = ScoreDataSource.GameCenter },
				new Friend { name = "Leaderboard.Fake.Manager", score = 25000, plays = true, dataSource = ScoreDataSource.GameCenter },
				new Friend { name = "Leaderboard.Fake.Cashier", score = 12000, plays = true, dataSource = ScoreDataSource.GameCenter },
				new Friend { name = "Leaderboard.Fake.Customer", score = 5000, plays = true, dataSource = ScoreDataSource.GameCenter },
			};
		}

		static void LoginButton(GameObject go, string name, string key, float x)
		{
			Kit.Control<UIButton3D>(go.transform, name, 4.2f, 0.9f, x, -7.2f, -0.4f, key);
		}

		// A row: place, picture, name and score; the player's row is tinted. The invisible button over its right end
		// takes the logout, invite or brag tap, whose buttons slide in there.
		static void LeaderboardEntryPrefab(GameObject go)
		{
			SpriteSize(go.AddComponent<UIListItemContainer>(), 9f, 0.8f).Color = Color.clear;
			FrenzyLeaderboardEntry entry = go.AddComponent<FrenzyLeaderboardEntry>();
			entry.backgroundSprite = Kit.Sprite<PackedSprite>(go.transform, "Row_Background", 9f, 0.8f, 0f, 0f, 0.1f);
			entry.backgroundColors = new[] { Color.white, new Color(0.85f, 0.85f, 0.85f) };
			entry.playerBackgroundColor = new Color(1f, 0.9f, 0.4f);
			entry.leftAlignTransform = Kit.Go("Row_Left", go.transform, -5.2f).transform;
			entry.indexLabel = Shadowed(entry.leftAlignTransform, "Row_Place", "", 0.4f, 1.1f, 0f, out entry.indexLabelShadow);
			entry.pictureRenderer = Kit.Add<MeshRenderer>(entry.leftAlignTransform, "Row_Picture", 1.8f, 0f, -0.1f);
			entry.pictureRenderer.localBounds = new Bounds(Vector3.zero, new Vector3(0.7f, 0.7f, 0f));
			entry.pictureRenderer.sharedMaterial = Kit.Material("leaderboard_picture");
			entry.defaultPicture = Resources.Load("leaderboard_default_picture", typeof(Texture2D)) as Texture2D;
			entry.nameLabel = Kit.Label(go.transform, "Row_Name", "", 0.4f, -2.6f, 0f);
			entry.nameLabel.SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
			entry.localizedNameLabel = entry.nameLabel.gameObject.AddComponent<LanguageLocaliseSpriteText>();
			entry.scoreLabel = Shadowed(go.transform, "Row_Score", "", 0.4f, 2.2f, 0f, out entry.scoreLabelShadow);
			entry.buttonTransform = Kit.Go("Row_Button_Spot", go.transform, 4f, 0f, -0.3f).transform;
			entry.button = Kit.Control<UIButton3D>(entry.buttonTransform, "Row_Button", 1.2f, 0.7f);
			entry.button.Color = Color.clear;
			entry.facebookLogoutButtonPrefab = Kit.Prefab("Frenzy_Row_Logout", b => RowButton(b, "Leaderboard.Logout"));
			entry.bragButtonPrefab = Kit.Prefab("Frenzy_Row_Brag", b => RowButton(b, "Leaderboard.Brag"));
		}

		static void RowButton(GameObject go, string key)
		{
			go.transform.position = new Vector3(3.5f, 0f, -0.2f);
			SpriteSize(go.AddComponent<PackedSprite>(), 1.2f, 0.6f);
			Kit.LocalisedLabel(go.transform, "Row_Button_Text", key, 0.25f);
		}
		#endregion

		#region Coin shop and counter
		// The coin shop: the four coin packs, the doubler and the three Facebook rewards, over a spinning sunburst and
		// a backdrop that keeps taps from the screen under it.
		static void FrenzyUpsellPrefab(GameObject go)
		{
			FrenzyUpsell upsell = go.AddComponent<FrenzyUpsell>();
			Kit.Control<UIButton3D>(go.transform, "Upsell_Backdrop", 12f, 18f, 0f, 0f, 1f).Color = Color.clear;
			upsell.backgroundGO = Kit.Sprite<SimpleSprite>(go.transform, "Upsell_Sunburst", 12f, 12f, 0f, 0f, 0.8f).gameObject;
			upsell.backgroundSpinSpeed = 20f;
			upsell.titleLabel = Shadowed(go.transform, "Upsell_Title", "", 0.8f, 0f, 5.6f, out upsell.titleLabelShadow);
			upsell.titleLabel.gameObject.AddComponent<LanguageLocaliseSpriteText>();
			upsell.titleLabelShadow.gameObject.AddComponent<LanguageLocaliseSpriteText>();
			upsell.coinsTier1Button = UpsellButton(go.transform, "Coins_Tier1", null, -2.1f, 3.4f);
			upsell.coinsTier2Button = UpsellButton(go.transform, "Coins_Tier2", null, 2.1f, 3.4f);
			upsell.coinsTier3Button = UpsellButton(go.transform, "Coins_Tier3", null, -2.1f, 1.2f);
			upsell.coinsTier4Button = UpsellButton(go.transform, "Coins_Tier4", null, 2.1f, 1.2f);
			upsell.coinDoublerButton = UpsellButton(go.transform, "Coin_Doubler", "Upsell.Doubler", 0f, -1f);
			upsell.facebookLikeButton = UpsellButton(go.transform, "Facebook_Like", "Upsell.Facebook.Like", -2.8f, -3.4f, 2.6f);
			upsell.facebookWallButton = UpsellButton(go.transform, "Facebook_Wall", "Upsell.Facebook.Wall", 0f, -3.4f, 2.6f);
			upsell.facebookShareButton = UpsellButton(go.transform, "Facebook_Share", "Upsell.Facebook.Share", 2.8f, -3.4f, 2.6f);
			upsell.closeButton = ScreenButton(go.transform, "Upsell_Close", "Button.Close", 0f, -5.8f, 3f);
			upsell.showSfx = Sfx("sfx_frenzy_upsell");
		}

		// A shop button: what it gives (its caption, if any, then the amount), its price in a frame (with the sale tag
		// and the old price struck through when on sale) and the check mark once used.
		static FrenzyUpsellButton UpsellButton(Transform parent, string name, string captionKey, float x, float y, float w = 3.8f)
		{
			UIButton3D button = Kit.Control<UIButton3D>(parent, name, w, 1.8f, x, y, -0.3f);
			FrenzyUpsellButton b = button.gameObject.AddComponent<FrenzyUpsellButton>();
			b.button = button;
			Transform t = button.transform;
			if (captionKey != null)
				Kit.LocalisedLabel(t, name + "_Caption", captionKey, 0.3f, 0f, 0.55f);
			b.iconLabel = Shadowed(t, name + "_Amount", "", 0.4f, 0f, 0.05f, out b.iconLabelShadow);
			b.priceFrame = Kit.Sprite<PackedSprite>(t, name + "_Price_Frame", w * 0.6f, 0.5f, 0f, -0.55f, -0.1f).gameObject;
			b.priceLabel = Shadowed(t, name + "_Price", "", 0.3f, 0f, -0.55f, out b.priceLabelShadow);
			b.checkmarkSprite = Kit.Sprite<PackedSprite>(t, name + "_Check", 0.6f, 0.6f, w * 0.5f - 0.4f, 0.5f, -0.3f);
			b.saleTag = Kit.Go(name + "_Sale", t, -w * 0.5f + 0.4f, 0.6f, -0.3f);
			Kit.Sprite<PackedSprite>(b.saleTag.transform, name + "_Sale_Tag", 0.8f, 0.5f);
			b.saleLabel = Shadowed(b.saleTag.transform, name + "_Sale_Price", "", 0.25f, 0f, -0.4f, out b.saleLabelShadow);
			b.strikeThrough = Kit.Sprite<PackedSprite>(t, name + "_Strike", w * 0.5f, 0.08f, 0f, -0.55f, -0.3f).gameObject;
			return b;
		}

		// The coin counter: a button showing the coins (counting up or down to a new balance); a tap opens the shop.
		static void CurrencyUIPrefab(GameObject go)
		{
			CurrencyUI ui = go.AddComponent<CurrencyUI>();
			ui.currencyButton = Kit.Control<UIButton>(go.transform, "Coins_Button", 3f, 1f);
			SpriteText count = Kit.Label(ui.currencyButton.transform, "Coins_Count", "0", 0.45f, 0.3f, 0f);
			Kit.Sprite<PackedSprite>(ui.currencyButton.transform, "Coin_Icon", 0.7f, 0.7f, -1f, 0f, -0.1f);
			ui.currencyTally = go.AddComponent<SpriteTextTally>();
			ui.currencyTally.spriteTexts = new[] { count };
		}
		#endregion
	}
}
