// The popups PopupManager instantiates (Common/Prefabs/ui_popup_{generic,iap,reward,coin,tutorial}), the icons the
// game shows in them (Common/Icons/...) and the loading panel (BAG_GUISettings.loadingPanelPrefab). A popup is its
// own panel: PopupManager places it at z -20, in front of GUIManager's popup overlay; its buttons are named
// Popup_Left_Button and Popup_Right_Button. All of it sits on the "Overlay" layer, where RewardPopup picks.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		/// <summary>
		/// Called from the Prefabs static constructor. Each Register only stores a builder under
		/// its Resources path, so none of these popups is built until Build is asked for that path.
		/// </summary>
		static partial void RegisterPopups()
		{
			// The generic and IAP popups get two buttons at x -2 and 2. The coin and tutorial
			// popups get a single button centred at x 0.
			Register("Common/Prefabs/ui_popup_generic", GenericPopup);
			Register("Common/Prefabs/ui_popup_iap", IAPPopup);
			Register("Common/Prefabs/ui_popup_coin", CoinPopup);
			Register("Common/Prefabs/ui_popup_tutorial", TutorialPopup);
			// The reward popup does not go through Popup<T>. It makes its own panel, background
			// and buttons.
			Register("Common/Prefabs/ui_popup_reward", RewardPopup);

			// The quit and rate icons are built the same way: a bare 2 by 2 sprite. Only their
			// paths tell them apart.
			Register("Common/Icons/ui_popup_icon_quit", go => Icon(go, 2f, 2f));
			Register("Common/Icons/ui_popup_icon_rate", go => Icon(go, 2f, 2f));
			// The star and medal sprites share one spot at x -0.5, left of the count label at x
			// 0.4.
			Register("Common/Icons/ui_packs_lock", go =>
			{
				Icon(go, 1.6f, 1.6f);
				Kit.Sprite<PackedSprite>(go.transform, "StarIcon", 0.8f, 0.8f, -0.5f, 0f, -0.1f);
				Kit.Sprite<PackedSprite>(go.transform, "MedalIcon", 0.8f, 0.8f, -0.5f, 0f, -0.1f);
				Kit.Label(go.transform, "Count", "", 0.5f, 0.4f, 0f);
			});
		}

		#region Popups
		/// <summary>
		/// The title at y 3 sits near the top edge (y 4) of the 8-high background. The icon spot is
		/// above centre and the message is at the centre.
		/// </summary>
		static void GenericPopup(GameObject go)
		{
			// With h 8, both buttons sit at y 1.5 - 8/2 = -2.5.
			GenericPopup popup = Popup<GenericPopup>(go, 8f, 8f, true);
			popup.headerLabel = Kit.Label(go.transform, "Title", "", 0.6f, 0f, 3f);
			popup.iconTransform = Kit.Go("Icon_Spot", go.transform, 0f, 1.2f, -0.1f).transform;
			popup.messageLabel = Kit.Label(go.transform, "Message", "", 0.4f);
			Kit.Layer(go, "Overlay");
		}

		static void IAPPopup(GameObject go)
		{
			// Unlike the generic popup, this one has no icon spot, and its message is raised to y
			// 0.5.
			IAPPopup popup = Popup<IAPPopup>(go, 8f, 8f, true);
			popup.titleLabel = Kit.Label(go.transform, "Title", "", 0.6f, 0f, 3f);
			popup.messageLabel = Kit.Label(go.transform, "Message", "", 0.4f, 0f, 0.5f);
			Kit.Layer(go, "Overlay");
		}

		static void CoinPopup(GameObject go)
		{
			// The title shadow is the title moved 0.05 right and 0.05 down.
			CoinPopup popup = Popup<CoinPopup>(go, 8f, 8f, false);
			popup.titleLabelShadow = Kit.Label(go.transform, "Title_Shadow", "", 0.6f, 0.05f, 2.95f, -0.05f);
			popup.titleLabel = Kit.Label(go.transform, "Title", "", 0.6f, 0f, 3f);
			popup.iconTransform = Kit.Go("Icon_Spot", go.transform, 0f, 1.2f, -0.1f).transform;
			popup.messageLabel = Kit.Label(go.transform, "Message", "", 0.4f);
			Kit.Layer(go, "Overlay");
		}

		static void TutorialPopup(GameObject go)
		{
			// This popup is 9 high instead of 8. Its button drops to 1.5 - 9/2 = -3 and its title
			// rises to 3.5.
			TutorialPopup popup = Popup<TutorialPopup>(go, 8f, 9f, false);
			popup.titleLabelShadow = Kit.Label(go.transform, "Title_Shadow", "", 0.6f, 0.05f, 3.45f, -0.05f);
			popup.titleLabel = Kit.Label(go.transform, "Title", "", 0.6f, 0f, 3.5f);
			popup.iconTransform = Kit.Go("Icon_Spot", go.transform, 0f, 0.5f, -0.1f).transform;
			Kit.Layer(go, "Overlay");
		}

		// The gift: drag its right ribbon down to unwrap it; then the reward, its message and the buttons show.
		static void RewardPopup(GameObject go)
		{
			// The panel is on the root, as in Popup<T>, but the background is 8 by 10. The buttons
			// use PopupButton's default y of -3 instead of 1.5 - h/2.
			RewardPopup popup = go.AddComponent<RewardPopup>();
			popup.panel = Kit.Panel(go);
			Transform root = go.transform;
			Kit.Sprite<PackedSprite>(root, "Background", 8f, 10f, 0f, 0f, 0.2f);
			popup.backgroundGlow = Kit.Panel(root, "Background_Glow", 0, 0f, 0f, 0.3f);
			Kit.Sprite<SimpleSprite>(popup.backgroundGlow.transform, "Glow", 10f, 10f);
			popup.headerLabel = Kit.Label(root, "Title", "", 0.6f, 0f, 4f);
			popup.glowPanel = Kit.Panel(root, "Glow_Panel", 0, 0f, 0.5f, 0.1f);
			Kit.Sprite<SimpleSprite>(popup.glowPanel.transform, "Glow", 6f, 6f);
			popup.glow2 = Kit.Sprite<PackedSprite>(root, "Glow2", 6f, 6f, 0f, 0.5f, 0.1f);

			Transform congrats = (popup.congratsGO = Kit.Go("Congrats", root)).transform;
			popup.bannerLabel = Kit.Label(congrats, "Banner", "", 0.5f, 0.4f, 2.8f);
			popup.starIcon = Kit.Sprite<PackedSprite>(congrats, "Star_Icon", 0.8f, 0.8f, -0.6f, 2.8f);
			popup.medalIcon = Kit.Sprite<PackedSprite>(congrats, "Medal_Icon", 0.8f, 0.8f, -0.6f, 2.8f);
			popup.bagitIcon = Kit.Sprite<AutoSprite>(congrats, "BagIt_Icon", 1.6f, 0.8f, 0f, 2.8f);
			popup.giftbox = Kit.Go("Giftbox", congrats, 0f, 0f, -0.1f);
			popup.giftboxMesh = popup.giftbox.AddComponent<MeshRenderer>();
			popup.giftboxMesh.sharedMaterial = Kit.Material("reward_giftbox");
			popup.giftboxMesh.localBounds = new Bounds(Vector3.zero, new Vector3(3f, 3f, 0f));
			Transform box = popup.giftbox.transform;
			popup.horizontalRibbon = Kit.Sprite<SimpleSprite>(box, "Ribbon_Horizontal", 3f, 0.5f, 0f, 0f, -0.1f);
			popup.verticalRibbon = Kit.Sprite<SimpleSprite>(box, "Ribbon_Vertical", 0.5f, 3f, 0f, 0f, -0.1f);
			popup.leftRibbon = Kit.Sprite<SimpleSprite>(box, "Ribbon_Left", 0.5f, 1.5f, -0.4f, -0.8f, -0.2f);
			// Only the right ribbon, named Reward_Ribbon, carries the pull collider, so it is the
			// one the player drags.
			popup.rightRibbon = Kit.Sprite<SimpleSprite>(box, "Reward_Ribbon", 0.5f, 1.5f, 0.4f, -0.8f, -0.2f);
			popup.pullCollider = popup.rightRibbon.gameObject.AddComponent<BoxCollider>();
			((BoxCollider)popup.pullCollider).size = new Vector3(1f, 1.5f, 0.2f);
			// A pull offset of (0, -3) is a downward pull, matching the drag down that unwraps the
			// gift.
			popup.pullOffset = new Vector2(0f, -3f);
			// The bow sits at y 1.5, the top edge of the 3-high giftbox.
			popup.bowParent = Kit.Go("Bow", box, 0f, 1.5f, -0.3f);
			popup.bowCenter = Kit.Sprite<SimpleSprite>(popup.bowParent.transform, "Bow_Center", 0.5f, 0.5f, 0f, 0f, -0.1f);
			popup.bow1 = Kit.Sprite<SimpleSprite>(popup.bowParent.transform, "Bow_Left", 1f, 0.7f, -0.6f, 0f);
			popup.bow2 = Kit.Sprite<SimpleSprite>(popup.bowParent.transform, "Bow_Right", 1f, 0.7f, 0.6f, 0f);
			popup.openGlow = Kit.Sprite<SimpleSprite>(congrats, "Open_Glow", 0.5f, 0.5f, 0f, 0f, 0.05f);
			// The arrow sits at (1.5, -1.5), to the right of the right ribbon's lower end.
			popup.pullArrowPanel = Kit.Panel(congrats, "Pull_Arrow_Panel", 0, 1.5f, -1.5f, -0.3f);
			Kit.Sprite<PackedSprite>(popup.pullArrowPanel.transform, "Pull_Arrow", 0.8f, 1.6f);

			// The reward group is separate from Congrats, so the icon, message and buttons can be
			// shown apart from the giftbox.
			Transform reward = (popup.rewardGO = Kit.Go("Reward", root)).transform;
			popup.iconSpot = Kit.Go("Icon_Spot", reward, 0f, 1.2f, -0.2f).transform;
			popup.messageLabel = Kit.Label(reward, "Message", "", 0.4f, 0f, -1.5f);
			popup.leftButton = PopupButton(reward, "Popup_Left_Button", -2f);
			popup.rightButton = PopupButton(reward, "Popup_Right_Button", 2f);
			Kit.Layer(go, "Overlay");
		}

		// A popup on the root object (its own panel) with a background and its buttons (one or two).
		static T Popup<T>(GameObject go, float w, float h, bool twoButtons) where T : Popup
		{
			T popup = go.AddComponent<T>();
			popup.panel = Kit.Panel(go);
			Kit.Sprite<PackedSprite>(go.transform, "Background", w, h, 0f, 0f, 0.2f);
			// One button is centred at x 0, and two sit at -2 and 2. The y of 1.5 - h/2 keeps each
			// button centre 1.5 above the bottom edge, for example -2.5 when h is 8.
			popup.leftButton = PopupButton(go.transform, "Popup_Left_Button", twoButtons ? -2f : 0f, 1.5f - h / 2f);
			if (twoButtons)
				popup.rightButton = PopupButton(go.transform, "Popup_Right_Button", 2f, 1.5f - h / 2f);
			return popup;
		}

		// A popup button: its text is set by the popup (a plain label, not a localised one).
		static UIButton PopupButton(Transform parent, string name, float x, float y = -3f)
		{
			// The button is 3.4 by 1.2 at z -0.2, in front of the popup background at z 0.2.
			UIButton button = Kit.Control<UIButton>(parent, name, 3.4f, 1.2f, x, y, -0.2f);
			Kit.Label(button.transform, "control_text", "", 0.45f);
			return button;
		}

		// An icon shown in a popup: a blank sprite of that size on the prefab's root.
		static void Icon(GameObject go, float w, float h)
		{
			// The sprite sits on the prefab's root object. It uses the same "sprites" material as
			// GUIManager's sprite material.
			PackedSprite sprite = go.AddComponent<PackedSprite>();
			sprite.width = w;
			sprite.height = h;
			sprite.renderer.sharedMaterial = Kit.Material("sprites");
		}
		#endregion

		// The panel GameManager brings in while a level loads (BAG_GUISettings.loadingPanelPrefab).
		static void LoadingPanel(GameObject go)
		{
			Kit.Panel(go);
			Kit.Sprite<PackedSprite>(go.transform, "Loading_Icon", 1.5f, 1.5f);
			// This is the only localised text in this file's builders. The popups' labels start
			// empty and are filled by their scripts.
			Kit.LocalisedLabel(go.transform, "Loading_Text", "Popup.Loading", 0.5f, 0f, -1.5f);
		}
	}
}
