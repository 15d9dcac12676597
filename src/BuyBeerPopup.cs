/*
 * Runs a two-pane scroll popup for the tavern. The first pane (Buttons[1..3]) lists three beermen
 * with names and portraits taken from TraderManager. The second pane (Buttons[4..6]) offers three
 * drinks. Picking a beerman stores its index in beerman and switches panes. If that beerman is
 * already drunk, the popup jumps straight to BeerBoughtPopup. Buying a drink hands BeerBoughtPopup
 * the result of BuyBeer and the index before switching dialogs, because that popup reads both
 * fields when it shows.
 */
using UnityEngine;

/// <summary>
/// Buy beer popup.
/// </summary>
public class BuyBeerPopup : BasePopup
{
	/// <summary>
	/// To indicate which beerman was clicked.
	/// </summary>
	protected int beerman;

	/// <summary>
	/// The background (Beerman-) sprite.
	/// </summary>
	private Sprite[] bkgSprite;

	/// <summary>
	/// Initializes the popup and caches the icon sprites of the beermen.
	/// </summary>
	public override void Initialize(IDialogController ctrl)
    {
		// The base call has to come first, because it stores ge and caches the background sizes
		// that the show animation depends on.
		base.Initialize(ctrl);
		
        // bkgSprite[n] belongs to Buttons[n + 1], so the portrait frames can be changed without
        // looking the components up again.
        bkgSprite = new Sprite[3];
        bkgSprite[0] = Buttons[1].bkg.GetComponent<Sprite>();
        bkgSprite[1] = Buttons[2].bkg.GetComponent<Sprite>();
        bkgSprite[2] = Buttons[3].bkg.GetComponent<Sprite>();
    }

	/// <summary>
	/// Things to do after animation ends.
	/// </summary>
    public override void EndShow()
    {
        base.EndShow();
        // This has to run after base.EndShow, because that call activates every child recursively
        // and would otherwise leave both panes visible.
        SetPaneActive(0, true);
        SetPaneActive(1, false);
    }

	/// <summary>
	/// On presing escape, switch back to the bar.
	/// </summary>
    public override void OnEscapeKeyDown()
    {
        base.OnEscapeKeyDown();
        ge.SetDialog((int)GameDialogs.Tavern);
    }

	/// <summary>
	/// Buttons handling.
	/// </summary>
	/// <param name="source">Sources.</param>
    public void Button_Beer1(Button source)
    {
        BeerBought(DrinkType.SmallBeer);
    }

    public void Button_Beer2(Button source)
    {
        BeerBought(DrinkType.MiddleBeer);
    }

    public void Button_Beer5(Button source)
    {
        BeerBought(DrinkType.BigBeer);
    }
    
    /// <summary>
    /// Both fields are set before SetDialog, since BeerBoughtPopup.Show reads selBeerman.imageId
    /// and marks selBeermanIndex as drunk.
    /// </summary>
    protected void BeerBought(DrinkType drink)
    {        
        ge.GetDialog<BeerBoughtPopup>((int)GameDialogs.BeerBoughtPopup).selBeerman = TraderManager.Instance.BuyBeer(drink, beerman);
        ge.GetDialog<BeerBoughtPopup>((int)GameDialogs.BeerBoughtPopup).selBeermanIndex = beerman;
        ge.SetDialog((int)GameDialogs.BeerBoughtPopup);
    }

    public void Button_Beerman1(Button source)
    {
        beerman = 0;
        SetPaneActive(0, false);
        SetPaneActive(1, true);

        // For a beerman who is already drunk, no drink is bought; the stored beerman data from
        // GetBeerman is shown again instead.
        if (TraderManager.Instance.IsBeerManDrunk(beerman))
        {
            ge.GetDialog<BeerBoughtPopup>((int)GameDialogs.BeerBoughtPopup).selBeerman = TraderManager.Instance.GetBeerman(beerman);
            ge.GetDialog<BeerBoughtPopup>((int)GameDialogs.BeerBoughtPopup).selBeermanIndex = beerman;
            ge.SetDialog((int)GameDialogs.BeerBoughtPopup);
        }
    }

    public void Button_Beerman2(Button source)
    {
        beerman = 1;
        SetPaneActive(0, false);
        SetPaneActive(1, true);

        if (TraderManager.Instance.IsBeerManDrunk(beerman))
        {
            ge.GetDialog<BeerBoughtPopup>((int)GameDialogs.BeerBoughtPopup).selBeerman = TraderManager.Instance.GetBeerman(beerman);
            ge.GetDialog<BeerBoughtPopup>((int)GameDialogs.BeerBoughtPopup).selBeermanIndex = beerman;
            ge.SetDialog((int)GameDialogs.BeerBoughtPopup);
        }
    }

    public void Button_Beerman3(Button source)
    {
        beerman = 2;
        SetPaneActive(0, false);
        SetPaneActive(1, true);
        if (TraderManager.Instance.IsBeerManDrunk(beerman))
        {
            ge.GetDialog<BeerBoughtPopup>((int)GameDialogs.BeerBoughtPopup).selBeerman = TraderManager.Instance.GetBeerman(beerman);
            ge.GetDialog<BeerBoughtPopup>((int)GameDialogs.BeerBoughtPopup).selBeermanIndex = beerman;
            ge.SetDialog((int)GameDialogs.BeerBoughtPopup);
        }
    }

    public void Button_Credits_Close(Button source)
    {
        ge.SetDialog((int)GameDialogs.Tavern);
    }
    
	/// <summary>
	/// Switches between the two panels of this dialog.
	/// </summary>
	/// <param name="pane">Pane.</param>
	/// <param name="state">If set to <c>true</c> state.</param>
    public void SetPaneActive(int pane, bool state)
    {
        switch (pane)
        {
            case 0:
                // The labels and portraits below are refreshed even when the pane is being hidden.
                // The frame 8 + imageId matches the one BeerBoughtPopup uses.
                for (int i = 1; i < 4; i++)
                {
                    Buttons[i].gameObject.SetActive(state);
                }

                Buttons[1].text.Text = TraderManager.Instance.GetBeerman(0).name;
                bkgSprite[0].ChangeFrame(8 + TraderManager.Instance.GetBeerman(0).imageId);
                Buttons[2].text.Text = TraderManager.Instance.GetBeerman(1).name;
                bkgSprite[1].ChangeFrame(8 + TraderManager.Instance.GetBeerman(1).imageId);
                Buttons[3].text.Text = TraderManager.Instance.GetBeerman(2).name;
                bkgSprite[2].ChangeFrame(8 + TraderManager.Instance.GetBeerman(2).imageId);
                break;

            case 1:
                for (int i = 4; i < 7; i++)
                {
                    Buttons[i].gameObject.SetActive(state);
                }

                // Each drink button has its own cash threshold. For example, with Cash 12 only
                // Buttons[4] and Buttons[5] are enabled.
                Buttons[4].SetEnable(TraderManager.Instance.CurrentPlayer.Cash >= 1 ? true : false);
                Buttons[5].SetEnable(TraderManager.Instance.CurrentPlayer.Cash >= 10 ? true : false);
                Buttons[6].SetEnable(TraderManager.Instance.CurrentPlayer.Cash >= 20 ? true : false);
                break;
        }
    }
}
