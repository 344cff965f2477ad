// What the game's Unity prefabs under Resources would hold, composed in code: Resources.Load asks Build for a
// path; a builder creates the prefab's objects (as assets, outside the scene) with the game's real classes.
// Each area of the content registers its prefabs from its own file.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();

		static Prefabs()
		{
			RegisterSettings();
			RegisterFrontend();
			RegisterPopups();
			RegisterGameplay();
			RegisterFrenzy();
		}

		static partial void RegisterSettings();
		static partial void RegisterFrontend();
		static partial void RegisterPopups();
		static partial void RegisterGameplay();
		static partial void RegisterFrenzy();

		/// <summary>A prefab under Resources, built the first time it is asked for.</summary>
		static void Register(string path, Action<GameObject> build)
		{
			builders[path] = () => Kit.Prefab(path, build);
		}

		public static UnityEngine.Object Build(string path)
		{
			Func<GameObject> build;
			return builders.TryGetValue(path, out build) ? build() : null;
		}

		/// <summary>The prefab at a Resources path (for the prefab fields of other prefabs and scenes).</summary>
		internal static GameObject Get(string path)
		{
			return Resources.Load(path, typeof(GameObject)) as GameObject;
		}
	}
}
