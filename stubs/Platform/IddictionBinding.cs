// Stand-in for the Iddiction cross-promotion plug-in's binding: no promotion network here; the events it is
// given go nowhere, nothing is shown.
public static class IddictionBinding
{
	public static void trackEvent(string eventName) { }
}
