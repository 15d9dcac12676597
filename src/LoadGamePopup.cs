/*
 * Popup that lets the player pick one of three save slots and load it. Buttons 1 to 3 are slot
 * buttons, labeled in Initialize; panel 0 shows them, and panel 1 shows buttons 4 and 5 with the
 * text for the chosen slot. Picking a slot stores it in selSlot and fills that text from
 * TraderManager's save info, and Load passes selSlot to TraderMenu.LoadGame.
 */
using UnityEngine;

public class LoadGamePopup : BasePopup
{
	public SpriteText loadText;

	protected TraderMenu ctrl;

	private int selSlot;

	#region BasePopup overriden methods
	public override void Initialize(IDialogController ctrl)
	{
		base.Initialize(ctrl);
		// The as cast gives null for any other controller type, and every later ctrl call needs a
		// TraderMenu.
		this.ctrl = ctrl as TraderMenu;

		Buttons[1].text.Text = string.Format(Localization.current["M_SlotX"], 1);
		Buttons[2].text.Text = string.Format(Localization.current["M_SlotX"], 2);
		Buttons[3].text.Text = string.Format(Localization.current["M_SlotX"], 3);

		gameObject.SetActive(false);
	}

	public override void EndShow()
	{
		base.EndShow();
		ShowPanel(0);
	}


	public void ShowPanel(int panel)
	{
		if (panel == 0)
		{
			// Remove all panel 1 stuff
			Buttons[4].gameObject.SetActive(false);
			Buttons[5].gameObject.SetActive(false);
			text.gameObject.SetActive(false);

			// ... prepare panel 0 stuff
			for (int i = 1; i <= 3; i++)
			{
				Buttons[i].gameObject.SetActive(true);
				// A slot with no save stays visible but disabled.
				if (!Platform.HasSaveGame(i))
				{
					Buttons[i].SetEnable(false);
				}
			}
		}
		else
		{
			Buttons[1].gameObject.SetActive(false);
			Buttons[2].gameObject.SetActive(false);
			Buttons[3].gameObject.SetActive(false);
			Buttons[4].gameObject.SetActive(true);
			Buttons[5].gameObject.SetActive(true);
			text.gameObject.SetActive(true);
		}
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

	public void Button_Slot1(Button source) {
		ShowSlot(1);
	}

	public void Button_Slot2(Button source) {
		ShowSlot(2);
	}

	public void Button_Slot3(Button source) {
		ShowSlot(3);
	}

	public void Button_Load(Button source) {
		ctrl.SetDialog((int)MenuDialog.MainButtons);
		// The menu goes back to the main buttons before the load starts.
		ctrl.LoadGame(selSlot);
	}

	public void Button_Back(Button source) {
		ShowPanel(0);
	}
	#endregion

	private void ShowSlot(int slot)
	{
		// Stored before the panel switch so Button_Load loads this slot.
		selSlot = slot;
		
		ShowPanel(1);

		SaveGameInfo saveGameInfo = TraderManager.Instance.GetSaveGameInfo(selSlot);
		
		// Four lines: save date, town, day and gold. time is a DateTime binary value shown in
		// local time, and place picks a row of towns whose column 0 is the localization key.
		string info = string.Format("{0}\n{1}\n{2}\n{3}",
			string.Format(Localization.current["M_SaveDate:S"], System.DateTime.FromBinary(saveGameInfo.time).ToLocalTime().ToString("ddd, MMM d, HH:mm")),
			string.Format(Localization.current["M_Town:S"], Localization.current[TraderGlobals.towns[saveGameInfo.place,0]]),
			string.Format(Localization.current["M_Day:S"], saveGameInfo.day),
			string.Format(Localization.current["M_Gold:S"], saveGameInfo.gold));
		
		text.Text = info;
	}
}
