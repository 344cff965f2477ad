using UnityEngine;

// The Lite build's upsell: the banner over the pause and results panels and the link to the paid version.
public static class LiteManager
{
	public delegate void LiteBannerDelegate();

	private static LiteBannerDelegate bannerTapped;

	// Shows the banner; pImmediate skips its slide-in; a tap on it calls pTapped.
	public static void Banner_Show(bool pImmediate, LiteBannerDelegate pTapped)
	{
		// Only the tap handler is kept; a later call replaces it.
		bannerTapped = pTapped;
	}

	public static void Banner_Hide(bool pImmediate)
	{
		bannerTapped = null;
	}

	public static void LiteBannerDelegate_Pause()
	{
		AnalyticsManager.Lite_Set(AnalyticsManager.AnalyticsLite.BannerPause);
		LinkToPaidVersion();
	}

	public static void LiteBannerDelegate_Results()
	{
		AnalyticsManager.Lite_Set(AnalyticsManager.AnalyticsLite.BannerResults);
		LinkToPaidVersion();
	}

	// The store page of the full game for this build's store.
	public static void LinkToPaidVersion()
	{
		string url = "http://tinyurl.com/BagItHD";
		// Android builds, Samsung included, open the store app by package key; every other build
		// opens the web link.
		if (BuildSettings.BuildTarget == HVBuildTarget.Android || BuildSettings.BuildTarget == HVBuildTarget.SamsungAndroid)
		{
			url = "market://details?id=" + BuildSettings.ANDROID_PUBLISHING_KEY;
		}
		WWWManager.OpenURL(url);
	}
}
