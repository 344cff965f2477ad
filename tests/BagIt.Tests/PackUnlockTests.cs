/*
 * Saves stars and medals into the profile and asks `GameManager` which packs and shifts those
 * totals qualify. It then checks that the answer also leaves them unlocked in the profile and in
 * each pack. It also checks that finishing a shift opens the next one, except where that shift is
 * opened by stars.
 */
using System.Linq;
using Xunit;

namespace BagIt.Tests
{
	public class PackUnlockTests
	{
		[Fact]
		public void StarsAndMedalsSavedInTheProfileOpenPacksAndShifts()
		{
			PackPlay.ToMainMenu();
			GameManager game = Managers.Game;
			ShiftPack standard = game.GetShiftPackFromID(1);
			// Three stars on each of Standard's first three shifts, both medals on the first.
			for (int i = 0; i < 3; i++)
			{
				standard.shifts[i].starsEarned = 3;
				standard.shifts[i].earnedSilverMedal = standard.shifts[i].earnedGoldMedal = i == 0;
				standard.shifts[i].SaveData();
			}
			Assert.False(game.GetShiftPackFromID(2).IsUnlocked());
			Assert.False(standard.shifts[4].IsUnlocked());

			int stars = Managers.Profile.GetTotalStarsEarned();
			int medals = Managers.Profile.GetTotalMedalsEarned();
			// 9 stars and 2 medals qualify packs 2, 3 and 4, matching the padlock counts of 3
			// stars on Rampage and 2 medals on Ultimate Bagger shown in pack select.
			Assert.Equal(new[] { 2, 3, 4 }, game.UnlockQualifiedPacks(stars, medals).Select(p => p.id));
			// `PackFileTests` shows shift index 4 needs 9 stars, which the 9 here meet.
			Assert.Contains(standard.shifts[4], game.UnlockQualifiedLevels(stars, medals));

			Assert.True(Managers.Profile.IsPackUnlocked(2));
			Assert.True(game.GetShiftPackFromID(4).IsUnlocked());
			Assert.False(game.GetShiftPackFromID(5).IsUnlocked());	// 4 medals
			Assert.False(game.GetShiftPackFromID(7).IsUnlocked());	// 12 stars
			Assert.True(standard.shifts[4].IsUnlocked());
		}

		[Fact]
		public void ASuccessOpensTheNextShiftUnlessStarsOpenIt()
		{
			PackPlay.ToMainMenu();
			ShiftPack standard = Managers.Game.GetShiftPackFromID(1);

			standard.currentShiftIndex = 0;
			standard.AttemptUnlockNextShift();
			// Finishing shift 0 opens shift 1.
			Assert.True(standard.shifts[1].IsUnlocked());

			standard.currentShiftIndex = 3;
			standard.AttemptUnlockNextShift();
			// Shift index 4 needs 9 stars in `PackFileTests`, so finishing shift 3 leaves it shut.
			Assert.False(standard.shifts[4].IsUnlocked());
		}
	}
}
