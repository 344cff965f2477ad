// The host's part of the start: hands the engine stand-in the content builders and the save folder, then loads
// lvl_startup as the Unity player would. The tests start the game through here too.
using System.IO;
using System.Linq;
using BagIt.Content;
using UnityEngine;

namespace BagIt.Player
{
	public static class Host
	{
		public static void Start(string saveDir)
		{
			Engine.Reset();
			Engine.SceneBuilder = Scenes.Build;
			Engine.AssetBuilder = Prefabs.Build;
			Engine.Levels = Scenes.BuildOrder.ToList();
			Directory.CreateDirectory(saveDir);
			Application.persistentDataPath = Path.GetFullPath(saveDir);
			Engine.LoadFirstLevel(Scenes.BuildOrder[0]);
		}
	}
}
