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

public class SkyNetSDKController : AnsweringManager<SkyNetSDKController>
{
	public static event Action<string> __loggedIn;
	public static event Action<string> __loggedOut;
	public static event Action<string> __productsSynced;
	public static event Action<string> __productPurchased;
	public static event Action<string> __dashboardDisappear;

	internal bool playerSignedIn;

	internal static SkyNetSDKController FindOrCreate()
	{
		SkyNetSDKController controller = Find();
		if (controller == null)
		{
			GameObject go = new GameObject(typeof(SkyNetSDKController).Name);
			DontDestroyOnLoad(go);
			controller = go.AddComponent<SkyNetSDKController>();
		}
		return controller;
	}

	internal static void LoggedIn(string data) { __loggedIn?.Invoke(data); }
	internal static void ProductsSynced(string data) { __productsSynced?.Invoke(data); }
	internal static void ProductPurchased(string data) { __productPurchased?.Invoke(data); }
	internal static void DashboardDisappear(string data) { __dashboardDisappear?.Invoke(data); }
}

public static class SkyNet
{
	/// <summary>For tests only: signs a player in (if none is) and makes the next PurchaseProduct(productId)
	/// answer __productPurchased(productId).</summary>
	public static void AnswerPaidForTest(string productId)
	{
		SkyNetSDKController controller = SkyNetSDKController.FindOrCreate();
		controller.paidForTest.Add(productId);
		if (!controller.playerSignedIn)
		{
			controller.playerSignedIn = true;
			controller.Post(() => SkyNetSDKController.LoggedIn(string.Empty));
			controller.Post(() => SkyNetSDKController.ProductsSynced(string.Empty));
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
		if (controller.playerSignedIn && controller.paidForTest.Remove(productId))
			controller.Post(() => SkyNetSDKController.ProductPurchased(productId));
		else
			controller.Post(() => SkyNetSDKController.DashboardDisappear(string.Empty));
	}
}
