// A grocery was dropped into the bag.
public class EventGroceryAdded : EventBase
{
    public GroceryData groceryData;

    public EventGroceryAdded(GroceryData pGroceryData) : base(EventKind.EventGroceryAdded, pGroceryData)
    {
        groceryData = pGroceryData;
    }
}
