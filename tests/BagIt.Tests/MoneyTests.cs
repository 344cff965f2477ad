// Purchases through MoneyManager and the store stand-ins (which answer unpaid unless a test says otherwise):
// nothing unpaid unlocks anything, a paid answer unlocks exactly its product's content, and restore with nothing
// owned ends with the processing overlay gone and nothing unlocked.
using System.Linq;
using BagIt.Player;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class MoneyTests
	{
		/// <summary>
		/// These are the pack IDs that `UnlockedPacks` checks. Any pack not listed here is never
		/// looked at by these tests.
		/// </summary>
		static readonly int[] PurchasablePacks = { 2, 3, 4, 5, 6, 7, 9 };

		static int[] UnlockedPacks()
		{
			// Results keep this array's order, so a check such as `new[] { 2 }` compares exactly.
			return PurchasablePacks.Where(id => Managers.Profile.IsPackUnlocked(id)).ToArray();
		}

		// Boots as a build for another store (the host is an iPhone with StoreKit) and lets the store start.
		static void BootOn(HVBuildTarget target, HVBuildVariant variant)
		{
			// Settings are written before `Game.Boot` so that boot runs as the chosen build.
			Application.platform = RuntimePlatform.Android;
			BuildSettings.BuildTarget = target;
			BuildSettings.BuildVariant = variant;
			Game.Boot();
			Engine.RunFrames(10);
		}

		static void BackToTheHostBuild()
		{
			// These settings are static and outlive a test. Without this reset, later tests would
			// boot as the other build, so every test that changes them calls this in `finally`.
			Application.platform = RuntimePlatform.IPhonePlayer;
			BuildSettings.BuildTarget = HVBuildTarget.iPhone;
			BuildSettings.BuildVariant = HVBuildVariant.PackUnlock;
		}

		[Fact]
		public void UnpaidPurchaseOfEachKindUnlocksNothing()
		{
			Game.Boot();
			Engine.RunFrames(10);
			foreach (IAPProduct product in new[] { IAPProduct.Rampage, IAPProduct.GameUnlock, IAPProduct.CurrencyTier1, IAPProduct.CurrencyDoubler })
			{
				MoneyManager.Purchase(product);
				Engine.RunFrames(3);
				// Each unpaid purchase must clear the processing overlay within three frames.
				Assert.False(Managers.Gui.IsProcessing());
			}
			Assert.Empty(UnlockedPacks());
			Assert.False(Managers.Profile.IAP_GameUnlock_Unlocked_Get());
			Assert.False(CurrencyManager.CurrencyDoubler_Get());
			Assert.Equal(0, CurrencyManager.GetCurrency());
		}

		[Fact]
		public void PaidPackPurchaseUnlocksThatPackAndItsShiftsOnly()
		{
			Game.Boot();
			Engine.RunFrames(10);
			// The paid answer is keyed by the product ID made from the bundle ID. It is set before
			// `Purchase`, so the request finds it.
			StoreKitBinding.AnswerPaidForTest(Settings.Debug.bundleID + ".packunlock.rampage");
			bool paid = false;
			// The callback sets `paid` only when both the product and success match.
			MoneyManager.Purchase(IAPProduct.Rampage, (product, success) => paid = product == IAPProduct.Rampage && success);
			// The overlay goes up synchronously with the request and must be gone three frames
			// later.
			Assert.True(Managers.Gui.IsProcessing());
			Engine.RunFrames(3);
			Assert.True(paid);
			Assert.Equal(new[] { 2 }, UnlockedPacks());
			Assert.All(Managers.Game.GetShiftPackFromID(2).shifts, shift => Assert.True(shift.IsUnlocked()));
			Assert.False(CurrencyManager.CurrencyDoubler_Get());
			Assert.False(Managers.Gui.IsProcessing());
			// Only errors that mention `MoneyManager` fail the test; other engine errors are
			// allowed.
			Assert.DoesNotContain(Engine.Errors, e => e.ToString().Contains("MoneyManager"));
		}

		[Fact]
		public void PaidCoinTierUnlocksNothingAndPaidDoublerTurnsOnlyTheDoublerOn()
		{
			Game.Boot();
			Engine.RunFrames(10);
			StoreKitBinding.AnswerPaidForTest(Settings.Debug.bundleID + ".currency.tier1");
			MoneyManager.Purchase(IAPProduct.CurrencyTier1);
			Engine.RunFrames(3);
			// A paid coin tier leaves the doubler off; only the doubler product turns it on.
			Assert.False(CurrencyManager.CurrencyDoubler_Get());
			StoreKitBinding.AnswerPaidForTest(Settings.Debug.bundleID + ".currency.doubler");
			MoneyManager.Purchase(IAPProduct.CurrencyDoubler);
			Engine.RunFrames(3);
			Assert.True(CurrencyManager.CurrencyDoubler_Get());
			Assert.Empty(UnlockedPacks());
			Assert.DoesNotContain(Engine.Errors, e => e.ToString().Contains("MoneyManager"));
		}

		[Fact]
		public void PaidGameUnlockOnGooglePlayUnlocksTheGameOnly()
		{
			try
			{
				BootOn(HVBuildTarget.Android, HVBuildVariant.GameUnlock);
				// The game unlock must be off before the purchase, so the later true is the
				// purchase's doing.
				Assert.False(Managers.Profile.IAP_GameUnlock_Unlocked_Get());
				IABAndroid.AnswerPaidForTest("bagit_iap_gameunlock_chi");
				MoneyManager.Purchase(IAPProduct.GameUnlock);
				Engine.RunFrames(3);
				Assert.True(Managers.Profile.IAP_GameUnlock_Unlocked_Get());
				Assert.Empty(UnlockedPacks());
			}
			finally
			{
				BackToTheHostBuild();
			}
		}

		[Fact]
		public void SkyNetSignInWithNothingOwnedUnlocksNothingAndAPaidPackOnlyThatPack()
		{
			try
			{
				BootOn(HVBuildTarget.SkyNet, HVBuildVariant.PackUnlock);
				// The paid answer is set before any purchase, so the frames run at sign-in must
				// not unlock that pack on their own.
				SkyNet.AnswerPaidForTest("bagit_iap_packunlock_puzzle");
				Engine.RunFrames(3);
				Assert.Empty(UnlockedPacks());
				MoneyManager.Purchase(IAPProduct.Puzzle);
				Engine.RunFrames(3);
				// Puzzle's purchase opens pack 3 and nothing else.
				Assert.Equal(new[] { 3 }, UnlockedPacks());
			}
			finally
			{
				BackToTheHostBuild();
			}
		}

		[Fact]
		public void RestoreFromTheOptionsDrawerWithNothingOwnedUnlocksNothing()
		{
			try
			{
				// Only the target changes here; the platform stays as the host's.
				BuildSettings.BuildTarget = HVBuildTarget.iOSUniversal;
				Game.Boot();
				Engine.RunFrames(60);
					// `Fingers.Tap` returns a string beginning `tapped` when the tap landed, so a
					// missed button fails here and not later.
					Assert.StartsWith("tapped", Fingers.Tap("Options_Button"));
				Engine.RunFrames(30);
				Assert.StartsWith("tapped", Fingers.Tap("Options_Restore_Button(Clone)"));
				Assert.True(Managers.Gui.IsProcessing());
				Engine.RunFrames(3);
				Assert.False(Managers.Gui.IsProcessing());
				Assert.Empty(UnlockedPacks());
				Assert.DoesNotContain(Engine.Errors, e => e.ToString().Contains("MoneyManager"));
			}
			finally
			{
				BackToTheHostBuild();
			}
		}

		[Fact]
		public void RestoreOnGooglePlayAndSkyNetEndsWithTheOverlayGone()
		{
			try
			{
				foreach (HVBuildTarget target in new[] { HVBuildTarget.Android, HVBuildTarget.SkyNet })
				{
					BootOn(target, HVBuildVariant.PackUnlock);
					// Restore is called directly rather than through the options drawer, once per
					// target, with a fresh boot each time.
					MoneyManager.RestorePurchases();
					Engine.RunFrames(3);
					Assert.False(Managers.Gui.IsProcessing());
					Assert.Empty(UnlockedPacks());
				}
			}
			finally
			{
				BackToTheHostBuild();
			}
		}
	}
}
