// A grocery fell off the end of the conveyor.
public class EventGroceryFellOffConveyor : EventBase
{
    public GroceryData groceryData;

    public EventGroceryFellOffConveyor(GroceryData pGroceryData) : base(EventKind.EventGroceryFellOffConveyor, pGroceryData)
    {
        groceryData = pGroceryData;
    }
}
