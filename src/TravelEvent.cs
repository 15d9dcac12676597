/// <summary>
/// Result of a trip: the text to show, what happened, and the kind of route it happened on.
/// </summary>
public class TravelEvent
{
    public string text;
    public TravelMessage msgType;
    public EventType evtType;
}
