// The host's part of the start: hands the engine stand-in the content builders and the save folder, then loads
// lvl_startup as the Unity player would. The tests start the game through here too, several times in one
// process: each start is a fresh launch, so the game's static state starts over as it would in a new process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BagIt.Content;
using UnityEngine;

namespace BagIt.Player
{
	public static class Host
	{
		static Dictionary<FieldInfo, object> launchStatics;

		public static void Start(string saveDir)
		{
			Engine.Reset();
			FreshStatics();
			Engine.SceneBuilder = Scenes.Build;
			Engine.AssetBuilder = Prefabs.Build;
			Engine.Levels = Scenes.BuildOrder.ToList();
			Directory.CreateDirectory(saveDir);
			Application.persistentDataPath = Path.GetFullPath(saveDir);
			Engine.LoadFirstLevel(Scenes.BuildOrder[0]);
		}

		// The static fields of the game's classes (global namespace) go back to what they held at the first launch,
		// their collections emptied; the build's settings (BuildSettings) stay as they are.
		static void FreshStatics()
		{
			IEnumerable<FieldInfo> fields = typeof(Managers).Assembly.GetTypes()
				.Where(t => t.Namespace == null && !t.ContainsGenericParameters && t != typeof(BuildSettings))
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral);
			if (launchStatics == null)
			{
				launchStatics = new Dictionary<FieldInfo, object>();
				foreach (FieldInfo f in fields)
				{
					RuntimeHelpers.RunClassConstructor(f.DeclaringType.TypeHandle);
					launchStatics[f] = f.GetValue(null);
				}
				return;
			}
			foreach (KeyValuePair<FieldInfo, object> f in launchStatics)
			{
				MethodInfo clear = f.Value is ICollection && !(f.Value is Array) ? f.Value.GetType().GetMethod("Clear", Type.EmptyTypes) : null;
				if (clear != null)
					clear.Invoke(f.Value, null);
				if (!f.Key.IsInitOnly)
					f.Key.SetValue(null, f.Value);
			}
		}
	}
}
