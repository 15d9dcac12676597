/// <summary>
/// Scene lifecycle: named, initialized, entered, paused, resumed, left, terminated and sent events.
/// </summary>
public interface IScene {
    string Name { get; }
    void OnInitialize();
    void OnEnter();
    void OnLeave();
    void OnPause();
    void OnResume();
    void OnTerminate();
    void OnHandleEvent(SceneEventArgs args);
}
