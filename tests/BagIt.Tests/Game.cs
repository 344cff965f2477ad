// Starts the game as the player does, in a fresh save folder; the engine is one per process, so tests run one at a time.
using System;
using System.IO;
using BagIt.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BagIt.Tests
{
	static class Game
	{
		public static string Boot()
		{
			string dir = Path.Combine(Path.GetTempPath(), "bagit-tests", Guid.NewGuid().ToString("N"));
			Debug.Silent = true;
			MoneyManager.Dispose();	// the last boot's store stops listening to its plug-in, as it would with its process
			Host.Start(dir);
			return dir;
		}

		/// <summary>Runs frames until the condition holds (at most maxFrames); false if it never did.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Engine.RunFrames(1);
			}
			return condition();
		}

		/// <summary>Boots to the main menu, its boot branch played out.</summary>
		public static string BootToMainMenu()
		{
			string dir = Boot();
			Assert.True(RunUntil(() => Managers.instance != null && Managers.Game.gameState == GameState.MAIN_MENU && Managers.Game.inputActive));
			return dir;
		}
	}
}
