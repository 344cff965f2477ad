// Stand-in for the Iddiction cross-promotion plug-in's binding: no promotion network here; the events it is
// given are kept, nothing is shown.
using System.Collections.Generic;

public static class IddictionBinding
{
	public static readonly List<string> trackedEvents = new List<string>();

	public static void trackEvent(string eventName) { trackedEvents.Add(eventName); }
}
