/// <summary>
/// Place kinds: city, village, port, ruins and mine.
/// </summary>
public enum PlaceType
{
    City,
    Village,
    Port,
    Ruins,
    Mine
}
