// Not a plug-in: how the store and SDK stand-ins of this folder answer. A native plug-in never answers inside
// the call that asked; it answers later, through the GameObject that carries its manager, found by name as
// UnitySendMessage finds it. So each answer is queued on that manager and delivered, in order, by its Update on
// a later frame. With no such object in the scene the answer is lost (and logged). The one-shot "paid" marks
// that a test sets (AnswerPaidForTest) live on the same manager, so they end with it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlatformStandIns
{
	internal interface IAnswering
	{
		Answers Answers { get; }
	}

	internal sealed class Answers
	{
		readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();
		readonly HashSet<string> paidForTest = new HashSet<string>();

		internal void Post(Action answer)
		{
			queue.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		/// <summary>Delivers, in order, the answers posted before this frame.</summary>
		internal void Deliver()
		{
			while (queue.Count > 0 && queue[0].Key < Time.frameCount)
			{
				Action answer = queue[0].Value;
				queue.RemoveAt(0);
				answer();
			}
		}

		internal void MarkPaid(string productId)
		{
			paidForTest.Add(productId);
		}

		/// <summary>True once for a product a test marked paid; false for every other purchase.</summary>
		internal bool TakePaid(string productId)
		{
			return productId != null && paidForTest.Remove(productId);
		}

		/// <summary>The answers of the manager T on the active object named objectName, or null.</summary>
		internal static Answers Of<T>(string objectName) where T : Component
		{
			GameObject go = GameObject.Find(objectName);
			IAnswering receiver = go == null ? null : go.GetComponent<T>() as IAnswering;
			return receiver == null ? null : receiver.Answers;
		}

		internal static void Send<T>(string objectName, Action answer) where T : Component
		{
			Answers answers = Of<T>(objectName);
			if (answers == null)
			{
				Debug.Log("Platform stand-in: no " + objectName + " object in the scene; its answer is lost.");
				return;
			}
			answers.Post(answer);
		}

		/// <summary>The test hook's work: marks productId paid on the manager, which must exist already.</summary>
		internal static void MarkPaid<T>(string objectName, string productId) where T : Component
		{
			Answers answers = Of<T>(objectName);
			if (answers == null)
				throw new InvalidOperationException("No " + objectName + " object yet: the game creates it when its store starts (MoneyManager.Init).");
			answers.MarkPaid(productId);
		}
	}
}
