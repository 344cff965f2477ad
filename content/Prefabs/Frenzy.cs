// The Frenzy mode's resources (FrenzyMode.resources, filled by the frenzy shift's scene): the seaside backdrop with
// its ship and tentacle, the multiplier HUD, the seven powerups, the coin and time pickups, the gold materials, the
// match effects and sounds, the tutorial cards and icons PopupCatalog shows, and the screens (FrenzyScreens.cs).
// Also the lucky groups of the multiplier (GroupingManager groups with useInFrenzy).
using System;
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		// FrenzyResources.groceryIndex: the groceries whose gold material and match sound sit at the same index.
		static readonly GroceryType[] frenzyGroceryIndex = {
			GroceryType.MILK, GroceryType.CEREAL, GroceryType.BANANA_L, GroceryType.BANANA_R, GroceryType.OJ,
			GroceryType.CHIPS, GroceryType.WATERMELON, GroceryType.BAGUETTE, GroceryType.EGGS, GroceryType.SODA };

		internal static FrenzyResources FrenzyResourceSet()
		{
			FrenzyResources r = new FrenzyResources();
			r.musicClips = new[] { Sfx("music_frenzy") };
			r.environmentPrefab = Kit.Prefab("Frenzy_Environment", FrenzyEnvironmentPrefab);
			r.currencyUIPrefab = Kit.Prefab("Frenzy_Currency", CurrencyUIPrefab);
			r.introPrefab = Kit.Prefab("Frenzy_Intro", FrenzyIntroPrefab);
			r.powerupScreenPrefab = Kit.Prefab("Frenzy_Powerups", FrenzyPowerupScreenPrefab);
			r.pauseScreenPrefab = Kit.Prefab("Frenzy_Pause", FrenzyPausePrefab);
			r.resultsScreenPrefab = Kit.Prefab("Frenzy_Results", FrenzyResultsPrefab);
			r.leaderboardPrefab = Kit.Prefab("Frenzy_Leaderboard", FrenzyLeaderboardPrefab);
			r.upsellScreenPrefab = Kit.Prefab("Frenzy_Upsell", FrenzyUpsellPrefab);
			r.multiplierHUDPrefab = Kit.Prefab("Frenzy_Multiplier_HUD", MultiplierHUDPrefab);
			r.tutorialCoinsEarnedPrefab = Kit.Prefab("Frenzy_Coins_Earned", CoinsEarnedPrefab);
			r.tutorialWelcomePrefab = Card("Frenzy_Tutorial_Welcome", "Tutorial.Welcome.Message");
			r.tutorialMatch3Prefab = Card("Frenzy_Tutorial_Match3", "Tutorial.Match3.Message");
			r.tutorialMatch345Prefab = Card("Frenzy_Tutorial_Match345", "Tutorial.Match3.Message", "Tutorial.Match345.Message");
			r.tutorialMultiplierPrefab = Card("Frenzy_Tutorial_Multiplier", "Tutorial.Multiplier.Message");
			r.tutorialCoinsPrefab = Card("Frenzy_Tutorial_Coins", "Tutorial.Coins.Message.1", "Tutorial.Coins.Message.2");
			r.facebookIconPrefab = Kit.Prefab("Frenzy_Facebook_Icon", go => Icon(go, 2f, 2f));
			r.gameCenterIconPrefab = Kit.Prefab("Frenzy_GameCenter_Icon", go => Icon(go, 2f, 2f));
			r.coinsIconPrefab = Kit.Prefab("Frenzy_Coins_Icon", go => Icon(go, 2f, 2f));

			r.powerups = new Powerup[] {
				Kit.Prefab("Powerup_ClearBag", go => PowerupPrefab<PowerupClearBag>(go, "ClearBag", 6).Fill(ClearBagParts)).GetComponent<Powerup>(),
				Kit.Prefab("Powerup_FreezeTime", go => PowerupPrefab<PowerupFreezeTime>(go, "FreezeTime", 5).Fill(FreezeTimeParts)).GetComponent<Powerup>(),
				Kit.Prefab("Powerup_BonusTime", go => PowerupPrefab<PowerupBonusTime>(go, "BonusTime", 4).Fill(p =>
				{
					p.clockVFX = Kit.Prefab("Frenzy_Clock_VFX", c => SpriteSize(c.AddComponent<PackedSprite>(), 2f, 2f));
					p.sfx = Sfx("sfx_frenzy_bonus_time");
				})).GetComponent<Powerup>(),
				Kit.Prefab("Powerup_Multiplier", go => PowerupPrefab<PowerupMultiplier>(go, "Multiplier", 3)).GetComponent<Powerup>(),
				Kit.Prefab("Powerup_GoldRush", go => PowerupPrefab<PowerupGoldRush>(go, "GoldRush", 2).sfx = Sfx("sfx_frenzy_gold_rush")).GetComponent<Powerup>(),
				Kit.Prefab("Powerup_GoldBomb", go => PowerupPrefab<PowerupGoldBomb>(go, "GoldBomb", 1)).GetComponent<Powerup>(),
				Kit.Prefab("Powerup_ConveyorStreak", go => PowerupPrefab<PowerupConveyorStreak>(go, "ConveyorStreak", 0, true)).GetComponent<Powerup>(),
			};
			r.emptyPowerupPrefab = Kit.Prefab("Frenzy_Empty_Powerup", go => SpriteSize(go.AddComponent<PackedSprite>(), 1.4f, 1.4f));

			r.smallCoinPrefab = Kit.Prefab("Frenzy_Coin_Small", go => PickupPrefab(go, FrenzyPickup.FrenzyPickupType.COIN, "Pickup_Coin_Small", 0.6f));
			r.bigCoinPrefab = Kit.Prefab("Frenzy_Coin_Big", go => PickupPrefab(go, FrenzyPickup.FrenzyPickupType.COIN, "Pickup_Coin_Big", 1f));
			r.timePickupPrefab = Kit.Prefab("Frenzy_Time_Bonus", go => PickupPrefab(go, FrenzyPickup.FrenzyPickupType.TIME, "Pickup_Time", 0.9f));

			r.goldGroceryVFX = Kit.Prefab("Frenzy_Gold_Sparkle", go => go.AddComponent<ParticleSystem>());
			r.match3Particles = Kit.Prefab("Frenzy_Match3_Burst", go => go.AddComponent<ParticleSystem>());
			r.match4Particles = Kit.Prefab("Frenzy_Match4_Burst", go => go.AddComponent<ParticleSystem>());

			r.match3Sfx = Sfx("sfx_frenzy_match3");
			r.match4Sfx = Sfx("sfx_frenzy_match4");
			r.match5Sfx = Sfx("sfx_frenzy_match5");
			r.multiplierIncreaseSfx = Sfx("sfx_frenzy_multiplier");
			r.multiplierIncreasePitch = new[] { 1f, 1.2f, 1.4f };
			r.multiplierImpactSfx = Sfx("sfx_frenzy_multiplier_impact");
			r.goldGroceryIdleSfx = Sfx("sfx_frenzy_gold_idle");
			r.ambientBirdsSfx = Sfx("sfx_frenzy_birds");

			r.groceryIndex = frenzyGroceryIndex;
			r.goldGroceryMaterials = Array.ConvertAll(frenzyGroceryIndex, t => Kit.Material("gold_" + t.ToString().ToLower()));
			r.match3GrocerySfx = Array.ConvertAll(frenzyGroceryIndex, t => Sfx("sfx_frenzy_match3_" + t.ToString().ToLower()));
			return r;
		}

		static AudioClip Sfx(string name)
		{
			return Resources.Load(name, typeof(AudioClip)) as AudioClip;
		}

		static T Fill<T>(this T powerup, Action<T> fill) where T : Powerup
		{
			fill(powerup);
			return powerup;
		}

		#region Lucky groups
		// The groups the multiplier asks for (the first three are the multiplier tutorial's); called by FillGroups.
		static Group[] FrenzyGroups()
		{
			return new[] {
				FrenzyGroup("MilkAndJuice", GroceryType.MILK, GroceryType.OJ),
				FrenzyGroup("TwoMelons", GroceryType.WATERMELON, GroceryType.WATERMELON),
				FrenzyGroup("JuiceBar", GroceryType.OJ, GroceryType.OJ, GroceryType.OJ),
				FrenzyGroup("Snacks", GroceryType.CHIPS, GroceryType.SODA),
				FrenzyGroup("Lunch", GroceryType.BAGUETTE, GroceryType.EGGS),
			};
		}

		static Group FrenzyGroup(string name, params GroceryType[] types)
		{
			Group group = Group(name, 500, types);
			group.useInFrenzy = true;
			group.groupTipPrefab = Kit.Prefab("Frenzy_Tip_" + name, go => Kit.LocalisedLabel(go.transform, "Tip_" + name, group.triggerVFXText, 0.5f));
			return group;
		}
		#endregion

		#region Backdrop and HUD
		// The seaside: scenery for each stage of the shift (EnvironmentState order), the ship under the screen and the
		// tentacle left of it, level with the bag, sweeping across it at z 0 where the groceries are.
		static void FrenzyEnvironmentPrefab(GameObject go)
		{
			FrenzyEnvironment env = go.AddComponent<FrenzyEnvironment>();
			env.stateObjects = Array.ConvertAll(new[] { "Dock", "Market", "Pier", "Sunset" }, stage =>
				Kit.Sprite<SimpleSprite>(Kit.Go("Scenery_" + stage, go.transform, 0f, 0f, 20f).transform, stage, 10f, 15f).transform.parent.gameObject);
			env.ship = Kit.Sprite<SimpleSprite>(go.transform, "Ship", 6f, 4f, 0f, -11f, 15f).transform;
			env.shipShownOffset = new Vector3(0f, 6f, 0f);
			TentacleArm arm = Kit.Add<TentacleArm>(go.transform, "Tentacle", -12f, -3.5f);
			Kit.Sprite<SimpleSprite>(arm.transform, "Tentacle_Arm", 2f, 7f);
			arm.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 7f, 2f);
			arm.hitVFX = Kit.Prefab("Frenzy_Tentacle_Hit", hit => hit.AddComponent<ParticleSystem>());
			env.tentacle = arm.transform;
			env.tentacleSwipeStart = new Vector3(-12f, -3.5f, 0f);
			env.tentacleSwipeEnd = new Vector3(12f, -3.5f, 0f);
		}

		// The lucky group's name and the x2, x4, x8 lights at the top of the screen (its x and y are set in Awake).
		static void MultiplierHUDPrefab(GameObject go)
		{
			go.transform.position = new Vector3(0f, 9f, -8f);
			MultiplierHUD hud = go.AddComponent<MultiplierHUD>();
			hud.groupFrame = Kit.Sprite<PackedSprite>(go.transform, "Group_Frame", 3.2f, 0.8f, -0.4f, 0f, 0.1f);
			hud.groupLabel = Kit.Label(go.transform, "Lucky_Group_Name", "", 0.35f, -0.4f, 0f);
			string[] names = { "x2", "x4", "x8" };
			hud.multiplierToggles = new UIStateToggleBtn[3];
			hud.multiplierVFXPrefabs = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				string n = names[i];
				hud.multiplierToggles[i] = States(Kit.Sprite<UIStateToggleBtn>(go.transform, "Multiplier_" + n, 0.55f, 0.55f, 1.6f + i * 0.6f, 0f), "Off", "On");
				Kit.Label(hud.multiplierToggles[i].transform, "Multiplier_Text", n, 0.3f);
				hud.multiplierVFXPrefabs[i] = Kit.Prefab("Frenzy_Multiplier_VFX_" + n, vfx =>
				{
					States(SpriteSize(vfx.AddComponent<UIStateToggleBtn>(), 0.55f, 0.55f), "Off", "On");
					Kit.Label(vfx.transform, "Multiplier_Text", n, 0.3f);
				});
			}
			hud.multiplierColors = new[] { Color.yellow, new Color(1f, 0.5f, 0f), Color.red };
		}
		#endregion

		#region Powerups and pickups
		// A powerup: its button (tapped in play; on the powerup screen it sits disabled on a choice button) and its
		// glow, shown only in play (the children are hidden while its UI is disabled).
		static T PowerupPrefab<T>(GameObject go, string name, int priority, bool passive = false) where T : Powerup
		{
			SpriteSize(go.AddComponent<UIButton>(), 2f, 2f);
			go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
			Kit.Sprite<PackedSprite>(go.transform, name + "_Glow", 2.4f, 2.4f, 0f, 0f, 0.1f);
			T powerup = go.AddComponent<T>();
			powerup.powerupName = name;
			powerup.description = "Powerup." + name + ".Description";
			powerup.priority = priority;
			powerup.passive = passive;
			return powerup;
		}

		// The hole under the bag and Seedy, who is blown out of it.
		static void ClearBagParts(PowerupClearBag p)
		{
			p.holeDecalPrefab = Kit.Prefab("Frenzy_Hole_Decal", go => SpriteSize(go.AddComponent<SimpleSprite>(), 4f, 1.5f));
			p.seedyPrefab = Kit.Prefab("Frenzy_Seedy", go => Grocery(go, new GrocerySpec("Seedy", GroceryType.NONE, 0, 0, 1, 2)));
			p.sfx = Sfx("sfx_frenzy_clear_bag");
		}

		// The frost over the screen (its renderer fades in) and the snow falling from the top.
		static void FreezeTimeParts(PowerupFreezeTime p)
		{
			p.screenFrostPrefab = Kit.Prefab("Frenzy_Screen_Frost", go =>
			{
				go.transform.position = new Vector3(0f, 0f, -5f);
				SpriteSize(go.AddComponent<SimpleSprite>(), 10f, 15f);
			});
			p.snowParticlesPrefab = Kit.Prefab("Frenzy_Snow", go => go.AddComponent<ParticleSystem>());
			p.sfxIn = Sfx("sfx_frenzy_freeze_in");
			p.sfxOut = Sfx("sfx_frenzy_freeze_out");
			p.sfx = Sfx("sfx_frenzy_freeze");
		}

		// A coin or a clock that floats up from where it dropped; a tap collects it (the currency table's value for
		// the key), and one that floats away is collected for the key's "_Auto" value.
		static void PickupPrefab(GameObject go, FrenzyPickup.FrenzyPickupType type, string key, float size)
		{
			SpriteSize(go.AddComponent<UIButton3D>(), size, size);
			go.AddComponent<BoxCollider>().size = new Vector3(size, size, 0.2f);
			FrenzyPickup pickup = go.AddComponent<FrenzyPickup>();
			pickup.pickupType = type;
			pickup.collectJsonKey = key;
			pickup.autoCollectJsonKey = key + "_Auto";
			pickup.sineWave = type == FrenzyPickup.FrenzyPickupType.COIN;
			pickup.sineWaveScale = 0.5f;
			pickup.speed = 1.5f;
			pickup.spawnSfx = Sfx("sfx_frenzy_pickup_spawn");
			pickup.collectSfx = Sfx("sfx_frenzy_pickup_collect");
		}
		#endregion

		#region Tutorial cards
		// A card of the tutorial popups: art and its lines.
		static GameObject Card(string name, params string[] keys)
		{
			return Kit.Prefab(name, go =>
			{
				Kit.Sprite<PackedSprite>(go.transform, name + "_Art", 5f, 3f, 0f, 0.8f);
				for (int i = 0; i < keys.Length; i++)
					Kit.LocalisedLabel(go.transform, "Card_Text_" + (i + 1), keys[i], 0.35f, 0f, -1.2f - i * 0.6f);
			});
		}

		// The performance freebie's card: stars and medals earned so far and the coins each gave.
		static void CoinsEarnedPrefab(GameObject go)
		{
			CoinsEarnedUI ui = go.AddComponent<CoinsEarnedUI>();
			Kit.LocalisedLabel(go.transform, "Stars_Title", "Frenzy.Coins.Stars", 0.4f, -2f, 1f);
			Kit.LocalisedLabel(go.transform, "Medals_Title", "Frenzy.Coins.Medals", 0.4f, -2f, -0.2f);
			ui.starsLabel = Kit.Label(go.transform, "Stars_Count", "", 0.45f, 0f, 1f);
			ui.medalsLabel = Kit.Label(go.transform, "Medals_Count", "", 0.45f, 0f, -0.2f);
			ui.starsCoinsLabel = Kit.Label(go.transform, "Stars_Coins", "", 0.45f, 2f, 1f);
			ui.medalsCoinsLabel = Kit.Label(go.transform, "Medals_Coins", "", 0.45f, 2f, -0.2f);
		}
		#endregion
	}
}
