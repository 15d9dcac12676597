/*
 * Owns the dialog screens and switches between them. SetDialog records the last and new dialog and
 * deactivates the current one. It then either hides the current dialog or, when a popup opens over
 * a non-popup, leaves it on screen. Both routes lead to OnDialogBecameInvisible, which makes the
 * new dialog current and shows it; its Show calls OnDialogBecameVisible, which activates it. Start
 * loads or creates the game, binds one IDialog per configured object and opens Town. Cash changes
 * update the tilebar and emitter, and GUI refreshes run only after a request.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


public class TraderGame : MonoBehaviour, IDialogController
{
	public static readonly float MAX_ASPECT_RATIO = 16.0f/9.0f;
	
	private static TraderGame _instance;
		
	public static int slot = -1;
	
	public static GameStatistics GameStats = new GameStatistics();
	
	public static TraderGame Instance {
		get {
			return _instance;
		} 
	}
	
	public GameObject[] _dialogs;
	public GameObject bkg;
	public Tilebar tileBar;
	public ScoreEmitter cashEmitter;
	
	private IDialog[] dialogs;
	private bool _reqGUIUpdate;
	private Stack<int> dialogStack;
	
	public Map map;
	
	[System.NonSerialized]
	public Localization localization = null;
	
	public Tilebar TileBar {
		get {
			return tileBar;
		}
	}
	
	public void Awake() {
		this.dialogStack = new Stack<int>();
		
		// Starts true so the UpdateGUI call in Start does a first refresh.
		this._reqGUIUpdate = true;
		
		_instance = this;
		Game.Initialize(this);
	}
	
	public void Start() {
		// initialize buttonsCamera gui components
		ObjectManager.Instance.InitButtons();
		ObjectManager.Instance.AddCamera(camera);
		
		if (Game.IsDeveloper()) {
			DebugCommands dc = this.GetComponent<DebugCommands>();
			DebugCommands.Instantiate(dc);
			DebugCommands.Instance.InitDebugConsole();
		}
		
		// init data & trader manager instance (use current or load game?)
		TraderManager tm = TraderManager.Instance;
		// No chosen slot means a new game, which is placed in slot 0 and saved at once.
		if (GameScene.slot == -1) {
			GameScene.slot = 0;
			
			tm.StartNewGame(0);
			SaveGame();
		} else {
			tm.LoadGame(GameScene.slot);
		}
		
		TraderManager.Instance.CurrentPlayer.CashChanged += this.OnCashChanged;

		// initialize dialogs
		dialogs = new IDialog[_dialogs.Length];
		for (int i = 0; i < _dialogs.Length; ++i) {
			// dialogs[i] is the first component on _dialogs[i] that implements IDialog, so the
			// array order must match the GameDialogs values. An object without such a component
			// leaves a null entry, and Initialize then throws.
			MonoBehaviour[] scripts = _dialogs[i].GetComponents<MonoBehaviour>();
			for (int j = 0; j < scripts.Length; ++j) {
				if (scripts[j] is IDialog) {
					dialogs[i] = scripts[j] as IDialog;
					break;
				}
			}
			dialogs[i].Initialize(this);
		}
		
		_currentDialog = MenuDialog.None;
		_lastDialog = MenuDialog.None;
		
		this.UpdateGUI();
		
		// begin with town dialog
		this.SetDialog((int)GameDialogs.Town);
		
		// hide map dialog
		this.map.Hide();
	}
	
	/// <summary>
	/// Casts the enum to an index into dialogs; returns null when that entry is not a T.
	/// </summary>
	public T GetDialog<T> (GameDialogs dlg) where T : class {
		return this.dialogs[(int)dlg] as T;
	}
	
	public void RequestGUIUpdate() {
		this._reqGUIUpdate = true;
	}
	
	public void UpdateGUI() {
		// Skips the refresh unless RequestGUIUpdate or Awake has set the flag; each refresh clears
		// it.
		if (!this._reqGUIUpdate) return;
		this._reqGUIUpdate = false;
		
		this.tileBar.UpdateGUI();
		
		this.GetDialog<Map>(GameDialogs.Map).UpdateGUI();
	}
	
	public void OnLeave() {
		// release resources - player, inventory, weapons, quests
		GameStats.Update();
		// Unsubscribes while the TraderManager instance still exists, which is why ReleaseInstance
		// comes last.
		TraderManager.Instance.CurrentPlayer.CashChanged -= this.OnCashChanged;
		for (int i = 0; i < dialogs.Length; ++i) {
			dialogs[i].OnLeave();
		}
		tileBar.OnLeave();
		
		TraderManager.ReleaseInstance();
	}
	
	public void EnableBackround(bool state) {
		bkg.SetActive(state);
	}
	
	public void EnableTilebar(bool state) {
		tileBar.gameObject.SetActive(state);
	}
	
	public void OnDialogBecameVisible(IDialog dlg) {
		// Activates the dialog being switched to, not the argument.
		dialogs[(int)this._newDialog].Activate();
	}
	
	public void OnDialogBecameInvisible(IDialog dlg) {
		this._currentDialog = this._newDialog;
		this.dialogs[(int)_newDialog].Show();
	} 
	
	public void SetDialog(int dialog) {
		this._lastDialog = this._currentDialog;
		this._newDialog = (MenuDialog)dialog;
		
		if ((int)this._currentDialog >= 0) {
			this.dialogs[(int)this._currentDialog].Deactivate();
			// A popup opened over a non-popup skips Hide, so the screen below stays visible and
			// the popup is shown straight away.
			if (this.dialogs[(int)this._newDialog].IsPopup() && !this.dialogs[(int)this._currentDialog].IsPopup()) {
				this.OnDialogBecameInvisible(this.dialogs[(int)this._currentDialog]);
			} else {
				this.dialogs[(int)this._currentDialog].Hide();
			}
		} else {
			// With no current dialog, as on the first SetDialog from Start, the new one is shown
			// directly.
			this.OnDialogBecameInvisible(null);
		}
	}
	
	public void OnPlaceChange() {
		for (int i = 0; i < dialogs.Length; ++i) {
			dialogs[i].OnPlaceChange();
		}
	}
	
	public IDialog CurrentDialogIface {
		get {
			if ((int)this._currentDialog >= 0) {
				return this.dialogs[(int)this._currentDialog];
			}
			return null;
		}
	}
	
	public int CurrentDialog {
		get {
			return (int)this._currentDialog;
		}
	}
	
	public int NewDialog {
		get {
			return (int)this._newDialog;
		}
	}
	
	public int LastDialog {
		get {
			return (int)this._lastDialog;
		}
	}
		
	public void PushDialog(int dialog) {
		// Pushes the current dialog so PopDialog can return to it; with an empty stack PopDialog
		// goes to Map.
		this.dialogStack.Push((int)this._currentDialog);
		this.SetDialog(dialog);
	}
	
	public void PopDialog() {
		if (this.dialogStack.Count > 0) {
			this.SetDialog(dialogStack.Pop());
		} else {
			this.SetDialog((int)GameDialogs.Map);
		}
	}
	
	public T GetDialog<T> (int dialog) where T : class {
		return this.dialogs[dialog] as T;
	}
	
	public void HideDialog(int dialog) {
		// Deactivates the object without calling Hide, so no dialog switch follows.
		this.GetDialog<MonoBehaviour>(dialog).gameObject.SetActive(false);
	}
	
	public void OnCashChanged(int cash, int delta) {
		BelvilorSoundSystem.Instance.PlaySfx(SFX.Gold, false);
		tileBar.UpdateCash(cash);
		cashEmitter.PutDelta(delta);
	}
	
	public void SaveGame() {
		TraderManager.Instance.SaveGame(0);
	}
	
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape is passed only to the current dialog.
			this.dialogs[(int)this._currentDialog].OnEscapeKeyDown();
		}
		
		// DEBUG START
		if (Game.IsDeveloper() && Game.AllowConsoleToggle) {
			// Toggles the console on a back-quote press, or when any of the first three touches
			// begins while at least three fingers are down.
			if (Input.GetKeyDown(KeyCode.BackQuote) ||
			    (Input.touchCount >= 3 &&
			     (Input.GetTouch(0).phase == TouchPhase.Began ||
			      Input.GetTouch(1).phase == TouchPhase.Began ||
			      Input.GetTouch(2).phase == TouchPhase.Began))) {
				DebugConsole.IsOpen = !DebugConsole.IsOpen;
			}
		}
		// DEBUG END
	}
	
	// MenuDlg dialog
	private MenuDialog _currentDialog;
	private MenuDialog _newDialog;
	private MenuDialog _lastDialog;
}
