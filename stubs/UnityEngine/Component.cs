// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: component lookups, enabled state,
// coroutines (by routine or by name) and Invoke. The messages themselves are sent by Engine.cs.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef == null ? null : gameObjectRef.transform; } }
		public override string name { get { return gameObjectRef == null ? base.name : gameObjectRef.name; } set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; } }
		public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		#endregion

		#region Invoke
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		#endregion
	}

	#region Yield instructions
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object waitingOn;
		internal bool finished;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
	#endregion
}
