/*
 * Drives one row of a leaderboard list: SetFriend fills the name, score and picture labels from a
 * Friend, and SetIndex sets the rank label and the alternating background colour. Awake creates
 * the logout and brag buttons as children and lays out the row for the screen width before any
 * friend is assigned. The row listens to the friend's PictureUpdated event; SetFriend,
 * RemoveFriend, OnEnable and OnDisable keep that subscription in step with the current friend. The
 * single button's input delegate is shared, so whichever of SetFriend or ShowBragButton runs last
 * decides what a tap does.
 */
using UnityEngine;
using System;

public class FrenzyLeaderboardEntry : MonoBehaviour {

	public Transform leftAlignTransform;
	public SpriteText indexLabel;
	public SpriteText indexLabelShadow;
	public SpriteText nameLabel;
	public LanguageLocaliseSpriteText localizedNameLabel;
	public SpriteText scoreLabel;
	public SpriteText scoreLabelShadow;
	public Transform buttonTransform;
	public UIButton3D button;
	public SpriteBase backgroundSprite;
	public MeshRenderer pictureRenderer;
	public Texture2D defaultPicture;
	public Color[] backgroundColors;
	public Color playerBackgroundColor;
	public GameObject facebookLogoutButtonPrefab;
	public GameObject bragButtonPrefab;
	Friend friend;
	/// <summary>
	/// Starts at -1 until SetIndex is called; RemoveFriend reapplies it to restore the row colour.
	/// </summary>
	int index = -1;
	/// <summary>
	/// Horizontal room between the name label's left edge and the logout button in this row's local
	/// space, less the buffer; it caps both the name width and the score text width.
	/// </summary>
	float maxTextWidth;
	float NAME_LABEL_BUFFER = 1f;
	
	/// <summary>
	/// Show and hide positions are shared by the logout and brag buttons; hiding moves a button 5
	/// units to the right rather than deactivating it.
	/// </summary>
	Vector3 buttonShowPos;
	Vector3 buttonHidePos;
	
	GameObject facebookLogoutButton;
	GameObject bragButton;
	
	void Awake() {
		if (facebookLogoutButtonPrefab != null) {
			facebookLogoutButton = Instantiate(facebookLogoutButtonPrefab) as GameObject;
			facebookLogoutButton.transform.parent = transform;
		}
		if (bragButtonPrefab != null) {
			bragButton = Instantiate(bragButtonPrefab) as GameObject;
			bragButton.transform.parent = transform;
		}
		
		// Layout reads the logout button's bounds, so it must run after the button is instantiated
		// above.
		PositionUIForScreenWidth();
		ShowFacebookButton(false);
		ShowBragButton(false);
		
		// hide picture until download from facebook
		pictureRenderer.material.mainTexture = defaultPicture;
	}
	
	void OnEnable () {
		// Removing the handler before adding it keeps repeated enables from registering it twice.
		if (friend != null) {
			friend.PictureUpdated -= OnFriendPictureUpdated;
			friend.PictureUpdated += OnFriendPictureUpdated;
			// Requests the picture again, since updates raised while the row was disabled were
			// missed.
			friend.GetPicture();
		}
	}
	
	void OnDisable () {
		if (friend != null) {
			friend.PictureUpdated -= OnFriendPictureUpdated;
		}
	}
	
	void PositionUIForScreenWidth() {	
		Vector3 screenLeft = GameObject.Find("Bottom_Left_Slot1").transform.position;
		Vector3 screenRight = GameObject.Find("Bottom_Right_Slot1").transform.position;		
		
		Vector3 newPos = buttonTransform.localPosition;
		newPos.x = screenRight.x + 0.3f;
		buttonTransform.localPosition = newPos;
		buttonShowPos = newPos;
		buttonHidePos = newPos + Vector3.right * 5f;
		
		newPos = leftAlignTransform.localPosition;
		newPos.x = screenLeft.x - 1.2f;
		leftAlignTransform.localPosition = newPos;
		
		// Both points are converted into this row's local space so the width matches the label's
		// local maxWidth.
		maxTextWidth = transform.InverseTransformPoint(facebookLogoutButton.renderer.bounds.min).x - 
										transform.InverseTransformPoint(nameLabel.renderer.bounds.min).x - 
										NAME_LABEL_BUFFER;
		nameLabel.maxWidth = maxTextWidth;
		// Assigning the plain text back makes the label lay it out again under the new maxWidth.
		nameLabel.Text = nameLabel.PlainText; // "reformat" to apply maxwidth to existing text
	}

	void ResizeScoreLabels(string newText) {
		// all resizing happens in here so that you cannnot accidently
		// update the score text without calling ResizeScoreLabels
		scoreLabel.SetCharacterSize(1); // reset text scale				
		float textWidth = scoreLabel.renderer.bounds.size.x;		
		
		if (textWidth > maxTextWidth) {
			// For example, maxTextWidth 4 and a text width of 5 give 0.8, then 0.72 after the
			// bleed margin, so the labels drop to 0.72 of full size; the clamp keeps the result
			// between 0 and 1.
			float factor = (maxTextWidth / textWidth);
			factor *= 0.9f; // allow some bleed		
			float newScale = Mathf.Clamp(scoreLabel.characterSize * factor, 0, 1);
			scoreLabel.SetCharacterSize(newScale);
			scoreLabelShadow.SetCharacterSize(newScale);
		} else {			
			scoreLabel.SetCharacterSize (1);
			scoreLabelShadow.SetCharacterSize (1);
		}
	}
	
	void ShowFacebookButton(bool show) {
		if (show) {
			facebookLogoutButton.transform.localPosition = buttonShowPos;
		} else {
			facebookLogoutButton.transform.localPosition = buttonHidePos;
		}
	}
	
