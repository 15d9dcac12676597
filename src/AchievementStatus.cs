/// <summary>
/// Four states pairing whether an achievement is finished with whether it was shown.
/// </summary>
public enum AchievementStatus
{
    NotFinishedNotShown,
    ShownNotFinished,
    FinishedNotShown,
    FinishedAndShown
}
