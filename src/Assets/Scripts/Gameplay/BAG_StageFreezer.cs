/*
 * Runs a freezer stage. Fog sprites scroll sideways by advancing their lower-left pixel, and a
 * door slides 20 units with a sound on Start. Rows can be tinted or overlaid. Hiding a row's
 * overlay enables the row, and GetDisabledRowBounds merges the overlays still shown.
 */
using UnityEngine;

public class BAG_StageFreezer : MonoBehaviour
{
    public GameObject doorGO;
    public Sprite[] fogSprites;
    public float[] fogMovementSpeeds;

    public MeshRenderer[] rowBackgrounds;
    public SimpleSprite[] overlaySprites;

    /// <summary>
    /// Per-sprite scroll offsets, seeded in Awake from each sprite's starting offset.
    /// fogMovementSpeeds must be at least as long as fogSprites.
    /// </summary>
    private float[] lowerLeftX;

    private void Awake()
    {
        lowerLeftX = new float[fogSprites.Length];
        for (int i = 0; i < lowerLeftX.Length; i++)
        {
            lowerLeftX[i] = fogSprites[i].lowerLeftPixel.x;
        }
    }

    private void Start()
    {
        OpenDoor();
    }

    private void Update()
    {
        UpdateFog();
    }

    private void UpdateFog()
    {
        for (int i = 0; i < fogSprites.Length; i++)
        {
            lowerLeftX[i] += fogMovementSpeeds[i] * Time.deltaTime;

            // Wraps to 0 after two sprite widths, so a 256-pixel sprite resets once its offset
            // reaches 512.
            if (lowerLeftX[i] >= fogSprites[i].pixelDimensions.x * 2)
            {
                lowerLeftX[i] = 0;
            }

            fogSprites[i].SetLowerLeftPixel(new Vector2(lowerLeftX[i], fogSprites[i].lowerLeftPixel.y));
        }
    }

    public void OpenDoor()
    {
        // Moves the door by 20 units rather than to a fixed spot, so OpenDoor and CloseDoor cancel
        // out only when called in pairs.
        AnimatePosition.Do(doorGO, EZAnimation.ANIM_MODE.By, Vector3.right * 20.0f, EZAnimation.quadraticIn, 1.0f, 0.1f, null, null);
        Managers.Audio.PlaySound((AudioClip)ResourceManager.frontendBundle.RetrieveAsset("sfx_frontend_freezerOpen"));
    }

    public void CloseDoor()
    {
        AnimatePosition.Do(doorGO, EZAnimation.ANIM_MODE.By, Vector3.left * 20.0f, EZAnimation.quadraticIn, 1.0f, 0.1f, null, null);
    }

    public void SetRowColor(int pRow, Color color)
    {
        if (pRow < rowBackgrounds.Length)
        {
            // Out-of-range rows are ignored. Dividing the colour halves all four channels, alpha
            // included.
            rowBackgrounds[pRow].material.color = color / 2.0f;
        }
    }

    public void EnableRow(int pRow)
    {
        overlaySprites[pRow].Hide(true);
    }

    public void DisableRow(int pRow)
    {
        overlaySprites[pRow].Hide(false);
    }

    /// <summary>
    /// Returns a default zero-size Bounds at the origin when every overlay is hidden.
    /// </summary>
    public Bounds GetDisabledRowBounds()
    {
        Bounds bounds = new Bounds();
        bool inited = false;

        for (int i = 0; i < overlaySprites.Length; i++)
        {
            if (!overlaySprites[i].IsHidden())
            {
                if (!inited)
                {
                    bounds = overlaySprites[i].renderer.bounds;
                    inited = true;
                }
                else
                {
                    bounds.Encapsulate(overlaySprites[i].renderer.bounds);
                }
            }
        }

        return bounds;
    }
}
