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
		this.Reset();
		headerLabel.Text = popupData.title;
		messageLabel.Text = popupData.message;
		float num = leftButton.renderer.bounds.max.y;
		float num2 = headerLabel.renderer.bounds.min.y;
		if (popupData.graphic != null)
		{
			icon = (UnityEngine.Object.Instantiate(popupData.graphic) as GameObject);
			Util.SetLayerRecursively(icon, "Overlay");
			icon.transform.parent = base.transform;
			icon.transform.localPosition = iconTransform.localPosition + popupData.graphicOffset;
			icon.transform.localScale = popupData.graphicScale;
			Renderer[] componentsInChildren = icon.GetComponentsInChildren<Renderer>();
			if (componentsInChildren.Length > 0)
			{
				Bounds bounds = componentsInChildren[0].bounds;
				for (int i = 1; i < componentsInChildren.Length; i++)
				{
					bounds.Encapsulate(componentsInChildren[i].bounds);
				}
				num2 = bounds.min.y;
			}
		}
		float z = num + (num2 - num) * 0.5f;
		messageLabel.transform.localPosition = new Vector3(messageLabel.transform.localPosition.x, z, -1f);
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
