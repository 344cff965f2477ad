using UnityEngine;
using System;

// One row of the Frenzy leaderboard: a friend from Facebook or Game Center, the player, or one of the game's
// made-up friends (FrenzyLeaderboard.fakeFriends, set in the inspector).
[Serializable]
public class Friend
{
	public string name;
	public string userId;
	public int score;
	public bool plays;
	public bool isPlayer;
	public bool isFake;
	public ScoreDataSource dataSource;
	
	public event Action<Texture2D> PictureUpdated;
	
	// Asks for the friend's picture; the answer comes through PictureUpdated. No sign-in service serves
	// pictures in this build, so the answer is none (null), and the default picture shows.
	public void GetPicture()
	{
		if (PictureUpdated != null)
		{
			PictureUpdated(null);
		}
	}
}
