using UnityEngine;

// The placement box of one part of a grocery: its local box (center, size) as an axis-aligned box in the
// world. BAG_Grocery joins its parts' boxes into the grocery's bounds and GroceryData builds its shape from them.
public class AABounds : MonoBehaviour
{
    public Vector3 center = Vector3.zero;
    public Vector3 size = Vector3.one;

    public Bounds GetBounds()
    {
        Vector3 extents = size * 0.5f;
        Bounds bounds = new Bounds(transform.TransformPoint(center), Vector3.zero);

        // encapsulate the eight corners, so the box stays axis-aligned whichever way the grocery is turned
        for (int i = 0; i < 8; i++)
        {
            Vector3 corner = new Vector3((i & 1) == 0 ? -extents.x : extents.x,
                                         (i & 2) == 0 ? -extents.y : extents.y,
                                         (i & 4) == 0 ? -extents.z : extents.z);
            bounds.Encapsulate(transform.TransformPoint(center + corner));
        }

        return bounds;
    }
}
