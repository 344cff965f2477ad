// The player: runs Bag It on the engine stand-in from typed commands (one per line on standard input).
//   frames N   run N frames (1/30 s of game time each)
//   screen     print what a player would see
//   tap NAME   touch the active object with that name and lift the finger
//   drag NAME X Y [TAPS]   touch the object, move the finger to screen point X Y over a few frames, tap a second
//              finger TAPS times there (a grocery turns), lift it
//   key NAME   press a key for a frame (Escape is the Android back button, Menu its menu button)
//   quit       quit the game
using System;
using System.Globalization;
using System.Linq;
using BagIt.Server;
using UnityEngine;

namespace BagIt.Player
{
	static class Program
	{
		/// <summary>
		/// Exit code 2 is a usage error, 1 means the engine recorded errors, and 0 means none.
		/// </summary>
		static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: dotnet run --project player -- SAVE_DIR [--server SERVER_DIR] < commands.txt");
				return 2;
			}
			// The game's server stand-in, keeping its files in SERVER_DIR.
			GameServer server = args.Length >= 3 && args[1] == "--server" ? new GameServer(args[2]) : null;
			Host.Start(args[0]);
			string line;
			// Stops on the quit command or at the end of input, whichever comes first.
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				// Blank lines and lines starting with # are skipped and not echoed.
				if (words.Length == 0 || words[0].StartsWith("#"))
					continue;
				Console.WriteLine("> " + line.Trim());
				switch (words[0])
				{
					case "frames":
						// "frames" alone runs one frame. A non-number prints usage and runs
						// nothing.
						int frames = 1;
						if (words.Length > 1 && !int.TryParse(words[1], out frames))
						{
							Console.WriteLine("usage: frames N");
							break;
						}
						Engine.RunFrames(frames);
						Console.WriteLine("frame " + Time.frameCount + ", level " + Application.loadedLevelName);
						break;
					case "tap":
						Console.WriteLine(words.Length >= 2 ? Fingers.Tap(string.Join(" ", words.Skip(1))) : "usage: tap NAME");
						break;
					case "drag":
						float x, y;
						int taps = 0, end = words.Length;
						// TAPS is optional. The last word counts as TAPS only if it is an integer
						// and the word three from the end parses as X. "drag Big Bag 100 200 2"
						// gives name "Big Bag", X 100, Y 200, taps 2. A name ending in a number
						// followed by X Y is read as X Y TAPS.
						if (end >= 5 && int.TryParse(words[end - 1], out taps) && float.TryParse(words[end - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
							end--;
						// The name is every word between "drag" and X, so it may contain spaces.
						// Numbers always use "." for decimals, whatever the machine's locale.
						if (end >= 4 && float.TryParse(words[end - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
							&& float.TryParse(words[end - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
							Console.WriteLine(Fingers.Drag(string.Join(" ", words.Skip(1).Take(end - 3)), new Vector2(x, y), end < words.Length ? taps : 0));
						else
							Console.WriteLine("usage: drag NAME X Y [TAPS]");
						break;
					case "key":
						KeyCode key;
						// Key names are matched case-insensitively.
						if (words.Length == 2 && Enum.TryParse(words[1], true, out key))
						{
							Input.FeedKey(key);
							Engine.RunFrames(1);
							Console.WriteLine("pressed " + key);
						}
						else
							Console.WriteLine("usage: key NAME (" + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")");
						break;
					case "screen":
						Console.Write(ScreenText.Describe());
						break;
					case "quit":
						Application.Quit();
						break;
					default:
						Console.WriteLine("unknown command: " + words[0]);
						break;
				}
			}
			// Quits if the script did not, so the game's quit handling runs either way.
			if (!Engine.QuitRequested)
				Application.Quit();
			if (server != null)
				server.Dispose();
			return Engine.Errors.Count == 0 ? 0 : 1;
		}
	}
}
