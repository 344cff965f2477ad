using UnityEngine;

// A grocery broke; timeBroken is when, in the level's time.
public class EventGroceryBroken : EventBase
{
    public GroceryData groceryData;
    public float timeBroken;

    public EventGroceryBroken(GroceryData pGroceryData) : base(EventKind.EventGroceryBroken, pGroceryData)
    {
        groceryData = pGroceryData;
        timeBroken = Time.timeSinceLevelLoad;
    }
}
