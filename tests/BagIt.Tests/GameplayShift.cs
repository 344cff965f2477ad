// Plays a shift the way the player joins it: boots the game, loads a shift of a pack straight from the frontend
// (pack select comes from its own work), taps play on the intro, and drags groceries with a finger into the bag.
using BagIt.Player;
using UnityEngine;
using static BagIt.Tests.Game;

namespace BagIt.Tests
{
	static class GameplayShift
	{
		public static BAG_BaseMode Current { get { return Managers.Game.currentShift; } }

		public static BAG_BaseMode Start(int pack, int shift, bool play = true)
		{
			Game.Boot();
			Engine.RunFrames(2);
			Managers.Game.currentShiftPack = Managers.Game.GetShiftPackFromID(pack);
			Managers.Game.LoadShift(shift);
			// The play tap waits until the intro panel's x is above -1.
			RunUntil(() => Current != null && Current.introPanel != null && Current.introPanel.transform.position.x > -1f);
			// With play false, the shift is returned at its intro, for tests that only read goals,
			// panels or scoring.
			if (play)
			{
				Fingers.Tap("Intro_Play_Button");
				RunUntil(() => Current.gameplayState == GameplayState.PLACEMENT);
			}
			return Current;
		}

		/// <summary>Waits for the grocery on the belt and drags it so that its middle lands at (x, y) in cells of the
		/// bag's grid, a second finger tapping `taps` times on the way; then lets it settle.</summary>
		public static void Bag(string grocery, float x, float y, int taps = 0)
		{
			RunUntil(() => Current.conveyor.groceriesOnConveyor.Exists(g => g.name == grocery));
			// x and y are in grid cells. They go to world space and then to the screen, because
			// the finger drags in screen pixels.
			Vector3 screen = Camera.main.WorldToScreenPoint(Current.grid.transform.TransformPoint(new Vector3(x, y, 0f)));
			Fingers.Drag(grocery, new Vector2(screen.x, screen.y), taps);
			Engine.RunFrames(10);
		}

		public static BAG_Grocery InBag(string grocery)
		{
			// Matches by name only, so with two groceries of the same name the first one found is
			// returned.
			return Current.bag.bagData.groceries.Find(g => g.owner.name == grocery).owner;
		}

		public static void WaitForResultsButtons()
		{
			// Allows 20000 frames rather than the default 6000, because the results come after the
			// shift's clock and tallies.
			RunUntil(() => Current.resultsPanel.transform.position.x > -1f && Current.resultsPanel.replayButton.controlIsEnabled, 20000);
		}
	}
}
