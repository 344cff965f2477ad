/*
 * Reads the Standard pack's text asset into a new `ShiftPack` and checks every field it parses.
 * Progress is first saved through the live pack held by `Managers.Game` (2 stars on shift index
 * 2). The new pack must then show those stars, which proves that building a `ShiftPack` loads
 * saved progress for each shift. Only that shift should read 2; the others read 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class PackFileTests
	{
		[Fact]
		public void APackFileIsReadIntoItsShiftsWithTheProgressSavedForEach()
		{
			// The managers exist only once the frontend is up, so saving needs the main menu
			// first.
			PackPlay.ToMainMenu();
			ShiftData played = Managers.Game.GetShiftPackFromID(1).shifts[2];
			played.starsEarned = 2;
			played.SaveData();

			// This is a separate `ShiftPack` from the one `Managers.Game` holds, so whatever it
			// shows came from the file and the saved data.
			ShiftPack pack = new ShiftPack(Resources.Load("Packs/Standard", typeof(TextAsset)) as TextAsset);
			Assert.Equal(1, pack.id);
			Assert.Equal("Standard", pack.packName);
			Assert.True(pack.lite);
			Assert.Equal(new[] { 0, 9, 0, 0 }, pack.rowLockedStars);
			Assert.Equal(new[] { false, true, false, false }, pack.rowLockedIAP);
			Assert.Equal(new[] { "lvl_standard_1", "lvl_standard_2", "lvl_standard_3", "lvl_standard_4", "lvl_standard_5" }, pack.shifts.Select(s => s.sceneFilename));
			// Each parsed shift points back to the new pack, not to the live one.
			Assert.All(pack.shifts, s => Assert.Same(pack, s.shiftPack));
			Assert.Equal("Level.1.5.Name", pack.shifts[4].name);
			Assert.Equal(new[] { 0, -1, -1, -1, 9 }, pack.shifts.Select(s => s.starsToUnlock));
			Assert.Equal(new[] { true, true, true, false, false }, pack.shifts.Select(s => s.lite));
			Assert.True(pack.shifts[4].iapOnly && pack.shifts[4].iapUnlock);
			// Only index 2 carries the 2 stars saved above.
			Assert.Equal(new[] { 0, 0, 2, 0, 0 }, pack.shifts.Select(s => s.starsEarned));
		}
	}
}
