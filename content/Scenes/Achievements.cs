// lvl_achievements: AchievementsUI with its header, the scrolling list of achievements (one AchievementUIItem row
// each: title, description, points, progress), the completion and points tallies and the back button.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Scenes
	{
		/// <summary>
		/// This implements the partial declared by the frontend content. Here it only registers the
		/// achievements scene.
		/// </summary>
		static partial void RegisterFrontendScreens()
		{
			Register("lvl_achievements", Achievements);
		}

		/// <summary>
		/// Scene builders take no object. The root is made by Kit.Add with a null parent.
		/// </summary>
		static void Achievements()
		{
			AchievementsUI ui = Kit.Add<AchievementsUI>(null, "Achievements");
			Transform root = ui.transform;

			ui.headerGO = Kit.Go("Achievements_Header", root, -4f, 6.6f);
			// The header is anchored middle-left at x -4, so the localised title grows to the
			// right.
			Kit.LocalisedLabel(ui.headerGO.transform, "Header_Text", "Achievements.Title", 0.7f).SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
			ui.percentageLabel = Kit.Label(root, "Completion", "", 0.5f, 3.5f, 6.6f);

			ui.achievementsList = Kit.Add<UIScrollList>(root, "Achievements_List", 0f, 4.5f);
			ui.achievementsList.horizontal = false;
			// A spacing of 2 against a row height of 1.9 leaves a 0.1 gap between rows.
			ui.achievementsList.itemSpacing = 2f;
			ui.listItemPrefab = Kit.Prefab("Achievement_List_Item", AchievementItem);

			// The back button sits in the bottom-left corner at (-4, -6.5), with z -1 like the
			// points tally.
			ui.backButton = Kit.Control<UIButton>(root, "Achievements_Back_Button", 1.4f, 1.4f, -4f, -6.5f, -1f, "Button.Back");
			ui.gameCenterButtonPrefab = Kit.Prefab("Achievements_GameCenter_Button", go => OptionButtonPrefab(go, "Button.Leaderboards"));
			// The shadow is the tally moved 0.05 right and down, at z -0.9 against the tally's -1.
			ui.pointTallyShadowLabel = Kit.Label(root, "Points_Tally_Shadow", "", 0.5f, 3.05f, -6.55f, -0.9f);
			ui.pointTallyLabel = Kit.Label(root, "Points_Tally", "", 0.5f, 3f, -6.5f, -1f);
		}

		// A row of the list: background, icon, title (with its shadow), description, points and progress bar.
		static void AchievementItem(GameObject go)
		{
			UIListItemContainer container = go.AddComponent<UIListItemContainer>();
			// The container size, the collider below and the background all share 9.6 by 1.9.
			container.width = 9.6f;
			container.height = 1.9f;
			go.AddComponent<BoxCollider>().size = new Vector3(9.6f, 1.9f, 0.2f);
			AchievementUIItem item = go.AddComponent<AchievementUIItem>();
			item.backgroundSprite = Kit.Sprite<PackedSprite>(go.transform, "Background", 9.6f, 1.9f, 0f, 0f, 0.1f);
			// Two background colours, given to the item script to choose between.
			item.backgroundColors = new Color[] { new Color(0.95f, 0.9f, 0.75f), new Color(0.85f, 0.8f, 0.65f) };

			GameObject icon = Kit.Go("Icon", go.transform, -4f, 0f, -0.1f);
			item.iconRenderer = icon.AddComponent<MeshRenderer>();
			item.iconRenderer.sharedMaterial = Kit.Material("achievement_icon");

			item.titleLabelShadow = Kit.Label(go.transform, "Title_Shadow", "", 0.45f, -3.17f, 0.47f, -0.05f);
			item.titleLabel = Kit.Label(go.transform, "Title", "", 0.45f, -3.2f, 0.5f);
			item.descriptionLabel = Kit.Label(go.transform, "Description", "", 0.3f, -3.2f, -0.2f);
			// The title, its shadow and the description are anchored middle-left at about x -3.2,
			// just right of the icon at x -4.
			item.titleLabelShadow.SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
			item.titleLabel.SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
			item.descriptionLabel.SetAnchor(SpriteText.Anchor_Pos.Middle_Left);
			item.pointLabel = Kit.Label(go.transform, "Points", "", 0.45f, 4.2f, 0.4f);

			Transform progress = Kit.Go("Progress", go.transform, 2.8f, -0.5f, -0.1f).transform;
			item.progressBorder = Kit.Sprite<AutoSprite>(progress, "Progress_Border", 2.4f, 0.4f);
			// The bar is 0.1 smaller each way than its border, leaving a 0.05 margin. It sits 0.05
			// in front of the border.
			item.progressBar = Kit.Sprite<UIProgressBar>(progress, "Progress_Bar", 2.3f, 0.3f, 0f, 0f, -0.05f);
			item.percentageLabel = Kit.Label(progress, "Percentage", "", 0.3f, 1.6f, 0f);
		}
	}
}
