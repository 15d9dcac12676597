/// <summary>
/// Frames of the sound button's sprite.
/// </summary>
public enum MobileButtonFrame
{
    Sound_On,
    Sound_Off
}
