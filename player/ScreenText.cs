// What a player would see, as text: the loaded level, the panels that are in, the buttons that show (with their
// labels) and the texts that show.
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
			foreach (UIPanelBase panel in Object.FindObjectsOfType<UIPanelBase>())
				s.AppendLine("  panel " + panel.name);
			foreach (UIControl control in Object.FindObjectsOfType<UIControl>().Where(c => !c.IsHidden()))
				if (control is UIButton || control is UIButton3D || control is UIStateToggleBtn)
					s.AppendLine("  button " + control.name + Quote(control.Text) + (control.controlIsEnabled ? "" : " (disabled)"));
			foreach (SpriteText text in Object.FindObjectsOfType<SpriteText>().Where(t => !t.IsHidden() && t.Text.Trim() != ""))
				s.AppendLine("  text" + Quote(text.PlainText));
			return s.ToString();
		}

		static string Quote(string text) { return string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", "\\n") + "\""; }
	}
}
