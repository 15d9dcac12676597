/// <summary>
/// Last follows the real entries, so its value 1 matches LEADERBOARD_COUNT.
/// </summary>
public enum LeaderboardID {
    Score,
    Last
}
