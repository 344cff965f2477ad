// What the game's Unity scene files would hold, composed in code for the engine stand-in: each builder creates
// the scene's objects with the game's real classes and the values and references their code reads. Each area of
// the content registers its scenes from its own file.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Scenes
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<string> buildOrder = new List<string>();

		static Scenes()
		{
			Register("lvl_startup", StartUp);
			RegisterFrontend();
			RegisterGameplay();
			RegisterFrenzy();
		}

		static partial void RegisterFrontend();
		static partial void RegisterGameplay();
		static partial void RegisterFrenzy();

		static void Register(string name, Action build)
		{
			builders[name] = build;
			buildOrder.Add(name);
		}

		/// <summary>The scenes in build order (Application.loadedLevel).</summary>
		public static IList<string> BuildOrder { get { return buildOrder.AsReadOnly(); } }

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
	}
}
