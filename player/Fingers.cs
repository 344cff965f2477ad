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

		/// <summary>Touches the object, moves the finger to a screen point over a few frames, and lifts it.</summary>
		public static string Drag(string name, Vector2 to, int steps = 5)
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
			Input.FeedTouchUp(Finger);
			Engine.RunFrames(1);
			return "dragged " + name + " from " + from + " to " + to;
		}

		/// <summary>Where the object shows on the screen: the centre of its collider (or its position), seen
		/// through a camera whose culling mask holds its layer. Null if found, else what is wrong.</summary>
		public static string ScreenPointOf(string name, out Vector2 point)
		{
			point = Vector2.zero;
			GameObject go = GameObject.Find(name);
			if (go == null)
				return "no active object named " + name;
			Camera cam = Camera.allCameras.OrderByDescending(c => c.depth).FirstOrDefault(c => (c.cullingMask & (1 << go.layer)) != 0);
			if (cam == null)
				return "no camera shows the layer of " + name;
			Collider col = go.GetComponent<Collider>();
			Vector3 p = cam.WorldToScreenPoint(col != null ? col.bounds.center : go.transform.position);
			point = new Vector2(p.x, p.y);
			return null;
		}
	}
}
