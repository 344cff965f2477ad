// lvl_frontend's pack select (panel 3) and shift select (panel 4). Pack select: BAG_PackSelect with its carousel
// (a UIScrollList of the packs' icons, made from settings_packs), back and leaderboards buttons, star and medal
// totals, and the badges its icons take (completion, high score, padlock with stars or medals, purchase lock).
// Shift select: BAG_ShiftSelect, which puts the pack's freezer stage (BAG_StageFreezer) behind it and a shelf of
// four rows of four: a grocery and a shift button (BAG_ShiftSelectData) a shift, and a lock (RowLock) over a row
// that stars, medals or a purchase keep shut.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Scenes
	{
		#region Pack select
		static partial void BuildPackSelect(Transform root, BAG_Frontend frontend, UIPanel panel)
		{
			// The carousel's icons are made in BAG_PackSelect.Start, which finds their buttons among the active
			// objects: the panel is in at the start (the main menu's entry dismisses it).
			panel.gameObject.SetActive(true);
			BAG_PackSelect packSelect = Kit.Add<BAG_PackSelect>(root, "Pack_Select");
			packSelect.frontendPanelManager = frontend.panelManager;

			packSelect.headerLabel = Kit.LocalisedLabel(panel.transform, "Pack_Select_Header", "PackSelect.Title", 0.6f, 0f, 6.3f);
			packSelect.packSelectScrollList = Kit.Add<UIScrollList>(panel.transform, "Pack_List", 0f, 0.3f);
			packSelect.packSelectScrollList.itemSpacing = 7f;

			packSelect.backButtonPanel = Kit.Panel(panel.transform, "Pack_Back_Button_Panel", 0, -4f, -6.5f);
			packSelect.backButton = Kit.Control<UIButton>(packSelect.backButtonPanel.transform, "Pack_Back_Button", 1.6f, 1.2f, 0f, 0f, 0f, "Button.Back");
			packSelect.leaderboardsPanel = Kit.Panel(panel.transform, "Leaderboards_Panel", 0, 4f, -6.5f);
			packSelect.leaderboardsButton = Kit.Control<UIButton>(packSelect.leaderboardsPanel.transform, "Leaderboards_Button", 1.6f, 1.2f, 0f, 0f, 0f, "Button.Leaderboards");

			packSelect.starPanel = Total(panel.transform, "Pack_Star", -4f, -4.9f, "StarIcon", out packSelect.starLabel);
			packSelect.medalPanel = Total(panel.transform, "Pack_Medal", 4f, -4.9f, "MedalIcon", out packSelect.medalLabel);

			packSelect.comingSoonPackPrefab = Kit.Prefab("Pack_ComingSoon", go => Prefabs.PackIcon(go, "PackSelect.ComingSoon", "ui_pack_comingSoon"));
			packSelect.liteUpsellPackPrefab = Kit.Prefab("Pack_LiteUpsell", go => Prefabs.PackIcon(go, "PackSelect.FullGame", string.Empty));
			packSelect.padlockPrefab = Kit.Prefab("BAG_UI_Panel_PackSelect_Padlock", Padlock);
			packSelect.iapPadlockPrefab = Kit.Prefab("BAG_UI_Panel_PackSelect_PurchaseLock", go => PurchaseLock(go, false));
			packSelect.percentagePrefab = Kit.Prefab("BAG_UI_Panel_PackSelect_Percentage", go =>
			{
				Kit.Sprite<PackedSprite>(go.transform, "Badge", 2f, 1.2f);
				Kit.LocalisedLabel(go.transform, "CompleteLabel_Shadow", "PackSelect.Complete", 0.3f, 0.03f, -0.33f, -0.05f);
				Kit.LocalisedLabel(go.transform, "CompleteLabel", "PackSelect.Complete", 0.3f, 0f, -0.3f);
				Kit.Label(go.transform, "PercentLabel", "0%", 0.5f, 0f, 0.15f);
			});
			packSelect.highScorePrefab = Kit.Prefab("BAG_UI_Panel_PackSelect_HighScore", go =>
			{
				Kit.Sprite<PackedSprite>(go.transform, "Badge", 2.4f, 1.2f);
				Kit.LocalisedLabel(go.transform, "BestLabel", "PackSelect.HighScore", 0.3f, 0f, 0.25f);
				Kit.Label(go.transform, "ScoreLabel", "0", 0.45f, 0f, -0.2f);
			});
		}

		// A total (stars or medals) with its icon, in a panel of its own.
		static UIPanel Total(Transform parent, string name, float x, float y, string icon, out SpriteText label)
		{
			UIPanel panel = Kit.Panel(parent, name + "_Panel", 0, x, y);
			Kit.Sprite<PackedSprite>(panel.transform, icon, 0.8f, 0.8f, -0.5f, 0f);
			label = Kit.Label(panel.transform, name + "_Label", "0", 0.5f, 0.4f, 0f);
			return panel;
		}

		// The padlock on a locked pack: the stars or medals it takes (the code hides the icon that does not apply).
		static void Padlock(GameObject go)
		{
			Kit.Label(go.transform, "Count", "0", 0.5f, 0.3f, -0.3f, -0.2f);
			Kit.Sprite<PackedSprite>(go.transform, "Padlock", 1.4f, 1.6f);
			Kit.Sprite<PackedSprite>(go.transform, "StarIcon", 0.6f, 0.6f, -0.3f, -0.3f, -0.1f);
			Kit.Sprite<PackedSprite>(go.transform, "MedalIcon", 0.6f, 0.6f, -0.3f, -0.3f, -0.1f);
		}

		// The purchase lock: a padlock with a glow, sparkles and keyhole beams; on a shift select row it is a button
		// that offers the purchase.
		static void PurchaseLock(GameObject go, bool withButton)
		{
			PurchaseLock purchaseLock = go.AddComponent<PurchaseLock>();
			purchaseLock.glow = Kit.Sprite<SimpleSprite>(go.transform, "Glow", 2.4f, 2.4f, 0f, 0f, 0.1f);
			purchaseLock.padlock = Kit.Sprite<PackedSprite>(go.transform, "Padlock", 1.4f, 1.6f);
			purchaseLock.sparkles = Kit.Go("Sparkles", go.transform, 0f, 0f, -0.1f);
			for (int i = 0; i < 3; i++)
				Kit.Sprite<SimpleSprite>(purchaseLock.sparkles.transform, "Sparkle_" + i, 0.4f, 0.4f, -0.6f + i * 0.6f, 0.8f - (i % 2) * 1.4f);
			purchaseLock.keyholeBeams = Kit.Go("Keyhole_Beams", go.transform, 0f, -0.2f, -0.05f);
			for (int i = 0; i < 2; i++)
				Kit.Sprite<SimpleSprite>(purchaseLock.keyholeBeams.transform, "Beam_" + i, 0.3f, 1.2f);
			if (withButton)
				purchaseLock.iapButton = Kit.Control<UIButton3D>(go.transform, "IAP_Button", 2.6f, 1.1f, 0f, 0f, -0.2f, "Button.Unlock");
		}
		#endregion

		#region Shift select
		static partial void BuildShiftSelect(Transform root, BAG_Frontend frontend, UIPanel panel)
		{
			BAG_ShiftSelect shiftSelect = Kit.Add<BAG_ShiftSelect>(root, "Shift_Select");
			shiftSelect.frontendPanelManager = frontend.panelManager;

			shiftSelect.backButtonPanel = Kit.Panel(panel.transform, "Shift_Back_Button_Panel", 0, -4f, -6.5f);
			shiftSelect.backButton = Kit.Control<UIButton>(shiftSelect.backButtonPanel.transform, "Shift_Back_Button", 1.6f, 1.2f, 0f, 0f, 0f, "Button.Back");
			shiftSelect.starPanel = Total(panel.transform, "Shift_Star", -4f, 6.6f, "StarIcon", out shiftSelect.starLabel);
			shiftSelect.medalPanel = Total(panel.transform, "Shift_Medal", 4f, 6.6f, "MedalIcon", out shiftSelect.medalLabel);
			shiftSelect.percentageLabel = Kit.Label(panel.transform, "Shift_Percentage_Label", "0%", 0.6f, 0f, 6.6f);

			shiftSelect.shiftSelectButtonPrefab = Kit.Prefab("Shift_Button", go => ShiftButton(go, true, false, false));
			shiftSelect.shiftNewButtonPrefab = Kit.Prefab("Shift_New_Button", go => ShiftButton(go, true, true, false));
			shiftSelect.shiftLockedButtonPrefab = Kit.Prefab("Shift_Locked_Button", go => ShiftButton(go, false, false, true));
			shiftSelect.shiftNumberPrefab = Kit.Prefab("Shift_Number_Button", go => ShiftButton(go, false, false, false));
			shiftSelect.shiftRowLockPrefab = Kit.Prefab("Shift_Row_Lock", RowLock);
			shiftSelect.iapRowLockPrefab = Kit.Prefab("Shift_Row_Lock_IAP", go => PurchaseLock(go, true));
		}

		// A shift's button on the shelf: its number; an open shift shows the stars earned and the medal of a
		// mastered shift, a new one a "new" tag, a locked one a padlock (a row's hidden shift shows its number only).
		static void ShiftButton(GameObject go, bool open, bool isNew, bool padlock)
		{
			UIButton3D button = go.AddComponent<UIButton3D>();
			button.width = button.height = 1.6f;
			go.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1.6f, 0.2f);
			BAG_ShiftSelectData data = go.AddComponent<BAG_ShiftSelectData>();
			data.shiftNumber = Kit.Label(go.transform, "Number", "", 0.6f, 0f, 0.15f);
			data.stars = new PackedSprite[open ? 3 : 0];
			for (int i = 0; i < data.stars.Length; i++)
			{
				data.stars[i] = Kit.Sprite<PackedSprite>(go.transform, "Star_" + (i + 1), 0.45f, 0.45f, -0.5f + i * 0.5f, -0.5f, -0.1f);
				data.stars[i].animations = new SpriteAnim[] { new SpriteAnim { name = "Earned" }, new SpriteAnim { name = "Empty" } };
			}
			if (open)
			{
				data.glowPanel = Kit.Panel(go.transform, "Glow_Panel", 0, 0f, 0f, 0.1f);
				data.glow = Kit.Sprite<PackedSprite>(data.glowPanel.transform, "Glow", 2f, 2f);
				data.medal = Kit.Sprite<PackedSprite>(go.transform, "Medal", 0.6f, 0.6f, 0.6f, 0.6f, -0.1f);
			}
			if (isNew)
			{
				data.newPanel = Kit.Panel(go.transform, "New_Panel", 0, 0f, 0.8f, -0.2f);
				Kit.LocalisedLabel(data.newPanel.transform, "New_Label", "ShiftSelect.New", 0.35f);
			}
			if (padlock)
				Kit.Sprite<PackedSprite>(go.transform, "Padlock", 0.7f, 0.8f, 0f, -0.45f, -0.1f);
		}

		// The lock over a row that stars or medals open: the number it takes (the code hides the icon that does
		// not apply); tapping it tells how many more are needed.
		static void RowLock(GameObject go)
		{
			go.AddComponent<RowLock>();
			Kit.Label(go.transform, "Count", "0", 0.5f, 0.3f, 0f, -0.2f);
			Kit.Sprite<PackedSprite>(go.transform, "StarIcon", 0.6f, 0.6f, -0.4f, 0f, -0.1f);
			Kit.Sprite<PackedSprite>(go.transform, "MedalIcon", 0.6f, 0.6f, -0.4f, 0f, -0.1f);
			Kit.Control<UIButton3D>(go.transform, "Row_Lock_Button", 2.4f, 1f);
		}
		#endregion
	}
}
