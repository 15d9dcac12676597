using UnityEngine;

/// <summary>
/// The exchange office screen. It offers diamonds, buying and selling carts, and an optional quest.
/// </summary>
public class Cantor : MonoBehaviour, IDialog
{
	/// <summary>
    /// Reference to the GUI System.
	/// </summary>
	protected TraderGame ctrl;

	/// <summary>
	/// The buttons.
	/// </summary>
	public Button[] buttons;

	/// <summary>
	/// Scenery objects of the cantor.
	/// </summary>
	public GameObject[] scenery;

	/// <summary>
	/// First quest in this cantor scene.
	/// </summary>
	public Quest currentQuest;

	/// <summary>
	/// The cantor's head sprite.
	/// </summary>
	public Sprite headSprite;

	/// <summary>
	/// The cantor's body sprite.
	/// </summary>
	public Sprite bodySprite;

	/// <summary>
	/// Whether to change cantor's appearance or not
	/// </summary>
	private bool changeBody = true;

	/// <summary>
	/// Initialize the specified ctrl.
	/// </summary>
	/// <param name="ctrl">Reference to the GUI System.</param>
	public void Initialize(IDialogController ctrl)
	{
		this.ctrl = ctrl as TraderGame;
		gameObject.SetActiveRecursively(false);
		changeBody = true;
	}

	/// <summary>
	///  Activates the buttons
	/// </summary>
	public void Activate()
	{
		// Enable button after tutorials
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SetEnable(true);
		}

		// Do tutorial
		bool firstTime = ctrl.LastDialog == (int)GameDialogs.Map;
		if (firstTime && !TraderManager.Instance.IsTutorialFinished(Tutorials.CantorStart))
		{
			HideButtons();

			// The tutorial is marked finished before it is shown, so it appears only once.
			TraderManager.Instance.SetTutorialFinished(Tutorials.CantorStart);
			ctrl.GetDialog<TutorialPopup>(GameDialogs.TutorialPopup).Setup((int)GameDialogs.Cantor, Tutorials.Cantor);
			ctrl.SetDialog((int)GameDialogs.TutorialPopup);
			return;
		}
	}

	/// <summary>
	/// Deactivate the buttons
	/// </summary>
	public void Deactivate()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SetEnable(false);
		}
	}

	/// <summary>
	/// Starts the show animation. In this case: just show it.
	/// </summary>
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		ctrl.EnableBackround(true);
		ctrl.EnableTilebar(true);

        // Show only this quest
		currentQuest = TraderManager.Instance.CurrentPlace.Exchange.GetQuest();
        
		// Without a quest at this place, the quest button at index 4 is hidden.
		if(currentQuest == null)
		{
			buttons[4].gameObject.SetActive(false);
		}

		// Different body per dialog
		if(changeBody)
		{
			changeBody = false;
			// Random.Range with int bounds excludes the upper bound. That gives heads 1 to 8 and
			// bodies 1 to 2.
			headSprite.ChangeFrame(string.Format("kantor_head_{0}", Random.Range(1, 9)));
			bodySprite.ChangeFrame(string.Format("kantor_body_{0}", Random.Range(1, 3)));
		}

		ctrl.OnDialogBecameVisible(this);
	}

	/// <summary>
	/// Actions on changing the place: not used.
	/// </summary>
	public void OnPlaceChange()
	{
		changeBody = true;
	}

	/// <summary>
	/// Hides this popup.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
		ctrl.OnDialogBecameInvisible(this);
	}

	/// <summary>
	/// Gets a value indicating whether this instance is popup.
	/// </summary>
	/// <returns><c>true</c> if this instance is popup; otherwise, <c>false</c>.</returns>
	public bool IsPopup()
	{
		return false;
	}

	/// <summary>
	/// Actions if the player entars the store: not used here.
	/// </summary>
	public void OnLeave()
	{
		currentQuest = null;
	}

	/// <summary>
	/// Actions on pressing the escape key.
	/// </summary>
	public void OnEscapeKeyDown()
	{
		ctrl.SetDialog((int)GameDialogs.Map);
	}

	/// <summary>
	/// Back button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_Back(Button source)
	{
		ctrl.SetDialog((int)GameDialogs.Map);
	}

	/// <summary>
	/// Changing diamonds button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_Diamonds(Button source)
	{
		// The buttons are hidden before switching so they don't stay visible over the sub-dialog.
		HideButtons();

		ctrl.SetDialog((int)GameDialogs.SellDiamonds);
	}

	/// <summary>
	/// Buy cart button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_BuyCart(Button source)
	{
		HideButtons();
		ctrl.SetDialog((int)GameDialogs.BuyCartPopup);
	}

	/// <summary>
	/// Sell cart button pressed
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_SellCart(Button source)
	{
		HideButtons();
		ctrl.SetDialog((int)GameDialogs.SellCartPopup);
	}

	/// <summary>
	/// Quest button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_Quest(Button source)
	{
		HideButtons();
		ctrl.GetDialog<QuestPopup>(GameDialogs.QuestPopup).SetCaller(currentQuest, GameDialogs.Cantor);
		ctrl.SetDialog((int)GameDialogs.QuestPopup);
	}

	/// <summary>
	/// Hides all buttons (Diamonds, Buy, Sell, Quest, Back).
	/// </summary>
	public void HideButtons()
	{
		// Only the first five buttons are hidden. This assumes at least five are assigned.
		for (int i = 0; i < 5; i++)
		{
			buttons[i].gameObject.SetActive(false);
		}
	}

}
