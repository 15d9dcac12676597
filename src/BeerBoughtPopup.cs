using UnityEngine;
#pragma warning disable 0108

/// <summary>
/// Result screen after buying a drink. It shows the patron's line and either an OK button or a
/// Yes/No choice to buy a map.
/// </summary>
public class BeerBoughtPopup : MonoBehaviour, IDialog
{	

	/// <summary>
    /// Array of buttons for the popup.
	/// </summary>
	public Button[] Buttons;	

	/// <summary>
	/// Array of backgrounds for the popup.
	/// </summary>
	public GameObject[] backgrounds;

	/// <summary>
	/// Array of clampEdges for the popup.
	/// </summary>
	public GameObject[] clampEdges;

	/// <summary>
	/// Reference to the text-object.
	/// </summary>
	public SpriteText text;

	/// <summary>
	/// Beerman sprite.
	/// </summary>
	public Sprite beerman;

	/// <summary>
	/// Scroller used at the start of the popup.
	/// </summary>
	public TextScroller scroller;

	/// <summary>
	/// Selecter Beerman.
	/// </summary>
	public BeerMan selBeerman;

	/// <summary>
	/// Selected Beerman.
	/// </summary>
	public int selBeermanIndex;

	/// <summary>
	/// Reference to the GUI system.
	/// </summary>
	protected IDialogController ctrl;

	/// <summary>
	/// Initializes the popup
	/// </summary>
    /// <param name="ctrl">Reference to the IDialogController object.</param>
	public void Initialize(IDialogController ctrl)
	{
		this.ctrl = ctrl;
		gameObject.SetActiveRecursively(false);
        // Button 0 is left alone here. Buttons 1 to 3 are OK, Yes and No.
        Buttons[1].text.Text = Localization.current["M_Ok"];
        Buttons[2].text.Text = Localization.current["M_Yes"];
        Buttons[3].text.Text = Localization.current["M_No"];
	}

	/// <summary>
	/// Activate this popup: setting it appear
	/// </summary>
	public void Activate()
	{
	}

	/// <summary>
	/// Deactivate this popup: setting it dissapear
	/// </summary>
	public void Deactivate()
	{
		scroller.SetActiveState(false);
	}
	
	/// <summary>
	/// Starts the show animatio
	/// </summary>
	public void Show()
	{		
		BelvilorSoundSystem.Instance.PlaySfx(SFX.Scroll);
		gameObject.SetActiveRecursively(true);
		// Patron portraits start at frame 8, which matches the offset used in BuyBeerPopup.
		beerman.ChangeFrame2(8+selBeerman.imageId);
		text.Text = selBeerman.dialog;
		scroller.Initialize();

		// A map offer needs Yes/No, so OK is hidden. Any other offer only needs OK.
		if(selBeerman.offerType == BeerManOffer.Map)
		{
			Buttons[1].gameObject.SetActive(false);
		}
		else
		{
			Buttons[2].gameObject.SetActive(false);
			Buttons[3].gameObject.SetActive(false);
		}

		// The patron is marked as drunk each time the popup shows. Picking the same patron again
		// in BuyBeerPopup reopens this result instead of selling another drink.
		TraderManager.Instance.SetBeerManDrunk(selBeermanIndex);
		ctrl.OnDialogBecameVisible(this);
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
		return true;
	}

	/// <summary>
	/// Actions if the player entars the store: not used here.
	/// </summary>
	public void OnLeave()
	{
		// The selection is dropped on leaving, so a stale patron cannot carry over to another
		// place.
		selBeerman = null;
	}

	/// <summary>
	/// Actions on changing the place: not used.
	/// </summary>
	public void OnPlaceChange()
	{
	}

	/// <summary>
	/// Actions on pressing the escape key.
	/// </summary>
	public void OnEscapeKeyDown()
	{
		ctrl.SetDialog((int)GameDialogs.Tavern);	
	}
	
	public void Button_OK(Button source)
	{
		ctrl.SetDialog((int)GameDialogs.Tavern);	
	}

	public void Button_Yes(Button source)
	{
		// mapCost is initialized with 'beerMan'.
		TraderManager.Instance.BuyMap(selBeerman.mapCost);
		ctrl.SetDialog((int)GameDialogs.Tavern);
	}

	public void Button_No(Button source)
	{
		ctrl.SetDialog((int)GameDialogs.Tavern);
	}

	public void Button_Close(Button source)
	{
		ctrl.SetDialog((int)GameDialogs.Tavern);
	}
}
