// What a player would see, as text: the loaded level and the active objects of the scene.
using System.Linq;
using System.Text;
using UnityEngine;

namespace BagIt.Player
{
	static class ScreenText
	{
		public static string Describe()
		{
			StringBuilder s = new StringBuilder();
			s.AppendLine("level: " + Application.loadedLevelName);
			foreach (GameObject root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
				s.AppendLine("  " + root.name);
			return s.ToString();
		}
	}
}
