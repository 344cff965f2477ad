// The player: runs Bag It on the engine stand-in from typed commands (one per line on standard input).
//   frames N   run N frames (1/30 s of game time each)
//   screen     print what a player would see
//   tap NAME   touch the active object with that name and lift the finger
//   drag NAME X Y   touch the object, move the finger to screen point X Y over a few frames, lift it
//   quit       quit the game
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace BagIt.Player
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: dotnet run --project player -- SAVE_DIR < commands.txt");
				return 2;
			}
			Host.Start(args[0]);
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
					continue;
				Console.WriteLine("> " + line.Trim());
				switch (words[0])
				{
					case "frames":
						Engine.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
						Console.WriteLine("frame " + Time.frameCount + ", level " + Application.loadedLevelName);
						break;
					case "tap":
						Console.WriteLine(words.Length >= 2 ? Fingers.Tap(string.Join(" ", words.Skip(1))) : "usage: tap NAME");
						break;
					case "drag":
						float x, y;
						if (words.Length >= 4 && float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
							&& float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
							Console.WriteLine(Fingers.Drag(string.Join(" ", words.Skip(1).Take(words.Length - 3)), new Vector2(x, y)));
						else
							Console.WriteLine("usage: drag NAME X Y");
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
			if (!Engine.QuitRequested)
				Application.Quit();
			return Engine.Errors.Count == 0 ? 0 : 1;
		}
	}
}
