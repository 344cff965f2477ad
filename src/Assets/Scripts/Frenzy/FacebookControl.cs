using UnityEngine;
using System;

// The game's wrapper over the Facebook plug-in, which is not part of this build: the player is never signed
// in, signing in fails and FacebookStateChanged says so (LoggedOut), friend lists are empty and posts fail.
public static class FacebookControl
{
	public enum FacebookState
	{
		LoggedIn,
		LoggedOut
	}
	
	public static event Action<FacebookState> FacebookStateChanged;
	
	public static FacebookState GetState()
	{
		return FacebookState.LoggedOut;
	}
	
	public static bool IsLoggedIn()
	{
		return GetState() == FacebookState.LoggedIn;
	}
	
	public static void Login()
	{
		Debug.Log("Facebook login failed: Facebook is not available.");
		ReportState();
	}
	
	public static void Logout()
	{
		ReportState();
	}
	
	private static void ReportState()
	{
		if (FacebookStateChanged != null)
		{
			FacebookStateChanged(GetState());
		}
	}
	
	// The friends who play and those who could be invited: no one.
	public static void GetFriends(bool init, Action<Friend[], Friend[]> callback)
	{
		callback(new Friend[0], new Friend[0]);
	}
	
	// The player, as Facebook knows them: no name and no score.
	public static void GetMe(bool init, Action<Friend> callback)
	{
		Friend me = GameCenterControl.GetPlayer();
		me.dataSource = ScoreDataSource.Facebook;
		callback(me);
	}
	
	public static void PostScore(int score, Action<bool> callback)
	{
		Fail("score " + score, callback);
	}
	
	public static void PostToWall(Action<bool> callback)
	{
		Fail("wall post", callback);
	}
	
	public static void PostToFriends(Action<bool> callback)
	{
		Fail("post to friends", callback);
	}
	
	public static void InviteFriend(Friend friend)
	{
		Debug.Log("Facebook invite to " + friend.name + " not sent: not logged in.");
	}
	
	// Every request is answered at once, so no callback is ever left waiting to be dropped.
	public static void ClearCallbacks()
	{
	}
	
	private static void Fail(string what, Action<bool> callback)
	{
		Debug.Log("Facebook " + what + " not posted: not logged in.");
		if (callback != null)
		{
			callback(false);
		}
	}
}
