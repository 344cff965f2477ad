using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Data object associated with an in-game Bag runtime instance.
/// </summary>
[Serializable]
public class BagData
{
    [HideInInspector]
    public Bag owner;
    [HideInInspector]
    public float bagStartTime;
    [HideInInspector]
    public float bagEndTime;
    [HideInInspector]
    public float fullnessPercent;
    public float minimumFullnessPercent = 40; // percent filled

    [HideInInspector]
    public List<GroceryData> groceries;

    /// <summary>
    /// Initialize this instance of BagData and record the start time, which
    /// acts as a key. We'll use this to pull back the residual levels of the
    /// bag later.
    /// </summary>
    /// <param name="dataOwner">Data owner.</param>
    public void Init(Bag dataOwner)
    {
        this.owner = dataOwner;
        groceries = new List<GroceryData>();
        bagStartTime = Time.timeSinceLevelLoad; // record the start-time, for persistence
    }

    /// <summary>
    /// Gets the fullness percentage of the bag, ignoring empty cells.
    /// </summary>
    /// <returns>The fullness percentage.</returns>
    public float GetFullnessPercentage()
    {
        float fullness = 0;

        if (owner != null && owner.grid != null)
        {
            fullness = GetFullnessPercentage(owner.grid.gridX, owner.grid.gridY);
        }
        return fullness;
    }

    /// <summary>
    /// Gets the fullness percentage of the bag based on the gridX and gridY dimensions,
    /// as a percentage.
    /// </summary>
    /// <returns>The fullness percentage.</returns>
    /// <param name="gridX">Array width.</param>
    /// <param name="gridY">Array height.</param>
    public float GetFullnessPercentage(int gridX, int gridY)
    {
        int size = 0;
        for (int i = 0; i < groceries.Count; ++i)
        {
            size += groceries[i].GetShapeSize();
        }

        float percentage = (((float)size /
                       (float)(gridX * gridY)) * 100);

        return percentage;
    }
}
