/*
 * Tutorial popup. Show destroys any previous icon, writes the title into the label and its shadow,
 * and instantiates popupData.graphic on the Overlay layer under this popup. It then plays the
 * default sound and only after that calls base.Show.
 */
using UnityEngine;

public class TutorialPopup : Popup {
    public SpriteText titleLabel;
    public SpriteText titleLabelShadow;
    public Transform iconTransform;

    private void Reset() {
        if(icon != null) {
            Destroy(icon);
        }
    }

    public override void Show() {
        Reset();

        titleLabel.Text = popupData.title;
        titleLabelShadow.Text = popupData.title;

        if(popupData.graphic != null) {
            icon = GameObject.Instantiate(popupData.graphic) as GameObject;

            Util.SetLayerRecursively(icon, "Overlay");

            icon.transform.parent = this.transform;
            // The position comes from iconTransform.localPosition, so it lines up only when
            // iconTransform is also a direct child of this popup.
            icon.transform.localPosition = iconTransform.localPosition + popupData.graphicOffset;
            icon.transform.localScale = popupData.graphicScale;
        }

        Managers.Audio.PlaySound((AudioClip)ResourceManager.commonBundle.RetrieveAsset(DEFAULT_AUDIO));

        base.Show();
    }
}
