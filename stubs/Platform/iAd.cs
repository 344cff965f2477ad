// Stand-in for Prime31's iAd plug-in: AdBinding, with only the members the game calls. No ad ever loads:
// isInterstitalLoaded is false and there is no banner to destroy.
public static class AdBinding
{
	public static void destroyAdBanner()
	{
	}

	public static bool isInterstitalLoaded()
	{
		return false;
	}
}
