/*
 * Fills the popup's title and message labels from popupData after the base Show, then plays the
 * shared appear sound.
 */
using UnityEngine;

public class IAPPopup : Popup
{
	public SpriteText titleLabel;
	public SpriteText messageLabel;
	public override void Show()
	{
		base.Show();
		titleLabel.Text = popupData.title;
		messageLabel.Text = popupData.message;
		// The "as" cast yields null if the retrieved asset is not an AudioClip.
		Managers.Audio.PlaySound(ResourceManager.commonBundle.RetrieveAsset("sfx_popup_appear") as AudioClip);
	}
}
