/// <summary>
/// Tween targets: position, rotation or alpha.
/// </summary>
public enum TweenType
{
    TweenPosition,
    TweenRotation,
    TweenAlpha
}
