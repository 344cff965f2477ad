/*
 * Sets a sibling SpriteText to the localized value of key. This happens on Start and again
 * whenever LanguageManager calls Refresh. The component registers itself on Start and unregisters
 * on OnDestroy.
 */
using UnityEngine;

public class LanguageLocaliseSpriteTextValue : MonoBehaviour, ILanguageRuntimeAsset
{
    public string key = string.Empty;

    public void Start()
    {
        LanguageManager.Assets_Runtime_Add(this);
        Refresh();
    }

    public void Refresh()
    {
        SpriteText pSpriteText = this.gameObject.GetComponent<SpriteText>();
        if (pSpriteText != null)
        {
            string value = LanguageManager.String_TryGetValue(key);
            if (key != null)
            {
                pSpriteText.Text = value;
            }
        }
    }

    public void OnDestroy()
    {
        LanguageManager.Assets_Runtime_Remove(this);
    }
}
