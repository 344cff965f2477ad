// Stand-in for the Unity engine (UnityEngine.Object): names, Unity's "destroyed equals null", Instantiate,
// Destroy and the Find*OfType lookups. Only what the game's scripts call; the frame loop is in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name
		{
			get { return objectName ?? ""; }
			set { objectName = value; }
		}


		/// <summary>
		/// Gives the type's short name, as in "Crate (Transform)"; Unity's ToString gives the full
		/// type name, as in "Crate (UnityEngine.Transform)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		#region Instantiate and Destroy
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			if (t > 0f)
				Engine.DestroyLater(obj, t);
			else
				Engine.DestroyAtEndOfFrame(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}
		#endregion

		#region Find
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed)
						found.Add(c);
			}
			// Unity's array is of the type asked for (callers cast it: FindObjectsOfType(typeof(T)) as T[]).
			Object[] typed = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(typed);
			return typed;
		}
		#endregion
	}
}
