/// <summary>
/// Header of a save slot: when it was written (DateTime.ToBinary), the place id, the day and the
/// gold, read without loading the whole game.
/// </summary>
public class SaveGameInfo
{
    public long time;
    public int place;
    public int day;
    public int gold;
}
