// Frenzy the way the player joins it: the main menu's Play, then Challenge. A returning player's earlier rounds (the
// frenzy shift's successful playthroughs) and coins are in the save before they tap; the round's chances of gold
// groceries and time bonuses are set where a test needs them certain.
using UnityEngine;
using static BagIt.Tests.Game;

namespace BagIt.Tests
{
	static class Frenzy
	{
		/// <summary>
		/// This is read on every use, because each round has its own FrenzyMode.
		/// </summary>
		public static FrenzyMode Mode { get { return FrenzyMode.inst; } }

		/// <summary>Boots to the main menu with the save of a player who has had these rounds, high score and coins.</summary>
		public static string Boot(int roundsSoFar = 0, int coins = 0, int highScore = 0)
		{
			string dir = Game.Boot();
			// Waiting for inputActive keeps the first tap from landing while the menu still
			// ignores input.
			WaitUntil(() => Application.loadedLevelName == "lvl_frontend" && Managers.Game.gameState == GameState.MAIN_MENU && Managers.Game.inputActive, 20000);
			// The counts are set before Challenge, which reads them to decide the intro and the
			// tutorial cards.
			ShiftData round = Managers.Game.frenzyPack.shifts[0];
			round.successfulPlaythroughs = roundsSoFar;
			round.highScore = highScore;
			// With false the coins are not doubled, so the balance is exactly the coins asked for.
			CurrencyManager.Earn(coins, false);
			return dir;
		}

		/// <summary>Play, then Challenge: to the intro (or, for a restarted round, the powerup screen).</summary>
		public static void Challenge()
		{
			WaitUntil(() => GameObject.Find("Play_Panel").transform.localScale == Vector3.one, 20000);
			Tap("Play_Button");
			WaitUntil(() => GameObject.Find("Challenge_Button") != null && GameObject.Find("Challenge_Button").transform.localScale == Vector3.one, 20000);
			Tap("Challenge_Button");
			// A restarted round skips the intro, so either screen ends the wait; five frames let
			// it settle.
			RunUntil(() => Mode != null && Managers.Game.inputActive && (Shown(Mode.frenzyIntro) || Shown(Mode.frenzyPowerups)));
			Engine.RunFrames(5);
		}

		public static string Join(int roundsSoFar = 0, int coins = 0, int highScore = 0)
		{
			string dir = Boot(roundsSoFar, coins, highScore);
			Challenge();
			return dir;
		}

		public static bool Shown(MonoBehaviour screen)
		{
			// An active screen counts as shown only when it has slid to within one unit of x = 0.
			return screen != null && screen.gameObject.activeInHierarchy && Mathf.Abs(screen.transform.position.x) < 1f;
		}

		/// <summary>From the intro or the powerup screen: Next, the powerups picked, Play; then to the round's start
		/// (its tutorial cards, if any, showing).</summary>
		public static void Play(params string[] powerups)
		{
			if (Shown(Mode.frenzyIntro))
				Tap("Frenzy_Intro_Next");
			if (Shown(Mode.frenzyPowerups))
			{
				foreach (string powerup in powerups)
					Tap("Choose_" + powerup);
				Tap("Frenzy_Powerups_Next");
			}
			// Play returns only once the round is in placement, plus 45 frames for its start.
			RunUntil(() => Mode.gameplayState == GameplayState.PLACEMENT);
			Engine.RunFrames(45);
		}

		/// <summary>Closes the tutorial cards showing, checking they are these, in this order.</summary>
		public static void CloseCards(params string[] cards)
		{
			foreach (string card in cards)
			{
				RunUntil(() => GameObject.Find("Frenzy_Tutorial_" + card + "(Clone)") != null);
				TapPopup("Popup_Left_Button");
			}
			Engine.RunFrames(15);
		}

		/// <summary>Taps the popup's button once the popup is in, and waits for it to go.</summary>
		public static void TapPopup(string button)
		{
			// The length is taken first, so the wait ends when this popup leaves, not when the
			// whole queue empties.
			int queued = PopupManager.GetPopupQueueLength();
			// A lossy scale over 0.99 means the popup has finished scaling in, so the tap can
			// land.
			RunUntil(() => GameObject.Find(button) != null && GameObject.Find(button).transform.lossyScale.x > 0.99f);
			Tap(button);
			RunUntil(() => PopupManager.GetPopupQueueLength() < queued);
		}

		/// <summary>Only the first grocery of the round comes gold from the belt.</summary>
		public static void FirstComesGold()
		{
			int spawned = 0;
			Mode.goldGrocerySpawnChance = 1f;
			// Spawns are counted, and the chance drops to 0 on the second spawn event.
			EventManager.AddListener(e => { if (++spawned == 2) Mode.goldGrocerySpawnChance = 0f; }, EventKind.EventGrocerySpawned);
		}

		/// <summary>Waits for the grocery to show on the belt and drags it so its middle lands at (x, y) in cells of the bag.</summary>
		public static void Bag(string grocery, float x, float y, int taps = 0)
		{
			// Waits until the grocery's left edge is on screen (viewport x above 0), so the drag
			// starts from a visible point.
			RunUntil(() => Mode.conveyor.groceriesOnConveyor.Exists(g => g.name == grocery && Camera.main.WorldToViewportPoint(g.GetColliderBounds().min).x > 0f));
			GameplayShift.Bag(grocery, x, y, taps);
		}

		/// <summary>Bags the belt's six milks (the first, second and fifth a match, the sixth alone), then the juice beside
		/// the fourth: milk and juice.</summary>
		public static void BagMilkAndJuice()
		{
			Bag("Milk", 0.5f, 1f);
			Bag("Milk", 1.5f, 1f);
			Bag("Milk", 3.5f, 1f);
			Bag("Milk", 4.5f, 1f);
			Bag("Milk", 0.5f, 3f);
			// The first, second and fifth milks have matched and left, so the sixth goes back to
			// (0.5, 1).
			Bag("Milk", 0.5f, 1f);
			Bag("OJ", 5.5f, 1f);
		}

	}
}
