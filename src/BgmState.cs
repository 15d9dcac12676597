/// <summary>
/// Background music state: idle, fading in or fading out.
/// </summary>
public enum BgmState
{
    Nothing,
    FadeIn,
    FadeOut
}
