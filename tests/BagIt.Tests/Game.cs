// Starts the game as the player does, in a fresh save folder; the engine is one per process, so tests run one at a time.
using System;
using System.IO;
using System.Threading;
using BagIt.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BagIt.Tests
{
	static class Game
	{
		/// <summary>
		/// A fresh GUID folder for each boot means no save carries over between tests. The folder
		/// is returned for tests that read what was saved.
		/// </summary>
		public static string Boot()
		{
			string dir = Path.Combine(Path.GetTempPath(), "bagit-tests", Guid.NewGuid().ToString("N"));
			Debug.Silent = true;
			MoneyManager.Dispose();	// the last boot's store stops listening to its plug-in, as it would with its process
			Host.Start(dir);
			return dir;
		}

		/// <summary>Runs frames until the condition holds (at most maxFrames).</summary>
		public static void RunUntil(Func<bool> done, int maxFrames = 6000)
		{
			// The condition is checked before each frame, so one that already holds runs no
			// frames. The closing assert fails the test instead of letting it go on after a
			// timeout.
			for (int i = 0; i < maxFrames && !done(); i++)
				Engine.RunFrames(1);
			Assert.True(done(), "still waiting after " + maxFrames + " frames");
		}

		/// <summary>Runs frames until the condition holds, for what waits on the wall clock (fades, tallies, the server).</summary>
		public static void WaitUntil(Func<bool> done, int milliseconds = 5000)
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && clock.ElapsedMilliseconds < milliseconds)
			{
				Engine.RunFrames(1);
				// Each frame is followed by a 2 ms sleep so that wall-clock time passes between
				// frames.
				Thread.Sleep(2);
			}
			Assert.True(done(), "timed out");
		}

		public static void Tap(string name)
		{
			// Any reply not starting with "tapped" fails the test here, where the tap missed,
			// rather than at a later assert.
			Assert.StartsWith("tapped", Fingers.Tap(name));
		}

		/// <summary>Boots to the main menu, its boot branch played out.</summary>
		public static string BootToMainMenu()
		{
			string dir = Boot();
			// Managers.instance is checked first, so Managers.Game is read only once the managers
			// exist.
			RunUntil(() => Managers.instance != null && Managers.Game.gameState == GameState.MAIN_MENU && Managers.Game.inputActive);
			return dir;
		}
	}
}
