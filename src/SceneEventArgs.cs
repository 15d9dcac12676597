/// <summary>
/// Argument of IScene.OnHandleEvent.
/// </summary>
public class SceneEventArgs : System.EventArgs
{
}
