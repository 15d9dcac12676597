/// <summary>
/// Travel event kinds, with NoEvent at 0 meaning none occurred.
/// </summary>
public enum EventType
{
    NoEvent,
    BridgeEvent,
    LandEvent,
    SeaEvent
}
