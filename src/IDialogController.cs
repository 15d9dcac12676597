/// <summary>
/// Manages dialogs by integer id: set, push, pop or hide them, track new and last, and fetch a
/// typed dialog.
/// </summary>
public interface IDialogController
{
    void OnDialogBecameVisible(IDialog dlg);
    void OnDialogBecameInvisible(IDialog dlg);
    
    int NewDialog { get; }
    int LastDialog { get; }

    void SetDialog(int dialog);
    void PushDialog(int dialog);
    void PopDialog();
    void HideDialog(int dialog);

	void OnLeave();

    T GetDialog<T>(int dialog) where T : class;
}
