// Stand-in for the Unity engine's player loop. Not part of Unity's API: the host (player/, tests) hands it the
// scene and prefab builders of content/, then runs frames. It sends the MonoBehaviour messages in Unity's order
// (Awake and OnEnable when an object enters the scene, Start before the first Update, Update, coroutines and
// Invoke, LateUpdate, then destruction and level loads at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		#region Host interface
		/// <summary>Builds the named scene into the (empty) current scene; false if there is no such scene.</summary>
		public static Func<string, bool> SceneBuilder;
		/// <summary>Builds the named prefab (or other asset) for Resources.Load; null if there is none.</summary>
		public static Func<string, Object> AssetBuilder;
		/// <summary>Folder holding the text resources (content/Resources).</summary>
		public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Scene names in build order (Application.loadedLevel and LoadLevel(int)).</summary>
		public static List<string> Levels = new List<string>();
		/// <summary>Seconds of game time that one frame lasts at timeScale 1.</summary>
		public static float FrameStep = 1f / 30f;
		/// <summary>Exceptions thrown by the game's messages and coroutines (they are logged and the frame goes on).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; internal set; }

		public static void LoadFirstLevel(string level)
		{
			LoadLevelNow(level, false);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Frame();
		}

		/// <summary>Drops every object and all engine state (between tests). The scripts get OnDisable first, as
		/// when the player quits, so that they leave the game's static event lists.</summary>
		public static void Reset()
		{
			foreach (Component c in scene.SelectMany(g => g.components).ToList())
				Disable(c);
			foreach (GameObject go in scene.ToList())
				go.destroyed = true;
			foreach (Component c in scene.SelectMany(g => g.components))
				c.destroyed = true;
			scene.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			delayedDestroys.Clear();
			Resources.ClearCache();
			pendingLevel = null;
			pendingAsync = null;
			Errors.Clear();
			QuitRequested = false;
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			Time.ResetClock();
			Input.ResetInput();
		}

		public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void SendApplicationQuit() { Broadcast("OnApplicationQuit"); }
		#endregion

		#region Scene registry
		static readonly List<GameObject> scene = new List<GameObject>();
		static int assetDepth;
		static bool loading;

		internal static bool BuildingAsset { get { return assetDepth > 0; } }

		/// <summary>Runs a prefab builder: the objects it makes are assets (outside every scene, no messages).</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			assetDepth++;
			try { return build(); }
			finally { assetDepth--; }
		}

		internal static void Register(GameObject go) { scene.Add(go); }
		internal static List<GameObject> SceneObjects() { return scene; }
		#endregion

		#region Messages
		class Flags { public bool awoken, enableSent, started; }
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Component, Flags> flags = new System.Runtime.CompilerServices.ConditionalWeakTable<Component, Flags>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

		static Flags F(Component c) { return flags.GetOrCreateValue(c); }

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methodCache.TryGetValue((type, name), out m))
				return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null)
					break;
			}
			methodCache[(type, name)] = m;
			return m;
		}

		static object Send(Component c, string message, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null)
				return null;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args.Take(1).ToArray());
				// Any message that returns an IEnumerator is run as a coroutine here, Update and
				// LateUpdate included; Unity does this only for Start and the event messages, and
				// reports an error for an Update written as a coroutine.
				if (result is IEnumerator && c is MonoBehaviour)
					StartCoroutine((MonoBehaviour)c, (IEnumerator)result, null);
				return result;
			}
			catch (TargetInvocationException e)
			{
				ReportError(e.InnerException, c.GetType().Name + "." + message);
				return null;
			}
		}

		internal static void ReportError(Exception e, string where)
		{
			Errors.Add(e);
			Debug.LogError("Exception in " + where + ": " + e);
		}

		static bool IsScript(Component c) { return c is MonoBehaviour && !c.destroyed; }

		static void AwakeAndEnable(Component c)
		{
			if (!IsScript(c) || c.gameObject.isAsset || !c.gameObject.activeInHierarchy)
				return;
			Flags f = F(c);
			if (!f.awoken)
			{
				f.awoken = true;
				Send(c, "Awake");
			}
			if (!c.destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy && !f.enableSent)
			{
				f.enableSent = true;
				Send(c, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			if (!IsScript(c))
				return;
			Flags f = F(c);
			if (f.enableSent)
			{
				f.enableSent = false;
				Send(c, "OnDisable");
			}
		}

		internal static void AwakeTree(GameObject root)
		{
			if (root.isAsset || loading)
				return;
			foreach (Transform t in root.transform.SelfAndDescendants().ToList())
				if (!t.gameObject.destroyed && t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components.ToList())
						AwakeAndEnable(c);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!c.gameObject.isAsset && !loading)
				AwakeAndEnable(c);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset || loading || wasActive == go.activeInHierarchy)
				return;
			if (go.activeInHierarchy)
			{
				AwakeTree(go);
				return;
			}
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
				foreach (Component c in t.gameObject.components.ToList())
				{
					Disable(c);
					if (c is MonoBehaviour)
						StopCoroutines((MonoBehaviour)c, x => true);
				}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject == null || b.gameObject.isAsset || loading || !b.gameObject.activeInHierarchy || !F(b).awoken)
				return;
			if (b.enabled)
				AwakeAndEnable(b);
			else
				Disable(b);
		}

		static IEnumerable<MonoBehaviour> LiveScripts()
		{
			return scene.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();
		}

		static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in LiveScripts().ToList())
				if (!b.destroyed && F(b).awoken)
					Send(b, message, args);
		}
		#endregion

		#region Frame
		public static void Frame()
		{
			// Game time always moves by the fixed FrameStep (scaled by the clock), whatever wall
			// time has passed, so Time.deltaTime does not vary with real frame length as it does
			// in Unity.
			Time.Advance(FrameStep);
			Input.BeginFrame();

			// FixedUpdate runs exactly once per frame here, and only for scripts already started,
			// so a script's first FixedUpdate comes the frame after its Start; Unity runs it zero
			// or more times per frame, as the fixed timestep dictates.
			foreach (MonoBehaviour b in LiveScripts().ToList())
				if (!b.destroyed && b.enabled && F(b).started)
					Send(b, "FixedUpdate");
			Contacts.Step();

			// Scripts that a Start creates or enables start in the same frame too.
			for (bool more = true; more; )
			{
				more = false;
				foreach (MonoBehaviour b in LiveScripts().ToList())
				{
					Flags f = F(b);
					if (!b.destroyed && b.enabled && f.awoken && !f.started && b.gameObject.activeInHierarchy)
					{
						f.started = more = true;
						Send(b, "Start");
					}
				}
			}

			foreach (MonoBehaviour b in LiveScripts().ToList())
				if (!b.destroyed && b.enabled && F(b).started && b.gameObject.activeInHierarchy)
					Send(b, "Update");

			RunInvokes();
			RunCoroutines(false);

			foreach (MonoBehaviour b in LiveScripts().ToList())
				if (!b.destroyed && b.enabled && F(b).started && b.gameObject.activeInHierarchy)
					Send(b, "LateUpdate");

			RunCoroutines(true);
			EndOfFrame();
			Input.EndFrame();
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in delayedDestroys.ToList())
				if (Time.time >= d.Value)
				{
					delayedDestroys.Remove(d.Key);
					destroyQueue.Add(d.Key);
				}
			while (destroyQueue.Count > 0)
			{
				List<Object> queue = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (Object o in queue)
					DestroyNow(o);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level, pendingAdditive);
				// An async load finishes all at once at the end of the frame that requested it, so
				// a coroutine waiting on it resumes next frame; Unity loads asynchronously over
				// later frames and reports progress meanwhile.
				if (pendingAsync != null)
				{
					pendingAsync.isDone = true;
					pendingAsync = null;
				}
			}
		}
		#endregion

		#region Destroy
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<Object, float> delayedDestroys = new Dictionary<Object, float>();

		internal static void DestroyAtEndOfFrame(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
		internal static void DestroyLater(Object o, float t) { delayedDestroys[o] = Time.time + t; }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				List<Transform> tree = go.transform.SelfAndDescendants().ToList();
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.components.ToList())
						Disable(c);
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.components.ToList())
						DestroyComponent(c);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				foreach (Transform t in tree)
				{
					t.gameObject.destroyed = true;
					t.destroyed = true;
					scene.Remove(t.gameObject);
				}
			}
			else if (o is Component && !(o is Transform))
			{
				Component c = (Component)o;
				Disable(c);
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c, x => true);
				CancelInvoke((MonoBehaviour)c, null);
				if (F(c).awoken)
					Send(c, "OnDestroy");
			}
			c.destroyed = true;
		}
		#endregion

		#region Levels
		static string pendingLevel;
		static bool pendingAdditive;
		static AsyncOperation pendingAsync;

		internal static bool LevelPending { get { return pendingLevel != null; } }

		internal static AsyncOperation RequestLevel(string name, bool additive, bool async)
		{
			pendingLevel = name;
			pendingAdditive = additive;
			pendingAsync = async ? new AsyncOperation() : null;
			return pendingAsync;
		}

		static void LoadLevelNow(string name, bool additive)
		{
			if (SceneBuilder == null)
				throw new InvalidOperationException("No scene builder: the host must set Engine.SceneBuilder");
			if (!additive)
				foreach (GameObject go in scene.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
					DestroyNow(go);
			loading = true;
			bool built;
			try { built = SceneBuilder(name); }
			finally { loading = false; }
			if (!built)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!Levels.Contains(name))
				Levels.Add(name);
			Application.loadedLevelName = name;
			Application.loadedLevel = Levels.IndexOf(name);
			Time.LevelLoaded();
			foreach (GameObject root in scene.Where(g => g.transform.parent == null).ToList())
				if (!root.destroyed)
					AwakeTree(root);
			Broadcast("OnLevelWasLoaded", Application.loadedLevel);
		}
		#endregion

		#region Coroutines
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in coroutines.Where(x => x.owner == (object)owner && match(x)).ToList())
			{
				c.finished = true;
				coroutines.Remove(c);
			}
		}

		class WaitUntilTime { public float time; public int frame; }
		class WaitNextFrame { public int frame; }
		class WaitEndOfFrame { }

		static void Step(Coroutine c)
		{
			while (!c.finished)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					ReportError(e, "coroutine of " + c.owner.GetType().Name);
					more = false;
					c.stack.Clear();
				}
				if (c.finished)
					return;
				if (!more)
				{
					if (c.stack.Count > 0)
						c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.finished = true;
						coroutines.Remove(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds)
					c.waitingOn = new WaitUntilTime { time = Time.time + ((WaitForSeconds)y).seconds, frame = Time.frameCount };
				else if (y is WaitForEndOfFrame)
					c.waitingOn = new WaitEndOfFrame();
				else if (y is Coroutine || y is AsyncOperation || y is IWaitable)
					c.waitingOn = y;
				else
					c.waitingOn = new WaitNextFrame { frame = Time.frameCount };
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitingOn;
			if (endOfFrame)
				return w is WaitEndOfFrame;
			if (w is WaitNextFrame)
				return Time.frameCount > ((WaitNextFrame)w).frame;
			if (w is WaitUntilTime)
				return Time.frameCount > ((WaitUntilTime)w).frame && Time.time >= ((WaitUntilTime)w).time;
			if (w is Coroutine)
				return ((Coroutine)w).finished;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is IWaitable)
				return !((IWaitable)w).keepWaiting;
			return false;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.finished)
					continue;
				if (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy)
				{
					c.finished = true;
					coroutines.Remove(c);
					continue;
				}
				if (Ready(c, endOfFrame))
					Step(c);
			}
		}
		#endregion

		#region Invoke
		class PendingInvoke { public MonoBehaviour owner; public string method; public float time; public float repeat; }
		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke i in invokes.ToList())
			{
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (Time.time < i.time || !invokes.Contains(i))
					continue;
				if (i.repeat > 0f)
					i.time += i.repeat;
				else
					invokes.Remove(i);
				MethodInfo m = i.owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == i.method && x.GetParameters().Length == 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					continue;
				}
				try { m.Invoke(i.owner, null); }
				catch (TargetInvocationException e) { ReportError(e.InnerException, i.owner.GetType().Name + "." + i.method); }
			}
		}
		#endregion
	}

	/// <summary>A yield value that holds a coroutine while keepWaiting is true (WWW and the like).</summary>
	public interface IWaitable
	{
		bool keepWaiting { get; }
	}
}
