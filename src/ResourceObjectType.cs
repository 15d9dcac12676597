/// <summary>
/// Kinds of loaded resource: texture, audio clip, vertex buffer or other.
/// </summary>
public enum ResourceObjectType
{
    Texture,
    AudioClip,
    VertexBuffer,
    Other
}
