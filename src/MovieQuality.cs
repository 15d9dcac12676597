/// <summary>
/// Movie playback quality, Low at 0 and High at 1.
/// </summary>
public enum MovieQuality
{
    Low,
    High
}
