/// <summary>
/// Quality level indices of the project; Low is 0.
/// </summary>
public enum GraphicQuality
{
    Low,
    High
}
