/*
 * One-shot component: on Start it asks LanguageManager to localize the sibling Sprite under key,
 * then destroys itself so it never runs again.
 */
using UnityEngine;

[AddComponentMenu("Localization/Localized Sprite")]
public class LanguageLocaliseSprite : MonoBehaviour
{
    public string key = string.Empty;

    public void Start()
    {
        Sprite pSprite = this.gameObject.GetComponent<Sprite>();
        if (pSprite != null)
        {
            LanguageManager.Sprite_Set(key, ref pSprite);
        }
        Object.DestroyObject(this);
    }
}
