// The steps of the pack tests: the frontend reached as a player does (boot, Play, Classic).
using UnityEngine;
using static BagIt.Tests.Game;

namespace BagIt.Tests
{
	/// <summary>
	/// Shared waits let every pack test start from the same frontend state.
	/// </summary>
	static class PackPlay
	{
		/// <summary>
		/// Path prefix of the carousel's pack icons; append "Pack_&lt;name&gt;(Clone)".
		/// </summary>
		public const string PackList = "Frontend/Frontend_Panels/Pack_Select_Panel/Pack_List/";

		public static void ToMainMenu()
		{
			Game.Boot();
			// Managers come with lvl_frontend: asking for them before would make them in lvl_startup.
			WaitUntil(() => Application.loadedLevelName == "lvl_frontend" && Managers.Game.gameState == GameState.MAIN_MENU && Managers.Game.inputActive, 20000);
		}

		/// <summary>From the main menu: Play, then Classic (Blitz builds), to the pack select carousel.</summary>
		public static void ToPackSelect()
		{
			// Play is tapped only once its panel has finished growing to full scale.
			WaitUntil(() => GameObject.Find("Play_Panel").transform.localScale == Vector3.one, 20000);
			Tap("Play_Button");
			// Classic_Button does not exist until Play is tapped, so Find is checked for null
			// before its scale is read.
			WaitUntil(() => GameObject.Find("Classic_Button") != null && GameObject.Find("Classic_Button").transform.localScale == Vector3.one, 20000);
			Tap("Classic_Button");
			WaitUntil(() => Managers.Game.gameState == GameState.PACK_SELECT && Managers.Game.inputActive, 20000);
			// The carousel opens on Standard. The tests wait until it has grown to its selected
			// size, so later taps and drags land on a settled list.
			PackSelectIcon first = GameObject.Find(PackList + "Pack_Standard(Clone)").GetComponent<PackSelectIcon>();
			WaitUntil(() => first.transform.localScale == first.selectedSize, 20000);
		}
	}
}
