/// <summary>
/// Fixed counts for achievements, stats and leaderboards, plus id templates whose {0} format
/// placeholder takes an index, so formatting STAT_{0} with 3 gives STAT_3.
/// </summary>
public static class PlatformConstants
{
    public const int ACHIEVEMENT_COUNT = 16;
    public const int STAT_COUNT = 36;
    public const int LEADERBOARD_COUNT = 1;

    public const string ACHIEVEMENT_TEMPLATE = "NEW_ACHIEVEMENT_1_{0}";
    public const string STAT_TEMPLATE = "STAT_{0}";
    public const string LEADERBOARD_TEMPLATE = "LEADERBOARD_{0}";
}
