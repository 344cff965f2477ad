using UnityEngine;

// The game's wrapper over the social gaming platform of the build (Game Center, SkyNet or OpenFeint): player
// sign-in, leaderboards, achievements and the platform's dashboard. None of these services answers here: no
// platform is available and the player is never signed in, so every caller takes its "not signed in" branch.
public static class SocialGamingManager
{
	public enum SocialPlatform
	{
		None,
		GameCenter,
		SkyNet,
		OpenFeint
	}

	// Sign-in is tried by itself at boot only this many times; the player can always ask for it.
	private const int MAX_AUTO_AUTHENTICATE_ATTEMPTS = 3;

	private static bool playerAuthenticated = false;

	/// <summary>
	/// None when the build has no social gaming. Apple targets map to GameCenter, and SkyNet and
	/// ChinaMobile map to SkyNet. Every other target gets None, and OpenFeint is never returned.
	/// </summary>
	public static SocialPlatform PrimaryPlatform
	{
		get
		{
			if (BuildSettings.BuildSocialGaming == HVBuildSocialGaming.None)
			{
				return SocialPlatform.None;
			}
			switch (BuildSettings.BuildTarget)
			{
				case HVBuildTarget.iPhone:
				case HVBuildTarget.iOSUniversal:
				case HVBuildTarget.iOS:
				case HVBuildTarget.Apple:
					return SocialPlatform.GameCenter;
				case HVBuildTarget.SkyNet:
				case HVBuildTarget.ChinaMobile:
					return SocialPlatform.SkyNet;
			}
			return SocialPlatform.None;
		}
	}

	#region Player

	// Whether the platform's service can be reached on this device; none can here.
	public static bool IsSocialPlatformAvailable(SocialPlatform pPlatform)
	{
		return false;
	}

	public static bool IsPlayerAuthenticated()
	{
		return playerAuthenticated;
	}

	public static void TryAuthenticatePlayer()
	{
		int attempts = Managers.Profile.Settings_GetGameCenterAttempts();
		if (attempts < MAX_AUTO_AUTHENTICATE_ATTEMPTS)
		{
			// The count is written to the profile before the attempt, so an attempt that fails
			// still uses up one of the three.
			Managers.Profile.Settings_SetGameCenterAttempts(attempts + 1);
			AuthenticatePlayer();
		}
	}

	public static void AuthenticatePlayer()
	{
		// IsSocialPlatformAvailable always returns false, so this always leaves the player signed
		// out.
		playerAuthenticated = IsSocialPlatformAvailable(PrimaryPlatform);
		if (!playerAuthenticated)
		{
			Util.Log("SocialGamingManager: " + PrimaryPlatform + " is not available; the player is not signed in.");
		}
	}

	public static void Dashboard_Show()
	{
		// The Show methods only try to sign in; no dashboard, achievement or leaderboard view is
		// opened.
		if (!playerAuthenticated)
		{
			AuthenticatePlayer();
		}
	}

	#endregion

	#region Achievements

	public static void Achievements_Show()
	{
		if (!playerAuthenticated)
		{
			AuthenticatePlayer();
		}
	}

	#endregion

	#region Leaderboards

	public static bool Leaderboards_Available()
	{
		return playerAuthenticated;
	}

	// The leaderboard of a one-shift pack (Ultimate Bagger, Endless Rampage, Power Surge, Frenzy); empty for others.
	public static string Leaderboards_LeaderboardIDFromPack(ShiftPack pPack)
	{
		// Null packs and packs with zero or several shifts get an empty ID. A one-shift pack with
		// id 7 gets "<bundleID>.leaderboard.pack7".
		if (pPack == null || pPack.shifts.Count != 1)
		{
			return string.Empty;
		}
		return Settings.Debug.bundleID + ".leaderboard.pack" + pPack.id;
	}

	public static void Leaderboards_Show(string pLeaderboardID)
	{
		if (!playerAuthenticated)
		{
			AuthenticatePlayer();
		}
	}

	public static void Leaderboards_ReportScore(string pLeaderboardID, int pScore)
	{
		// Scores are only logged, and only for a signed-in player.
		if (playerAuthenticated)
		{
			Util.Log("SocialGamingManager: score " + pScore + " to " + pLeaderboardID);
		}
	}

	public static void Leaderboards_ReportScore_Stars(int pStars)
	{
		Leaderboards_ReportScore(Settings.Debug.bundleID + ".leaderboard.stars", pStars);
	}

	public static void Leaderboards_ReportScore_Medals(int pMedals)
	{
		Leaderboards_ReportScore(Settings.Debug.bundleID + ".leaderboard.medals", pMedals);
	}

	#endregion
}
