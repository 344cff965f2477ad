// The player's hands for the frontend tests: start the game (quitting the one before, as a player would), tap
// what shows on the screen, press keys, and wait for what runs on the wall clock (fades, the server).
using System.IO;
using BagIt.Player;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	static class Frontend
	{
		/// <summary>Starts the game in a fresh save folder (or the given one) and runs it to the main menu.</summary>
		public static string Boot(string dir = null)
		{
			// The last game quits first, as a player's would, and leftover popups are cleared so
			// none carry into this boot.
			Application.Quit();
			PopupManager.ClearPopupQueue();
			if (dir == null)
				dir = Game.Boot();
			else
			{
				MoneyManager.Dispose();	// as Game.Boot: the last launch's store stops listening to its plug-in
				Host.Start(dir);
			}
			// Sixty frames reach the main menu; the assert stops a test that starts anywhere else.
			Engine.RunFrames(60);
			Assert.Equal(GameState.MAIN_MENU, Managers.Game.gameState);
			return dir;
		}

		/// <summary>A finger on a screen point (pixels from the bottom left), lifted a frame later.</summary>
		public static void TapAt(float x, float y)
		{
			// Down and up are a frame apart so the game sees a press and then a release.
			Input.FeedTouchDown(0, new Vector2(x, y));
			Engine.RunFrames(1);
			Input.FeedTouchUp(0);
			Engine.RunFrames(1);
		}

		public static void Key(KeyCode key)
		{
			Input.FeedKey(key);
			Engine.RunFrames(1);
		}

		public static bool Shows(string name)
		{
			GameObject go = GameObject.Find(name);
			return go != null && go.activeInHierarchy;
		}

		public static string Text(string name)
		{
			// Throws if no object has this name or it has no SpriteText.
			return GameObject.Find(name).GetComponentInChildren<SpriteText>().Text;
		}

		public static string SaveFile(string dir, string name = "profile0.txt")
		{
			return File.ReadAllText(Path.Combine(dir, name));
		}
	}
}
