/// <summary>
/// Dialog lifecycle: initialize with its controller, activate, show, hide and react to events.
/// </summary>
public interface IDialog
{
    void Initialize(IDialogController ctrl);

    void Activate();
    void Deactivate();
    void Show();
    void Hide();
    bool IsPopup();
    void OnLeave();
    void OnPlaceChange();
    void OnEscapeKeyDown();
}
