/*
 * Checks popups in the frontend: how queued popups follow one another and take touches, the reward
 * popup shown at boot for a profile with enough stars, and the rating prompt. A profile from an
 * earlier game is written as key=value lines straight into a new save folder, and that folder is
 * then booted.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class FrontendPopupTests
	{
		// A save folder holding a profile from an earlier game.
		static string SavedGame(string profile)
		{
			string dir = Path.Combine(Path.GetTempPath(), "bagit-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "profile0.txt"), "name=profile0\n" + profile);
			return dir;
		}

		[Fact]
		public void QueuedPopupsShowOneAtATimeInTheirOrder()
		{
			Frontend.Boot();
			PopupCatalog.Popup_GameCenter_LoginError();
			PopupCatalog.Popup_IAP_Upsell();
			PopupCatalog.Popup_Coins_Freebie(100);
			PopupCatalog.Popup_LeaderboardReset_Failure(50);
			Engine.RunFrames(15);
			// All four popups stay in the queue while the front one shows; a tap anywhere else
			// falls on its overlay.
			Assert.Equal(4, PopupManager.GetPopupQueueLength());
			Assert.Equal("Not signed in", Frontend.Text("Title"));
			Game.Tap("Info_Button");	// the popup's overlay takes the touch
			Assert.Equal(GameState.MAIN_MENU, Managers.Game.gameState);

			Game.Tap("Popup_Right_Button");
			Engine.RunFrames(15);
			Assert.Equal("Unlock everything", Frontend.Text("Title"));
			Game.Tap("Popup_Left_Button");
			Engine.RunFrames(15);
			Assert.Contains("100", Frontend.Text("Message"));
			Game.Tap("Popup_Left_Button");
			Engine.RunFrames(15);
			// The fourth popup is a tutorial one, with OK on its left button.
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<TutorialPopup>());
			Assert.Equal("OK", Frontend.Text("Popup_Left_Button"));
			Game.Tap("Popup_Left_Button");
			Engine.RunFrames(15);
			// Once the last popup is closed, the queue is empty and no popup button shows.
			Assert.Equal(0, PopupManager.GetPopupQueueLength());
			Assert.False(Frontend.Shows("Popup_Left_Button"));
		}

		[Fact]
		public void EnoughStarsAtStartUnwrapARewardThatLeadsToTheNewPack()
		{
			// Three stars on the first shift of pack 1 are enough for the unlock reward at boot.
			Frontend.Boot(SavedGame("1_unlocked=True\n1-0_unlocked=True\n1-0_stars=3\n"));
			Assert.Equal("Unlocked!", Frontend.Text("Title"));
			Assert.False(Frontend.Shows("Popup_Right_Button"));

			// The right button stays hidden until the ribbon is dragged; the drag helper reports
			// success with a text starting with dragged.
			Assert.StartsWith("dragged", BagIt.Player.Fingers.Drag("Reward_Ribbon", new Vector2(352f, 100f)));
			Engine.RunFrames(30);
			Assert.Equal("Rampage is open! Smash groceries for points.", Frontend.Text("Message"));
			Game.Tap("Popup_Right_Button");
			Engine.RunFrames(15);
			Assert.Equal(GameState.PACK_SELECT, Managers.Game.gameState);
			Assert.Equal(2, Managers.Game.currentShiftPack.id);
		}

		[Fact]
		public void RatingPromptShowsOncePerSessionAndRateOpensTheStore()
		{
			Frontend.Boot(SavedGame("analyticsTotalTime=8000\n"));
			// A total time of 8000 in the profile makes the prompt due; the second call in the
			// same session returns false and queues nothing more.
			Assert.True(RatingManager.Process(true, false, false, null));
			Assert.False(RatingManager.Process(true, false, false, null));
			Engine.RunFrames(15);
			Assert.Equal(1, PopupManager.GetPopupQueueLength());
			Assert.Equal("Enjoying Bag It? A quick rating helps us a lot!", Frontend.Text("Message"));

			Game.Tap("Popup_Right_Button");
			// Rate opens the store page, marks the profile as rated and achieves the rating
			// achievement.
			Assert.Equal("http://tinyurl.com/BagItHD", Application.LastOpenedURL);
			Assert.Equal(RatingManager.RatingState.Rated, Managers.Profile.Rating_State_Get());
			Assert.True(AchievementManager.instance.achGameRateTheGame.IsAchieved());
		}
	}
}
