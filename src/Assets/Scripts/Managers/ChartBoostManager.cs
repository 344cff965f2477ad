using UnityEngine;

// The game's wrapper over the Chartboost ad plug-in: an interstitial when the player leaves or completes a level.
public class ChartBoostManager
{
	private const string LOCATION_LEAVING_LEVEL = "Leaving Level";
	private const string LOCATION_LEVEL_COMPLETE = "Level Complete";

	public void OnLeavingGameLevel()
	{
		ShowInterstitial(LOCATION_LEAVING_LEVEL);
	}

	public void OnCompletingGameLevel()
	{
		ShowInterstitial(LOCATION_LEVEL_COMPLETE);
	}

	// Shows the ad when one is ready, else asks for one for the next time.
	private void ShowInterstitial(string location)
	{
		// When nothing is cached for a location, the call only caches, so no ad shows that time.
		if (ChartboostBinding.hasCachedInterstitial(location))
		{
			ChartboostBinding.showInterstitial(location);
		}
		else
		{
			ChartboostBinding.cacheInterstitial(location);
		}
	}
}
