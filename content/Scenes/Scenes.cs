// What the game's Unity scene files would hold, composed in code for the engine stand-in: each builder creates
// the scene's objects with the game's real classes and the values and references their code reads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Scenes
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
		{
			{ "lvl_startup", StartUp },
			{ "lvl_frontend", Frontend },
		};

		/// <summary>The scenes in build order (Application.loadedLevel).</summary>
		public static readonly string[] BuildOrder = { "lvl_startup", "lvl_frontend" };

		public static bool Build(string name)
		{
			Action build;
			if (!builders.TryGetValue(name, out build))
				return false;
			build();
			return true;
		}

		static void StartUp()
		{
			new GameObject("StartUp", typeof(BAG_StartUp));
		}

		static void Frontend()
		{
		}
	}
}
