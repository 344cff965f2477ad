// The player's finger: touches an object on the screen through the same input path the game reads (the host's
// touch feed of the engine stand-in, read each frame by EZ GUI's UIManager and the game's own input code).
using System.Linq;
using UnityEngine;

namespace BagIt.Player
{
	public static class Fingers
	{
		const int Finger = 0;

		/// <summary>Touches the active object with that name and lifts the finger a frame later.</summary>
		public static string Tap(string name)
		{
			Vector2 at;
			string problem = ScreenPointOf(name, out at);
			if (problem != null)
				return problem;
			Input.FeedTouchDown(Finger, at);
			Engine.RunFrames(1);
			Input.FeedTouchUp(Finger);
			Engine.RunFrames(1);
			return "tapped " + name + " at " + at;
		}

		/// <summary>Touches the object, moves the finger to a screen point over a few frames, taps a second finger
		/// there (a grocery turns a quarter each tap), and lifts the first.</summary>
		public static string Drag(string name, Vector2 to, int taps = 0, int steps = 5)
		{
			Vector2 from;
			string problem = ScreenPointOf(name, out from);
			if (problem != null)
				return problem;
			Input.FeedTouchDown(Finger, from);
			Engine.RunFrames(1);
			for (int i = 1; i <= steps; i++)
			{
				Input.FeedTouchMove(Finger, from + (to - from) * ((float)i / steps));
				Engine.RunFrames(1);
			}
			for (int i = 0; i < taps; i++)
			{
				Input.FeedTouchDown(Finger + 1, to + new Vector2(100f, 0f));
				Engine.RunFrames(1);
				Input.FeedTouchUp(Finger + 1);
				Engine.RunFrames(1);
			}
			Input.FeedTouchUp(Finger);
			Engine.RunFrames(1);
			return "dragged " + name + " from " + from + " to " + to + (taps > 0 ? ", a second finger tapped " + taps + " times" : "");
		}

		/// <summary>Where the object shows on the screen: the centre of its collider (or of a grocery's parts, or
		/// its position), seen through a camera whose culling mask holds its layer; a grocery named so on the belt
		/// comes before one in the bag. Null if found, else what is wrong.</summary>
		public static string ScreenPointOf(string name, out Vector2 point)
		{
			point = Vector2.zero;
			BAG_BaseMode shift = Managers.instance != null ? Managers.Game.currentShift : null;
			BAG_Grocery onBelt = shift != null && shift.conveyor != null ? shift.conveyor.groceriesOnConveyor.FirstOrDefault(g => g.name == name) : null;
			GameObject go = onBelt != null ? onBelt.gameObject : GameObject.Find(name);
			if (go == null)
				return "no active object named " + name;
			Camera cam = Camera.allCameras.OrderByDescending(c => c.depth).FirstOrDefault(c => (c.cullingMask & (1 << go.layer)) != 0);
			if (cam == null)
				return "no camera shows the layer of " + name;
			Collider col = go.GetComponent<Collider>();
			BAG_Grocery grocery = go.GetComponent<BAG_Grocery>();
			Vector3 p = cam.WorldToScreenPoint(col != null ? col.bounds.center : grocery != null ? grocery.GetColliderBounds().center : go.transform.position);
			point = new Vector2(p.x, p.y);
			return null;
		}
	}
}
