using UnityEngine;

[AddComponentMenu("Localization/Localized Packed Sprite")]
public class LanguageLocalisePackedSprite : MonoBehaviour
{
	public string key = string.Empty;
	
	// Use this for initialization
	public void Start()
    {
		SpriteRoot pSprite = this.gameObject.GetComponent<SpriteRoot>();
        if (pSprite != null)
        {
			LanguageManager.PackedSprite_Set(key, ref pSprite);
        }
		// Destroys only this component, never the GameObject, so the lookup runs once. That
		// happens even when no SpriteRoot was found.
		Object.DestroyObject(this);
	}
	
	// Update is called once per frame
	public void Update () {
	}
}
