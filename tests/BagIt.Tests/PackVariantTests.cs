/*
 * Tests how the build variant, the build target and the game-unlock purchase flag decide whether
 * shifts and packs count as unlocked. Each test changes global BuildSettings or profile flags,
 * asserts the lock state, and then sets the variant back to PackUnlock in a finally block.
 */
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class PackVariantTests
	{
		[Fact]
		public void EachBuildVariantKeepsItsShiftsLocked()
		{
			PackPlay.ToMainMenu();
			ShiftPack standard = Managers.Game.GetShiftPackFromID(1);
			ShiftData trial = standard.shifts[0], full = standard.shifts[3], sold = standard.shifts[4];	// lite; not lite; iapOnly and iapUnlock
			trial.SetUnlocked(true);
			full.SetUnlocked(true);
			try
			{
				// The sold shift stays locked under GameUnlock even though its own unlocked flag
				// is set.
				sold.SetUnlocked(true);
				BuildSettings.BuildVariant = HVBuildVariant.GameUnlock;
				Assert.False(sold.IsUnlocked());
				Assert.True(full.IsUnlocked());

				// The saved flag is cleared so the next check shows that the game-unlock purchase
				// alone unlocks the shift.
				sold.SetUnlocked(false);
				Managers.Profile.IAP_GameUnlock_Unlocked_Set(true);
				Assert.True(sold.IsUnlocked());
				Managers.Profile.IAP_GameUnlock_Unlocked_Set(false);

				BuildSettings.BuildVariant = HVBuildVariant.Lite;
				Assert.False(full.IsUnlocked());
				Assert.True(trial.IsUnlocked());

				BuildSettings.BuildVariant = HVBuildVariant.PackUnlock;
				Assert.False(sold.IsUnlocked());
				// Under PackUnlock the sold shift is locked on the default target but counts as
				// unlocked once the target is ChinaMobile.
				BuildSettings.BuildTarget = HVBuildTarget.ChinaMobile;
				Assert.True(sold.IsUnlocked());
			}
			finally
			{
				BuildSettings.BuildVariant = HVBuildVariant.PackUnlock;
				BuildSettings.BuildTarget = default(HVBuildTarget);
			}
		}

		[Fact]
		public void ThePackSoldWithTheGameUnlockShowsThePurchaseLockAndStaysShutUntilBought()
		{
			BuildSettings.BuildVariant = HVBuildVariant.GameUnlock;
			try
			{
				PackPlay.ToMainMenu();
				PackPlay.ToPackSelect();
				Transform powerSurge = GameObject.Find(PackPlay.PackList + "Pack_PowerSurge(Clone)").transform;
				Assert.NotNull(powerSurge.Find("button/BAG_UI_Panel_PackSelect_PurchaseLock(Clone)").GetComponent<PurchaseLock>());
				Assert.Null(powerSurge.Find("button/BAG_UI_Panel_PackSelect_Padlock(Clone)"));

				ShiftPack pack = Managers.Game.GetShiftPackFromID(6);
				// The pack with ID 6 is left out of the qualified packs until the game-unlock
				// purchase flag is set.
				Assert.DoesNotContain(pack, Managers.Game.UnlockQualifiedPacks(0, 6));
				Assert.False(pack.IsUnlocked());
				Managers.Profile.IAP_GameUnlock_Unlocked_Set(true);
				Assert.Contains(pack, Managers.Game.UnlockQualifiedPacks(0, 6));
				Assert.True(pack.IsUnlocked());
				Assert.Empty(Engine.Errors);
			}
			finally
			{
				BuildSettings.BuildVariant = HVBuildVariant.PackUnlock;
				PopupManager.ClearPopupQueue();
			}
		}
	}
}
