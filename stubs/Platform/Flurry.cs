// Stand-in for Prime31's Flurry analytics plug-in: FlurryBinding, with only the members the game calls.
// Nothing is sent anywhere: every event is kept, in the order it was logged, in LoggedEvents (name and a copy of
// its parameters or null), for tests to read or clear.
using System.Collections.Generic;

public static class FlurryBinding
{
	public sealed class LoggedEvent
	{
		public readonly string name;
		/// <summary>A copy of the parameters given, or null for an event logged without parameters.</summary>
		public readonly Dictionary<string, string> parameters;

		internal LoggedEvent(string name, Dictionary<string, string> parameters)
		{
			this.name = name;
			this.parameters = parameters == null ? null : new Dictionary<string, string>(parameters);
		}
	}

	/// <summary>Every event given, in order (for tests).</summary>
	public static readonly List<LoggedEvent> LoggedEvents = new List<LoggedEvent>();

	public static void startSession(string apiKey) { }

	/// <summary>
	/// isTimed is ignored here; in Flurry it starts an event that stays timed until it is ended.
	/// </summary>
	public static void logEvent(string eventName, bool isTimed)
	{
		LoggedEvents.Add(new LoggedEvent(eventName, null));
	}

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		LoggedEvents.Add(new LoggedEvent(eventName, parameters));
	}
}
