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
			Host.Start(dir);
			return dir;
		}
	}
}
