/*
 * Holds a grocery's Inspector settings and its occupancy shape on the placement grid. Init must
 * run first: it stores the owner, which CalculateGroceryShape reads, and derives the speed cap.
 * CalculateGroceryShape rebuilds the shape from the owner's collider bounds and the given
 * placement bounds, writing through the current orientation so the array is kept in the UP frame.
 * The width, height and value accessors map grid coordinates through the current or a given
 * orientation, so a rotation can be tested without rebuilding.
 */
using UnityEngine;
using System;

[Serializable]
public class GroceryData
{
    [HideInInspector]
    public BAG_Grocery owner;

    public GroceryType groceryType;
    [HideInInspector]
    public string groceryName { get { return LanguageManager.String_GetValue("Grocery.Name." + ((int)groceryType).ToString()); } }
    public int scoreValue = 10;

    public float baseWeight = 4.0f;
    public float maxWeight = 6.0f;
    public float baseVelocity = 4.0f;
    /// <summary>
    /// Fall distance, in world units, used in the speed cap below.
    /// </summary>
    public float gridDistToMaxVelocity = 6.0f;
    [HideInInspector]
    public float maxVelocity;
    [HideInInspector]
    public float sqMaxVel;
    [HideInInspector]
    public Vector3 lastPosition = Vector3.zero;

    public Orientation orientation;
    public bool isBroken;

    /// <summary>
    /// Indexed [x, y] in the UP frame; 1 marks an occupied cell and 0 an empty one.
    /// </summary>
    private int[,] shape;

    public void Init(BAG_Grocery groceryOwner)
    {
        owner = groceryOwner;
        // Speed after falling gridDistToMaxVelocity from baseVelocity: sqrt(2·|g|·d + v0²). With g
        // = −9.81, d = 6 and v0 = 4 this is sqrt(117.72 + 16) ≈ 11.56.
        maxVelocity = Mathf.Sqrt(2 * Mathf.Abs(Physics.gravity.y) * gridDistToMaxVelocity + baseVelocity * baseVelocity);
        sqMaxVel = maxVelocity * maxVelocity;
    }

    public void OutputShape()
    {
        Util.Log(owner.name + " at " + orientation);
        string sOut = string.Empty;

        for (int row = 0; row < GetShapeHeight(); row++)
        {
            for (int col = 0; col < GetShapeWidth(); col++)
            {
                sOut += GetShapeValue(col, row, orientation);
            }
            sOut += "\n";
        }
        Util.Log(sOut);
    }

    public int GetShapeWidth()
    {
        return GetShapeWidth(orientation);
    }

    /// <summary>
    /// LEFT and RIGHT swap the array's dimensions; a 2×3 array reports width 3 when turned.
    /// </summary>
    public int GetShapeWidth(Orientation orient)
    {
        if (orient == Orientation.UP || orient == Orientation.DOWN)
        {
            return shape.GetLength(0);
        }
        return shape.GetLength(1);
    }

    public int GetShapeHeight()
    {
        return GetShapeHeight(orientation);
    }

    public int GetShapeHeight(Orientation orient)
    {
        if (orient == Orientation.UP || orient == Orientation.DOWN)
        {
            return shape.GetLength(1);
        }
        return shape.GetLength(0);
    }

    public int GetShapeValue(int x, int y)
    {
        return GetShapeValue(x, y, orientation);
    }

