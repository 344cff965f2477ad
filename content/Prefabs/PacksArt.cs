// The art of each pack in settings_packs (FillPackData): its carousel icon (PackSelectIcon; Frankenfizzy's with the
// Fizzy Pop mascot), its art for the reward popups (PackArtIcon), its mode icon, the row unlock icons and messages,
// the groceries on its shift select shelf (one a row, the gameplay groceries at Groceries/<Name>) and the freezer
// stage with its row colours.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		// A pack's id (for its title Pack.<id>.Name), its art (a texture of the frontend bundle), the grocery of
		// each shelf row and the colour of its freezer.
		class PackArt
		{
			public int id;
			public string art;
			public string[] rowGroceries;
			public Color color;
		}

		static PackArt Art(int id, string art, Color color, params string[] rowGroceries)
		{
			return new PackArt { id = id, art = art, color = color, rowGroceries = rowGroceries };
		}

		static readonly System.Collections.Generic.Dictionary<string, PackArt> packArt = new System.Collections.Generic.Dictionary<string, PackArt>
		{
			{ "Standard", Art(1, "ui_pack_standard", new Color(0f, 0.55f, 0.79f), "Milk", "Cereal", "OJ", "Eggs") },
			{ "Rampage", Art(2, "ui_pack_rampage", new Color(0.8f, 0.2f, 0.15f), "Watermelon", "Soda", "Chips", "Baguette") },
			{ "Puzzle", Art(3, "ui_pack_puzzle", new Color(0.3f, 0.65f, 0.2f), "Cereal", "Eggs", "BananaL", "Milk") },
			{ "UltimateBagger", Art(4, "ui_pack_ultimateBagger", new Color(0.85f, 0.6f, 0.1f), "Chips", "Baguette", "Watermelon", "OJ") },
			{ "EndlessRampage", Art(5, "ui_pack_endlessRampage", new Color(0.6f, 0.1f, 0.1f), "Watermelon", "Chips", "Soda", "Eggs") },
			{ "PowerSurge", Art(6, "ui_pack_powerSurge", new Color(0.95f, 0.8f, 0.1f), "Soda", "OJ", "Milk", "Cereal") },
			{ "Frankenfizzy", Art(7, "ui_pack_frankenfizzy", new Color(0.45f, 0.2f, 0.6f), "Soda", "Soda", "BananaR", "Chips") },
			{ "BalancedBreakfast", Art(9, "ui_pack_balancedBreakfast", new Color(0.95f, 0.55f, 0.25f), "Eggs", "Cereal", "OJ", "Milk") },
		};

		static partial void FillPackData(PackData pack)
		{
			PackArt art;
			if (!packArt.TryGetValue(pack.name, out art))
				return;	// the Frenzy pack is not on the carousel

			pack.packIconPrefab = Kit.Prefab("Pack_" + pack.name, go =>
			{
				PackIcon(go, "Pack." + art.id + ".Name", art.art);
				if (art.id == 7)
					go.AddComponent<PackSelectIconFizzyPop>().assetSymbol = Kit.Prefab("FizzyPop", FizzyPop);
			});
			pack.packArtPrefab = Kit.Prefab("PackArt_" + pack.name, go =>
			{
				PackArtIcon icon = go.AddComponent<PackArtIcon>();
				icon.artResourcePath = "Frontend/Textures/" + art.art;
				icon.art = Kit.Sprite<Sprite>(go.transform, "Art", 4.5f, 4.5f);
			});
			pack.packTypePrefab = Kit.Prefab("PackType_" + pack.name, go => Kit.Sprite<PackedSprite>(go.transform, "Icon", 1.5f, 1.5f));

			// Rows without an icon or message of their own fall back to the mode icon and the common message.
			pack.rowUnlockIconPrefabs = new GameObject[4];
			pack.rowUnlockMessages = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };

			pack.rowGroceryPrefabs = System.Array.ConvertAll(art.rowGroceries, name => Get("Groceries/" + name));
			pack.shiftSelectStagePrefab = Kit.Prefab("Shift_Select_Stage", ShiftSelectStage);
			pack.shiftSelectStageColor = art.color;
			pack.shiftSelectStageColors = new Color[] { art.color, art.color * 0.9f, art.color * 0.8f, art.color * 0.7f };
		}

		// An icon of the pack select carousel: the tap button with the pack's art, and the title with its shadow.
		internal static PackSelectIcon PackIcon(GameObject go, string title, string art)
		{
			go.AddComponent<UIListItemContainer>();
			PackSelectIcon icon = go.AddComponent<PackSelectIcon>();
			icon.title = title;
			icon.template = string.Empty;
			icon.packArtResourceName = art;
			UIButton3D button = Kit.Control<UIButton3D>(go.transform, "button", 5f, 6f);
			icon.icon = Kit.Sprite<Sprite>(button.transform, "Icon", 4.5f, 4.5f, 0f, 0.3f, -0.05f);
			Kit.Label(go.transform, "control_text_shadow", "", 0.6f, 0.05f, 3.65f, -0.05f);
			Kit.Label(go.transform, "control_text", "", 0.6f, 0f, 3.7f, -0.1f);
			return icon;
		}

		// Fizzy Pop, who pops up beside the Frankenfizzy icon when it is in front, idles and pops back down.
		static void FizzyPop(GameObject go)
		{
			Kit.Sprite<PackedSprite>(go.transform, "FizzyPop_Sprite", 2f, 3f);
			Animation animation = go.AddComponent<Animation>();
			animation.clips = System.Array.ConvertAll(new[] { "Pop In", "Pop Out", "Idle", "Idle 0", "Idle 1" },
				name => new AnimationClip { name = name, length = 0.5f });
			go.AddComponent<FizzyPopAnim>();
		}

		// The freezer behind shift select: its door (which slides open), fog, the row backgrounds in the pack's
		// colours, the overlays that shade a locked row, and the slots of the shelf (Grocery_1 .. Grocery_16).
		static readonly float[] shelfRows = { 4.2f, 1.4f, -1.4f, -4.2f };
		static readonly float[] shelfColumns = { -3.45f, -1.15f, 1.15f, 3.45f };

		static void ShiftSelectStage(GameObject go)
		{
			go.transform.position = new Vector3(0f, 0f, 2f);
			BAG_StageFreezer freezer = go.AddComponent<BAG_StageFreezer>();
			freezer.doorGO = Kit.Sprite<SimpleSprite>(go.transform, "Freezer_Door", 10f, 12f, 0f, 0f, -2f).gameObject;
			freezer.fogSprites = new Sprite[] { Kit.Sprite<Sprite>(go.transform, "Freezer_Fog", 10f, 12f, 0f, 0f, -1.5f) };
			freezer.fogMovementSpeeds = new float[] { 8f };
			freezer.rowBackgrounds = new MeshRenderer[shelfRows.Length];
			freezer.overlaySprites = new SimpleSprite[shelfRows.Length];
			for (int r = 0; r < shelfRows.Length; r++)
			{
				freezer.rowBackgrounds[r] = Kit.Sprite<SimpleSprite>(go.transform, "Row_Background_" + (r + 1), 9.6f, 2.6f, 0f, shelfRows[r], 0.5f).GetComponent<MeshRenderer>();
				freezer.overlaySprites[r] = Kit.Sprite<SimpleSprite>(go.transform, "Row_Overlay_" + (r + 1), 9.6f, 2.6f, 0f, shelfRows[r], -1.2f);
				for (int c = 0; c < shelfColumns.Length; c++)
					Kit.Go("Grocery_" + (r * shelfColumns.Length + c + 1), go.transform, shelfColumns[c], shelfRows[r], -1f);
			}
		}
	}
}
