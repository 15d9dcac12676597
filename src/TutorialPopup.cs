/*
 * Shows one tutorial text chosen by Setup and, when closed, returns to the dialog recorded there.
 * Callers call Setup before SetDialog, since EndShow reads helpId to pick the icon and the
 * localized text.
 */
using UnityEngine;

public class TutorialPopup : BasePopup
{
	public Sprite icon;
	public GameObject iconMap;
	
	protected Sprite sprite;
	protected int dlgBack;
	protected Tutorials helpId;
	
	
	#region IDialog implementation
	public override void Initialize(IDialogController ctrl)
	{
		base.Initialize(ctrl);
		ge = ctrl as TraderGame;
	}

	public override void Show()
	{
		base.Show();
		// Town's buttons are hidden even when the popup was opened from the Tavern; HideButtons
		// uses the place index from Town's last Show.
		ge.GetDialog<Town>((int)GameDialogs.Town).HideButtons();
	}
	
	public override void EndShow() {
		base.EndShow();
		
		// Values not listed leave the icons and text from the previous tutorial.
		switch ( this.helpId ) {
		case Tutorials.Cantor:
			this.iconMap.SetActive(false);
			this.icon.gameObject.SetActive(true);
			this.icon.ChangeFrame(86, true);
			text.Text = Localization.current["TT_Kantor"];
			break;
		case Tutorials.Tavern:
			this.iconMap.SetActive(false);
			this.icon.gameObject.SetActive(true);
			this.icon.ChangeFrame(84, true);
			text.Text = Localization.current["TT_Tavern"];
			break;
		case Tutorials.Market:
			this.iconMap.SetActive(false);
			this.icon.gameObject.SetActive(true);
			this.icon.ChangeFrame(82, true);
			text.Text = Localization.current["TT_Markt"];
			break;
		case Tutorials.Map:
			this.iconMap.SetActive(false);
			this.icon.gameObject.SetActive(false);
			text.Text = Localization.current["TT_Map"];
			break;
		case Tutorials.MapTown:
			this.iconMap.SetActive(true);
			this.icon.gameObject.SetActive(false);
			text.Text = Localization.current["TT_InMap"];
			break;
		}
	}

	#endregion
	
	public override void OnEscapeKeyDown() {
		base.OnEscapeKeyDown();
		ge.SetDialog(dlgBack);
	}
	
	public void Button_Close(Button source) {
		ge.SetDialog(dlgBack);
	}
	
	public void Setup(int dlgBack, Tutorials tut) {
		// Close and Escape return to this dialog; the shown callers pass Town or Tavern.
		this.dlgBack = dlgBack;
		this.helpId = tut;
	}
}
