/// <summary>
/// Travel outcomes: eleven event kinds, then NotEnoughCash and OK last.
/// </summary>
public enum TravelMessage {
    BridgeEvent,
    BanditsEvent,
    ArmyEvent,
    BearEvent,
    WetRoadEvent,
    TreeEvent,
    WheelEvent,
    KrakenEvent,
    StormEvent,
    SandBankEvent,
    DiseaseEvent,
    NotEnoughCash,
    OK
}
