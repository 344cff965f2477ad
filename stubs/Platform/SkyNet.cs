// Stand-in for the SkyNet SDK (a store and player service): SkyNet and SkyNetSDKController, with only the
// members the game calls. No player is signed in: IsPlayerAuthenticated is false and Init signs no one in.
// A purchase answers, on a later frame through SkyNetSDKController's events, __dashboardDisappear (the player
// left the store dashboard without buying). Only a test's call SkyNet.AnswerPaidForTest(productId) signs a
// player in (answering __loggedIn, then __productsSynced with an empty list: nothing owned) and makes the next
// PurchaseProduct(productId) answer __productPurchased(productId). The SDK makes its own SkyNetSDKController
// object when it first has something to answer; the signed-in player lives on it.
using System;
using UnityEngine;
using PlatformStandIns;

public class SkyNetSDKController : MonoBehaviour, IAnswering
{
	internal const string ObjectName = "SkyNetSDKController";

	public static event Action<string> __loggedIn;
	public static event Action<string> __loggedOut;
	public static event Action<string> __productsSynced;
	public static event Action<string> __productPurchased;
	public static event Action<string> __dashboardDisappear;

	readonly Answers answers = new Answers();
	Answers IAnswering.Answers { get { return answers; } }
	internal bool playerSignedIn;

	void Update()
	{
		answers.Deliver();
	}

	internal static SkyNetSDKController Find()
	{
		GameObject go = GameObject.Find(ObjectName);
		return go == null ? null : go.GetComponent<SkyNetSDKController>();
	}

	internal static SkyNetSDKController FindOrCreate()
	{
		SkyNetSDKController controller = Find();
		if (controller == null)
		{
			GameObject go = new GameObject(ObjectName);
			DontDestroyOnLoad(go);
			controller = go.AddComponent<SkyNetSDKController>();
		}
		return controller;
	}

	internal static void LoggedIn(string data)
	{
		if (__loggedIn != null)
			__loggedIn(data);
	}

	internal static void ProductsSynced(string data)
	{
		if (__productsSynced != null)
			__productsSynced(data);
	}

	internal static void ProductPurchased(string data)
	{
		if (__productPurchased != null)
			__productPurchased(data);
	}

	internal static void DashboardDisappear(string data)
	{
		if (__dashboardDisappear != null)
			__dashboardDisappear(data);
	}
}

public static class SkyNet
{
	/// <summary>For tests only: signs a player in (if none is) and makes the next PurchaseProduct(productId)
	/// answer __productPurchased(productId).</summary>
	public static void AnswerPaidForTest(string productId)
	{
		SkyNetSDKController controller = SkyNetSDKController.FindOrCreate();
		((IAnswering)controller).Answers.MarkPaid(productId);
		if (!controller.playerSignedIn)
		{
			controller.playerSignedIn = true;
			((IAnswering)controller).Answers.Post(() => SkyNetSDKController.LoggedIn(string.Empty));
			((IAnswering)controller).Answers.Post(() => SkyNetSDKController.ProductsSynced(string.Empty));
		}
	}

	public static bool IsPlayerAuthenticated()
	{
		SkyNetSDKController controller = SkyNetSDKController.Find();
		return controller != null && controller.playerSignedIn;
	}

	public static void Init()
	{
	}

	public static void PurchaseProduct(string productId)
	{
		SkyNetSDKController controller = SkyNetSDKController.FindOrCreate();
		Answers answers = ((IAnswering)controller).Answers;
		if (controller.playerSignedIn && answers.TakePaid(productId))
			answers.Post(() => SkyNetSDKController.ProductPurchased(productId));
		else
			answers.Post(() => SkyNetSDKController.DashboardDisappear(string.Empty));
	}
}