    /// <summary>
    /// UP reads directly and DOWN mirrors both axes. RIGHT reduces to (len0−1−y, x) and LEFT to (y,
    /// len1−1−x). For a 2×3 array at RIGHT, (0, 0) reads cell (1, 0). Indices are then clamped, so
    /// an out-of-range query returns an edge cell instead of throwing.
    /// </summary>
    public int GetShapeValue(int x, int y, Orientation orient)
    {
        int shapeX = x;
        int shapeY = y;

        switch (orient)
        {
            case Orientation.UP:
                break;
            case Orientation.DOWN:
                shapeX = shape.GetLength(0) - 1 - x;
                shapeY = shape.GetLength(1) - 1 - y;
                break;
            case Orientation.RIGHT:
                shapeX = shape.GetLength(0) - 1 - y;
                shapeY = shape.GetLength(1) - 1 - x;

                shapeY = shape.GetLength(1) - 1 - shapeY;
                break;
            case Orientation.LEFT:
                shapeX = shape.GetLength(0) - 1 - y;
                shapeY = shape.GetLength(1) - 1 - x;

                shapeX = shape.GetLength(0) - 1 - shapeX;
                break;
            default:
                break;
        }
        shapeX = Mathf.Clamp(shapeX, 0, shape.GetLength(0) - 1);
        shapeY = Mathf.Clamp(shapeY, 0, shape.GetLength(1) - 1);
        return shape[shapeX, shapeY];
    }

    /// <summary>
    /// Same mapping through the current orientation; a write whose mapped index reaches past the
    /// array's upper end is dropped.
    /// </summary>
    public void SetShapeValue(int x, int y, int val)
    {
        int shapeX = x;
        int shapeY = y;

        switch (orientation)
        {
            case Orientation.UP:
                break;
            case Orientation.DOWN:
                shapeX = shape.GetLength(0) - 1 - x;
                shapeY = shape.GetLength(1) - 1 - y;
                break;
            case Orientation.RIGHT:
                shapeX = shape.GetLength(0) - 1 - y;
                shapeY = shape.GetLength(1) - 1 - x;

                shapeY = shape.GetLength(1) - 1 - shapeY;
                break;
            case Orientation.LEFT:
                shapeX = shape.GetLength(0) - 1 - y;
                shapeY = shape.GetLength(1) - 1 - x;

                shapeX = shape.GetLength(0) - 1 - shapeX;
                break;
            default:
                break;
        }
        if (shapeX < shape.GetLength(0) && shapeY < shape.GetLength(1))
        {
            shape[shapeX, shapeY] = val;
        }
    }
    /// <summary>
    /// Counts cells equal to 1; the result does not depend on orientation.
    /// </summary>
    public int GetShapeSize()
    {
        int shapeSize = 0;
        for (int col = 0; col < shape.GetLength(0); ++col)
        {
            for (int row = 0; row < shape.GetLength(1); ++row)
            {
                if (shape[col, row] == 1)
                {
                    shapeSize++;
                }
            }
        }
        return shapeSize;
    }

    /// <summary>
    /// Allocates a new zeroed array, dropping any earlier shape. Each placement bound is taken
    /// relative to the collider's minimum corner, with z dropped, and its rounded cells [min, max)
    /// are set to 1. Example: collider min (2, 1) and bounds (3, 1)–(5, 2) give local (1, 0)–(3,
    /// 1), filling cells x = 1, 2 at y = 0.
    /// </summary>
    public void CalculateGroceryShape(AABounds[] placementBounds)
    {
        Bounds colBounds = owner.GetColliderBounds();
        Vector2 colSize = colBounds.max - colBounds.min;
        int maxWidth = Mathf.RoundToInt(colSize.x);
        int maxHeight = Mathf.RoundToInt(colSize.y);
        if (orientation == Orientation.UP || orientation == Orientation.DOWN)
        {
            shape = new int[maxWidth, maxHeight];
        }
        else
        {
            shape = new int[maxHeight, maxWidth];
        }
        for (int i = 0; i < placementBounds.Length; ++i)
        {
            Vector2 boundsMin = placementBounds[i].GetBounds().min - colBounds.min;
            Vector2 boundsMax = placementBounds[i].GetBounds().max - colBounds.min;
            for (int x = Mathf.RoundToInt(boundsMin.x); x < Mathf.RoundToInt(boundsMax.x); ++x)
            {
                for (int y = Mathf.RoundToInt(boundsMin.y); y < Mathf.RoundToInt(boundsMax.y); ++y)
                {
                    SetShapeValue(x, y, 1);
                }
            }
        }
    }
}
