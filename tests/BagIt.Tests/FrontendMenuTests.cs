/*
 * Drives the frontend's main menu with the Frontend and Game helpers. Each test boots a fresh save
 * folder to the main menu, taps named objects or screen points, and runs frames or waits on the
 * wall clock. It then checks the game state, what shows, texts, the last opened URL and the save
 * file. Tests that reboot with the same folder check what the earlier launch saved. Tests that
 * switch BuildSettings.BuildType put the old value back in a finally block, because every test in
 * the process shares the one engine.
 */
using System.IO;
using BagIt.Server;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class FrontendMenuTests
	{
		[Fact]
		public void BootClosesTheDoorsFadesInAndCountsTheBoot()
		{
			string dir = Frontend.Boot();
			Assert.Equal(0f, GameObject.Find("Door_Left").transform.localPosition.x);
			Assert.Equal(0f, GameObject.Find("Door_Right").transform.localPosition.x);
			Assert.True(Managers.Game.inputActive);
			// The fade runs on the wall clock, so the test waits for it in time rather than in
			// frames; it ends fully transparent.
			Game.WaitUntil(() => GameObject.Find("Fade_Overlay").GetComponent<SimpleSprite>().Color == Color.clear);

			// Booting again in the same folder reads the profile back, so the two launches bring
			// the boot count to 2.
			Frontend.Boot(dir);
			Assert.Equal(2, Managers.Profile.Analytics_BootCount());
		}

		[Fact]
		public void PlayShowsTheModesAndClassicOpensTheDoorsToPackSelect()
		{
			Frontend.Boot();
			Game.Tap("Play_Button");
			Engine.RunFrames(20);
			Assert.True(Frontend.Shows("Challenge_Button"));

			Game.Tap("Classic_Button");
			Engine.RunFrames(10);
			Assert.Equal(GameState.PACK_SELECT, Managers.Game.gameState);
			// The left door starts closed at x 0, so a negative x means it has slid open.
			Assert.True(GameObject.Find("Door_Left").transform.localPosition.x < 0f);
		}

		[Fact]
		public void InfoOpensTheCreditsAndBackReturnsToTheMenu()
		{
			Frontend.Boot();
			Game.Tap("Info_Button");
			Engine.RunFrames(5);
			Assert.Equal(GameState.CREDITS, Managers.Game.gameState);
			Assert.Equal("CREDITS", Frontend.Text("Credits_Title"));
			Assert.False(Frontend.Shows("Play_Button"));

			Game.Tap("Credits_Back_Button");
			Engine.RunFrames(5);
			Assert.Equal(GameState.MAIN_MENU, Managers.Game.gameState);
			Assert.False(Frontend.Shows("Credits_Title"));
			Assert.True(Frontend.Shows("Play_Button"));
		}

		[Fact]
		public void AndroidBackOnTheMenuAsksToQuitAndYesQuits()
		{
			Frontend.Boot();
			// Escape stands in for the Android back key; on the main menu it queues a popup titled
			// Quit?, whose right button is the yes.
			Frontend.Key(KeyCode.Escape);
			Engine.RunFrames(15);
			Assert.Equal("Quit?", Frontend.Text("Title"));

			Game.Tap("Popup_Right_Button");
			Engine.RunFrames(40);
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void OptionsButtonSlidesTheDrawerOutAndBack()
		{
			Frontend.Boot();
			Game.Tap("Options_Button");
			Engine.RunFrames(10);
			// Open, the drawer puts the sound button 2.5 units up, compared to three decimal
			// places; a second tap brings it back to 0.
			Assert.Equal(2.5f, GameObject.Find("Sound_Button").transform.localPosition.y, 3);

			Game.Tap("Options_Button");
			Engine.RunFrames(10);
			Assert.Equal(0f, GameObject.Find("Sound_Button").transform.localPosition.y, 3);
		}

		[Fact]
		public void SoundToggleMutesAndIsReadBackOnTheNextStart()
		{
			string dir = Frontend.Boot();
			Game.Tap("Options_Button");
			Engine.RunFrames(10);
			Game.Tap("Sound_Button");
			// The one sound button mutes both the effects and the music.
			Assert.False(Settings.Audio.sfxEnabled);
			Assert.False(Settings.Audio.musicEnabled);

			// The next start reads the muted setting back from the same folder.
			Frontend.Boot(dir);
			Assert.False(Settings.Audio.sfxEnabled);
		}

		[Fact]
		public void LinkButtonsOpenTheirPagesOncePerInterval()
		{
			Frontend.Boot();
			Game.Tap("Options_Button");
			Engine.RunFrames(10);
			Game.Tap("Feedback_Button");
			Assert.StartsWith("mailto:bagit@", Application.LastOpenedURL);
			Game.Tap("Trailer_Button");
			Assert.EndsWith("bagit/trailer", Application.LastOpenedURL);

			// Feedback was opened shortly before, so this tap falls within the interval and opens
			// nothing, and the last URL is still the trailer's. After 30 frames, feedback opens
			// again.
			Game.Tap("Feedback_Button");
			Assert.EndsWith("bagit/trailer", Application.LastOpenedURL);
			Engine.RunFrames(30);
			Game.Tap("Feedback_Button");
			Assert.StartsWith("mailto:bagit@", Application.LastOpenedURL);
		}

		[Fact]
		public void AchievementsButtonShowsTheListAndBackReturnsToTheMenu()
		{
			Frontend.Boot();
			// The rating achievement is bumped by one before the list opens, and the Critic row
			// and the 10 in the tally are checked after it.
			AchievementManager.instance.achGameRateTheGame.Increment(1);
			Game.Tap("Options_Button");
			Engine.RunFrames(10);
			Game.Tap("Options_Achievements_Button(Clone)");
			// The achievements have their own level, so the test waits on the level name and on
			// input coming back on.
			Game.WaitUntil(() => Application.loadedLevelName == "lvl_achievements" && Managers.Game.inputActive);

			AchievementUIItem[] rows = Object.FindObjectsOfType<AchievementUIItem>();
			// There is one row for each achievement in the manager's stack.
			Assert.Equal(AchievementManager.instance.stack.Length, rows.Length);
			Assert.Single(rows, r => r.titleLabel.Text == "Clocked In" && r.descriptionLabel.Text == "Finish 3 Standard shifts."
				&& r.pointLabel.Text == "20" && r.percentageLabel.Text == "0%");
			Assert.Single(rows, r => r.titleLabel.Text == "Critic" && !r.progressBar.gameObject.activeInHierarchy);
			Assert.Equal("10/720", Frontend.Text("Points_Tally"));

			Game.Tap("Achievements_Back_Button");
			Game.WaitUntil(() => Managers.Game.gameState == GameState.MAIN_MENU && Managers.Game.inputActive);
			Assert.Equal("lvl_frontend", Application.loadedLevelName);
			Assert.True(Frontend.Shows("Play_Button"));
		}

		[Fact]
		public void PickingFrenchTranslatesTheMenuAndIsKeptForTheNextStart()
		{
			string dir = Frontend.Boot();
			Game.Tap("Language_Button");
			Engine.RunFrames(10);
			Game.Tap("French");
			Assert.Equal("JOUER", Frontend.Text("Play_Button"));
			Assert.Equal("SON", Frontend.Text("Sound_Button"));

			// The language is checked both in the saved profile text and in the menu drawn at the
			// next start.
			Frontend.Boot(dir);
			Assert.Contains("settingsLanguage=French", Frontend.SaveFile(dir));
			Assert.Equal("JOUER", Frontend.Text("Play_Button"));
		}

		[Fact]
		public void CreditsLinkButtonsOpenTheStudioPages()
		{
			Frontend.Boot();
			Game.Tap("Info_Button");
			Engine.RunFrames(5);
			Game.Tap("Website_Button");
			Assert.Equal("http://www.garsania.example/", Application.LastOpenedURL);
			Game.Tap("Twitter_Button");
			Assert.Contains("twitter", Application.LastOpenedURL);
			Game.Tap("Facebook_Button");
			Assert.Contains("facebook", Application.LastOpenedURL);
			Game.Tap("Privacy_Policy_Button");
			Assert.EndsWith("/privacy", Application.LastOpenedURL);
		}

		[Fact]
		public void EraseAndUnlockShowOnlyOutsidePublishBuilds()
		{
			Frontend.Boot();
			// Under the build type as it stands, the credits' unlock button is hidden; after a
			// switch to Debug and a new boot, it can be tapped.
			Assert.True(GameObject.Find("Credits").GetComponent<BAG_Credits>().unlockButton.IsHidden());

			HVBuildType type = BuildSettings.BuildType;
			BuildSettings.BuildType = HVBuildType.Debug;
			try
			{
				Frontend.Boot();
				Game.Tap("Info_Button");
				Engine.RunFrames(5);
				Game.Tap("Unlock_Button");
				Assert.Equal("Unlocked everything!", Frontend.Text("Result_Text"));
				// Unlocking everything also opens pack 2.
				Assert.True(Managers.Game.GetShiftPackFromID(2).IsUnlocked());
			}
			finally
			{
				BuildSettings.BuildType = type;
			}
		}

		[Fact]
		public void SecretTapCodesUploadAndDownloadTheSaveFilesOnlyOutsidePublishBuilds()
		{
			string folder = Path.Combine(Path.GetTempPath(), "bagit-tests", "server-" + System.Guid.NewGuid().ToString("N"));
			// The server stores each upload under textfiles, named by the device identifier and
			// the file name, in a folder made new for this test.
			string stored = Path.Combine(folder, "textfiles", SystemInfo.deviceUniqueIdentifier + "_profile0");
			HVBuildType type = BuildSettings.BuildType;
			// The using block disposes of the server at its end, even when an assert fails.
			using (new GameServer(folder))
			{
				string dir = Frontend.Boot();
				// A second boot of the same folder brings the boot count to 2, which the uploaded
				// profile is later checked to carry.
				Frontend.Boot(dir);
				Game.Tap("Info_Button");
				Engine.RunFrames(5);
				SecretCode("055055011");
				Engine.RunFrames(100);
				// Under the default build type, the code does nothing, and after 100 frames no
				// file has reached the server.
				Assert.False(File.Exists(stored));

				BuildSettings.BuildType = HVBuildType.Debug;
				try
				{
					Frontend.Boot(dir);
					Game.Tap("Info_Button");
					Engine.RunFrames(5);
					SecretCode("055055011");
					// The upload sends both the profile and the achievements; the server works on
					// the wall clock, so the test waits in time.
					Game.WaitUntil(() => File.Exists(stored) && File.Exists(Path.Combine(folder, "textfiles", SystemInfo.deviceUniqueIdentifier + "_achievements")));
					Assert.Contains("analyticsBootCount=2", File.ReadAllText(stored));

					// The stored profile is replaced on the server, so that a download can be
					// recognised by its French language setting.
					File.WriteAllText(stored, "name=profile0\nsettingsLanguage=French\n");
					SecretCode("012345");
					// After the download the game asks to quit, and the local save then holds the
					// server's setting.
					Game.WaitUntil(() => Engine.QuitRequested);
					Assert.Contains("settingsLanguage=French", Frontend.SaveFile(dir));
				}
				finally
				{
					BuildSettings.BuildType = type;
				}
			}
		}

		// Taps the zones of the credits' secret grid (0 1 top, 2 3 middle, 4 5 bottom; left, right), then waits.
		static void SecretCode(string code)
		{
			foreach (char zone in code)
			{
				// Each digit picks a zone. Even digits tap the left at x 100 and odd digits the
				// right at x 540. The row is digit / 2, 320 pixels lower for each step down from y
				// 800. So '0' taps (100, 800) and '5' taps (540, 160).
				int i = zone - '0';
				Frontend.TapAt(i % 2 == 0 ? 100f : 540f, 800f - (i / 2) * 320f);
			}
			// The 50 frames after the last tap give the code time to act before the caller checks.
			Engine.RunFrames(50);
		}
	}
}
