// An event of one kind, with what the sender attached to it.
public class EventBase
{
    public EventKind kind;
    public object userInfo;

    public EventBase(EventKind pKind)
    {
        kind = pKind;
    }

    public EventBase(EventKind pKind, object pUserInfo)
    {
        kind = pKind;
        userInfo = pUserInfo;
    }
}
