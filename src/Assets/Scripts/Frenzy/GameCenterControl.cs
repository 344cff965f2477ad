using UnityEngine;
using System;

// The game's wrapper over Game Center, which is not part of this build: it is not available, signing in fails
// and GameCenterStateChanged says so (LoggedOut), friend and score lists are empty and nothing is posted.
public static class GameCenterControl
{
	public enum GameCenterState
	{
		LoggedIn,
		LoggedOut
	}
	
	public static event Action<GameCenterState> GameCenterStateChanged;
	
	public static bool IsAvailable()
	{
		return false;
	}
	
	public static bool IsLoggedIn()
	{
		return false;
	}
	
	public static void Login()
	{
		Debug.Log("Game Center login failed: Game Center is not available.");
		if (GameCenterStateChanged != null)
		{
			GameCenterStateChanged(GameCenterState.LoggedOut);
		}
	}
	
	public static void GetFriends(Action<Friend[]> callback)
	{
		callback(new Friend[0]);
	}
	
	public static void GetScores(Action<Friend[]> callback, string boardId)
	{
		callback(new Friend[0]);
	}
	
	// The local player, as Game Center knows them: no name and no score.
	public static Friend GetPlayer()
	{
		return new Friend { name = string.Empty, userId = string.Empty, plays = true, isPlayer = true, dataSource = ScoreDataSource.GameCenter };
	}
	
	public static void PostScore(int score, string boardId)
	{
		Debug.Log("Game Center score " + score + " not posted to " + boardId + ": not logged in.");
	}
	
	public static void SendChallenge(int score, string boardId, string[] playerIds, string message)
	{
		Debug.Log("Game Center challenge not sent: not logged in.");
	}
	
	// Every request is answered at once, so no callback is ever left waiting to be dropped.
	public static void ClearCallbacks()
	{
	}
}
