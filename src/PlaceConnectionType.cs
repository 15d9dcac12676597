/// <summary>
/// How two places connect: by land, bridge or sea.
/// </summary>
public enum PlaceConnectionType
{
    Land,
    Bridge,
    Sea
}
