/// <summary>
/// A leaderboard as the platform reports it.
/// </summary>
public interface IPlatformLeaderboard
{
}
