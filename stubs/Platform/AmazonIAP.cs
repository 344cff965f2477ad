// Stand-in for the Amazon in-app purchasing plug-in: AmazonIAP and AmazonIAPManager, with only the members the
// game calls. It answers unpaid, on a later frame through AmazonIAPManager's events: Init's product list comes
// back (ProductListReceived with the ids asked for, comma-separated, and true); every purchase answers
// ProductPurchased(productId, false).
using System;
using UnityEngine;
using PlatformStandIns;

public class AmazonIAPManager : MonoBehaviour, IAnswering
{
	internal const string ObjectName = "AmazonIAPManager";

	public static event Action<string, bool> ProductListReceived;
	public static event Action<string, bool> ProductPurchased;
	public static event Action<string, bool> ProductDataReceived;

	readonly Answers answers = new Answers();
	Answers IAnswering.Answers { get { return answers; } }

	void Update()
	{
		answers.Deliver();
	}

	internal static void Send(Action answer)
	{
		Answers.Send<AmazonIAPManager>(ObjectName, answer);
	}

	internal static void ListReceived(string productList, bool success)
	{
		if (ProductListReceived != null)
			ProductListReceived(productList, success);
	}

	internal static void Purchased(string productId, bool success)
	{
		if (ProductPurchased != null)
			ProductPurchased(productId, success);
	}
}

public static class AmazonIAP
{
	public static void Init(string[] productIds)
	{
		string productList = string.Join(",", productIds);
		AmazonIAPManager.Send(() => AmazonIAPManager.ListReceived(productList, true));
	}

	public static void Purchase(string productId)
	{
		AmazonIAPManager.Send(() => AmazonIAPManager.Purchased(productId, false));
	}
}
