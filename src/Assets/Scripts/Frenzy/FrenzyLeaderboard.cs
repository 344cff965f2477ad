/*
 * Runs a friends leaderboard screen that lists either Facebook or Game Center scores in a fixed
 * pool of list rows built once in Awake. Start, the login buttons, the source toggles and the two
 * services' state-change events all either show the login panel with placeholder friends or store
 * a source choice in the profile and call Populate. Populate clears the rows, shows a spinning
 * overlay and makes an asynchronous request. Its callbacks sort friends by descending score,
 * insert the player, fill rows through AddEntry and hide the overlay. After each Facebook fill,
 * stored rank data and the live score decide whether to post a baseline score of 1 and pay a
 * currency reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrenzyLeaderboard : MonoBehaviour
{
	/// <summary>
	/// Keys for CurrencyManager.GetAmount: the reward per active player for rank 1, 2, 3 or any
	/// other rank, the cap on that multiplied reward, and the flat amount paid when the player was
	/// unranked.
	/// </summary>
	private const string LEADERBOARD_RESET_FIRST_KEY = "Facebook_Leaderboard_#1";
	private const string LEADERBOARD_RESET_SECOND_KEY = "Facebook_Leaderboard_#2";
	private const string LEADERBOARD_RESET_THIRD_KEY = "Facebook_Leaderboard_#3";
	private const string LEADERBOARD_RESET_PLACED_KEY = "Facebook_Leaderboard_Placed";
	private const string LEADERBOARD_RESET_MAX_REWARD_KEY = "Facebook_Leaderboard_Max_Reward";
	private const string LEADERBOARD_RESET_NO_SCORE_KEY = "Facebook_Leaderboard_No_Score";
	
	/// <summary>
	/// Stored in the profile as an int; Undecided, value 0, means no source has been chosen and
	/// leads Start and RefreshPlayerScore to show the login panel.
	/// </summary>
	private enum LeaderboardType
	{
		Undecided,
		Facebook,
		GameCenter		
	}
		
	/// <summary>
	/// Number of rows created in InitLeaderboard; it caps how many friends any fill can show and is
	/// the upper clamp in SortEntry.
	/// </summary>
	public int leaderboardEntryLimit = 60;
	
	public GameObject leaderboardSection;
	
	public GameObject processingOverlay;
	public GameObject processingIcon;
	
	public GameObject toggleSection;
	public GameObject frameBlender;
	public UIButton3D facebookToggleButton;
	public UIButton3D gamecenterToggleButton;
	public SpriteRoot facebookToggleIcon;
	public SpriteRoot facebookToggleGlow;
	public SpriteRoot gamecenterToggleIcon;
	public SpriteRoot gamecenterToggleGlow;
	
	public UIScrollList leaderboardScrollList;
	public GameObject leaderboardEntryPrefab;
	public GameObject facebookLoginPrefab;
	public GameObject gameCenterLoginPrefab;
	public GameObject facebookGameCenterLoginPrefab;

	/// <summary>
	/// Placeholders listed beside the login panel; ShowLogin loads index 0 with the current shift's
	/// high score, and indices from 1 pad short Game Center lists.
	/// </summary>
	public Friend[] fakeFriends;
	
	/// <summary>
	/// One component per scroll-list row; a row is empty when GetFriend returns null, and AddEntry
	/// fills the first such row.
	/// </summary>
	private FrenzyLeaderboardEntry[] entries;
	
	private GameObject loginGO;
	private UIButton3D fbLoginButton;
	private UIButton3D gcLoginButton;
	
	/// <summary>
	/// Set by ShowProcessing and cleared by HideProcessing; while set, Update spins the processing
	/// icon.
	/// </summary>
	private bool processing = false;

	/// <summary>
	/// Passed to FacebookControl.GetFriends and GetMe; it becomes false after the first completed
	/// Facebook fill, so later calls pass false.
	/// </summary>
	private bool needInitFacebookFriends = true;
	
	void Awake()
    {		
		// Publishes this instance on FrenzyMode.inst, then builds the rows and login panel and
		// starts with the overlay hidden.
		FrenzyMode.inst.leaderboard = this;
		InitLeaderboard();
		InitLogin();
		HideProcessing();
	}
	
	private IEnumerator Start()
	{
		// Start is a coroutine; yielding one frame defers the list reposition and the
		// login-or-populate decision to the next frame.
		yield return null;
		leaderboardScrollList.RepositionItems();
		
		PositionUIForScreenWidth();
		
		// Populates only when a service is logged in and a source was chosen earlier; every other
		// case lists placeholder friends under the login panel.
		if (FacebookControl.GetState() == FacebookControl.FacebookState.LoggedIn || GameCenterControl.IsLoggedIn())
		{
			if (GetActiveLeaderboard() != LeaderboardType.Undecided)
			{
				Populate();
			}
			else
			{
				ShowLogin();
			}
		}
		else
		{
			ShowLogin();
		}
		
		RefreshToggleState();
	}
	
	void OnEnable()
	{
		// Subscriptions last only while the component is enabled.
		EnableCallbacks();
	}
	
	void OnDisable()
	{
		DisableCallbacks();
	}
	
	void Update()
	{
		UpdateProcessing();			
	}
		
	private void InitLeaderboard()
	{
		// Each row is created from the entry prefab inside the scroll list and given a 1-based
		// index, so with the default limit of 60 the rows get 1 through 60.
		UIListItemContainer[] items = new UIListItemContainer[leaderboardEntryLimit];
		entries = new FrenzyLeaderboardEntry[leaderboardEntryLimit];
		
		for (int i=0; i < items.Length; ++i)
		{			
			items[i] = leaderboardScrollList.CreateItem(leaderboardEntryPrefab) as UIListItemContainer;
			entries[i] = items[i].GetComponent<FrenzyLeaderboardEntry>();
			entries[i].SetIndex(i + 1);
		}		
	}
	
	private void InitLogin()
	{
		// Facebook login is on unless the build language is Chinese; Game Center login is on when
		// the service is available or in the Windows editor, and the pair selects one of three
		// login prefabs.
		bool enableFacebookLogin = true;
		bool enableGameCenterLogin = false;
		
		if (GameCenterControl.IsAvailable() || Application.platform == RuntimePlatform.WindowsEditor)
		{
			enableGameCenterLogin = true;
		}
		
		if (BuildSettings.BuildLanguage == HVBuildLanguage.Chinese)
		{
			enableFacebookLogin = false;
		}
		
		if (enableGameCenterLogin && enableFacebookLogin)
		{
			loginGO = Instantiate(facebookGameCenterLoginPrefab) as GameObject;
			
			// In the combined prefab buttons are told apart by "FB" or "GC" in their names; a
			// button matching neither stays unassigned.
			UIButton3D[] btns = loginGO.GetComponentsInChildren<UIButton3D>();
			
			for (int i = 0; i < btns.Length; ++i)
			{
				if (btns[i].name.Contains("FB"))
				{
					fbLoginButton = btns[i];
				}
				else if (btns[i].name.Contains("GC"))
				{
					gcLoginButton = btns[i];
				}
			}
		}
		else if (enableFacebookLogin && !enableGameCenterLogin)
		{
			loginGO = Instantiate(facebookLoginPrefab) as GameObject;
			fbLoginButton = loginGO.GetComponentInChildren<UIButton3D>();
		}
		else if (enableGameCenterLogin && !enableFacebookLogin)
		{
			loginGO = Instantiate(gameCenterLoginPrefab) as GameObject;
			gcLoginButton = loginGO.GetComponentInChildren<UIButton3D>();
		}
			
		loginGO.transform.parent = transform;
		loginGO.transform.localPosition = Vector3.zero;
		
		// Single-service prefabs assign only one of the two buttons, hence the null checks.
		if (fbLoginButton != null)
		{
			fbLoginButton.SetInputDelegate(FacebookLoginButtonDelegate);
		}
		
		if (gcLoginButton != null)
		{
			gcLoginButton.SetInputDelegate(GameCenterLoginButtonDelegate);
		}
	}
	
	private void PositionUIForScreenWidth()
	{
		// The toggle icons go halfway out to the left and right view edges: with a view spanning
		// world x -8 to 8, the Facebook icon's local x becomes -4 and the Game Center icon's 4.
		Vector3 orthoBottomLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
		Vector3 orthoTopRight = Camera.main.ViewportToWorldPoint(Vector3.one);
		
		Vector3 localPos;
		
		localPos = facebookToggleIcon.transform.localPosition;
		localPos.x = orthoBottomLeft.x / 2f;
		facebookToggleIcon.transform.localPosition = localPos;
		
		localPos = gamecenterToggleIcon.transform.localPosition;
		localPos.x = orthoTopRight.x / 2f;
		gamecenterToggleIcon.transform.localPosition = localPos;
	}
	
	private void SetActiveLeaderboardType(LeaderboardType pActiveLeaderboardType)
	{
		// Persists the choice, then refreshes the toggles so their glow matches it.
		Managers.Profile.ActiveLeaderboardType_Set((int)pActiveLeaderboardType);
		RefreshToggleState();
	}
	
	private LeaderboardType GetActiveLeaderboard()
	{
		return (LeaderboardType)Managers.Profile.ActiveLeaderboardType_Get();		
	}
	
	private void RefreshToggleState()
	{
		// With neither service logged in there is nothing to toggle between, so the toggles are
		// hidden.
		if (!(FacebookControl.IsLoggedIn() || GameCenterControl.IsLoggedIn()))
		{
			toggleSection.SetActiveRecursively(false);
			return;
		}
		
		// Without Game Center, or in Chinese builds where Facebook login is off, only one source
		// is offered; the frame blender shows instead of the toggles.
		if (!GameCenterControl.IsAvailable() || BuildSettings.BuildLanguage == HVBuildLanguage.Chinese)
		{
			toggleSection.SetActiveRecursively(false);
			frameBlender.SetActiveRecursively(true);
		}
		else
		{				
			toggleSection.SetActiveRecursively(true);
			frameBlender.SetActiveRecursively(false);			
			
			facebookToggleButton.SetInputDelegate(FacebookToggleButtonDelegate);						
			gamecenterToggleButton.SetInputDelegate(GameCenterToggleButtonDelegate);
			
			// The glow marks the active source; Undecided falls back to the single-source layout.
			switch (GetActiveLeaderboard())
			{
				case LeaderboardType.Facebook:
					facebookToggleGlow.Hide(false);
					gamecenterToggleGlow.Hide(true);
					break;
				case LeaderboardType.GameCenter:
					facebookToggleGlow.Hide(true);
					gamecenterToggleGlow.Hide(false);
					break;
				case LeaderboardType.Undecided:
					toggleSection.SetActiveRecursively(false);
					frameBlender.SetActiveRecursively(true);
					break;
			}
		}
	}
	
	private void Clear()
	{
		// Empties every row; AddEntry relies on this to fill from the first row down.
		for (int i=0; i < entries.Length; ++i)
		{
			entries[i].RemoveFriend();	
		}
	}
	
	private void ShowLogin()
	{	
		Clear();
		loginGO.SetActiveRecursively(true);
		toggleSection.SetActiveRecursively(false);
		
		// The first placeholder shows the player's own high score for the current shift when a
		// shift and its data exist.
		if (fakeFriends.Length >= 1 && Managers.Game.currentShift != null)
		{
			ShiftData data = Managers.Game.currentShift.shiftData;
			if (data != null)
			{
				fakeFriends[0].score = data.highScore;
			}
		}

		// Populate FB leaderboard with game provided "fakeFriends"
		for (int i = 0; i < fakeFriends.Length; i++)
		{
			// Flagged fake so the Game Center fill never shows a brag button on them.
			fakeFriends[i].isFake = true;
			AddEntry(fakeFriends[i]);
		}

		leaderboardScrollList.ScrollToItem(0, 0.5f);

		HideProcessing();
	}
	
	private void Populate()
	{
		Clear();
		loginGO.SetActiveRecursively(false);
		ShowProcessing();
		
		// Re-reads the stored source, which the login and toggle handlers set just before calling
		// here.
		if (GetActiveLeaderboard() == LeaderboardType.Facebook)
		{
			// The callback receives two lists, friends who play and friends to invite.
			FacebookControl.GetFriends(needInitFacebookFriends, OnReceivedFacebookFriends);
		}
		else if (GetActiveLeaderboard() == LeaderboardType.GameCenter)
		{
			// Fetch friends, and their scores
			GameCenterControl.GetFriends
			(
				delegate(Friend[] pFriends)
				{
					// Scores are requested only after the friend fetch completes, for the
					// leaderboard ID of the current shift pack.
					GameCenterControl.GetScores(OnReceivedGameCenterFriendsAndScores
					                            , SocialGamingManager.Leaderboards_LeaderboardIDFromPack(Managers.Game.currentShiftPack));
				}
			);
		}
	}
	
	private void OnReceivedFacebookFriends(Friend[] pPlayingFriends, Friend[] pInviteFriends)
	{
		// Drops the result if the user switched to Game Center while the request was pending.
		if (GetActiveLeaderboard() != LeaderboardType.Facebook)
		{
			return;
		}
		
		Clear();
		
		// Playing friends plus invitees plus the player, capped at the row count: 3 playing and 10
		// invitees give 14 slots, 40 and 40 give 60.
		int availableSlots = Mathf.Min(leaderboardEntryLimit, pPlayingFriends.Length + pInviteFriends.Length + 1);
		
		FacebookControl.GetMe(needInitFacebookFriends,
			delegate(Friend me)
			{
				int playerIndex = -1;
				
				List<Friend> playing = new List<Friend>(pPlayingFriends);
				
				// Sorts by descending score; the comparer returns only -1 or 1.
				playing.Sort(
					delegate(Friend x, Friend y)
					{
						if (x.score > y.score)
						{
							return -1;
						}
						return 1;
					}
				);
				
				// The player goes before the first friend scoring at or below them, so ties rank
				// the player higher: scores 900, 500, 500 with the player on 500 put the player at
				// index 1.
				for (int i=0; i < playing.Count; i++)
				{
					if (playing[i].score <= me.score)
					{
						playing.Insert(i, me);
						playerIndex = i;
						break;
					}
				}
				
				// If every friend outscores the player, the player goes last.
				if (playerIndex == -1)
				{
					playing.Add(me);
				}
				
				pPlayingFriends = playing.ToArray();
				
				for (int i=0; i < pPlayingFriends.Length; i++)
				{
					if (availableSlots == 0)
					{
						break;
					}
					
					// playerIndex is taken again from isPlayer during the fill, so it holds the
					// player's row only if the player fit in the slots.
					if (pPlayingFriends[i].isPlayer)
					{
						playerIndex = i;
					}
					
					AddEntry(pPlayingFriends[i]);
					--availableSlots;
				}
				
				List<Friend> remaining = new List<Friend>(pInviteFriends);
				
				// Each pass picks a random invitee and removes it, so none repeats; the counter
				// only limits passes to the list size.
				for (int i = remaining.Count - 1; i >= 0; i--)
				{
					if (availableSlots == 0)
					{
						break;
					}
					
					Friend friend = remaining[Random.Range(0, remaining.Count)];					
					remaining.Remove(friend);

					AddEntry(friend);
					--availableSlots;
				}
				
				needInitFacebookFriends = false;
				
				HideProcessing();
				// playerIndex stays -1 only when the player did not fit into the available slots.
				if (playerIndex >= 0)
				{
					leaderboardScrollList.ScrollToItem(playerIndex, 0.5f);
				}

				// The reset check runs after every Facebook fill.
				CheckFacebookLeaderboardReset();
			}
		);
	}
	
	private void OnReceivedGameCenterFriendsAndScores(Friend[] pFriends)
	{
		if (GetActiveLeaderboard() != LeaderboardType.GameCenter)
		{			
			return;
		}
		
		Clear();
		
		List<Friend> sortedFriends = new List<Friend>(pFriends);
		// Add fake friends if the number of players (including the current player) is less than 6
		if(sortedFriends.Count < 6)
		{
			// Starts at 1, skipping the placeholder that ShowLogin loads with the player's high
			// score.
			for (int i = 1; i < fakeFriends.Length; ++i)
			{
				sortedFriends.Add(fakeFriends[i]);
			}
		}
		
		sortedFriends.Sort
		(
			delegate(Friend x, Friend y)
			{
				if (x.score > y.score)
				{
					return -1;
				}
				return 1;
			}
		);
		
		Friend player = GameCenterControl.GetPlayer();
		// Defaults to the end of the list; the player then goes before the first entry whose score
		// does not exceed theirs.
		int playerIndex = sortedFriends.Count;
		
		for (int i = 0; i < sortedFriends.Count; i++)
		{
			if (player.score >= sortedFriends[i].score)
			{
				playerIndex = i;
				break;
			}
		}
		
		sortedFriends.Insert(playerIndex, player);
		
		// Populate leaderboard
		int availableSlots = Mathf.Min(leaderboardEntryLimit, sortedFriends.Count);
		
		for (int i = 0; i < sortedFriends.Count; i++)
		{
			if (availableSlots == 0)
			{
				break;
			}

			FrenzyLeaderboardEntry entry = AddEntry(sortedFriends[i]);				

			// A brag button appears only on real friends ranked below the player whose scores the
			// player beats, only when the player scored above 0 and on iOS SDK 6 or later.
			if (entry != null && (i > playerIndex) && !(sortedFriends[i].isFake) && (player.score > 0) && (player.score > sortedFriends[i].score) )
			{
				if (DeviceHelper.GetIOSSdkVersion().major >= 6)			
				{
					entry.ShowBragButton(true);
				}
			}

			--availableSlots;
		}
		
		HideProcessing();
		if (playerIndex >= 0)
		{
			leaderboardScrollList.ScrollToItem(playerIndex, 0.5f);
		}
	}
		
	/// <summary>
	/// Fills the first empty row and returns it, or null when every row is taken.
	/// </summary>
	private FrenzyLeaderboardEntry AddEntry(Friend friend)
	{		
		for (int i=0; i < entries.Length; ++i)
		{
			if (entries[i].GetFriend() == null)
			{
				entries[i].SetFriend(friend);
				return entries[i];
			}
		}
		
		return null;		
	}
	
	/// <summary>
	/// Moves a friend already in the rows to the position its score earns, shifting the rows
	/// between, and returns that position.
	/// </summary>
	private int SortEntry(Friend friendToSort)
	{
		if (friendToSort != null)
		{
			// Stays 0 when the friend is in no row.
			int currentIndex = 0;
			
			for (int i=0; i < entries.Length; ++i)
			{
				if (entries[i].GetFriend() == friendToSort)
				{
					currentIndex = i;
					break;
				}
			}			
			

			// Counts leading rows whose friend outscores this one, stopping at the first that does
			// not or after counting a non-playing friend: rows 900, 700, 400 and a friend on 500
			// give 2.
			int scoreIndex = 0;
			for (int i=0; i < entries.Length; ++i)
			{
				if (friendToSort.score < entries[i].GetFriend().score)
				{
					scoreIndex = i + 1;
				}
				else 
				{
					break;
				}
				
				//if the friend didn't play, don't put them before anyone who did play
				if (!entries[i].GetFriend().plays)
				{
					break;
				}
				
			}
			// Keeps the target between 0 and the row limit.
			scoreIndex = Mathf.Clamp(scoreIndex, 0, leaderboardEntryLimit);
			
			if (scoreIndex != currentIndex)
			{
				entries[currentIndex].RemoveFriend();
				
				Friend waiting = null;
				
				// Moving down: every row after the old position up to the target moves up one,
				// then the friend fills the target.
				if (scoreIndex > currentIndex)
				{
					
					
					Friend displacedFriend = null;
					for (int i = currentIndex + 1; i <= scoreIndex; ++i)
					{
						//set up the waiting card
						displacedFriend = entries[i].GetFriend();
						entries[i].RemoveFriend();
						//wait for it
						entries[i - 1].SetFriend(displacedFriend);
						
					}
					
					entries[scoreIndex].SetFriend(friendToSort);
				}
				else
				{
					// Moving up: the friend takes the target row and each displaced friend is
					// carried one row down until the old row is filled; from row 3 to row 1, rows
					// 1 to 3 become friend, old 1, old 2.
					waiting = friendToSort;
					
					Friend displacedFriend = null;
					for (int i = scoreIndex; i <= currentIndex; ++i)
					{
						
						//set up the waiting card
						displacedFriend = entries[i].GetFriend();					
						entries[i].RemoveFriend();
						//wait for it						
						entries[i].SetFriend(waiting);
						// Game Center friends other than the player get a brag button as they are
						// rewritten.
						if (waiting.dataSource == ScoreDataSource.GameCenter) {
							if (!waiting.isPlayer) {
								entries[i].ShowBragButton(true);
							}
						}
						
						//set next as waiting
						waiting = displacedFriend;
					}
					
				}
				
			}
			else
			{
				// Same position: the friend is written back into its own row.
				entries[currentIndex].SetFriend(friendToSort);
			}
			
			return scoreIndex;
			
		}
		
		return 0;
	}
	
	private void ShowProcessing()
	{
		processingIcon.SetActiveRecursively(true);
		processingOverlay.SetActiveRecursively(true);
		processing = true;
	}
	
	private void HideProcessing()
	{
		processingIcon.SetActiveRecursively(false);				
		processingOverlay.SetActiveRecursively(false);
		processing = false;
	}
	
	private void UpdateProcessing()
	{
		if (processing)
		{
			// Spins the icon 100 degrees per second about z, scaled by frame time so the speed
			// does not depend on frame rate.
			processingIcon.transform.Rotate(0f, 0f, -100f * Time.deltaTime);			
		}
	}
	
	private void EnableCallbacks()
	{
		FacebookControl.FacebookStateChanged += OnFacebookStateChanged;
		GameCenterControl.GameCenterStateChanged += OnGameCenterStateChanged;
	}
	
	private void DisableCallbacks()
	{
		FacebookControl.FacebookStateChanged -= OnFacebookStateChanged;
		GameCenterControl.GameCenterStateChanged -= OnGameCenterStateChanged;		
		
		// Also clears the services' pending callbacks while this screen is disabled.
		FacebookControl.ClearCallbacks();
		GameCenterControl.ClearCallbacks();
	}
	
	private void FacebookLoginButtonDelegate(ref POINTER_INFO ptr)
	{		
		// Only taps act; when logged out, the finished login arrives through
		// OnFacebookStateChanged, which selects Facebook and populates.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (FacebookControl.GetState() == FacebookControl.FacebookState.LoggedOut)
			{
				Debug.Log("Logging in to Facebook.");
				FacebookControl.Login();
			}
			else if (FacebookControl.GetState() == FacebookControl.FacebookState.LoggedIn)
			{
				Debug.Log("Already logged in to Facebook; populating leaderboards.");
				SetActiveLeaderboardType(LeaderboardType.Facebook);
				Populate();
			}
		}
	}
	
	private void GameCenterLoginButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (!GameCenterControl.IsLoggedIn())
			{
				Debug.Log("Logging in to Game Center.");	
				GameCenterControl.Login();
			}
			else
			{
				Debug.Log("Already logged in to Game Center; populating leaderboards.");
				SetActiveLeaderboardType(LeaderboardType.GameCenter);
				Populate();
			}
		}
	}
	
	private void FacebookToggleButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// Acts only when the other source is active, so tapping the active toggle does
			// nothing.
			if (GetActiveLeaderboard() == LeaderboardType.GameCenter)
			{
				Managers.Gui.PlayForwardButtonPress();
			
				if (FacebookControl.IsLoggedIn())
				{
					SetActiveLeaderboardType(LeaderboardType.Facebook);					
					Populate();
				}
				else
				{
					FacebookControl.Login();
				}
			}
		}
	}
	
	private void GameCenterToggleButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{			
			if (GetActiveLeaderboard() == LeaderboardType.Facebook)
			{
				Managers.Gui.PlayForwardButtonPress();
			
				if (GameCenterControl.IsLoggedIn())
				{
					SetActiveLeaderboardType(LeaderboardType.GameCenter);
					Populate();
				}
				else
				{
					GameCenterControl.Login();
				}
			}
		}
	}
	
	/// <summary>
	/// Login selects this source; logout falls back to the other service if it is logged in, else
	/// the login panel.
	/// </summary>
	private void OnFacebookStateChanged(FacebookControl.FacebookState pNewState)
	{
		if (pNewState == FacebookControl.FacebookState.LoggedIn)
		{
			SetActiveLeaderboardType(LeaderboardType.Facebook);
			Populate();
		}
		else if (pNewState == FacebookControl.FacebookState.LoggedOut)
		{	
			if (GameCenterControl.IsLoggedIn())
			{
				SetActiveLeaderboardType(LeaderboardType.GameCenter);
				Populate();
			}
			else
			{
				ShowLogin();
			}
		}
	}
	
	private void OnGameCenterStateChanged(GameCenterControl.GameCenterState pNewState)
	{
		if (pNewState == GameCenterControl.GameCenterState.LoggedIn)
		{
			SetActiveLeaderboardType(LeaderboardType.GameCenter);
			Populate();
		}
		else if (pNewState == GameCenterControl.GameCenterState.LoggedOut)
		{
			if (FacebookControl.IsLoggedIn())
			{
				SetActiveLeaderboardType(LeaderboardType.Facebook);
				Populate();
			}
			else
			{
				ShowLogin();
			}
		}		
	}
	
	private void CheckFacebookLeaderboardReset()
	{
		if (!FacebookControl.IsLoggedIn())
		{
			return;
		}
		
		Debug.Log(">>> Checking Facebook Leaderboard Reset.");
		
		int lastRecordedScore = Managers.Profile.FbLeaderboard_Score_Get();
		bool firstLogin = Managers.Profile.FbLeaderboard_Initial_Get();
		
		// Ranked means a stored score above 1, the baseline posted after a reset, and not the
		// first login.
		bool isRanked = (lastRecordedScore > 1) && !firstLogin;
		Debug.Log(">>> Is the player ranked? " + isRanked);
		
		FacebookControl.GetMe(false,
			delegate(Friend me)
			{	
				int currentScore = me.score;
					
				// First login clears the flag, then either records rank data for a score already
				// on Facebook or posts the baseline 1.
				if (firstLogin)
				{
					Debug.Log(">>> This is the first login.");
				
					Managers.Profile.FbLeaderboard_Initial_Set(false);
					
					if (currentScore > 0)
					{
						Debug.Log(">>> Saving initial login data already on Facebook.");	
						RecordFacebookRankInfo();
					}
					else
					{
						Debug.Log(">>> Posting reset value to Facebook.");
						FacebookControl.PostScore(1, null);	
					}

				}
				else if (currentScore == 0)
				{	
					// A live score of 0 after the first login is treated as a reset; the reward is
					// paid only once posting the baseline succeeds.
					Debug.Log(">>> Leaderboards have been reset.");

					FacebookControl.PostScore(1,
						delegate(bool success)
						{
							if (success)
							{
								Debug.Log(">>> Successfully posted reset value to Facebook.");
																
								if (isRanked)
								{
									int rank = Managers.Profile.FbLeaderboard_Rank_Get();
									int players = Managers.Profile.FbLeaderboard_ActivePlayers_Get();
									int earnings = 0;
									
									// The reward per player depends on rank; rank 0 leaves it at
									// 0. Rank 2 among 5 active players pays five times the
									// second-place amount, then the cap applies.
									if (rank > 0)
									{										
										switch (rank)
										{
											case 1:
												earnings = CurrencyManager.GetAmount(LEADERBOARD_RESET_FIRST_KEY);
												break;
											case 2:
												earnings = CurrencyManager.GetAmount(LEADERBOARD_RESET_SECOND_KEY);
												break;
											case 3:
												earnings = CurrencyManager.GetAmount(LEADERBOARD_RESET_THIRD_KEY);
												break;
											default:
												earnings = CurrencyManager.GetAmount(LEADERBOARD_RESET_PLACED_KEY);
												break;
										}
									}
									
									// Multiply earnings by the number of active players in the leaderboard
									earnings *= players;
									
									// Only reward as much as LEADERBOARD_RESET_MAX_REWARD_KEY
									// This is because of the exploit:
									// One player could bunch a lot of false friends on Facebook to 
									// make the game think there are more active players. => OP with free money
									earnings = Mathf.Min(earnings, CurrencyManager.GetAmount(LEADERBOARD_RESET_MAX_REWARD_KEY));
									
									// Earn returns the amount shown in the popup.
									int totalEarned = CurrencyManager.Earn(earnings, true);
									
									Debug.Log(">>> Player was ranked " + rank + " of " + players + " players. $" + totalEarned + " was earned.");
									PopupCatalog.Popup_LeaderboardReset_Success(lastRecordedScore, rank, players, totalEarned);									
								}
								else
								{
									Debug.Log(">>> Player was not ranked during this period.");
									int totalEarned = CurrencyManager.Earn(CurrencyManager.GetAmount(LEADERBOARD_RESET_NO_SCORE_KEY), true);
									PopupCatalog.Popup_LeaderboardReset_Failure(totalEarned);											
								}
								
								// Stored data goes back to the baseline score, rank 0 and no
								// players, so the next check counts as unranked until
								// RecordFacebookRankInfo runs.
								Managers.Profile.FbLeaderboard_Score_Set(1);
								Managers.Profile.FbLeaderboard_Rank_Set(0);
								Managers.Profile.FbLeaderboard_ActivePlayers_Set(0);								
							}
						}
					);
				}
			}
		);
	}
	
	/// <summary>
	/// Re-sorts the player's row first, then, if Facebook is logged in, ranks the player as the
	/// Facebook fill does and stores score, rank and active-player count.
	/// </summary>
	public void RecordFacebookRankInfo()
	{
		RefreshPlayerScore();
		
		if (!FacebookControl.IsLoggedIn())
		{
			return;
		}
		
		FacebookControl.GetFriends(false,
			delegate(Friend[] playingFriends, Friend[] invitedFriends)
			{
				FacebookControl.GetMe(false,
					delegate(Friend me)
					{
						List<Friend> playing = new List<Friend>(playingFriends);
						
						playing.Sort(
							delegate(Friend x, Friend y)
							{
								if (x.score > y.score)
								{
									return -1;
								}
								return 1;
							}
						);
						
						int playerIndex = -1;
						for (int i=0; i < playing.Count; i++)
						{
							if (playing[i].score <= me.score)
							{
								playing.Insert(i, me);
								playerIndex = i;
								break;
							}
						}
						
						if (playerIndex == -1)
						{
							playing.Add(me);
						}

						int playerScore = me.score;
						int rank = 0;
						int players = 0;
						for (int i=0; i < playing.Count; i++)
						{
							if (playing[i].isPlayer)
							{
								rank = i + 1;
								Debug.Log(">>> Player is at rank " + rank);
							}
							// Active players score above the baseline 1, the player included:
							// friends 900, 300, 1 with the player on 500 give rank 2 of 3.
							if (playing[i].score > 1)
							{
								Debug.Log(">>> " + playing[i].name + " is an active player.");
								players++;
							}
						}
						
						Debug.Log("Player scored " + me.score + ". Rank is " + rank + " of " + players + " players.");
						
						Managers.Profile.FbLeaderboard_Score_Set(playerScore);
						Managers.Profile.FbLeaderboard_Rank_Set(rank);
						Managers.Profile.FbLeaderboard_ActivePlayers_Set(players);
						
					}
				);
			}
		);
	}
	
	public void RefreshPlayerScore()
	{
		// With a source chosen, the player's row is moved to match their current score and
		// scrolled to; with none, the login panel shows.
		LeaderboardType activeType = GetActiveLeaderboard();
		if (activeType != LeaderboardType.Undecided)
		{
			Friend player = null;	
			
			for (int i=0; i < entries.Length; ++i)
			{
				Friend friend = entries[i].GetFriend();
				if (friend != null && friend.isPlayer == true)
				{
					player = friend;
					break;
				}
			}
			
			if (player != null)
			{
				int i = SortEntry(player);
				if ( i >= 0)
				{
					leaderboardScrollList.ScrollToItem(i, 0.5f);
				}
			}
		}
		else
		{
			ShowLogin();
		}
	}
	
	/// <summary>
	/// Enables or disables whichever login buttons exist.
	/// </summary>
	public void EnableButtons(bool pEnabled)
    {
        if (fbLoginButton != null)
        {
            fbLoginButton.controlIsEnabled = pEnabled;
        }

        if (gcLoginButton != null)
        {
            gcLoginButton.controlIsEnabled = pEnabled;
        }
    }
	
}
