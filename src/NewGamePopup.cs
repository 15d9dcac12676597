/*
 * Confirmation popup: Yes starts a new game through TraderMenu, while No, Close and Escape go back
 * to the main buttons.
 */
using UnityEngine;

public class NewGamePopup : BasePopup
{
	protected TraderMenu ctrl;
	
	#region BasePopup overriden methods
	public override void Initialize(IDialogController ctrl)
	{
		base.Initialize(ctrl);
		// Null if the controller is not a TraderMenu.
		this.ctrl = ctrl as TraderMenu;
	}

	public override void OnEscapeKeyDown() {
		base.OnEscapeKeyDown();
		ctrl.SetDialog((int)MenuDialog.MainButtons);
	}
	#endregion

	#region Button Delegates
	public void Button_Close(Button source) {
		ctrl.SetDialog((int)MenuDialog.MainButtons);
	}
	
	public void Button_Yes(Button source) {
		ctrl.StartGame();
	}

	public void Button_No(Button source) {
		ctrl.SetDialog((int)MenuDialog.MainButtons);
	}
	#endregion
}
