/*
 * Controller for the main-menu dialogs. Start builds dialogs from _dialogs by taking the first
 * IDialog component on each object, initializes each dialog, and then opens MainButtons. A switch
 * is a handshake. SetDialog stores the target in _newDialog and hides the current dialog. That
 * dialog's Hide calls OnDialogBecameInvisible, which makes the target current and shows it, and
 * its Show calls OnDialogBecameVisible to activate it.
 */
using UnityEngine;

public class TraderMenu : MonoBehaviour, IDialogController {

	/// <summary>
	/// When the script is loaded in runtime it will populate the dialog array with the
	/// existing dialog components.
	/// </summary>
	public GameObject[]		_dialogs;
	public IDialog[]		dialogs;

	private MenuDialog	_currentDialog;
	private MenuDialog	_newDialog;
	private MenuDialog	_lastDialog;

	void Awake ()
	{
		Game.Initialize(this);
	}

	public void Start () {
		ObjectManager.Instance.InitButtons();
		ObjectManager.Instance.AddCamera(camera);
		
		TraderManager traderManager = TraderManager.Instance;

		// Each index in _dialogs must equal its MenuDialog value.
		dialogs = new IDialog[_dialogs.Length];
		for (int i = 0; i < dialogs.Length; i++) {
			MonoBehaviour[] components = _dialogs[i].GetComponents<MonoBehaviour>();
			for (int j = 0; j < components.Length; j++)
			{
				if (components[j] is IDialog) {
					dialogs[i] = components[j] as IDialog;
					break;
				}
			}
			dialogs[i].Initialize(this);
		}

		_currentDialog = MenuDialog.None;
		_lastDialog = MenuDialog.None;

		SetDialog((int)MenuDialog.MainButtons);
	}
	
	public void OnLeave()
	{
		TraderManager.ReleaseInstance();
	}

	public void OnDialogBecameVisible(IDialog dlg)
	{
		dialogs[(int)_newDialog].Activate();
	}

	public void OnDialogBecameInvisible(IDialog dlg)
	{
		_currentDialog = _newDialog;
		dialogs[(int)_newDialog].Show();
	}

	public void SetDialog(int dialog) {
		_lastDialog = _currentDialog;
		_newDialog = (MenuDialog)dialog;
		// When no dialog is current, the hide step is skipped and the target is shown at once.
		if (_currentDialog >= 0) {
			dialogs[(int)_currentDialog].Deactivate();
			dialogs[(int)_currentDialog].Hide();
		} else {
			OnDialogBecameInvisible(null);
		}
	}
	
	public IDialog CurrentDialogIface { get { return (_currentDialog >= 0) ? dialogs[(int)_currentDialog] : null; } }
	public int CurrentDialog { get { return (int)_currentDialog; }}
	public int NewDialog { get { return (int)_newDialog;} }
	public int LastDialog { get { return (int)_lastDialog; } }
	public void PushDialog(int dialog) {}
	public void PopDialog() {}
	public T GetDialog<T>(int dialog) where T : class { return dialogs[dialog] as T; }
	public void HideDialog(int dialog) {}
	
	public void LoadGame(int slot) {
		GameScene.slot = slot;
		Game.ChangeScene(GameScene.SCENE_GAME);
	}

	public void StartGame() {
		// -1 sets GameScene.slot for a new game, unlike the saved slots that LoadGame passes.
		GameScene.slot = -1;
		Game.Slideshow("intro");
	}
	
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape goes to the current dialog, which decides where to go next.
			dialogs[(int)_currentDialog].OnEscapeKeyDown();
		}
	}
}
