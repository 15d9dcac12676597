namespace Classes
{
    /// <summary>
    /// Transform matrix kept by a Sprite.
    /// </summary>
    public class Matrix
    {
    }
}
