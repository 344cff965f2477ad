/*
 * Boots the game and checks what the boot leaves: the main menu reached from GAME_INIT, the
 * profile written on suspend with its boot and launch counts, the device token posted to a local
 * GameServer, strings looked up in the loaded language, and an achievement saved and announced.
 * Each test boots on its own through Game.BootToMainMenu, and where files are checked they are
 * read back from the folder it returns, so the checks see what reached disk rather than what is
 * held in memory.
 */
using System.IO;
using BagIt.Server;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootReachesTheMainMenuAndTheSuspendWritesTheProfile()
		{
			string dir = Game.BootToMainMenu();
			Assert.Equal("lvl_frontend", Application.loadedLevelName);
			Assert.Equal(GameState.GAME_INIT, Managers.Game.prevState);

			// The profile is read only after the pause, so the values below must have been written
			// by it.
			Engine.SendApplicationPause(true);

			DataFile profile = new DataFile(Path.Combine(dir, "profile0.txt"));
			Assert.Equal("profile0", profile.GetString("name"));
			Assert.Equal(1, profile.GetInt("analyticsBootCount"));
			Assert.Equal(1, profile.GetInt("analyticsLaunchCount"));
			// Resuming and then quitting is what raises the launch count from 1 to 2; the file is
			// read again after the quit.
			Engine.SendApplicationPause(false);
			Engine.SendApplicationQuit();
			Assert.Equal(2, new DataFile(Path.Combine(dir, "profile0.txt")).GetInt("analyticsLaunchCount"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheDeviceTokenIsSentToTheServer()
		{
			// A fresh folder each run, so a tokens file left by an earlier run cannot end the
			// wait.
			string folder = Path.Combine(Path.GetTempPath(), "bagit-tests", "server-" + System.Guid.NewGuid().ToString("N"));
			using (new GameServer(folder))
			{
				Game.BootToMainMenu();
				// The token is sent in the background, so the test waits for the file to appear.
				Game.WaitUntil(() => File.Exists(Path.Combine(folder, "apns", "tokens")));
				// BitConverter gives uppercase hex pairs joined by dashes, as "AB-01" for bytes
				// 0xAB and 0x01; dropping the dashes gives "AB01".
				string token = System.BitConverter.ToString(NotificationServices.deviceToken).Replace("-", "");
				Assert.Contains("token=" + token, File.ReadAllText(Path.Combine(folder, "apns", "tokens")));
			}
		}

		[Fact]
		public void StringsComeFromTheLoadedLanguage()
		{
			Game.BootToMainMenu();
			Assert.Equal("English", LanguageManager.language.name);
			Assert.Equal("Play", LanguageManager.String_TryGetValue("Button.Play"));
			// A key with no string gives back the key itself.
			Assert.Equal("No.Such.Key", LanguageManager.String_TryGetValue("No.Such.Key"));
		}

		[Fact]
		public void AnAchievementAtItsLimitIsSavedAndShowsItsToast()
		{
			string dir = Game.BootToMainMenu();
			Achievement rate = AchievementManager.instance.achGameRateTheGame;
			// One increment is enough to achieve it, and the toast is found with no frame run.
			rate.Increment(1);

			Assert.True(rate.IsAchieved());
			AchievementNotification toast = Object.FindObjectOfType<AchievementNotification>();
			Assert.NotNull(toast);
			Assert.Equal(rate.title, toast.achievementTitle.Text);

			Engine.SendApplicationPause(true);
			// The count is read from achievements.txt after the pause, under the key as the game
			// writes it.
			Assert.Equal(1, new DataFile(Path.Combine(dir, "achievements.txt")).GetInt("GameRateTheGame??Count"));
		}
	}
}
