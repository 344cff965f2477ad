/*
 * Boots the game, checks that it starts in lvl_startup and reaches lvl_frontend after one frame
 * with no errors.
 */
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class StartUpTests
	{
		[Fact]
		public void StartUpSceneLoadsTheFrontend()
		{
			Game.Boot();
			Assert.Equal("lvl_startup", Application.loadedLevelName);
			Engine.RunFrames(1);
			Assert.Equal("lvl_frontend", Application.loadedLevelName);
			Assert.Empty(Engine.Errors);
		}
	}
}
