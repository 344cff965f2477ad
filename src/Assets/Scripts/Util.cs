using UnityEngine;

// Small helpers shared by the game's scripts: logging, layers, number formats and bounds.
public static class Util
{
    public static void Log(object message)
    {
        // The argument is still built in Publish builds, because only the Debug.Log call is
        // skipped.
        if (BuildSettings.BuildType != HVBuildType.Publish)
        {
            Debug.Log(message);
        }
    }

    public static void SetLayerRecursively(GameObject obj, string layerName)
    {
        // NameToLayer returns -1 for a layer name that is not defined.
        SetLayerRecursively(obj, LayerMask.NameToLayer(layerName));
    }

    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;
        // Enumerating a Transform yields only its direct children, so the recursion reaches the
        // deeper ones.
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    public static string FormatScore(int score)
    {
        // N0 groups digits by the current culture, e.g. 1234567 gives "1,234,567" in en-US.
        return score.ToString("N0");
    }

    public static string FormatCoins(int coins)
    {
        return coins.ToString("N0");
    }

    // "m:ss", in whole seconds rounded down, as the goals judge and the high score saves them
    public static string FormatMinSec(float seconds)
    {
        // The cast drops the fraction and negatives clamp to zero: 125.9 gives "2:05". Minutes
        // never wrap, so 3600 gives "60:00".
        int total = Mathf.Max(0, (int)seconds);
        return (total / 60) + ":" + (total % 60).ToString("00");
    }

    // The bounds of every renderer in the object and its children.
    public static Bounds GetRendererBounds(GameObject obj)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            // With no renderers, the result is a zero-size box at the object's position.
            return new Bounds(obj.transform.position, Vector3.zero);
        }
        // Seeding with the first renderer, not a default Bounds, keeps the world origin out of the
        // box.
        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return bounds;
    }

    // Draws the box's edges (seen in the editor only); onlyBottom draws the bottom face.
    public static void DrawBounds(Bounds bounds, bool onlyBottom, Color color, float duration)
    {
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        float[] ys = onlyBottom ? new float[] { min.y } : new float[] { min.y, max.y };
        foreach (float y in ys)
        {
            Debug.DrawLine(new Vector3(min.x, y, min.z), new Vector3(max.x, y, min.z), color, duration);
            Debug.DrawLine(new Vector3(max.x, y, min.z), new Vector3(max.x, y, max.z), color, duration);
            Debug.DrawLine(new Vector3(max.x, y, max.z), new Vector3(min.x, y, max.z), color, duration);
            Debug.DrawLine(new Vector3(min.x, y, max.z), new Vector3(min.x, y, min.z), color, duration);
        }
        // Only x and z of these corners are read; the y of each vertical edge comes from min and
        // max.
        if (!onlyBottom)
            foreach (Vector3 c in new Vector3[] { min, new Vector3(max.x, 0f, min.z), new Vector3(max.x, 0f, max.z), new Vector3(min.x, 0f, max.z) })
                Debug.DrawLine(new Vector3(c.x, min.y, c.z), new Vector3(c.x, max.y, c.z), color, duration);
    }
}
