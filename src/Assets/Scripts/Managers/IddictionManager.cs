using UnityEngine;

// The game's wrapper over the Iddiction cross-promotion plug-in (Android Latin America builds): reports the
// player's progress to it.
public static class IddictionManager
{
	private const string EVENT_LEVEL_SUCCESS = "level_success";

	public static void Event_Level_Success()
	{
		// Each call sends one event under this fixed name.
		IddictionBinding.trackEvent(EVENT_LEVEL_SUCCESS);
	}
}
