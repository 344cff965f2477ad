// What the game's Unity prefabs under Resources would hold, composed in code: Resources.Load asks Build for a
// path; a builder creates the prefab's objects (as assets, outside the scene) with the game's real classes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		static readonly Dictionary<string, Func<UnityEngine.Object>> builders = new Dictionary<string, Func<UnityEngine.Object>>();

		public static UnityEngine.Object Build(string path)
		{
			Func<UnityEngine.Object> build;
			return builders.TryGetValue(path, out build) ? build() : null;
		}
	}
}
