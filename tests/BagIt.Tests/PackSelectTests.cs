/*
 * Walks a player to the pack carousel with `PackPlay` and reads each pack icon by its path under
 * `PackList`. The tests check the titles in carousel order, the padlock badges, that a locked pack
 * queues a popup, that Back returns to the menu, and that Frankenfizzy's pop animation runs as the
 * carousel arrives and leaves. `Swipe` drags an icon sideways and waits until the named neighbour
 * is selected before the test goes on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class PackSelectTests
	{
		/// <summary>
		/// `GameObject.Find` returns null for a missing icon, so a wrong name fails with a null
		/// reference rather than an assertion.
		/// </summary>
		static Transform Icon(string pack) { return GameObject.Find(PackPlay.PackList + "Pack_" + pack + "(Clone)").transform; }

		static string Text(Transform t, string path) { return t.Find(path).GetComponent<SpriteText>().Text; }

		static bool Hidden(Transform t, string path) { return t.Find(path).GetComponent<SpriteRoot>().IsHidden(); }

		[Fact]
		public void TheCarouselShowsThePacksWithTheirBadgesAndBackReturnsToTheMenu()
		{
			PackPlay.ToMainMenu();
			PackPlay.ToPackSelect();

			// Icons without a pack are dropped, and the rest are sorted by list index so the
			// titles come out in carousel order.
			string[] titles = Object.FindObjectsOfType<PackSelectIcon>().Where(i => i.GetPack() != null)
				.OrderBy(i => i.listContainer.Index).Select(i => Text(i.transform, "control_text")).ToArray();
			Assert.Equal(new[] { "STANDARD", "RAMPAGE", "PUZZLE", "ULTIMATE BAGGER", "ENDLESS RAMPAGE", "POWER SURGE", "FRANKENFIZZY", "BALANCED BREAKFAST" }, titles);
			Assert.Equal("0%", Text(Icon("Standard"), "button/BAG_UI_Panel_PackSelect_Percentage(Clone)/PercentLabel"));
			Transform rampageLock = Icon("Rampage").Find("button/BAG_UI_Panel_PackSelect_Padlock(Clone)");
			// Rampage's padlock shows a count of 3 with the star icon; Ultimate Bagger's shows 2
			// with the medal icon.
			Assert.Equal("3", Text(rampageLock, "Count"));
			Assert.False(Hidden(rampageLock, "StarIcon"));
			Assert.True(Hidden(rampageLock, "MedalIcon"));
			Transform baggerLock = Icon("UltimateBagger").Find("button/BAG_UI_Panel_PackSelect_Padlock(Clone)");
			Assert.Equal("2", Text(baggerLock, "Count"));
			Assert.True(Hidden(baggerLock, "StarIcon"));
			Assert.False(Hidden(baggerLock, "MedalIcon"));

			Game.Tap("Pack_Back_Button");
			Game.WaitUntil(() => Managers.Game.gameState == GameState.MAIN_MENU && Managers.Game.inputActive, 20000);
			Assert.NotNull(GameObject.Find("Play_Button"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ALockedPackAsksForItsUnlock()
		{
			PackPlay.ToMainMenu();
			PackPlay.ToPackSelect();
			try
			{
				Vector2 at;
				BagIt.Player.Fingers.ScreenPointOf(PackPlay.PackList + "Pack_Standard(Clone)/button", out at);
				// Dragging the first icon to x = 0 at the same height moves the carousel one pack
				// on, to Rampage.
				BagIt.Player.Fingers.Drag(PackPlay.PackList + "Pack_Standard(Clone)/button", new Vector2(0f, at.y));
				Game.WaitUntil(() => Icon("Rampage").GetComponent<UIListItemContainer>().selected, 20000);

				Game.Tap(PackPlay.PackList + "Pack_Rampage(Clone)/button");
				// Tapping the locked pack queues one popup and leaves the game in pack select.
				Assert.Equal(1, PopupManager.GetPopupQueueLength());
				Assert.Equal(GameState.PACK_SELECT, Managers.Game.gameState);
				Assert.Empty(Engine.Errors);
			}
			finally
			{
				// The popup queue is emptied in `finally` so that no later test starts with this
				// popup pending.
				PopupManager.ClearPopupQueue();
			}
		}

		// Drags the pack's icon across the screen to x, and waits for the carousel to settle on the next pack.
		static void Swipe(string pack, float x, string next)
		{
			string button = PackPlay.PackList + "Pack_" + pack + "(Clone)/button";
			Vector2 at;
			BagIt.Player.Fingers.ScreenPointOf(button, out at);
			BagIt.Player.Fingers.Drag(button, new Vector2(x, at.y));
			Game.WaitUntil(() => Icon(next).GetComponent<UIListItemContainer>().selected, 20000);
		}

		[Fact]
		public void FrankenfizzysFizzyPopPopsOutWheneverTheCarouselLeavesIt()
		{
			PackPlay.ToMainMenu();
			PackPlay.ToPackSelect();
			string[] packs = { "Standard", "Rampage", "Puzzle", "UltimateBagger", "EndlessRampage", "PowerSurge", "Frankenfizzy" };
			// Swipes left from each pack to the next until Frankenfizzy is selected.
			for (int i = 1; i < packs.Length; i++)
				Swipe(packs[i - 1], 0f, packs[i]);
			Animation fizzyPop = Icon("Frankenfizzy").GetComponentInChildren<Animation>();
			Assert.True(fizzyPop["Pop In"].enabled);

			// Dragging to x = 640 goes back the other way, to Power Surge.
			Swipe("Frankenfizzy", 640f, "PowerSurge");
			Assert.True(fizzyPop["Pop Out"].enabled);
			Swipe("PowerSurge", 0f, "Frankenfizzy");
			Assert.True(fizzyPop["Pop In"].enabled);
			Swipe("Frankenfizzy", 640f, "PowerSurge");
			Assert.True(fizzyPop["Pop Out"].enabled);
		}
	}
}
