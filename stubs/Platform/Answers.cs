// Not a plug-in: how the store and SDK stand-ins of this folder answer. A native plug-in never answers inside
// the call that asked; it answers later, through the GameObject that carries its manager, found by name as
// UnitySendMessage finds it (the object is named after the manager's class). So each answer is queued on that
// manager and delivered, in order, by its Update on a later frame. With no such object in the scene the answer is
// lost (and logged). The one-shot "paid" marks that a test sets (AnswerPaidForTest) live on the same manager, so
// they end with it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlatformStandIns
{
	/// <summary>The base of a manager M that answers are queued on and delivered by.</summary>
	public abstract class AnsweringManager<M> : MonoBehaviour where M : AnsweringManager<M>
	{
		readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();
		internal readonly HashSet<string> paidForTest = new HashSet<string>();

		internal void Post(Action answer)
		{
			queue.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		// Delivers, in order, the answers posted before this frame.
		void Update()
		{
			while (queue.Count > 0 && queue[0].Key < Time.frameCount)
			{
				Action answer = queue[0].Value;
				queue.RemoveAt(0);
				answer();
			}
		}

		/// <summary>The manager on the active object named after M, or null.</summary>
		internal static M Find()
		{
			GameObject go = GameObject.Find(typeof(M).Name);
			return go == null ? null : go.GetComponent<M>();
		}

		internal static void Send(Action answer)
		{
			M manager = Find();
			if (manager == null)
				Debug.Log("Platform stand-in: no " + typeof(M).Name + " object in the scene; its answer is lost.");
			else
				manager.Post(answer);
		}

		/// <summary>Sends paid once for a product a test marked paid, unpaid for every other purchase.</summary>
		internal static void SendPurchase(string productId, Action paid, Action unpaid)
		{
			M manager = Find();
			Send(manager != null && manager.paidForTest.Remove(productId) ? paid : unpaid);
		}

		/// <summary>The test hook's work: marks productId paid on the manager, which must exist already.</summary>
		internal static void MarkPaid(string productId)
		{
			M manager = Find();
			if (manager == null)
				throw new InvalidOperationException("No " + typeof(M).Name + " object yet: the game creates it when its store starts (MoneyManager.Init).");
			manager.paidForTest.Add(productId);
		}
	}
}
