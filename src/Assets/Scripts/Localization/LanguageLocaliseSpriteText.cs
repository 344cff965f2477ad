/*
 * Keeps a sibling SpriteText localized. Init registers the component with LanguageManager as a
 * runtime asset, and Refresh applies the override string and font template when they are set,
 * optionally flattening line breaks. OnDestroy unregisters it.
 */
using UnityEngine;

[AddComponentMenu("Localization/Localized Sprite Text")]
public class LanguageLocaliseSpriteText : MonoBehaviour, ILanguageRuntimeAsset
{
    public string overrideKey = string.Empty;
    public string overrideTemplate = string.Empty;
    public bool removeFormatting = false;

    private SpriteText  spriteText;
    private Vector3     spriteTextLocalPosition;

    /// <summary>
    /// Guards Init so that an outside call made before Start does not register or refresh the
    /// component twice.
    /// </summary>
    private bool initialized = false;

    public void Start()
    {
        Init();
    }

    public void Init()
    {
        if (!initialized)
        {
            LanguageManager.Assets_Runtime_Add(this);
            //get the local components
            spriteText = this.GetComponent<SpriteText>();
            if( spriteText != null )
            {
                // Captured once, before the first Refresh, and passed as the base position to
                // every later key and template call.
                spriteTextLocalPosition = spriteText.transform.localPosition;
            }

            Refresh();
            initialized = true;
        }
    }

    public void Refresh()
    {
        if( spriteText != null )
        {
            if( this.overrideKey != string.Empty )
                LanguageManager.String_SetSpriteText(overrideKey, ref spriteText, spriteTextLocalPosition);

            if( this.overrideTemplate != string.Empty )
                LanguageManager.FontTemplate_Set(overrideTemplate, ref spriteText, spriteTextLocalPosition);

            if( this.removeFormatting )
            {
                // Runs after the key and template steps, so it also flattens text those steps have
                // just set.
                spriteText.Text = spriteText.Text.Replace("\n", " ");
            }
        }
    }

    public void OnDestroy()
    {
        LanguageManager.Assets_Runtime_Remove(this);
    }
}
