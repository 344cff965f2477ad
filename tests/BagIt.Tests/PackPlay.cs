// The steps of the pack tests: the frontend reached as a player does (boot, Play, Classic), taps by object name,
// and the errors a run may meet while other areas' prefabs are still missing.
using System;
using System.Diagnostics;
using BagIt.Player;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	static class PackPlay
	{
		public const string PackList = "Frontend/Frontend_Panels/Pack_Select_Panel/Pack_List/";

		/// <summary>Runs frames until the condition holds (fades run on the wall clock, so waits are bounded by it).</summary>
		public static void RunUntil(Func<bool> done)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed < TimeSpan.FromSeconds(20))
				Engine.RunFrames(1);
			Assert.True(done());
		}

		public static void Tap(string name)
		{
			Assert.StartsWith("tapped", Fingers.Tap(name));
		}

		public static void ToMainMenu()
		{
			Game.Boot();
			// Managers come with lvl_frontend: asking for them before would make them in lvl_startup.
			RunUntil(() => Application.loadedLevelName == "lvl_frontend" && Managers.Game.gameState == GameState.MAIN_MENU && Managers.Game.inputActive);
		}

		/// <summary>From the main menu: Play, then Classic (Blitz builds), to the pack select carousel.</summary>
		public static void ToPackSelect()
		{
			RunUntil(() => GameObject.Find("Play_Panel").transform.localScale == Vector3.one);
			Tap("Play_Button");
			RunUntil(() => GameObject.Find("Classic_Button") != null && GameObject.Find("Classic_Button").transform.localScale == Vector3.one);
			Tap("Classic_Button");
			RunUntil(() => Managers.Game.gameState == GameState.PACK_SELECT && Managers.Game.inputActive);
			PackSelectIcon first = GameObject.Find(PackList + "Pack_Standard(Clone)").GetComponent<PackSelectIcon>();
			RunUntil(() => first.transform.localScale == first.selectedSize);
		}

		/// <summary>Only missing prefabs of other areas (the gameplay groceries, the popups, the loading panel) may
		/// have failed.</summary>
		public static void AssertOnlyMissingPrefabErrors()
		{
			Assert.All(Engine.Errors, e => Assert.Contains("The Object you want to instantiate is null", e.Message));
		}
	}
}
