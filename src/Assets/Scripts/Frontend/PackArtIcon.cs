/*
 * On Start, loads a texture from Resources at artResourcePath and applies it to the art sprite;
 * the sprite is unchanged when nothing loads.
 */
using UnityEngine;
 
public class PackArtIcon : MonoBehaviour
{
    public string artResourcePath;
    public Sprite art;

    // Use this for initialization
    public void Start()
    {
        Texture2D artTexture = (Texture2D)Resources.Load(artResourcePath);
        if(artTexture != null)
            art.SetTexture(artTexture);
    }
}
