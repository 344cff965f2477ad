/*
 * Reaches Standard's shift shelf with saved progress: three stars on shift one and every shift
 * open. It checks the buttons, labels and the scene a tapped shift asks for, and that Back returns
 * to the packs. `StandardPlayedOnce` must run after `ToMainMenu`, because it needs the managers,
 * and before `ToShiftSelect`, so the shelf is built from that progress.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class PackShiftSelectTests
	{
		// A player who has three stars on Standard's first shift and has every shift of it open.
		static ShiftPack StandardPlayedOnce()
		{
			ShiftPack standard = Managers.Game.GetShiftPackFromID(1);
			// Only shift 0's progress is saved; the unlock of every shift is set directly.
			standard.shifts[0].starsEarned = 3;
			standard.shifts[0].successfulPlaythroughs = 1;
			standard.shifts[0].SaveData();
			foreach (ShiftData shift in standard.shifts)
				shift.SetUnlocked(true);
			return standard;
		}

		static void ToShiftSelect()
		{
			PackPlay.ToPackSelect();
			Game.Tap(PackPlay.PackList + "Pack_Standard(Clone)/button");
			Game.WaitUntil(() => Managers.Game.gameState == GameState.SHIFT_SELECT && Managers.Game.inputActive, 20000);
		}

		[Fact]
		public void TappingAPackAndThenAShiftAsksForTheShiftsScene()
		{
			PackPlay.ToMainMenu();
			ShiftPack standard = StandardPlayedOnce();
			ToShiftSelect();

			Transform shelf = GameObject.Find("Frontend/Shift_Select").transform;
			BAG_ShiftSelectData played = shelf.Find("Shift_Button(Clone)").GetComponent<BAG_ShiftSelectData>();
			Assert.Equal("1", played.shiftNumber.Text);
			Assert.All(played.stars, star => Assert.Equal(0, star.CurAnimIndex));
			// The four `Shift_New_Button` entries are shifts 2 to 5, none of them played.
			Assert.Equal(4, shelf.Cast<Transform>().Count(t => t.name == "Shift_New_Button(Clone)"));
			Assert.Equal("12%", GameObject.Find("Shift_Percentage_Label").GetComponent<SpriteText>().Text);
			Assert.Equal("3", GameObject.Find("Shift_Star_Label").GetComponent<SpriteText>().Text);

			// This path finds the first new-shift button, which is shift index 1, so the scene
			// asked for is `lvl_standard_2`.
			Game.Tap("Frontend/Shift_Select/Shift_New_Button(Clone)");
			Engine.RunFrames(5);
			Assert.Equal(GameState.GAMEPLAY, Managers.Game.gameState);
			Assert.Same(standard, Managers.Game.currentShiftPack);
			Assert.Equal(1, Managers.Game.currentShiftPack.currentShiftIndex);
			Assert.Equal("lvl_standard_2", Managers.Game.currentShiftPack.GetShiftData().sceneFilename);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BackFromTheShiftsReturnsToThePacks()
		{
			PackPlay.ToMainMenu();
			StandardPlayedOnce();
			ToShiftSelect();

			Game.Tap("Shift_Back_Button");
			Game.WaitUntil(() => Managers.Game.gameState == GameState.PACK_SELECT && Managers.Game.inputActive, 20000);
			// One more frame is run so the shelf's buttons, destroyed on leaving, are really gone
			// before the null check.
			Engine.RunFrames(1);
			Assert.Null(GameObject.Find("Frontend/Shift_Select/Shift_Button(Clone)"));
			Assert.NotNull(GameObject.Find(PackPlay.PackList + "Pack_Standard(Clone)/button"));
			Assert.Empty(Engine.Errors);
		}
	}
}
