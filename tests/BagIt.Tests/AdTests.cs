// Ads: a Mobclix build asks the ad stand-in for a banner and interstitials; no ad ever comes and the game goes on.
using BagIt.Player;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class AdTests
	{
		[Fact]
		public void InterstitialWithNoAdLeavesTheGameOnItsScreen()
		{
			try
			{
				// BuildAdvertising is static and outlives this test, so the finally below sets it
				// back to None for the tests after it.
				BuildSettings.BuildAdvertising = HVBuildAdvertising.MobClix;
				Game.Boot();
				Engine.RunFrames(60);
				// What GameManager does between levels; the first interstitial of a session is skipped.
				for (int i = 0; i < 2; i++)
				{
					Managers.Game.StartCoroutine(AdvertManager.Interstitial_Show_Coroutine());
					Engine.RunFrames(5);
				}
				Assert.Equal("lvl_frontend", Application.loadedLevelName);
				// Taps still reaching the menu's buttons show that no ad screen was left covering
				// it.
				Assert.StartsWith("tapped", Fingers.Tap("Options_Button"));
				Engine.RunFrames(30);
				Assert.StartsWith("tapped", Fingers.Tap("Sound_Button"));
				Assert.DoesNotContain(Engine.Errors, e => e.ToString().Contains("AdvertManager"));
			}
			finally
			{
				BuildSettings.BuildAdvertising = HVBuildAdvertising.None;
			}
		}
	}
}
