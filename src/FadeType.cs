/// <summary>
/// Fade direction, with None at 0 meaning no fade.
/// </summary>
public enum FadeType
{
    None,
    FadeIn,
    FadeOut
}