	void SetScoreLabel(string text) {
		scoreLabel.Text = text;
		scoreLabelShadow.Text = text;
		ResizeScoreLabels(text);
	}
	
	#region Button Delegates
	void InviteButtonDelegate (ref POINTER_INFO ptr)
	{ 
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			// Open FB invite who haven't played the game
			FacebookControl.InviteFriend(friend);
		}
	}

	void LogoutButtonDelegate (ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			PopupCatalog.Popup_Facebook_Logout(pPopup => {
				FacebookControl.Logout();
			});
			
		}
	}
	
	void BragButtonDelegate (ref POINTER_INFO ptr)
	{
		// Challenges go only to Game Center friends; the player's own current score is sent as the
		// value to beat.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && friend != null && friend.dataSource == ScoreDataSource.GameCenter) {
			PopupCatalog.Popup_Challenge_Sent(friend.name, Util.FormatScore(GameCenterControl.GetPlayer().score));
			string challenge_complete_text = LanguageManager.String_TryGetValue("GameCenter.Challenge.Prompt");
			challenge_complete_text = challenge_complete_text.Replace ("<POINTS>", Util.FormatScore (GameCenterControl.GetPlayer().score));
			GameCenterControl.SendChallenge(GameCenterControl.GetPlayer().score, SocialGamingManager.Leaderboards_LeaderboardIDFromPack(Managers.Game.currentShiftPack), new string[]{ 
				friend.userId }, challenge_complete_text);

			// Hiding the brag button also clears the tap delegate, so the challenge cannot be sent
			// twice from this row.
			ShowBragButton (false);
		}
	}
	#endregion
	void OnFriendPictureUpdated(Texture2D newPicture) {
		// The callback can arrive after the renderer or its material is gone, so both are checked;
		// a null picture falls back to the default.
		if (pictureRenderer != null && pictureRenderer.material != null) {
			if (newPicture != null) {
				pictureRenderer.material.mainTexture = newPicture;
			} else {
				pictureRenderer.material.mainTexture = defaultPicture;
			}
		}
	}
	
	public void SetFriend(Friend pFriend) {
		// Clears labels, delegate and the old friend's event subscription before the new one is
		// attached.
		RemoveFriend();
		
		friend = pFriend;
		if (pFriend == null) return;

		nameLabel.Hide(false);
		// For fake entries the name is treated as a localisation key instead of display text.
		if (friend.isFake) { // if they aren't a legit friend, then we can't guarantee that they have an actual name -> default to local version of name
			localizedNameLabel.overrideKey = friend.name;
			localizedNameLabel.Refresh();
		} else {
			nameLabel.Text = friend.name;
		}

		friend.PictureUpdated += OnFriendPictureUpdated;
		friend.GetPicture();

		if (!friend.plays) { // friend doesn't play; could be an invite
			scoreLabel.Hide(false);
			scoreLabelShadow.Hide(false);
			if (friend.dataSource == ScoreDataSource.Facebook) {
				LanguageManager.String_SetSpriteText("Leaderboard.Invite", ref scoreLabel, Vector3.zero);
				LanguageManager.String_SetSpriteText("Leaderboard.Invite", ref scoreLabelShadow, Vector3.zero);
				SetScoreLabel(LanguageManager.String_TryGetValue("Leaderboard.Invite"));
			} else {
				SetScoreLabel("- - -");
			}
			if (friend.dataSource == ScoreDataSource.Facebook) {
				button.SetInputDelegate(InviteButtonDelegate);
			}
		} else {			
			scoreLabel.Hide(false);
			scoreLabelShadow.Hide(false);
			// A score of 1 or less shows as dashes; 1234 shows as "1,234" under a culture that
			// groups with commas.
			if (friend.score <= 1) {
				SetScoreLabel("- - -");
			} else {
				SetScoreLabel(friend.score.ToString("N0"));
			}
		}
		
		// The player's own row replaces the index colour; RemoveFriend calls SetIndex to put it
		// back.
		if (friend.isPlayer) {
			backgroundSprite.SetColor(playerBackgroundColor);
			if (friend.dataSource == ScoreDataSource.Facebook) {
				ShowFacebookButton(true);
				button.SetInputDelegate(LogoutButtonDelegate);
			} else {
				ShowFacebookButton(false);
			} 
		} else {
			ShowFacebookButton(false);
		}
	}
	
	public void RemoveFriend() {
		nameLabel.Text = " ";
		scoreLabel.Text = " ";
		scoreLabelShadow.Text = " ";
		if (button != null) {
			button.SetInputDelegate(null);
		}
		if (pictureRenderer != null) {
			pictureRenderer.material.mainTexture = defaultPicture;
		}
		ShowFacebookButton(false);		
		ShowBragButton (false);
				
		if (friend != null) {
			SetIndex(index);
			friend.PictureUpdated -= OnFriendPictureUpdated;
		}
		friend = null;
	}
	
	public Friend GetFriend() {
		return friend;
	}
	
	public void SetIndex(int pIndex) {
		index = pIndex;
		indexLabel.Text = index.ToString();
		indexLabelShadow.Text = index.ToString();
		// The index cycles through the colours; with 3 colours, index 7 uses colours[1].
		backgroundSprite.SetColor(backgroundColors[index % backgroundColors.Length]);
	}

	public void ShowBragButton(bool show){
		if (show) {
			bragButton.transform.localPosition = buttonShowPos;
			button.SetInputDelegate(BragButtonDelegate);
		} else {
			bragButton.transform.localPosition = buttonHidePos;
			button.SetInputDelegate(null);
		}
	}

}
