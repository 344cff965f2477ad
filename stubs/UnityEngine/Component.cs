// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: component lookups, enabled state,
// coroutines (by routine or by name) and Invoke. The messages themselves are sent by Engine.cs.
using System;
using System.Collections;
using System.Linq;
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

		public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }
		public Component[] GetComponents(Type type) { return gameObjectRef.GetComponents(type); }
		public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObjectRef.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return gameObjectRef.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return gameObjectRef.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public bool CompareTag(string t) { return gameObjectRef.tag == t; }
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
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Runs(routine)); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		#endregion

		#region Invoke
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
		#endregion

		public static void print(object message) { Debug.Log(message); }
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

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority;
	}
	#endregion
}
