/// <summary>
/// Serializable type with no fields; SpriteAsset keeps a list of these.
/// </summary>
[System.Serializable]
public class SpriteAssetEvent {
}
