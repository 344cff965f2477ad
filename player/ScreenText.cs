// What a player would see, as text: the loaded level, the panels that are in, the buttons that show (with their
// labels) and the texts that show, on the screen (not scaled away, faded out or waiting off screen). During a shift also the
// score, the time, the goals, the groceries on the belt and the bag's cells (a letter for each grocery in it).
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
			foreach (UIPanelBase panel in Object.FindObjectsOfType<UIPanelBase>().Where(p => OnScreen(p.transform)))
				s.AppendLine("  panel " + panel.name);
			foreach (UIControl control in Object.FindObjectsOfType<UIControl>().Where(c => !c.IsHidden() && c.Color.a > 0f && OnScreen(c.transform)))
				if (control is UIButton || control is UIButton3D || control is UIStateToggleBtn)
					s.AppendLine("  button " + control.name + Quote(control.Text) + (control.controlIsEnabled ? "" : " (disabled)"));
			foreach (SpriteText text in Object.FindObjectsOfType<SpriteText>().Where(t => !t.IsHidden() && t.color.a > 0f && t.Text.Trim() != "" && OnScreen(t.transform)))
				s.AppendLine("  text" + Quote(text.PlainText));
			BAG_BaseMode shift = Managers.instance != null ? Managers.Game.currentShift : null;
			if (shift != null && shift.starGoal != null)
				Shift(s, shift);
			return s.ToString();
		}

		static void Shift(StringBuilder s, BAG_BaseMode shift)
		{
			BAG_StarGoal star = shift.starGoal;
			s.AppendLine("  shift " + shift.gameplayState + ", " + star.GetType().Name.Replace("BAG_Goal", "") + " " + star.goalValue.ToString("0.#")
				+ " (" + star.GetStarsAchieved() + " stars; stars at " + string.Join(", ", Enumerable.Range(0, 3).Select(star.GetFormattedStarValue)) + ")");
			BAG_GoalTimeLimit limit = Object.FindObjectOfType<BAG_GoalTimeLimit>();
			s.AppendLine("  time " + Time.timeSinceLevelLoad.ToString("0.0") + " s" + (limit != null ? ", time limit left " + limit.GetTime().ToString("0.0") + " s" : ""));
			string[] medals = { "silver", "gold" };
			for (int i = 0; shift.goals != null && i < shift.goals.Length; i++)
				s.AppendLine("  goal " + medals[i] + ": " + LanguageManager.String_TryGetValue(shift.goals[i].visualElements[0].text) + (shift.goals[i].MedalConditionsMet() ? " (met)" : ""));
			if (shift.conveyor != null)
				s.AppendLine("  belt:" + string.Concat(shift.conveyor.groceriesOnConveyor.Select(g => " " + g.name + "@" + Pixels(g.GetColliderBounds().center))));
			if (shift.grid == null)
				return;
			BAG_Grid grid = shift.grid;
			BAG_Grocery[] inBag = shift.bag.bagData.groceries.Select(d => d.owner).ToArray();
			s.AppendLine("  bag " + grid.gridX + "x" + grid.gridY + " cells of 64 px, lower left at " + Pixels(grid.transform.position) + ", "
				+ shift.bag.bagData.GetFullnessPercentage().ToString("0") + "% full:" + string.Concat(inBag.Select((g, i) => " " + (char)('a' + i) + "=" + g.name)));
			for (int y = grid.grid.GetLength(1) - 1; y >= 0; y--)
			{
				StringBuilder row = new StringBuilder(y >= grid.gridY ? "    :" : "    |");
				for (int x = 0; x < grid.gridX; x++)
				{
					int i = System.Array.IndexOf(inBag, grid.grid[x, y]);
					row.Append(grid.grid[x, y] == null ? '.' : i >= 0 ? (char)('a' + i) : '*');
				}
				s.AppendLine(row.Append(y >= grid.gridY ? ':' : '|').ToString());
			}
		}

		// Where a world point shows, in pixels from the bottom left of the screen.
		static string Pixels(Vector3 world)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(world);
			return "(" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y) + ")";
		}

		static bool OnScreen(Transform t)
		{
			Camera cam = Camera.main;
			Vector3 v = cam == null ? new Vector3(0.5f, 0.5f, 1f) : cam.WorldToViewportPoint(t.position);
			return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && t.lossyScale.x != 0f && t.lossyScale.y != 0f;
		}

		static string Quote(string text) { return string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", "\\n") + "\""; }
	}
}
