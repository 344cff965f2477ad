// lvl_frontend's credits screen (panel 1): BAG_Credits with its back button, the studio's link buttons, the version
// label, and the Erase and Unlock buttons (BAG_Credits hides them in Publish builds) with the label that reports them.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Scenes
	{
		static partial void BuildCredits(Transform root, BAG_Frontend frontend, UIPanel panel)
		{
			BAG_Credits credits = Kit.Add<BAG_Credits>(root, "Credits");
			credits.frontendPanelManager = frontend.panelManager;

			Transform screen = panel.transform;
			Kit.LocalisedLabel(screen, "Credits_Title", "Credits.Title", 0.8f, 0f, 6f);
			Kit.LocalisedLabel(screen, "Credits_Text", "Credits.Text", 0.4f, 0f, 3f);

			credits.backButton = Kit.Control<UIButton>(screen, "Credits_Back_Button", 1.4f, 1.4f, -4f, -6.5f, 0f, "Button.Back");
			credits.websiteButton = Kit.Control<UIButton>(screen, "Website_Button", 1.4f, 1.4f, 4f, -6.5f, 0f, "Button.Website");
			credits.twitterButton = LinkButton(screen, "Twitter_Button", "Button.Twitter", 1.75f);
			credits.facebookButton = LinkButton(screen, "Facebook_Button", "Button.Facebook", -0.55f);
			credits.privacyPolicyButton = Kit.Control<UIButton3D>(screen, "Privacy_Policy_Button", 4f, 0.8f, 0f, -4.6f, 0f, "Button.PrivacyPolicy");
			credits.versionNumberLabel = Kit.Label(screen, "Version_Label", "v1.0", 0.3f, 4f, -7.3f);

			credits.eraseButton = Kit.Control<UIButton>(screen, "Erase_Button", 3.4f, 1.2f, -2f, -2f, 0f, "Button.Erase");
			credits.unlockButton = Kit.Control<UIButton>(screen, "Unlock_Button", 3.4f, 1.2f, 2f, -2f, 0f, "Button.Unlock");
			credits.resultText = Kit.Label(screen, "Result_Text", "", 0.4f, 0f, -3.2f);
		}

		// A link button with its icon (BAG_Credits hides the icon where the build has no social links).
		static UIButton LinkButton(Transform screen, string name, string labelKey, float x)
		{
			UIButton button = Kit.Control<UIButton>(screen, name, 1.4f, 1.4f, x, -6.5f, 0f, labelKey);
			Kit.Sprite<PackedSprite>(button.transform, name.Replace("Button", "Icon"), 1f, 1f, 0f, 0f, -0.1f);
			return button;
		}
	}
}
