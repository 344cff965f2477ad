// Stand-in for the Chartboost ad plug-in's binding: no ad network here, so an interstitial is asked for and
// never arrives; nothing is shown.
using System.Collections.Generic;

public static class ChartboostBinding
{
	public static readonly List<string> requestedLocations = new List<string>();

	public static void cacheInterstitial(string location) { requestedLocations.Add(location); }
	public static bool hasCachedInterstitial(string location) { return false; }
	public static void showInterstitial(string location) { }
}
