using System.Collections.Generic;

// Sends each fired event to the listeners registered for its kind.
public static class EventManager
{
    public delegate void OnEventDelegate(EventBase evt);

    private static Dictionary<EventKind, List<OnEventDelegate>> listeners = new Dictionary<EventKind, List<OnEventDelegate>>();

    public static void AddListener(OnEventDelegate listener, EventKind kind)
    {
        List<OnEventDelegate> list;
        if (!listeners.TryGetValue(kind, out list))
        {
            list = new List<OnEventDelegate>();
            listeners[kind] = list;
        }
        list.Add(listener);
    }

    public static void RemoveListener(OnEventDelegate listener, EventKind kind)
    {
        List<OnEventDelegate> list;
        if (listeners.TryGetValue(kind, out list))
        {
            list.Remove(listener);
        }
    }

    public static void FireEvent(EventBase evt)
    {
        List<OnEventDelegate> list;
        if (listeners.TryGetValue(evt.kind, out list))
        {
            // A listener may add or remove listeners while the event is sent.
            foreach (OnEventDelegate listener in list.ToArray())
            {
                listener(evt);
            }
        }
    }
}
