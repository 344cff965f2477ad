/*
 * Builds the same layout as the coin popup but with a single header label, so the message sits
 * midway between the left button and the header or the spawned icon. The appear sound can come
 * from the popup data, and the base Show runs last.
 */
using System;
using UnityEngine;

public class GenericPopup : Popup
{
	public SpriteText headerLabel;
	public SpriteText messageLabel;
	public Transform iconTransform;
	private void Reset()
	{
		if (icon != null)
		{
			UnityEngine.Object.Destroy(icon);
		}
	}
	public override void Show()
	{
		// Destroys the icon from a previous Show before a new one may be created.
		this.Reset();
		headerLabel.Text = popupData.title;
		messageLabel.Text = popupData.message;
		float bottomY = leftButton.renderer.bounds.max.y;
		float topY = headerLabel.renderer.bounds.min.y;
		if (popupData.graphic != null)
		{
			icon = (UnityEngine.Object.Instantiate(popupData.graphic) as GameObject);
			Util.SetLayerRecursively(icon, "Overlay");
			icon.transform.parent = base.transform;
			icon.transform.localPosition = iconTransform.localPosition + popupData.graphicOffset;
			icon.transform.localScale = popupData.graphicScale;
			Renderer[] renderers = icon.GetComponentsInChildren<Renderer>();
			if (renderers.Length > 0)
			{
				Bounds bounds = renderers[0].bounds;
				for (int i = 1; i < renderers.Length; i++)
				{
					bounds.Encapsulate(renderers[i].bounds);
				}
				topY = bounds.min.y;
			}
		}
		// For example, a button top of 0 and an icon bottom of 3 place the message at y 1.5, with
		// z -1.
		float messageY = bottomY + (topY - bottomY) * 0.5f;
		messageLabel.transform.localPosition = new Vector3(messageLabel.transform.localPosition.x, messageY, -1f);
		// A clip supplied in the popup data replaces the shared appear sound.
		if (popupData.audioClip != null)
		{
			Managers.Audio.PlaySound(popupData.audioClip);
		}
		else
		{
			Managers.Audio.PlaySound(ResourceManager.commonBundle.RetrieveAsset("sfx_popup_appear") as AudioClip);
		}
		base.Show();
	}
}
