// Stand-in for the Chartboost ad plug-in's binding: no ad network here, so an interstitial is asked for and
// never arrives; nothing is shown.
public static class ChartboostBinding
{
	public static void cacheInterstitial(string location) { }
	public static bool hasCachedInterstitial(string location) { return false; }
	public static void showInterstitial(string location) { }
}
