// Stand-in for the Unity engine's collision messages. Bodies are not simulated here, but contacts are found:
// once per frame, before Update, a script with OnCollisionEnter hears of each collider that has started to
// overlap (by bounds) one of its own body's colliders, when either side is on a non-kinematic rigidbody.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
	}

	static class Contacts
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// The object that gets the collider's messages: its rigidbody's, else its own.
		static GameObject Body(Collider c)
		{
			Rigidbody r = c.attachedRigidbody;
			return r != null ? r.gameObject : c.gameObject;
		}

		static bool Dynamic(Collider c)
		{
			Rigidbody r = c.attachedRigidbody;
			return r != null && !r.isKinematic;
		}

		internal static void Step()
		{
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			MonoBehaviour[] listeners = Object.FindObjectsOfType<MonoBehaviour>()
				.Where(b => b.enabled && Engine.FindMethod(b.GetType(), "OnCollisionEnter") != null).ToArray();
			if (listeners.Length > 0)
			{
				Collider[] colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !c.isTrigger).ToArray();
				foreach (MonoBehaviour b in listeners)
					foreach (Collider own in colliders.Where(c => Body(c) == b.gameObject || c.gameObject == b.gameObject))
						foreach (Collider other in colliders)
						{
							if (Body(other) == Body(own) || !(Dynamic(own) || Dynamic(other)) || !own.bounds.Intersects(other.bounds))
								continue;
							now.Add((own, other));
							if (!touching.Contains((own, other)) && !b.destroyed && b.gameObject.activeInHierarchy)
								Send(b, new Collision { collider = other });
						}
			}
			touching = now;
		}

		static void Send(MonoBehaviour b, Collision collision)
		{
			MethodInfo m = Engine.FindMethod(b.GetType(), "OnCollisionEnter");
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { collision }); }
			catch (TargetInvocationException e) { Engine.ReportError(e.InnerException, b.GetType().Name + ".OnCollisionEnter"); }
		}
	}
}
