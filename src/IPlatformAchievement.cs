/// <summary>
/// An achievement as the platform reports it.
/// </summary>
public interface IPlatformAchievement
{
}
