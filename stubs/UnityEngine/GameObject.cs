// Stand-in for the Unity engine's GameObject: components, active state, tag, layer and the scene lookups.
// A GameObject made while a prefab builder runs is an asset (outside every scene, no messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool keepOnLoad;
		bool activeSelfValue = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] componentTypes)
		{
			this.name = name;
			isAsset = Engine.BuildingAsset;
			AddComponentInternal(typeof(Transform));
			if (!isAsset)
				Engine.Register(this);
			foreach (Type t in componentTypes)
				AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }

		#region Active state
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue)
						return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			Engine.ActiveChanged(this, was);
		}

		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transform.SelfAndDescendants().ToList())
				t.gameObject.SetActive(value);
		}
		#endregion

		#region Components
		internal Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			Component c = AddComponentInternal(type);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { req.m_Type0, req.m_Type1 })
					if (r != null && GetComponent(r) == null)
						AddComponent(r);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return transform.SelfAndDescendants()
				.Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren(typeof(T), false).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		/// <summary>Poses the object as the clip would at that time: nothing moves here.</summary>
		public void SampleAnimation(AnimationClip clip, float time) { }
		#endregion

		#region Find
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from
		/// FindGameObjectWithTag, whereas Unity throws a UnityException for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
		#endregion
	}
}
