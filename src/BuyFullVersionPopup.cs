using UnityEngine;

/// <summary>
/// Popup used to buy the full version of the game.
/// </summary>
public class BuyFullVersionPopup : BasePopup
{
	/// <summary>
	/// Background sprite (image).
	/// </summary>
	private Sprite backSprite;

	/// <summary>
	/// Initialize the specified ctrl.
	/// </summary>
	/// <param name="ctrl">Reference to the GUI System.</param>
	public override void Initialize (IDialogController ctrl)
	{
		base.Initialize (ctrl);
		backSprite = backgrounds[3].GetComponent<Sprite>();
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public override void Show()
	{
		base.Show();
		
		// Frames 66 to 74 hold the per-level pictures, offset by 64 from the player's level.
		// Levels outside 2 to 10 use the nearest end picture.
		int lvl = TraderManager.Instance.CurrentPlayer.Level + 64;
		if(lvl < 66)
			lvl = 66;
		else if(lvl > 74)
			lvl = 74;
		backSprite.ChangeFrame(lvl);
	}

	/// <summary>
	/// React on escape key down event: exit to main menu.
	/// </summary>
	public override void OnEscapeKeyDown()
	{
		base.OnEscapeKeyDown();
		ExitToMenu();
	}

	/// <summary>
	/// Exits to menu.
	/// </summary>
	private void ExitToMenu()
	{
		// The game is saved to slot 0 before every exit to the menu, so progress is kept whichever
		// button is used.
		TraderManager.Instance.SaveGame(0);
		Game.ChangeScene(MenuScene.SCENE_MAINMENU);
	}
	
	public void Button_Close(Button source)
	{
		ExitToMenu();
	}

	/// <summary>
	/// Buton pressed: "buy the game!"
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_BuyGame(Button source)
	{
	}
	
	
	/// <summary>
	/// Call-back for the purchase state.
	/// </summary>
	/// <param name="state">If set to <c>true</c> then the purchase succeeded.</param>
	private void OnPurchaseFinished(bool state)
	{
		// We don't purchase ... come back
		if (!state)
		{
			ge.SetDialog((int)GameDialogs.Map);
		}
	}
	
	public void Button_Menu(Button source)
	{
		ExitToMenu();
	}
}
