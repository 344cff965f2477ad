// Stand-in for the Unity engine's Camera projections, Physics queries (against collider bounds) and Input
// (touches, mouse and keys, fed by the host through Engine's input methods).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() != null && g.GetComponent<Camera>().enabled);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelWidth / pixelHeight; } }

		float HalfHeightAt(float distance) { return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float h = HalfHeightAt(p.z);
			if (h == 0f)
				return new Vector3(0.5f, 0.5f, p.z);
			return new Vector3(0.5f + p.x / (2f * h * aspect), 0.5f + p.y / (2f * h), p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeightAt(v.z);
			Vector3 p = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * p;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(pixelRect.x + v.x * pixelWidth, pixelRect.y + v.y * pixelHeight, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3((s.x - pixelRect.x) / pixelWidth, (s.y - pixelRect.y) / pixelHeight, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 world) { return ViewportToScreenPoint(WorldToViewportPoint(world)); }
		public Vector3 ScreenToWorldPoint(Vector3 screen) { return ViewportToWorldPoint(ScreenToViewportPoint(screen)); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic)
			{
				Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
				return new Ray(origin, transform.forward);
			}
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(transform.position, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 screen) { return ViewportPointToRay(ScreenToViewportPoint(screen)); }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit h;
				if (c.Raycast(ray, out h, distance))
					hits.Add(h);
			}
			// Hits are sorted nearest first. Unity does not promise any order for RaycastAll.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		/// <summary>
		/// No sphere is swept. Each collider's bounds box is grown by the radius on every side and
		/// tested against the ray. Unity sweeps a real sphere against each collider's shape, so
		/// hits near box corners can differ.
		/// </summary>
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				b.Expand(radius * 2f);
				float d;
				if (b.IntersectRay(ray, out d) && d <= distance)
					hits.Add(new RaycastHit { collider = c, distance = d });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		/// <summary>
		/// Tests the distance from the point to each collider's bounds box. Unity tests against the
		/// collider's actual shape, so more colliders can count here.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Menu = 319
	}

	public static class Input
	{
		class Finger { public int id; public Vector2 pos, prev; public TouchPhase phase; public bool lift, reported; }
		static readonly List<Finger> fingers = new List<Finger>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];

		/// <summary>
		/// A settable field that defaults to straight down, unlike Unity, which reads the device's
		/// accelerometer.
		/// </summary>
		public static Vector3 acceleration = new Vector3(0f, -1f, 0f);
		/// <summary>
		/// Stays Portrait unless the host sets it, unlike Unity, which reports the device's
		/// physical orientation.
		/// </summary>
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;

		#region Host feed
		internal static void ResetInput() { fingers.Clear(); keysDown.Clear(); keysHeld.Clear(); current = new Touch[0]; }

		/// <summary>Host: a finger touches the screen at a point (pixels from the bottom left).</summary>
		public static void FeedTouchDown(int fingerId, Vector2 screenPos)
		{
			fingers.RemoveAll(f => f.id == fingerId);
			fingers.Add(new Finger { id = fingerId, pos = screenPos, prev = screenPos, phase = TouchPhase.Began });
		}
		/// <summary>Host: a finger moves to a point.</summary>
		public static void FeedTouchMove(int fingerId, Vector2 screenPos)
		{
			Finger f = fingers.FirstOrDefault(x => x.id == fingerId);
			if (f != null)
				f.pos = screenPos;
		}
		/// <summary>Host: a finger lifts.</summary>
		public static void FeedTouchUp(int fingerId)
		{
			Finger f = fingers.FirstOrDefault(x => x.id == fingerId);
			if (f != null)
				f.lift = true;
		}
		/// <summary>Host: a key (the Android back button is Escape) is pressed for one frame.</summary>
		public static void FeedKey(KeyCode key) { keysDown.Add(key); }

		internal static void BeginFrame()
		{
			foreach (Finger f in fingers)
			{
				if (!f.reported)
					f.phase = TouchPhase.Began;
				else if (f.lift)
					f.phase = TouchPhase.Ended;
				else
					f.phase = f.pos != f.prev ? TouchPhase.Moved : TouchPhase.Stationary;
			}
			current = fingers.Select(f => new Touch { fingerId = f.id, position = f.pos, deltaTime = Time.deltaTime, phase = f.phase }).ToArray();
			foreach (KeyCode k in keysDown)
				keysHeld.Add(k);
		}

		internal static void EndFrame()
		{
			fingers.RemoveAll(f => f.phase == TouchPhase.Ended);
			foreach (Finger f in fingers)
			{
				f.prev = f.pos;
				f.reported = true;
			}
			keysHeld.ExceptWith(keysDown);
			keysDown.Clear();
		}
		#endregion

		public static Touch[] touches { get { return current.ToArray(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }

		public static Vector3 mousePosition { get { return current.Length > 0 ? (Vector3)current[0].position : Vector3.zero; } }
		public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}
}
